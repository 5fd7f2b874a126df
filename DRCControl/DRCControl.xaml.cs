#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalteZa.Gde;
#endregion

namespace ControlConsole
{
    /// <summary>
    /// The DRC block of a process-flow tab. A double-click on it, or its right-click menu, opens
    /// the "DRC" popup for its component, as AGLControl opens the "AGL" one.
    /// </summary>
    public partial class DRCControl
    {
        public string InstanceName
        {
            get;
            set;
        }

        public PopUpGUIManager DrcPopUpManager
        {
            get;
            set;
        }

        IPropertyAccess pAccess;
        string tabName;

        public DRCControl()
        {
            InitializeComponent();
        }

        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger)
        {
            pAccess = propAccess;
            InstanceName = component;
            tabName = tab;
            DrcPopUpManager = popUpGUIManger;
        }

        private void DRCControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Rebuilt on every right-click, so it is cleared first.
            contextMenu.Items.Clear();

            MenuItem menuItemGui = new MenuItem();
            menuItemGui.Header = "DRC GUI";
            menuItemGui.Click += LaunchPopUpGui;
            contextMenu.Items.Add(menuItemGui);
            contextMenu.IsOpen = true;
        }

        private void ImageDRCMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                LaunchPopUpGui();
                e.Handled = true;
            }
        }

        public void LaunchPopUpGui()
        {
            DrcPopUpManager.OpenPopUpGui("DRC", InstanceName, tabName);
        }

        private void LaunchPopUpGui(object sender, EventArgs e)
        {
            LaunchPopUpGui();
        }
    }
}
