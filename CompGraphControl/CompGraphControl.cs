using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for CompGraphControl.xaml
    /// </summary>
    public partial class CompGraphControl
    {
        private IPropertyAccess pAccess;
        private string popUpDll;
        private string popUpText;
        private string tabName;
        private PopUpGUIManager bqPopUpManager;
        public string InstanceName { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public CompGraphControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Init is called when control is loaded.
        /// </summary>
        /// <param name="componentDir"></param>
        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab,
                            PopUpGUIManager popUpGUIManger)
        {
            RegisterPropertyAccess(propAccess);
            InstanceName = component;
            tabName = tab;
            bqPopUpManager = popUpGUIManger;
        }
        /// <summary>
        /// Register the property access.
        /// </summary>
        /// <param name="propAccess"></param>
        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            pAccess = propAccess;
        }
      
        /// <summary>
        /// This is called when the image is "right-clicked"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageCompGraphMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The menu is rebuilt on every right-click; without clearing, each click would add
            // another copy of the entry.
            contextMenu.Items.Clear();

            // Read on each click rather than in Init, so the current configuration is used. Init
            // or RegisterPropertyAccess must have run first.
            popUpDll = pAccess.GetPopupDll(InstanceName);
            popUpText = pAccess.GetPopupText(InstanceName);
            // Both a DLL and a text are required; if either is missing, the menu still opens, just
            // empty.
            if (!String.IsNullOrEmpty(popUpDll) && !String.IsNullOrEmpty(popUpText))
            {
                var item = new MenuItem {Header = popUpText};

                item.Click += LaunchPopUpGui;

                contextMenu.Items.Add(item);
            }
            contextMenu.IsOpen = true;
        }

        //Created another launch method such that a function call outside the class can launch the popup gui
        public void LaunchPopUpGui()
        {
            // Init must have supplied the manager before this is called.
            bqPopUpManager.OpenPopUpGui("BQ", InstanceName, tabName);
        
        }

        private void LaunchPopUpGui(object sender, EventArgs e)
        {
            bqPopUpManager.OpenPopUpGui("BQ", InstanceName, tabName);
        }

        private void ImageCompGraphMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount 2 picks out the second press of a double-click; marking it handled stops
            // further routing.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                bqPopUpManager.OpenPopUpGui("BQ", InstanceName, tabName);
                e.Handled = true;
            }
        }
    }
}
