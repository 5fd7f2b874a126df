/*
 * Block-diagram tab for the TAS5721xx that plugs into the console through IUserTabControl, where
 * most hooks do nothing. InitializeInstance sets the tab's name and keeps the property-access
 * object, which both mux pop-ups later receive when they are built. Buttons switch to the
 * process-flow tab, show a hand cursor while hovered, and open modal mux dialogs that are created
 * on first use and then reused.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;
using System.Windows.Input;

namespace ControlConsole
{
	/// <summary>
	/// Interaction logic for TAS5721BlockDiagramTab.xaml
	/// </summary>
	public partial class TAS5721BlockDiagramTab : System.Windows.Controls.UserControl, IUserTabControl
	{
        /// <summary>
        /// Cursor in effect before the pointer entered a button, restored on leave.
        /// </summary>
        private Cursor    saveCursor;
        private TAS5721MuxControlPopUp inputMuxControlPopUp;
        private TAS5721OutputMuxControlPopUp outputMuxControlPopUp;
        IPropertyAccess propAccess;

		public TAS5721BlockDiagramTab()
		{
			this.InitializeComponent();
		}

		public string InstanceName
		{ 
			get; 
			set;
		}

		/// <summary>
		/// Must run before any mux button is clicked, since the pop-ups take propAccess when they
		/// are constructed.
		/// </summary>
		public bool InitializeInstance(string deviceName,  string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
			this.InstanceName = "TAS5721xx Block Diagram";
            this.propAccess = pAccess;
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
            // Always allows connecting and leaves error unchanged.
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        public void OnConnectionCompleted()
        {
		}

		// Event Processing
        private void BtnProcessorClick(object sender, EventArgs e)
        {
            // Selects the target tab by its title text, so this string has to match that tab's
            // name.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5721xx Process Flow");
        }

        private void BtnMouseEnter(object sender, System.EventArgs e)
        {
            saveCursor= this.Cursor;
            this.Cursor = Cursors.Hand;
        }

        private void BtnMouseLeave(object sender, System.EventArgs e)
        {
            this.Cursor = saveCursor;
        }

        private void BtnInputMuxClick(object sender, RoutedEventArgs e)
        {
            // Built only once, keeping whatever propAccess held on the first click.
            if(inputMuxControlPopUp == null)
            {
                inputMuxControlPopUp = new TAS5721MuxControlPopUp(propAccess);
                inputMuxControlPopUp.Owner = ControlConsoleGUI.MainForm;
            }
            // ShowDialog is modal and blocks until the pop-up closes.
            inputMuxControlPopUp.ShowDialog();
        }

        private void BtnOutputMuxClick(object sender, RoutedEventArgs e)
        {
            // Same lazy build-and-reuse pattern as the input mux.
            if (outputMuxControlPopUp == null)
            {
                outputMuxControlPopUp = new TAS5721OutputMuxControlPopUp(propAccess);
                outputMuxControlPopUp.Owner = ControlConsoleGUI.MainForm;
            }
            outputMuxControlPopUp.ShowDialog();
        }
	}
}
