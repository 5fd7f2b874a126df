/*
 * Hosts the TAS5548/58 block diagram as a WPF tab that satisfies IUserTabControl, with most
 * interface members empty or fixed. InitializeInstance ignores its arguments and only sets the
 * display name. Clicking the processor element switches the main form to the process-flow tab, and
 * hovering over it shows a hand cursor and restores the prior cursor afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CalteZa.Gde;

using System;

using System.Xml.Serialization;
using System.Xml.Schema;

using ControlConsole;

using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Diagnostics;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for TAS5548BlockDiagramTab.xaml
    /// </summary>
    public partial class TAS5548BlockDiagramTab : UserControl, IUserTabControl
    {
        public string InstanceName { get; set; }
        /// <summary>
        /// Holds the cursor in effect before the hover began; it is assigned only in
        /// BtnProcessorMouseEnter.
        /// </summary>
        private Cursor saveCursor;

        public TAS5548BlockDiagramTab()
        {
            InitializeComponent();
        }

        public bool InitializeInstance(string deviceName, string folderName, string tabDLLPath,
            ControlConsole.PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            InstanceName = "TAS5548/58 Block Diagram";
            return true;
        }

        public string[] GetMenuItems()
        {
            // Returns null rather than an empty array.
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
            // Reports that a connection is possible without checking anything, and leaves error
            // unchanged.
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
            // The target tab is found by its title string, so this text must match that tab's name
            // exactly.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5548/58 Process Flow");
        }

        private void BtnProcessorMouseEnter(object sender, EventArgs e)
        {
            // Saved on each enter so that MouseLeave puts back whatever cursor was in place.
            saveCursor = this.Cursor;
            this.Cursor = Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e)
        {
            this.Cursor = saveCursor;
        }
    }
}
