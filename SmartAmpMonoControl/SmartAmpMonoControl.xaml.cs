/*
 * Hosts one named component in a WPF control and lets the user open that component's popup GUI
 * through the shared popup manager. Init must run before any mouse event: it stores the property
 * access and manager that the handlers rely on. A mouse-up rebuilds and opens a context menu, and
 * a left double-click opens the popup directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for SmartAmpMonoControl.xaml
    /// </summary>
    public partial class SmartAmpMonoControl : UserControl
    {

        private IPropertyAccess pAccess;
        private string popUpDll;
        private string popUpText;
        private string tabName;
        private PopUpGUIManager saPopUpManager;
        public string InstanceName { get; set; }


        public SmartAmpMonoControl()
        {
            this.InitializeComponent();
        }

        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger)
        {
            RegisterPropertyAccess(propAccess);
            this.InstanceName = component;
            this.tabName = tab;
            this.saPopUpManager = popUpGUIManger;
        }


        /// <summary>
        /// Init also calls this, so the property access can be swapped later without changing the
        /// instance or tab.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            this.pAccess = propAccess;
        }


        private void SmartAmpMonoControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing first stops items from earlier clicks from piling up in the menu.
            this.contextMenu.Items.Clear();
            popUpDll = pAccess.GetPopupDll(InstanceName);
            popUpText = pAccess.GetPopupText(InstanceName);
            // The popup entry is added only when both the DLL and the text are non-empty, but the
            // menu opens either way, possibly empty.
            if ((!String.IsNullOrEmpty(popUpDll)) && (!String.IsNullOrEmpty(popUpText)))
            {
                MenuItem popUpGUI = new MenuItem { Header = popUpText };
                popUpGUI.Click += new RoutedEventHandler(LaunchPopUpGui);
                this.contextMenu.Items.Add(popUpGUI);
            }
            this.contextMenu.IsOpen = true;
        }


        private void ImageBiquadMouseDown(object sender, MouseButtonEventArgs e)
        {
            /* On double click launch the Child dialog */
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left && e.ClickCount == 2)
            {
                //Open PopUpGUI and pass in info needed to generate
                saPopUpManager.OpenPopUpGui("SA", InstanceName, tabName);
                // Marking the event handled stops it from routing further after the popup opens.
                e.Handled = true;
            }
        }

        public void LaunchPopUpGui()
        {
            saPopUpManager.OpenPopUpGui("SA", InstanceName, tabName);
        }

        /// <summary>
        /// Matches the RoutedEventHandler signature so a menu item's Click can use the
        /// parameterless launcher.
        /// </summary>
        private void LaunchPopUpGui(object sender, EventArgs e)
        {
            LaunchPopUpGui();
        }

    }
}
