using System;
using ControlConsole;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for TAS5548EVMTab.xaml
    /// </summary>
    public partial class TAS5548EVMTab : System.Windows.Controls.UserControl, IUserTabControl
    {
        /// <summary>
        /// Holds the cursor from before the hover. It is written only on mouse enter.
        /// </summary>
        private System.Windows.Input.Cursor saveCursor;
 
        public TAS5548EVMTab()
        {
            InitializeComponent();
        }

        #region user tab methods

        /// <summary>
        /// InstanceName
        /// 
        /// The Content of any tab in the properties panel is automatically set to the tab name.
        /// The tab name is not known until run time.
        /// It must be set using this property as shown below.
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// InitializeInstance
        /// 
        /// For each tab instance that is loaded at start up the console will
        /// pass in information that the tab instance needs from the GDE.
        /// </summary>
        public bool InitializeInstance(string deviceName,
                                       string folderName,
                                       string tabDLLPath,
                                        PopUpGUIManager guiManager,
                                       IPropertyAccess pAccess)
        {
            // The display name is fixed, the same for every instance whatever deviceName or
            // folderName is passed in.
            InstanceName = "TAS5548/58 EVM";
            return true;
        }

        /// <summary>
        /// GetMenuItems
        /// 
        /// Return a list of menu items or an empty list or null.
        /// ControlConsole.exe will call each user tab, if it is loaded and 
        /// ask for menu items. If there are menu items it will 
        /// add them to the Tab menu and enable the Tab sub menu in the view menu.
        /// </summary>
        public string[] GetMenuItems()
        {
            // Null tells the console this tab adds no menu items, so MenuItemCall is never given a
            // name from it.
            return null;
        }

        /// <summary>
        /// MenuItemCall
        /// 
        /// The main control application either found a menu item clicked on or a key press that
        /// was found in the return from the call to GetMenuItems.
        /// 
        /// </summary>
        public void MenuItemCall(string menuItemName)
        {
        }

        /// <summary>
        /// TabCall
        /// 
        /// Called when one user tab wants to send data to any other user tab.
        /// Call is the message and value should be cast to the expected type before it is used.
        /// ControlConsole.exe will route the message to all loaded user tabs but not back to
        /// the user tab that sent it. Each user tab should check the call string to see if it is
        /// "publicly" used, only then should it cast value to the expected type.
        /// </summary>
        public void TabCall(string call, ref object value)
        {
        }

        /// <summary>
        /// OnTabsLoaded
        /// 
        /// The GUI calls this after all user tabs have been initized, which allows the primary setup to perform inital widget processing and PowerUp Configuration.
        /// The PowerUp Configuration is in the "Autoexec.txt" file which must be in the .\"Control Console"\Generic\"Device Name" folder.
        /// </summary>
        public void OnTabsLoaded()
        {

        }
        /// <summary>
        /// CanConnect
        /// 
        /// Called by the primary GUI when a connect, disconnect, reset, etc
        /// is going to be executed, allowing this tab to block the connection.
        /// the error string should indicate the reason for the block.<br />
        /// </summary>
        /// <param name="error">a string to set if return false</param>
        /// <returns>return false to block the operation </returns>
        public bool CanConnect(ref string error)
        {
            // Always allows connect, disconnect and reset, so error is never set.
            return true;
        }

        /// <summary>
        /// OnConnectionChanged
        /// 
        /// called when a connection is changing
        /// </summary>
        /// <param name="mode"> "Connecting", "Disconnecting", "Resetting"</param>
        /// <param name="isConnected">true - going to connected, false - going to disconnected</param>
        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        /// <summary>
        /// OnConnectionCompleted
        /// 
        /// The "property cashe" is now valid so use it in this call.
        /// </summary>
        public void OnConnectionCompleted()
        {

        }


        #endregion user tab methods

        /// <summary>
        /// Wired to the button's Click in the XAML.
        /// </summary>
        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // The target tab is chosen by this name string, so it must match the block diagram
            // tab's name exactly.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5548/58 Block Diagram");
        }


        private void BtnProcessorMouseEnter(object sender, EventArgs e)
        {
            // The hand cursor is set on the whole tab, not just the button, so the tab's previous
            // cursor is saved first for leave to put back.
            saveCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e)
        {
            // Restores the cursor saved on enter. If leave arrives without a prior enter,
            // saveCursor is still null, which clears this control's own cursor setting.
            this.Cursor = saveCursor;
        }
    }
}
