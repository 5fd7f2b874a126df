/*
 * Provides the TAS5731 EVM tab to the console through IUserTabControl, with most interface members
 * left empty. Initialization only sets the instance name. A processor button switches the main
 * window to the block diagram tab, and shows a hand cursor while the pointer is over it, using a
 * saved cursor shared between the enter and leave handlers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using GUI = ControlConsole.ControlConsoleGUI;
using ControlConsole;
using CalteZa.Gde;

namespace ControlConsole 
{
    /// <summary>
    /// This class controls the Processor tab .... 
    /// </summary>
    public partial class TAS5731EVMTab : System.Windows.Controls.UserControl, IUserTabControl
    {
        /// <summary>
        /// Holds the cursor in effect before the pointer entered the processor button. It stays
        /// null until the first enter event.
        /// </summary>
        private Cursor saveCursor = null;

        public TAS5731EVMTab()
        {
            InitializeComponent();
        }

        ///<summary>
        /// Called on initial open of main configuration...support project reload
        ///</summary>
        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // Every argument is ignored, and the call always reports success.
            this.InstanceName = "TAS5731 EVM";
            return true;
        }

        public string[] GetMenuItems()
        {
            return null; // this tab does not change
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
            // No check is made, so a connection is never refused.
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        public void OnConnectionCompleted()
        {
        }

        public string InstanceName
        {
            get;
            set;
        }

        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // The tab is found by its title text, so this string has to match that tab's title
            // exactly.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5731 Block Diagram");
        }

        private void BtnProcessorMouseEnter(object sender, EventArgs e)
        {
            // The current cursor is saved first so that the leave handler can put it back.
            saveCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e)
        {
            // This restores whatever the enter handler saved.
            Cursor = saveCursor;
        }
    }
}
