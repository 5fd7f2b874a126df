/*
 * Shows a block diagram tab for a TAS5760xx device: it forwards popup open, apply and close
 * requests to a shared PopUpGUIManager and hosts two modal gain dialogs of its own.
 * InitializeInstance must run before anything else, because it stores the property access object,
 * builds the digital and analog gain dialogs owned by the main form, binds the three digital
 * sliders to named properties and subscribes to their change events. Left and right volume changes
 * are mirrored to each other while ganged. The processor button switches the main window to the
 * Registers tab and shows a hand cursor while hovered.
 */
using System;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class TAS5760BlockDiagramTab : System.Windows.Controls.UserControl, IUserTabControl, IProcessFlowTabControl
    {
        private IPropertyAccess propAccess;
        /// <summary>
        /// Holds the cursor captured on mouse enter so that mouse leave can restore it; it stays
        /// null until the first enter.
        /// </summary>
        private System.Windows.Input.Cursor saveCursor;

        private DigitalGain dgPopup;
        private AnalogGain agPopup;

        public PopUpGUIManager PopUpManager { get; set; }

        public TAS5760BlockDiagramTab()
        {
            InitializeComponent();
        }

        #region IUserTabControl Members

        public string InstanceName { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string tabDLLPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            InstanceName            = "TAS5760xx Block Diagram";
            PopUpManager            = guiManager;
            propAccess              = pAccess;

            // Both dialogs are built once here and reused by every button click, so slider
            // bindings and handlers are set up only once per initialization.
            dgPopup = new DigitalGain(propAccess) { Owner = ControlConsoleGUI.MainForm };
            agPopup = new AnalogGain(propAccess) { Owner = ControlConsoleGUI.MainForm };

            // Init DigitalGain Gui Components
            dgPopup.leftSlider.Init( "Vol1", "Volume", propAccess, InstanceName, 1 );
            // Both volume sliders share the property type "Volume" and differ only by instance
            // name, which is how the volume handler tells them apart.
            dgPopup.rightSlider.Init( "Vol2", "Volume", propAccess, InstanceName, 1 );
            dgPopup.clipperSlider.Init( "DigitalClipper1", "DigitalClipper", propAccess, InstanceName, 1 );

            // Add handlers
            dgPopup.leftSlider.PropertyChange += VolumePropertyHasChanged;
            // Left and right share one handler, so ganging logic lives in a single place.
            dgPopup.rightSlider.PropertyChange += VolumePropertyHasChanged;
            dgPopup.clipperSlider.PropertyChange += DigitalClipperPropertyHasChanged;

            return true;
        }

        public void OpenGui(string component, string gui)
        {
            // Open supporting GUI
            PopUpManager.OpenPopUpGui(gui, component, InstanceName);
        }

        public void OpenGuiSilent( string component, string gui )
        {
            PopUpManager.CreatePopUpGUI( gui, component, propAccess, InstanceName );
        }

        public void Apply(string gui)
        {
            PopUpManager.Apply(gui);
        }

        public void CloseGuis()
        {
            PopUpManager.ClosePopups();
        }

        #endregion

        /// <summary>
        /// Mirrors a volume change to the opposite slider only when the changed instance reports
        /// IsGanged as true; bool.Parse throws if that property is not a true/false string. Any
        /// instance other than the left one is treated as the right, so its value goes to the left
        /// slider.
        /// </summary>
        private void VolumePropertyHasChanged( object sender, SimpleSliderPropertyChangeEventArgs data )
        {
            if (bool.Parse(propAccess.GetPropertyValue(data.InstanceName, "IsGanged")))
            {
                if (data.InstanceName == dgPopup.leftSlider.InstanceName)
                    dgPopup.rightSlider.SetValue( data.NewValue );
                else
                    dgPopup.leftSlider.SetValue( data.NewValue );
            }
        }

        private void DigitalClipperPropertyHasChanged(object sender, SimpleSliderPropertyChangeEventArgs data)
        {
            // Writes the new clipper value into the clipper slider.
            dgPopup.clipperSlider.SetValue( data.NewValue );
        }
        #region IUserTabControl Members

        public string[] GetMenuItems()
        {
            // Returns null rather than an empty array when no menu items are offered.
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {

        }

        public void TabCall(string call, ref object value)
        {
            switch (call)
            {
                case "Cleanup":
                    this.Cleanup();
                    break;

                case "OpenGUI":
                    // OpenGUI expects a string array of component and gui, with an optional third
                    // visibility flag. For example, {"Vol1","Volume","False"} calls OpenGuiSilent,
                    // while "True" or an unparsable flag opens the popup visibly. Any other shape
                    // does nothing.
                    if (value is string[] && ((string[])value).Length == 2)
                        this.OpenGui(((string[])value)[0], ((string[])value)[1]);
                    else if (value is string[] && ((string[])value).Length == 3)
                    {
                        bool isVisible;
                        if (bool.TryParse(((string[])value)[2], out isVisible))
                        {
                            if (!isVisible)
                                this.OpenGuiSilent(((string[])value)[0], ((string[])value)[1]);
                            else
                                this.OpenGui(((string[])value)[0], ((string[])value)[1]);
                        }
                        else
                            this.OpenGui(((string[])value)[0], ((string[])value)[1]);
                    }
                        
                    break;

                case "CloseGUI":
                    this.CloseGuis();
                    break;

                case "ApplyGUI":
                    // ApplyGUI takes the gui name as a plain string; any other value type is
                    // ignored.
                    if (value is String)
                        this.Apply((String)value);
                    break;

                default:
                    break;
            }
        }

        public void OnTabsLoaded()
        {
        }

        public bool CanConnect(ref string error)
        {
            // Always reports that a connection is possible and leaves error unchanged.
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        public void OnConnectionCompleted()
        {
        }

        #endregion

        private void BtnProcessorClick(object sender, System.EventArgs e)
        {
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("Registers");
        }

        private void BtnProcessorMouseEnter(object sender, System.EventArgs e)
        {
            // The current cursor is saved before the hand replaces it, so mouse leave can put it
            // back.
            saveCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, System.EventArgs e)
        {
            this.Cursor = saveCursor;
        }

        #region IUserTabControl Members


        public void Cleanup()
        {

        }

        #endregion

        private void BtnVolumeClick( object sender, System.Windows.RoutedEventArgs e )
        {
            // Opens the shared digital gain dialog modally, so this call blocks until it closes.
            dgPopup.ShowDialog();
        }

        private void BtnAnalogGainClick( object sender, System.Windows.RoutedEventArgs e )
        {
            agPopup.ShowDialog();
        }
    }
}
