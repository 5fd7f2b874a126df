using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using static ControlConsole.ControlConsoleGUI;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// A control container for the evaluation board, used in plug-in.
    /// </summary>
    public partial class TAS5612EVMTab : UserControl, IUserTabControl
    {
        /// <summary>
        /// Cursor the tab had before the pointer entered the processor picture; the leave handler
        /// puts it back.
        /// </summary>
        Cursor saveCursor;
         
        /// <summary>
        /// Constructor, InitializeComponent is automatically generated from XAML
        /// </summary>
        public TAS5612EVMTab()
        {
            InitializeComponent();
        }

        /// <summary>
        /// set and read the instance name of the tab
        /// </summary>
        public string InstanceName
        {
            get;
            set;
        }

        /// <summary>
        /// Does basic intialization for this Tab and sets its instance name.
        /// </summary>
        /// <param name="deviceName">The instance name of the device</param>
        public bool InitializeInstance(string deviceName, string folderName, string tabDLLPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // The tab is always named for the board, whatever device name is passed in, and
            // initialization always reports success.
            InstanceName  = "TAS5612LA/22 EVM";
            return true;
        }

        /// <summary>
        /// Derived Tabs can implement this to add menu items to the main applciation GUI's menu bar.
        /// </summary>
        /// <returns> string[] of the menu items</returns>
        public string[] GetMenuItems()
        {
            // Null rather than an empty array: this tab adds no menu items.
            return null;
        }

        /// <summary>
        /// Called when a menu item is selected from the main GUI
        /// </summary>
        /// <param name="menuItemName">name of the menu item</param>
        public void MenuItemCall(string menuItemName)
        {
        }

        /// <summary>
        /// Called when a call from one tab is targetted at another tab.  For example, for one tab to get
        /// the value on another tab into its edit box.
        /// </summary>
        /// <param name="call">The call for a specific task</param>
        /// <param name="value">An object which holds the value</param>
        public void TabCall(string call, ref object value)
        {
            // Only "Cleanup" is handled; any other call is ignored and value is left unchanged.
            switch (call)
            {
                case "Cleanup" : Cleanup();
                    break;
            }
        }

        /// <summary>
        /// This is called when all tabs are loaded
        /// </summary>
        public void OnTabsLoaded()
        {
        }

        /// <summary>
        /// Add checks before connecting (for example you can verify argumnets passed to command line and error out
        /// if invalid values returned).
        /// </summary>
        /// <param name="error">return the error description</param>
        /// <returns>returns true if it can connect or false otherwise</returns>
        public bool CanConnect(ref string error)
        {
            // Always allows connecting, so error is never filled in.
            return true;
        }

        /// <summary>
        /// This is called when the connection state changes (subclasses can put logic here as needed).
        /// </summary>
        /// <param name="mode">the communication mode</param> 
        /// <param name="isConnected">is connected or disconnected</param>
        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }


        public void OnConnectionCompleted()
        {
        }

        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // Opens the block diagram page when the user clicks on the processor circuit.
            MainForm.PrimarySetup.SelectTab("TAS5612A Block Diagram");
        }

        private void BtnProcessorMouseEnter(object sender, EventArgs e)
        {
            // Save the current cursor before switching to the hand, so that leaving the picture
            // restores the earlier cursor rather than the hand.
            saveCursor = this.Cursor;
            this.Cursor = Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e)
        {
            // If the pointer leaves before any enter was seen, this sets the cursor to null.
            this.Cursor = saveCursor;
        }

        /// <summary>
        /// The text must match the target tab's title for the switch to reach the process flow
        /// page.
        /// </summary>
        private void BtnTAS5548Click(object sender, RoutedEventArgs e)
        {
                // Opens the process flow page when the user clicks on the processor circuit.
                MainForm.PrimarySetup.SelectTab("TAS5548/58 Process Flow");
        }

        public void Cleanup()
        {
        }
    }
}
