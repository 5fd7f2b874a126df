/*
 * Shows the TAS5731 block diagram as a WPF tab and turns clicks on it into tab navigation and
 * modal dialogs. InitializeInstance stores the property accessor that the mux pop-ups receive
 * later, so it has to run before either mux button is clicked. Most tab interface callbacks do
 * nothing. The hover handlers switch the cursor to a hand and back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for TAS5731BlockDiagramTab.xaml
    /// </summary>
    public partial class TAS5731BlockDiagramTab : UserControl, IUserTabControl
    {
        /// <summary>
        /// Cursor in effect before the pointer entered a button; BtnMouseLeave puts it back, so
        /// each enter must be followed by a leave.
        /// </summary>
        private Cursor saveCursor;
        /// <summary>
        /// Created on the first click and reused afterwards, so one dialog instance serves every
        /// opening.
        /// </summary>
        private TAS5721MuxControlPopUp inputMuxControlPopUp;
        private TAS5721OutputMuxControlPopUp outputMuxControlPopUp;
        private IPropertyAccess propAccess;

        public TAS5731BlockDiagramTab()
        {
            InitializeComponent();
        }

        #region IUserTabControl Members

        public string InstanceName
        {
            get; set;
        }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            InstanceName = "TAS5731 Block Diagram";
            propAccess = pAccess;

            return true;
        }

        public string[] GetMenuItems()
        {
            // Null means this tab adds no menu items.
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
            // This tab never blocks a connection attempt.
            return true;
        }
        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }


        public void OnConnectionCompleted()
        {
        }
        #endregion

        #region EventHandlers
        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // go to the processor tab page
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5731 Process Flow");
        }

        private void BtnMouseEnter(object sender, EventArgs e)
        {
            saveCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void BtnMouseLeave(object sender, EventArgs e)
        {
            Cursor = saveCursor;
        }

        private void BtnInputMuxClick(object sender, RoutedEventArgs e)
        {
            if (inputMuxControlPopUp == null)
            {
                // Receives the accessor stored by InitializeInstance, which is null if that call
                // has not happened.
                inputMuxControlPopUp = new TAS5721MuxControlPopUp(this.propAccess)
                {
                    Owner = ControlConsoleGUI.MainForm
                };
            }
            // Blocks until the pop-up closes.
            inputMuxControlPopUp.ShowDialog();
        }

        private void BtnOutputMuxClick(object sender, RoutedEventArgs e)
        {
            if (outputMuxControlPopUp == null)
            {
                outputMuxControlPopUp = new TAS5721OutputMuxControlPopUp(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            outputMuxControlPopUp.ShowDialog();
        }
        #endregion
    }
}
