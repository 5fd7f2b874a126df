/*
 * A WPF user control that plugs into the console's tab host through IUserTabControl. Most
 * interface members are empty or return fixed values. Its only real behavior is a processor button
 * that asks the main form to select the block diagram tab, with a hand cursor shown while the
 * pointer hovers over it.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using ControlConsole;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class TAS5721EVMTab : UserControl, IUserTabControl
    {
        /// <summary>
        /// Set on mouse enter and read back on mouse leave, which restores the cursor that was
        /// active before the hover.
        /// </summary>
        private Cursor saveCursor;

        public TAS5721EVMTab()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // Ignores every argument, so the name stays the same whatever device or folder is
            // passed.
            InstanceName = "TAS5721xx EVM";
            return true;
        }

        public string[] GetMenuItems()
        {
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {
        }

        public void TabCall(string call, ref object value)
        {
        }

        public void OnTabsLoaded()
        {
        }

        public bool CanConnect(ref string error)
        {
            // Always allows connecting and never writes to error.
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        public void OnConnectionCompleted()
        {
        }

        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // The tab is looked up by its display name, so this string must match that tab's name
            // exactly.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5721xx Block Diagram");
        }

        private void BtnProcessorMouseEnter(object sender, EventArgs e)
        {
            saveCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e)
        {
            Cursor = saveCursor;
        }
    }
}
