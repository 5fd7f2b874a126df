/*
 * Shows a fixed block diagram as a WPF tab: initialization sets only the instance name, no menu
 * items are offered, and a "Cleanup" tab call runs an empty Cleanup. The processor button switches
 * the main form to the process flow tab, and the hover handlers show a hand cursor, then restore
 * the saved one.
 */
#region Using directives
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using CalteZa.Gde;
#endregion

namespace ControlConsole
{
    public partial class TAS5729BlockDiagramTab : UserControl, IUserTabControl
    {
        /// <summary>
        /// Set by BtnMouseEnter and read back by BtnMouseLeave.
        /// </summary>
        Cursor saveCursor;
        public TAS5729BlockDiagramTab()
        {
            InitializeComponent();
        }

        #region IUserTabControl
        public string InstanceName { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string tabDLLPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // The name is the same whatever arguments are passed, and none of them are stored.
            InstanceName = "TAS5729xx Block Diagram";

            return (true);
        }
        public string[] GetMenuItems()
        {
            // Null rather than an empty array means the tab adds no menu entries.
            return (null);
        }
        public void MenuItemCall(string menuItemName){}
        public void TabCall(string call, ref object value)
        {
            // Only "Cleanup" is handled; any other call string is ignored, and value is left
            // unchanged.
            switch (call)
            {
                case "Cleanup":
                    Cleanup();
                    break;
            }
        }
        public void OnTabsLoaded() { }
        #endregion IUserTabControl

        public bool CanConnect(ref string error)
        {
            return (true);
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }
        
        public void OnConnectionCompleted()
        {

        }
        
        public void Cleanup()
        {

        }
        void BtnProcessorClick(object sender, EventArgs e)
        {
            // The target tab is picked by its title string.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5729xx Process Flow");
        }

        void BtnMouseEnter(object sender, EventArgs e)
        {
            // If enter fired twice without a leave, the second call would save the hand cursor
            // here.
            saveCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        void BtnMouseLeave(object sender, EventArgs e)
        {
            Cursor = saveCursor;
        }
    }
}
