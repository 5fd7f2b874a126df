/*
 * Draws an audio processor's signal-flow diagram as a WPF user control and binds each block to a
 * shared IPropertyAccess store: volume sliders, level controls, channel and mixer knobs, mux
 * switches, biquads, DRCs, a system-mode control and three response graphs. InitializeInstance
 * must run first. It stores the property access, subscribes to its change events, initializes
 * every block, fills the sample-rate list and copies framework coefficient settings to the
 * biquads. After that, every store change reaches ComponentPropertyChanged, which re-reads mux
 * selections and gains, dims blocks and wires that carry no signal, and rebuilds the component
 * lists the three graphs plot. TabCall is the single entry point for outside requests such as
 * volume configurations, selection highlights, biquad ganging and pop-up windows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class TAS5721ProcessFlowTab : UserControl, IUserTabControl, IProcessFlowTabControl
    {
        #region Constants
        /// <summary>
        /// Opacity for an element on an active signal path; screenshot mode forces this value on
        /// every element.
        /// </summary>
        private const double OpEnable = 1.0;
        /// <summary>
        /// Opacity for an element that carries no signal. SetVisible dims elements rather than
        /// hiding them, so they keep their layout place.
        /// </summary>
        private const double OpDisable = 0.2;
        /// <summary>
        /// Left-margin shift for a BQ label when it is ganged. It is subtracted on SetGanging and
        /// added back on ClearGanging, so one set followed by one clear returns the label to where
        /// it started. Two sets with no clear in between move it twice.
        /// </summary>
        private const Double labelShiftWidth = 6.0;
        #endregion

        #region Class Variables
        /// <summary>
        /// Assigned in InitializeInstance. Nearly every method below calls through it, so any call
        /// that reaches them before initialization throws a NullReferenceException.
        /// </summary>
        private IPropertyAccess propAccess;
        /// <summary>
        /// Display strings for the sample-rate combo box. Each must match a case label in
        /// CbSampleRateSelectedIndexChanged exactly, or selecting it throws. The framework's stored
        /// SampleRate value is also assigned straight to SelectedItem, so it selects something only
        /// when it equals one of these strings.
        /// </summary>
        private List<string> rates = new List<string> { "8kHz", "16kHz", "24kHz", "32kHz", "44.1kHz", "48kHz", "88.2kHz", "96kHz", "176.4kHz", "192kHz" };
        /// <summary>
        /// Folder that contains dllPath, with a DLLs subfolder appended, as built in
        /// InitializeInstance.
        /// </summary>
        private string dllDirectory;
        /// <summary>
        /// Active volume configuration, 0 through 3. It picks the slider colours in UpdateVolume
        /// and which sliders are mirrored in VolumePropertyHasChanged. Any other value is still
        /// written to the store, but no images change and no sliders are linked.
        /// </summary>
        private int volConfigIndex;
        /// <summary>
        /// Cleared by the first GetMenuItems call; nothing else reads it.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// Name last passed for the DRC group (DRC1, DRC2 or DRCNone), kept so the next selection
        /// can clear that block's border. It is null before the first selection, which matches no
        /// case.
        /// </summary>
        private string currentSelectedDRCComponent;
        /// <summary>
        /// Name last passed for the biquad and graph group, including BQNone. It serves the same
        /// purpose for the red highlight as the DRC field does for the lime one.
        /// </summary>
        private string currentSelectedBQComponent;
        #endregion

        #region UserTabControl interface code
        /// <summary>
        /// Builds the XAML-declared child controls. None of them are bound to data until
        /// InitializeInstance runs.
        /// </summary>
        public TAS5721ProcessFlowTab()
        {
            InitializeComponent();
            // Screenshot mode gives the tab a plain white background. SetVisible likewise shows
            // every element at full opacity in this mode.
            if (ControlConsoleGUI.MainForm.ScreenShotMode)
                Background = Brushes.White;
        }

        /// <summary>
        /// Fixed display name set in InitializeInstance. It prefixes every splash and error message
        /// and is handed to the blocks and the pop-up manager.
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// Pop-up manager passed to InitializeInstance. The OpenGui, OpenGuiSilent, Apply and
        /// CloseGuis wrappers all forward to it.
        /// </summary>
        public PopUpGUIManager PopUpManager { get; set; }

        /// <summary>
        /// Any exception thrown during setup is caught, reported to the main form's output with the
        /// exception message, and turned into a false result. Blocks initialized before the failure
        /// stay initialized, and the ComponentPropertyChanged subscription stays in place.
        /// </summary>
        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            try
            {
                #region Set Class Level Properties
                InstanceName = "TAS5721xx Process Flow";
                volConfigIndex = 0;
                // Takes the folder part of dllPath. The blocks below receive this same folder,
                // without the DLLs suffix, as their first argument.
                dllDirectory = Path.GetDirectoryName(dllPath);
                dllDirectory = Path.Combine(dllDirectory, "DLLs");

                // set popup manager
                PopUpManager = guiManager;
                
                // set our prop access
                propAccess = pAccess;
                // From here on, every property change in the store runs ComponentPropertyChanged,
                // including changes this tab makes itself.
                propAccess.PropertyChange += new PropertyChangeHandler(ComponentPropertyChanged);
                #endregion

                #region Main Setup
                #region Volume Controls
                // Each component load is announced on the splash screen before its Init call, so a
                // hang or failure can be traced to the last message shown.
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Volume1"));
                // All four volume sliders bind to properties of one component,
                // VolumeConfiguration. Each slider's PropertyChange event goes to
                // VolumePropertyHasChanged, which mirrors a value onto the partner slider of the
                // active configuration.
                vol1.Init("VolumeConfiguration", "Vol1_Value", propAccess, false, InstanceName);
                vol1.PropertyChange += VolumePropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Volume2"));
                vol2.Init("VolumeConfiguration", "Vol2_Value", propAccess, false, InstanceName);
                vol2.PropertyChange += VolumePropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Volume3"));
                vol3.Init("VolumeConfiguration", "Vol3_Value", propAccess, false, InstanceName);
                vol3.PropertyChange += VolumePropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Volume4"));
                vol4.Init("VolumeConfiguration", "Vol4_Value", propAccess, false, InstanceName);
                vol4.PropertyChange += VolumePropertyHasChanged;
                #endregion
                #region Other Level Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Pre Output"));
                // Pre Output and Post Output take the tab name and a trailing 2. Master uses the
                // same trailing 2 but no tab name; TabCall later reads its Mute, InstanceName and
                // PropName.
                preOutput.Init("Pre Output", "Volume", propAccess, InstanceName, 2);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Post Output"));
                postOutput.Init("Post Output", "Volume", propAccess, InstanceName, 2);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Master"));
                master.Init("Master", "Volume", propAccess, 2);
                #endregion 
                #region Chan Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Chan1(Chan1_Gain,Ch2_Gain)"));
                // Each Chan component is split across two knob controls. chan1 and chan2 bind
                // Ch4_Gain and Ch3_Gain, while scale1 and scale2 bind Ch2_Gain and Ch1_Gain of the
                // same Chan1 and Chan2 components. SetGraphVisible appends gains to the graph
                // lists in these same pairs.
                chan1.Init(Path.GetDirectoryName(dllPath), "Chan1", "Ch4_Gain", "Ch3_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Chan2(Chan1_Gain,Ch2_Gain)"));
                chan2.Init(Path.GetDirectoryName(dllPath), "Chan2", "Ch4_Gain", "Ch3_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Chan1(Chan3_Gain,Ch4_Gain)"));
                scale1.Init(Path.GetDirectoryName(dllPath), "Chan1", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Chan2(Chan3_Gain,Ch4_Gain)"));
                scale2.Init(Path.GetDirectoryName(dllPath), "Chan2", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Chan3(Chan1_Gain,Ch2_Gain)"));
                // chan3 binds only Ch2_Gain and Ch1_Gain of Chan3.
                chan3.Init(Path.GetDirectoryName(dllPath), "Chan3", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                #endregion
                #region Mix Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mix1"));
                // Mix1 through Mix3 each take three gains, Ch3, Ch2 and Ch1. Mix4 takes only Ch2
                // and Ch1, which ComponentPropertyChanged reads only in 2.1 mode.
                mix1.Init(Path.GetDirectoryName(dllPath), "Mix1", "Ch3_Gain", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mix2"));
                mix2.Init(Path.GetDirectoryName(dllPath), "Mix2", "Ch3_Gain", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mix3"));
                mix3.Init(Path.GetDirectoryName(dllPath), "Mix3", "Ch3_Gain", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mix4"));
                mix4.Init(Path.GetDirectoryName(dllPath), "Mix4", "Ch2_Gain", "Ch1_Gain", @"Images\Knob{0}.dat", @"Images\Knob{0}.dat", propAccess);
                #endregion
                #region Mux Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mux1"));
                // Mux1 and Mux2 both bind MuxEQConfiguration, and Mux4 and Mux5 both bind
                // MuxDRCConfiguration. Their switches are subscribed to MuxPropertyHasChanged,
                // which keeps each pair in the same position. Mux3 binds its own MuxSelect
                // property and is not linked to any other mux.
                mux1.Init(Path.GetDirectoryName(dllPath), "MuxEQConfiguration", "Mux1", @"Images\BlueMux{0}.dat", propAccess, true);
                mux1.Switch1.PropertyChange += MuxPropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mux2"));
                mux2.Init(Path.GetDirectoryName(dllPath), "MuxEQConfiguration", "Mux2", @"Images\BlueMux{0}.dat", propAccess, true);
                mux2.Switch1.PropertyChange += MuxPropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mux3"));
                mux3.Init(Path.GetDirectoryName(dllPath), "Mux3", "MuxSelect", @"Images\Mux{0}.dat", propAccess, true);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mux4"));
                mux4.Init(Path.GetDirectoryName(dllPath), "MuxDRCConfiguration", "Mux4", @"Images\RedMux{0}.dat", propAccess, true);
                mux4.Switch1.PropertyChange += MuxPropertyHasChanged;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Mux5"));
                mux5.Init(Path.GetDirectoryName(dllPath), "MuxDRCConfiguration", "Mux5", @"Images\RedMux{0}.dat", propAccess, true);
                mux5.Switch1.PropertyChange += MuxPropertyHasChanged;
                #endregion
                #region Biquad Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ1"));
                // Biquads receive the pop-up manager so they can open their own editing windows.
                // SetCeofWidthQForComponents later pushes the framework coefficient settings to
                // all eleven.
                bq1.Init(Path.GetDirectoryName(dllPath), "BQ1", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ2"));
                bq2.Init(Path.GetDirectoryName(dllPath), "BQ2", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ3"));
                bq3.Init(Path.GetDirectoryName(dllPath), "BQ3", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ4"));
                bq4.Init(Path.GetDirectoryName(dllPath), "BQ4", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ5"));
                bq5.Init(Path.GetDirectoryName(dllPath), "BQ5", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ6"));
                bq6.Init(Path.GetDirectoryName(dllPath), "BQ6", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ7"));
                bq7.Init(Path.GetDirectoryName(dllPath), "BQ7", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ8"));
                bq8.Init(Path.GetDirectoryName(dllPath), "BQ8", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ9"));
                bq9.Init(Path.GetDirectoryName(dllPath), "BQ9", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ10"));
                bq10.Init(Path.GetDirectoryName(dllPath), "BQ10", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "BQ11"));
                bq11.Init(Path.GetDirectoryName(dllPath), "BQ11", propAccess, InstanceName, guiManager);
                #endregion
                #region DRC Controls
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "DRC1"));
                // The two DRC blocks are highlighted in lime by SelectedComponentChange,
                // separately from the biquad group.
                drc1.Init(Path.GetDirectoryName(dllPath), "DRC1", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "DRC2"));
                drc2.Init(Path.GetDirectoryName(dllPath), "DRC2", propAccess, InstanceName, guiManager);
                #endregion
                #region System Control
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "SystemControl"));
                // System control owns the Mode property. When Mode equals "2.1",
                // ComponentPropertyChanged enables Mix4 and the third graph.
                systemControl1.Init("SystemControl", propAccess, InstanceName);
                #endregion
                #region Graphs
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Graph1"));
                // Each graph's ComponentList property is rewritten by ComponentPropertyChanged
                // whenever the routing changes.
                compGraph1.Init(Path.GetDirectoryName(dllPath), "Graph1", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Graph2"));
                compGraph2.Init(Path.GetDirectoryName(dllPath), "Graph2", propAccess, InstanceName, guiManager);
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("{0} Tab - Loading Component {1} ...", InstanceName, "Graph3"));
                compGraph3.Init(Path.GetDirectoryName(dllPath), "Graph3", propAccess, InstanceName, guiManager);
                #endregion

                // Runs after every block is initialized, because selecting the stored rate can go
                // through the selection-changed handler and write CurrentRate to all blocks.
                FillSampleRateComboBox();
                // Copies the framework's coefficient settings into the biquads once the biquads
                // exist.
                SetCeofWidthQForComponents();
                // Applies volume configuration 0 and writes it to the store, since volConfigIndex
                // was reset above.
                UpdateVolume();
                #endregion
            }
            catch (Exception error)
            {
                // Reports only the exception message, prefixed with the tab name.
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("{0} Tab - Failed to load, {1}", InstanceName, error.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the named pop-up visibly. TabCall's OpenGUI uses this for two-element requests and
        /// for three-element requests whose flag is not false.
        /// </summary>
        public void OpenGui(string component, string gui)
        {
            PopUpManager.OpenPopUpGui(gui, component, InstanceName);
        }

        /// <summary>
        /// Creates the pop-up through the manager with this tab's property access, without the
        /// visible open call. Used when the OpenGUI flag parses as false.
        /// </summary>
        public void OpenGuiSilent(string component, string gui)
        {
            PopUpManager.CreatePopUpGUI(gui, component, propAccess, InstanceName);
        }

        public void Apply(string gui)
        {
            PopUpManager.Apply(gui);
        }

        public void CloseGuis()
        {
            PopUpManager.ClosePopups();
        }

        /// <summary>
        /// Returns null on every call, so this tab adds no menu items. The first call also clears
        /// firstTime.
        /// </summary>
        public string[] GetMenuItems()
        {
            if (!firstTime)
                return null;

            firstTime = false;
            return null;
        }

        /// <summary>
        /// The tab has no menu items, so menu calls do nothing.
        /// </summary>
        public void MenuItemCall(string menuItemName)
        {

        }

        /// <summary>
        /// Turns the chosen display string into a rate token for the blocks and then stores the
        /// display string itself as the framework SampleRate. Fractional rates drop their decimal
        /// part: 44.1kHz gives Rate44, 88.2kHz gives Rate88 and 176.4kHz gives Rate176. A string
        /// with no case throws, and an empty selection makes the ToString call throw a
        /// NullReferenceException.
        /// </summary>
        private void CbSampleRateSelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            string rate = cbSampleRate.SelectedItem.ToString();
            switch (rate)
            {
                case "8kHz":
                    SetRateForComponents("Rate8");
                    break;
                case "12kHz":
                    SetRateForComponents("Rate12");
                    break;
                case "16kHz":
                    SetRateForComponents("Rate16");
                    break;
                case "24kHz":
                    SetRateForComponents("Rate24");
                    break;
                case "32kHz":
                    SetRateForComponents("Rate32");
                    break;
                case "44.1kHz":
                    SetRateForComponents("Rate44");
                    break;
                case "48kHz":
                    SetRateForComponents("Rate48");
                    break;
                case "88.2kHz":
                    SetRateForComponents("Rate88");
                    break;
                case "96kHz":
                    SetRateForComponents("Rate96");
                    break;
                case "176.4kHz":
                    SetRateForComponents("Rate176");
                    break;
                case "192kHz":
                    SetRateForComponents("Rate192");
                    break;
                default:
                    throw new Exception("Selected CurrentRate not supported.");
            }

            // This write raises a Framework/SampleRate change, and ComponentPropertyChanged
            // answers it by assigning the same string to SelectedItem. That item is already
            // selected, so the selection does not change again and the round trip ends here.
            propAccess.SetPropertyValue(propAccess.GetFrameworkComponent(), "SampleRate", rate.ToString());
        }


        /// <summary>
        /// Appends every entry in rates on each call, so a second call would list each rate twice.
        /// It then selects the framework's stored SampleRate string.
        /// </summary>
        public void FillSampleRateComboBox()
        {
            foreach (string item in rates)
            {
                cbSampleRate.Items.Add(item);
            }

            string fram = propAccess.GetFrameworkComponent();
            string curRate = propAccess.GetPropertyValue(fram, "SampleRate");
            // If the stored value matches none of the list strings, the selection stays empty and
            // no rate is pushed to the blocks.
            cbSampleRate.SelectedItem = curRate;
        }

        /// <summary>
        /// Writes the same rate token to the CurrentRate property of every volume, biquad, channel,
        /// mixer, graph, DRC and level block. The null checks skip any control that does not exist.
        /// The muxes, scale1, scale2 and the system control are not sent the rate.
        /// </summary>
        private void SetRateForComponents(string rate)
        {
            if (vol1 != null) { propAccess.SetPropertyValue(vol1.InstanceName, "CurrentRate", rate); }
            if (vol2 != null) { propAccess.SetPropertyValue(vol2.InstanceName, "CurrentRate", rate); }
            if (vol3 != null) { propAccess.SetPropertyValue(vol3.InstanceName, "CurrentRate", rate); }
            if (vol4 != null) { propAccess.SetPropertyValue(vol4.InstanceName, "CurrentRate", rate); }

            if (bq1 != null) { propAccess.SetPropertyValue(bq1.InstanceName, "CurrentRate", rate); }
            if (bq2 != null) { propAccess.SetPropertyValue(bq2.InstanceName, "CurrentRate", rate); }
            if (bq3 != null) { propAccess.SetPropertyValue(bq3.InstanceName, "CurrentRate", rate); }
            if (bq4 != null) { propAccess.SetPropertyValue(bq4.InstanceName, "CurrentRate", rate); }
            if (bq5 != null) { propAccess.SetPropertyValue(bq5.InstanceName, "CurrentRate", rate); }
            if (bq6 != null) { propAccess.SetPropertyValue(bq6.InstanceName, "CurrentRate", rate); }
            if (bq7 != null) { propAccess.SetPropertyValue(bq7.InstanceName, "CurrentRate", rate); }
            if (bq8 != null) { propAccess.SetPropertyValue(bq8.InstanceName, "CurrentRate", rate); }
            if (bq9 != null) { propAccess.SetPropertyValue(bq9.InstanceName, "CurrentRate", rate); }
            if (bq10 != null) { propAccess.SetPropertyValue(bq10.InstanceName, "CurrentRate", rate); }
            if (bq11 != null) { propAccess.SetPropertyValue(bq11.InstanceName, "CurrentRate", rate); }

            if (chan1 != null) { propAccess.SetPropertyValue(chan1.InstanceName, "CurrentRate", rate); }
            if (chan2 != null) { propAccess.SetPropertyValue(chan2.InstanceName, "CurrentRate", rate); }
            if (chan3 != null) { propAccess.SetPropertyValue(chan3.InstanceName, "CurrentRate", rate); }

            if (mix1 != null) { propAccess.SetPropertyValue(mix1.InstanceName, "CurrentRate", rate); }
            if (mix2 != null) { propAccess.SetPropertyValue(mix2.InstanceName, "CurrentRate", rate); }
            if (mix3 != null) { propAccess.SetPropertyValue(mix3.InstanceName, "CurrentRate", rate); }
            if (mix4 != null) { propAccess.SetPropertyValue(mix4.InstanceName, "CurrentRate", rate); }

            if (compGraph1 != null) { propAccess.SetPropertyValue(compGraph1.InstanceName, "CurrentRate", rate); }
            if (compGraph2 != null) { propAccess.SetPropertyValue(compGraph2.InstanceName, "CurrentRate", rate); }
            if (compGraph3 != null) { propAccess.SetPropertyValue(compGraph3.InstanceName, "CurrentRate", rate); }

            if (drc1 != null) { propAccess.SetPropertyValue(drc1.InstanceName, "CurrentRate", rate); }
            if (drc2 != null) { propAccess.SetPropertyValue(drc2.InstanceName, "CurrentRate", rate); }

            if (master != null) { propAccess.SetPropertyValue(master.InstanceName, "CurrentRate", rate); }
            if (postOutput != null) { propAccess.SetPropertyValue(postOutput.InstanceName, "CurrentRate", rate); }
            if (preOutput != null) { propAccess.SetPropertyValue(preOutput.InstanceName, "CurrentRate", rate); }
        }

        /// <summary>
        /// Reads CoefWidth and CoefDefaultQ from the framework component once and copies both
        /// strings, unchanged, to each of the eleven biquads. Later framework changes are not
        /// forwarded by this method.
        /// </summary>
        private void SetCeofWidthQForComponents()
        {
            string framework = propAccess.GetFrameworkComponent();
            string coefWidth = propAccess.GetPropertyValue(framework, "CoefWidth");
            string coefDefaultQ = propAccess.GetPropertyValue(framework, "CoefDefaultQ");

            if (bq1 != null) { propAccess.SetPropertyValue(bq1.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq1.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq2 != null) { propAccess.SetPropertyValue(bq2.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq2.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq3 != null) { propAccess.SetPropertyValue(bq3.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq3.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq4 != null) { propAccess.SetPropertyValue(bq4.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq4.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq5 != null) { propAccess.SetPropertyValue(bq5.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq5.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq6 != null) { propAccess.SetPropertyValue(bq6.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq6.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq7 != null) { propAccess.SetPropertyValue(bq7.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq7.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq8 != null) { propAccess.SetPropertyValue(bq8.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq8.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq9 != null) { propAccess.SetPropertyValue(bq9.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq9.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq10 != null) { propAccess.SetPropertyValue(bq10.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq10.InstanceName, "CoefDefaultQ", coefDefaultQ); }
            if (bq11 != null) { propAccess.SetPropertyValue(bq11.InstanceName, "CoefWidth", coefWidth); propAccess.SetPropertyValue(bq11.InstanceName, "CoefDefaultQ", coefDefaultQ); }
        }

        /// <summary>
        /// does special control logic for special tab calls, and calls the apropriate control call for controls
        /// </summary>
        /// <param name="call"></param>
        /// <param name="value"></param>
        public void TabCall(string call, ref object value)
        {
            // A call name with no case is ignored, and value is left as it was.
            switch (call)
            {
                case "Configurations":
                    // Mutes master while the volume configuration changes. The previous mute state
                    // is restored only if master was unmuted to begin with, so a master that was
                    // already muted stays muted.
                    bool change = false;
                    if (master.Mute != true)
                    {
                        change = true;
                        master.Mute = true;
                    }

                    // int.Parse throws on a null or non-numeric value. The exception leaves
                    // TabCall before the mute is restored, so in that case master stays muted.
                    volConfigIndex = int.Parse(value as string);
                    UpdateVolume();

                    if (change)
                        master.Mute = false;
                    break;
                case "SelectedComponent":
                    // Moves the selection highlight; the value must be a component name string.
                    SelectedComponentChange(value as string);
                    break;
                case "SetMaster":
                    // Does nothing until master exists.
                    if (master == null)
                        break;

                    // A value that is not a boxed double sets master to -10.0 instead. The number
                    // is stored in the string form that ToString produces.
                    propAccess.SetPropertyValue(master.InstanceName, master.PropName, ((value is double) ? ((double)value) : -10.0).ToString());
                    break;
                case "StateOfAllControls":
                    // Forces a full diagram refresh first. The name ALL passes the component
                    // filter in ComponentPropertyChanged, so the opacities are current before the
                    // controls are collected.
                    List<UIElement> controls = new List<UIElement>();
                    ComponentPropertyChanged(null, new PropertyChangeEventArgs("ALL", "ALL", "ALL"));
                    GetChildrenControls(controls, this);
                    // The list of controls goes back to the caller through the ref parameter,
                    // replacing the value it passed in.
                    value = controls;
                    break;
                case "ControlEnabled":
                    // Replaces the value with the element that has that XAML name. The result is
                    // null if no such name exists or the named object is not a UIElement.
                    value = FindName(value as string) as UIElement;
                    break;
                case "SetGanging":
                    // Both ganging calls expect a component name whose ActiveGangList property
                    // lists the biquads to link.
                    InitializeComponentGang(value as string);
                    break;
                case "ClearGanging":
                    ClearComponentGang(value as string);
                    break;
                case "OpenGUI":
                    // A two-element array opens the pop-up. A three-element array opens it
                    // silently only when its third element parses as false (bool.TryParse ignores
                    // case), and visibly otherwise. Any other length, or a value that is not a
                    // string array, does nothing.
                    string[] vals = value as string[];
                    if (vals != null && vals.Length == 2)
                    {
                        OpenGui(vals[0], vals[1]);
                    }
                    else if (vals != null && vals.Length == 3)
                    {
                        bool t;

                        if (bool.TryParse(vals[2], out t))
                        {
                            if (t == false)
                                OpenGuiSilent(vals[0], vals[1]);
                            else
                                OpenGui(vals[0], vals[1]);
                        }
                        else
                        {
                            OpenGui(vals[0], vals[1]);
                        }
                    }
                    break;
                case "CloseGUI":
                    // Closes all pop-ups held by the manager.
                    CloseGuis();
                    break;
                case "ApplyGUI":
                    // Applies a pop-up by name; a value that is not a string is ignored.
                    string gui = value as string;
                    if (gui != null)
                        Apply(gui);
                    break;
            }
        }

        /// <summary>
        /// Connection hooks do nothing, and CanConnect always allows a connection without setting
        /// an error.
        /// </summary>
        public void OnTabsLoaded() { }
        public bool CanConnect(ref string error) { return true; }
        public void OnConnectionChanged(string mode, bool isConnected) { }
        public void OnConnectionCompleted() { }
        #endregion

        #region Special Call Helper Functions
        /// <summary>
        /// Walks the logical tree depth-first and adds the matching elements after their
        /// descendants, so nested controls come before the controls that contain them. Only the
        /// listed block types and Path and Ellipse shapes are collected. Logical children that are
        /// not DependencyObjects, such as plain strings, are skipped.
        /// </summary>
        private static void GetChildrenControls(List<UIElement> controlList, DependencyObject c)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(c))
            {
                if (child is DependencyObject)
                {
                    GetChildrenControls(controlList, (DependencyObject)child);

                    if (child is BiquadControl || child is LightMasterSliderControl || child is LightSliderControl ||
                        child is DRCControl || child is MuxSwitchControl || child is SliderControl || child is SwitchControl ||
                        child is ThreeChanKnobControl || child is TwoChanKnobControl || child is CompGraphControl
                        || child is System.Windows.Shapes.Path || child is System.Windows.Shapes.Ellipse)
                        controlList.Add((UIElement)child);
                }
            }
        }
        #endregion

        #region Component Property Changed
        /// <summary>
        /// Keeps the diagram in step with the store. It forwards scripts, syncs the rate box and,
        /// for routing-related components, recomputes which blocks, wires, labels and connectors
        /// carry signal and which components each graph plots. It reads all its inputs fresh from
        /// propAccess on every call, so the result depends only on the current store values and not
        /// on data.Value.
        /// </summary>
        private void ComponentPropertyChanged(object sender, PropertyChangeEventArgs data)
        {
            if (data.ComponentName == "Model" && data.PropertyName == "RunScript")
            {
                // The script text is split on newline characters only. For example, "a\nb" becomes
                // two lines, "a" and "b", while a carriage return before a newline stays at the
                // end of its line. The resulting list is broadcast to every tab.
                object newValue = new List<string>(data.Value.Split('\n'));
                ControlConsoleGUI.MainForm.PrimarySetup.SendCallToAllTabs("RunScriptLinesSync", ref newValue);
            }
            if (data.ComponentName == "Framework" && data.PropertyName == "SampleRate")
            {
                // Keeps the combo box in step with the framework rate. The resulting selection
                // change calls back into CbSampleRateSelectedIndexChanged.
                cbSampleRate.SelectedItem = data.Value;
            }

            // The rest runs only when the component name contains one of these substrings, ALL
            // included. Contains matches substrings, so any name that merely includes "Mix1" or
            // "Chan2" also triggers a full refresh.
            if(!(data.ComponentName.Contains("Mux1") || data.ComponentName.Contains("Mux3") || data.ComponentName.Contains("Mux4") || data.ComponentName.Contains("Chan1")
                || data.ComponentName.Contains("Chan2") || data.ComponentName.Contains("Chan3") || data.ComponentName.Contains("Mix1") || data.ComponentName.Contains("Mix2")
                || data.ComponentName.Contains("Mix3") || data.ComponentName.Contains("Mix4") || data.ComponentName.Contains("ALL") || data.ComponentName.Contains("SystemControl"))) 
                return;

            // A MuxSelect of exactly "1" means position 1. Any other string, null included, counts
            // as position 2.
            int mux1Sel = propAccess.GetPropertyValue("Mux1", "MuxSelect") == "1" ? 1 : 2;
            int mux3Sel = propAccess.GetPropertyValue("Mux3", "MuxSelect") == "1" ? 1 : 2;
            int mux4Sel = propAccess.GetPropertyValue("Mux4", "MuxSelect") == "1" ? 1 : 2;

            // A gain counts as passing signal whenever it parses to anything but zero, so "0" and
            // "0.0" give false and "-3" gives true. A null or unparsable value throws, which ends
            // the refresh before any opacity changes.
            bool chan1Ch1 = double.Parse(propAccess.GetPropertyValue("Chan1", "Ch1_Gain")) != 0;
            bool chan1Ch2 = double.Parse(propAccess.GetPropertyValue("Chan1", "Ch2_Gain")) != 0;
            bool chan1Ch3 = double.Parse(propAccess.GetPropertyValue("Chan1", "Ch3_Gain")) != 0;
            bool chan1Ch4 = double.Parse(propAccess.GetPropertyValue("Chan1", "Ch4_Gain")) != 0;

            bool chan2Ch1 = double.Parse(propAccess.GetPropertyValue("Chan2", "Ch1_Gain")) != 0;
            bool chan2Ch2 = double.Parse(propAccess.GetPropertyValue("Chan2", "Ch2_Gain")) != 0;
            bool chan2Ch3 = double.Parse(propAccess.GetPropertyValue("Chan2", "Ch3_Gain")) != 0;
            bool chan2Ch4 = double.Parse(propAccess.GetPropertyValue("Chan2", "Ch4_Gain")) != 0;

            bool chan3Ch2 = double.Parse(propAccess.GetPropertyValue("Chan3", "Ch2_Gain")) != 0;
            bool chan3Ch1 = double.Parse(propAccess.GetPropertyValue("Chan3", "Ch1_Gain")) != 0;
            
            bool mix1Ch1 = double.Parse(propAccess.GetPropertyValue("Mix1", "Ch1_Gain")) != 0;
            bool mix1Ch2 = double.Parse(propAccess.GetPropertyValue("Mix1", "Ch2_Gain")) != 0;
            bool mix1Ch3 = double.Parse(propAccess.GetPropertyValue("Mix1", "Ch3_Gain")) != 0;
            
            bool mix2Ch1 = double.Parse(propAccess.GetPropertyValue("Mix2", "Ch1_Gain")) != 0;
            bool mix2Ch2 = double.Parse(propAccess.GetPropertyValue("Mix2", "Ch2_Gain")) != 0;
            bool mix2Ch3 = double.Parse(propAccess.GetPropertyValue("Mix2", "Ch3_Gain")) != 0;

            bool mix3Ch1 = double.Parse(propAccess.GetPropertyValue("Mix3", "Ch1_Gain")) != 0;
            bool mix3Ch2 = double.Parse(propAccess.GetPropertyValue("Mix3", "Ch2_Gain")) != 0;
            bool mix3Ch3 = double.Parse(propAccess.GetPropertyValue("Mix3", "Ch3_Gain")) != 0;

            // Only the exact string "2.1" enables 2.1 mode.
            bool sys21 = propAccess.GetPropertyValue("SystemControl", "Mode") == "2.1";

            // Mix4 gains count only in 2.1 mode. Outside it, both are false whatever their values,
            // so Mix4 feeds nothing into the paths below.
            bool mix4Ch2 = (double.Parse(propAccess.GetPropertyValue("Mix4", "Ch2_Gain")) == 0) ? false : sys21;
            bool mix4Ch1 = (double.Parse(propAccess.GetPropertyValue("Mix4", "Ch1_Gain")) == 0) ? false : sys21;

            // ch1Mix is true if any mixer feeds this input: Mix2 or Mix3 through their Ch1 gain,
            // or Mix4 through its Ch1. ch2Mix gathers Mix3 Ch3, Mix4 Ch2 and Mix2 Ch2 the same
            // way. Both drive many wires and blocks below.
            bool ch1Mix = mix2Ch1 || mix3Ch1 || mix4Ch1;
            bool ch2Mix = mix3Ch3 || mix4Ch2 || mix2Ch2;

            // Signal-presence flags, each built from the ones before it, so their order matters.
            // Example: with mux1Sel 1, mix2Ch3 true and every other gain zero, mux1Active is true,
            // chan1Path and mix1Active are false, and bq1Active is true through the mux1Sel == 1
            // term. bq8Active, mux2Active and bq2Active are false, and bq7Active is true through
            // mix2Ch3.
            bool mux1Active = mix2Ch3 || (ch1Mix && mux3Sel == 1);
            bool chan1Path = mux1Active && mux1Sel == 2 && chan1Ch1 && chan1Ch3;
            bool mix1Active = mix3Ch2 || (ch2Mix && mux1Sel == 2 && chan2Ch1 && chan2Ch3) || chan1Path;
            bool bq1Active = (mix1Active && mix1Ch2) || (mux1Active && mux1Sel == 2 && chan1Ch1 && chan1Ch4)
                || (mux1Active && mux1Sel == 2 && chan1Ch2) || (mux1Active && mux1Sel == 1);
            bool bq8Active = ch2Mix || ((mix3Ch2 || chan1Path) && mix1Ch3 && mux4Sel == 1);
            bool mux2Active = bq8Active || (mix1Active && mix1Ch3);
            bool bq2Active = (mux2Active && mux1Sel == 2 && chan2Ch1 && chan2Ch4) || (mix1Active && mix1Ch1)
                || (mux2Active && ((mux1Sel == 2 && chan2Ch2) || mux1Sel == 1)) || (mux3Sel == 2 && chan3Ch1 && ch1Mix);
            // BQ7 passes signal from Mix2 Ch3 directly, or from the mixer inputs when Mux3 and
            // Mux4 both sit at position 1.
            bool bq7Active = mix2Ch3 || (ch1Mix && mux3Sel == 1 && mux4Sel == 1);

            // bq1Line and bq2Line are narrower than bq1Active and bq2Active: they leave out the
            // Scale paths and the mux1Sel == 1 path. The Line flags dim the BQ1 and BQ2 blocks and
            // their own wires, while the Active flags drive the shared wires and connectors after
            // the channel stage.
            bool bq1Line = (mix1Active && mix1Ch2) || (mux1Active && mux1Sel == 2 && chan1Ch1 && chan1Ch4);
            bool bq2Line = (mux2Active && mux1Sel == 2 && chan2Ch1 && chan2Ch4) || (mix1Active && mix1Ch1);
            bool chan3Ch2Line = mux3Sel == 2 && chan3Ch2 && ch1Mix;
            // Mux5 carries signal only when Mix1 is active and its Ch3 gain is on.
            bool mux5Active = mix1Active && mix1Ch3;

            // Wires: each line element dims or brightens with the flag of the path it draws.
            SetVisible(lnBQ1_1, bq1Line);
            SetVisible(lnBQ2_1, bq2Line);
            SetVisible(lnBQ3_1, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(lnBQ4_1, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(lnBQ5_1, mux1Active && mux1Sel == 2);
            SetVisible(lnBQ6_1, mux2Active && mux1Sel == 2);
            SetVisible(lnBQ7_Out, bq7Active);
            SetVisible(lnBQ7_In, bq7Active);
            SetVisible(lnBQ8_Out, bq8Active);
            SetVisible(lnBQ8_In, bq8Active);
            SetVisible(lnBQ9_Out, mix1Active);
            SetVisible(lnBQ9_In, mix1Active);
            SetVisible(lnBQ10_In, ch1Mix);
            SetVisible(lnBQ11_In, ch1Mix);
            SetVisible(lnChan1_Ch1_1, mux1Active && mux1Sel == 2 && chan1Ch1 && chan1Ch4);
            SetVisible(lnChan1_Ch1_2, bq1Line);
            SetVisible(lnChan1_Ch2_1, chan1Path);
            SetVisible(lnChan2_Ch1_1, mux2Active && mux1Sel == 2 && chan2Ch1 && chan2Ch4);
            SetVisible(lnChan2_Ch1_2, bq2Line);
            SetVisible(lnChan2_Ch2_1, mux2Active && mux1Sel == 2 && chan2Ch1 && chan2Ch3);
            SetVisible(lnChan2_Ch2_2, (mux2Active && mux1Sel == 2 && chan2Ch1 && chan2Ch3) || chan1Path);
            SetVisible(lnChan3_Ch1_1, chan3Ch2Line);
            SetVisible(lnChan3_Ch2_1, mux3Sel == 2 && chan3Ch1 && ch1Mix);
            SetVisible(lnChan3Mux1BQ1_0, bq1Active || chan3Ch2Line);
            SetVisible(lnChan3Mux2BQ2_0, bq2Active);
            SetVisible(lnDRC1_Ch1_In, mix2Ch3);
            SetVisible(lnDRC1_Ch2_Out_1, ch2Mix);
            SetVisible(lnDRC1_Ch2_In, ch2Mix);
            SetVisible(lnDRC2_Ch1_In, mix3Ch2);
            SetVisible(lnDRC2_Ch2_In, ch1Mix);
            SetVisible(lnDRC2_Ch2_Out_1, ch1Mix);
            SetVisible(lnMix1_Ch1_1, mix1Active && mix1Ch3);
            SetVisible(lnMix1_Ch2_1, mix1Active && mix1Ch2);
            SetVisible(lnMix1_Ch3_1, mix1Active && mix1Ch1);
            SetVisible(lnMix2_Ch1_1, mix2Ch3);
            SetVisible(lnMix2_Ch2_1, mix2Ch2);
            SetVisible(lnMix2_Ch3_1, mix2Ch1);
            SetVisible(lnMix3_Ch1_1, mix3Ch3);
            SetVisible(lnMix3_Ch1_2, mix3Ch3);
            SetVisible(lnMix3_Ch1_3, mix3Ch3);
            SetVisible(lnMix3_Ch1_4, mix4Ch2 || mix3Ch3);
            SetVisible(lnMix3_Ch2_1, mix3Ch2);
            SetVisible(lnMix3_Ch2_2, mix3Ch2);
            SetVisible(lnMix3_Ch2_3, mix3Ch2);
            SetVisible(lnMix3_Ch2_4, mix3Ch2);
            SetVisible(lnMix3_Ch2_5, mix3Ch2);
            SetVisible(lnMix3_Ch3_1, mix3Ch1);
            SetVisible(lnMix4_Ch1_1, mix4Ch2);
            SetVisible(lnMix4_Ch1_2, mix4Ch2);
            SetVisible(lnMix4_Ch1_3, mix4Ch2);
            SetVisible(lnMix4_Ch1_4, mix4Ch2);
            SetVisible(lnMix4_Ch2_1, mix4Ch1);
            SetVisible(lnMix4_Ch2_2, mix4Ch1);
            SetVisible(lnMix4_Ch2_3, mix2Ch1 || mix3Ch1);
            SetVisible(lnMux1_Out, mux1Active);
            SetVisible(lnMux1_Sel0_1, mux1Active && mux1Sel == 1);
            SetVisible(lnMux1_Sel1_1, mux1Active && mux1Sel == 2);
            SetVisible(lnMux2_Out, mux2Active);
            SetVisible(lnMux2_Sel0_1, mux2Active && mux1Sel == 1);
            SetVisible(lnMux2_Sel1_1, mux2Active && mux1Sel == 2);
            SetVisible(lnMux3_Sel1_1, mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux3_Sel2_1, mux3Sel == 2 && ch1Mix);
            SetVisible(lnMux4_Sel1_1, mux4Sel == 1 && mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux4_Sel1_2, mux4Sel == 1 && mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux4_Sel1_3, mux4Sel == 1 && mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux4_Sel2_1, mux4Sel == 2 && mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux4_Sel2_2, mux3Sel == 1 && ch1Mix);
            SetVisible(lnMux5_Sel1_1, mux4Sel == 1 && mux5Active);
            SetVisible(lnMux5_Sel1_2, mux4Sel == 1 && mux5Active);
            SetVisible(lnMux5_Sel1_3, mux4Sel == 1 && mux5Active);
            SetVisible(lnMux5_Sel2_1, mux4Sel == 2 && mux5Active);
            SetVisible(lnMux5_Sel2_2, mux5Active);
            SetVisible(lnSAPL_1, bq1Active);
            SetVisible(lnScale1_Ch1_1, mux1Active && mux1Sel == 2 && chan1Ch2);
            SetVisible(lnScale1_Ch1_2, mux1Active && ((mux1Sel == 2 && chan1Ch2) || mux1Sel == 1));
            SetVisible(lnScale1_Ch2_1, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(lnScale2_Ch1_1, mux2Active && mux1Sel == 2 && chan2Ch2);
            SetVisible(lnScale2_Ch1_2, mux2Active && ((mux1Sel == 2 && chan2Ch2) || mux1Sel == 1));
            SetVisible(lnScale2_Ch2_1, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(lnVol1_out, mix2Ch3);
            SetVisible(lnVol1_In, mix2Ch3);
            SetVisible(lnVol2_out, ch2Mix);
            SetVisible(lnVol2_In, ch2Mix);
            SetVisible(lnVol3_out, mix3Ch2);
            SetVisible(lnVol3_In, mix3Ch2);
            SetVisible(lnVol4_out, ch1Mix);
            SetVisible(lnVol4_In, ch1Mix);
            // Blocks use the same conditions as their input wires above. When a condition here
            // changes, the matching wire and the label below need the same change, or the drawing
            // will disagree.
            SetVisible(bq1, bq1Line);
            SetVisible(bq2, bq2Line);
            SetVisible(bq3, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(bq4, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(bq5, mux1Active && mux1Sel == 2);
            SetVisible(bq6, mux2Active && mux1Sel == 2);
            SetVisible(bq7, bq7Active);
            SetVisible(bq8, bq8Active);
            SetVisible(bq9, mix1Active);
            SetVisible(bq10, ch1Mix);
            SetVisible(bq11, ch1Mix);
            SetVisible(chan1, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(chan2, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(chan3, mux3Sel == 2 && ch1Mix);
            SetVisible(drc1, ch2Mix || mix2Ch3);
            SetVisible(drc2, mix3Ch2 || ch1Mix);
            SetVisible(master, mix3Ch2 || ch1Mix || mix2Ch3 || ch2Mix);
            SetVisible(mix1, mix1Active);
            SetVisible(mux1, mux1Active);
            SetVisible(mux2, mux2Active);
            SetVisible(mux3, mix4Ch1 || mix2Ch1 || mix3Ch1);
            SetVisible(mux4, mux3Sel == 1 && ch1Mix);
            SetVisible(mux5, mux5Active);
            SetVisible(scale1, mux1Active && mux1Sel == 2);
            SetVisible(scale2, mux2Active && mux1Sel == 2);
            SetVisible(vol1, mix2Ch3);
            SetVisible(vol2, ch2Mix);
            SetVisible(vol3, mix3Ch2);
            SetVisible(vol4, ch1Mix);
            // Each label repeats its block's condition exactly.
            SetVisible(lblBQ1, bq1Line);
            SetVisible(lblBQ2, bq2Line);
            SetVisible(lblBQ3, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(lblBQ4, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(lblBQ5, mux1Active && mux1Sel == 2);
            SetVisible(lblBQ6, mux2Active && mux1Sel == 2);
            SetVisible(lblBQ7, bq7Active);
            SetVisible(lblBQ8, bq8Active);
            SetVisible(lblBQ9, mix1Active);
            SetVisible(lblBQ10, ch1Mix);
            SetVisible(lblBQ11, ch1Mix);
            SetVisible(lblChan1, mux1Active && mux1Sel == 2 && chan1Ch1);
            SetVisible(lblChan2, mux2Active && mux1Sel == 2 && chan2Ch1);
            SetVisible(lblChan3, mux3Sel == 2 && ch1Mix);
            SetVisible(lblDRC1, ch2Mix || mix2Ch3);
            SetVisible(lblDRC2, mix3Ch2 || ch1Mix);
            SetVisible(lblMaster, mix3Ch2 || ch1Mix || mix2Ch3 || ch2Mix);
            SetVisible(lblMix1, mix1Active);
            SetVisible(lblMux1, mux1Active);
            SetVisible(lblMux2, mux2Active);
            SetVisible(lblMux3, mix4Ch1 || mix2Ch1 || mix3Ch1);
            SetVisible(lblMux4, mux3Sel == 1 && ch1Mix);
            SetVisible(lblMux5, mux5Active);
            SetVisible(lblScale1, mux1Active && mux1Sel == 2);
            SetVisible(lblScale2, mux2Active && mux1Sel == 2);
            SetVisible(lblVol1, mix2Ch3);
            SetVisible(lblVol2, ch2Mix);
            SetVisible(lblVol3, mix3Ch2);
            SetVisible(lblVol4, ch1Mix);

            // Connector dots and the plus and minus images at the Mux4 and Mux5 outputs.
            SetVisible(cnBQ1_1, bq1Active);
            SetVisible(cnBq2_1, bq2Active);
            SetVisible(cnBQ7_In, mux1Active);
            SetVisible(cnBQ7_Out, bq7Active);
            SetVisible(cnBQ8_In, mux2Active);
            SetVisible(cnBQ8_Out, bq8Active);
            SetVisible(cnBQ9_Out, mix1Active);
            SetVisible(cnChan2_Ch1, bq2Line);
            SetVisible(cnChan1_Ch1, bq1Line);
            SetVisible(chChan3_Bq1, bq1Active || chan3Ch2Line);
            SetVisible(cnScale1_Ch1, mux1Active && ((mux1Sel == 2 && chan1Ch2) || mux1Sel == 1));
            SetVisible(cnScale2_Ch1, mux2Active && ((mux1Sel == 2 && chan2Ch2) || mux1Sel == 1));
            SetVisible(imgChan4_Minus, mux4Sel == 1 && mux3Sel == 1 && ch1Mix);
            SetVisible(imgChan4_Plus, mux4Sel == 1 && mux3Sel == 1 && ch1Mix);
            SetVisible(imgChan5_Minus, mux4Sel == 1 && mux5Active);
            SetVisible(imgChan5_Plus, mux4Sel == 1 && mux5Active);

            // Output, third graph and Mix4 appear only in 2.1 mode, independent of any gains.
            SetVisible(pOutput, sys21);
            SetVisible(lblGraph3, sys21);
            SetVisible(compGraph3, sys21);
            SetVisible(mix4, sys21);
            SetVisible(lblMix4, sys21);

            // One list per graph. Route 1 follows Mix2, route 2 follows Mix3 and route 3 follows
            // Mix4, so each graph plots only the components on its own mixer's path.
            StringBuilder rou1Str = new StringBuilder();
            StringBuilder rou2Str = new StringBuilder();
            StringBuilder rou3Str = new StringBuilder();

            // The routeNIn flags copy mux1Active for a single mixer. Only route 1 has the direct
            // Mix2 Ch3 input, which does not depend on Mux3.
            bool route1In = mix2Ch3 || (mix2Ch1 && mux3Sel == 1);
            bool route2In = mix3Ch1 && mux3Sel == 1;
            bool route3In = mix4Ch1 && mux3Sel == 1;
            // The flags from here to routeNMux2 copy chan1Path, mix1Active, bq8Active and
            // mux2Active, restricted to one route at a time.
            bool route1Chan1 = route1In && mux1Sel == 2 && chan1Ch1 && chan1Ch3;
            bool route2Chan1 = route2In && mux1Sel == 2 && chan1Ch1 && chan1Ch3;
            bool route3Chan1 = route3In && mux1Sel == 2 && chan1Ch1 && chan1Ch3;
            bool route1Mix1 = (mix2Ch2 && mux1Sel == 2 && chan2Ch1 && chan2Ch3) || route1Chan1;
            bool route2Mix1 = mix3Ch2 || (mix3Ch3 && mux1Sel == 2 && chan2Ch1 && chan2Ch3) || route2Chan1;
            bool route3Mix1 = (mix4Ch2 && mux1Sel == 2 && chan2Ch1 && chan2Ch3) || route3Chan1;
            bool route1Bq8 = mix2Ch2 || (route1Mix1 && mix1Ch3 && mux4Sel == 1);
            bool route2Bq8 = mix3Ch3 || (route2Mix1 && mix1Ch3 && mux4Sel == 1);
            bool route3Bq8 = mix4Ch2 || (route3Mix1 && mix1Ch3 && mux4Sel == 1);
            bool route1Mux2 = route1Bq8 || (route1Mix1 && mix1Ch3);
            bool route2Mux2 = route2Bq8 || (route2Mix1 && mix1Ch3);
            bool route3Mux2 = route3Bq8 || (route3Mix1 && mix1Ch3);

            // The call order sets the order of the names in each list. For example, if only BQ1
            // and Chan1 are on route 1 and their instance names are BQ1 and Chan1, Graph1 gets
            // "BQ1,Chan1.Ch4_Gain,Chan1.Ch3_Gain".
            SetGraphVisible(bq1.InstanceName, "bq1", rou1Str, (route1Mix1 && mix1Ch2) || (route1In && mux1Sel == 2 && chan1Ch1 && chan1Ch4));
            SetGraphVisible(bq1.InstanceName, "bq1", rou2Str, (route2Mix1 && mix1Ch2) || (route2In && mux1Sel == 2 && chan1Ch1 && chan1Ch4));
            SetGraphVisible(bq1.InstanceName, "bq1", rou3Str, (route3Mix1 && mix1Ch2) || (route3In && mux1Sel == 2 && chan1Ch1 && chan1Ch4));
            SetGraphVisible(chan1.InstanceName, "chan1", rou1Str, route1In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(chan1.InstanceName, "chan1", rou2Str, route2In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(chan1.InstanceName, "chan1", rou3Str, route3In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(bq3.InstanceName, "bq3", rou1Str, route1In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(bq3.InstanceName, "bq3", rou2Str, route2In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(bq3.InstanceName, "bq3", rou3Str, route3In && mux1Sel == 2 && chan1Ch1);
            SetGraphVisible(scale1.InstanceName, "scale1", rou1Str, route1In && mux1Sel == 2);
            SetGraphVisible(scale1.InstanceName, "scale1", rou2Str, route2In && mux1Sel == 2);
            SetGraphVisible(scale1.InstanceName, "scale1", rou3Str, route3In && mux1Sel == 2);
            SetGraphVisible(bq5.InstanceName, "bq5", rou1Str, route1In && mux1Sel == 2);
            SetGraphVisible(bq5.InstanceName, "bq5", rou2Str, route2In && mux1Sel == 2);
            SetGraphVisible(bq5.InstanceName, "bq5", rou3Str, route3In && mux1Sel == 2);
            // Matches bq7Active, split by route; only route 1 includes the direct Mix2 Ch3 term.
            SetGraphVisible(bq7.InstanceName, "bq7", rou1Str, mix2Ch3 || (mix2Ch1 && mux3Sel == 1 && mux4Sel == 1));
            SetGraphVisible(bq7.InstanceName, "bq7", rou2Str, mix3Ch1 && mux3Sel == 1 && mux4Sel == 1);
            SetGraphVisible(bq7.InstanceName, "bq7", rou3Str, mix4Ch1 && mux3Sel == 1 && mux4Sel == 1);
            SetGraphVisible(bq2.InstanceName, "bq2", rou1Str, (route1Mux2 && mux1Sel == 2 && chan2Ch1 && chan2Ch4) || (route1Mix1 && mix1Ch1));
            SetGraphVisible(bq2.InstanceName, "bq2", rou2Str, (route2Mux2 && mux1Sel == 2 && chan2Ch1 && chan2Ch4) || (route2Mix1 && mix1Ch1));
            SetGraphVisible(bq2.InstanceName, "bq2", rou3Str, (route3Mux2 && mux1Sel == 2 && chan2Ch1 && chan2Ch4) || (route3Mix1 && mix1Ch1));
            SetGraphVisible(chan2.InstanceName, "chan2", rou1Str, route1Mux2 && mux1Sel == 2 && chan2Ch1);
            SetGraphVisible(chan2.InstanceName, "chan2", rou2Str, route2Mux2 && mux1Sel == 2 && chan2Ch1);
            SetGraphVisible(chan2.InstanceName, "chan2", rou3Str, route3Mux2 && mux1Sel == 2 && chan2Ch1);
            SetGraphVisible(bq4.InstanceName, "bq4", rou1Str, route1Mux2 && mux1Sel == 2 && chan2Ch1);
            SetGraphVisible(bq4.InstanceName, "bq4", rou2Str, route2Mux2 && mux1Sel == 2 && chan2Ch1);
            SetGraphVisible(bq4.InstanceName, "bq4", rou3Str, route3Mux2 && mux1Sel == 2 && chan2Ch1);
            SetVisible(scale2, mux2Active && mux1Sel == 2);
            SetGraphVisible(scale2.InstanceName, "scale2", rou1Str, route1Mux2 && mux1Sel == 2);
            SetGraphVisible(scale2.InstanceName, "scale2", rou2Str, route2Mux2 && mux1Sel == 2);
            SetGraphVisible(scale2.InstanceName, "scale2", rou3Str, route3Mux2 && mux1Sel == 2);
            SetGraphVisible(bq6.InstanceName, "bq6", rou1Str, route1Mux2 && mux1Sel == 2);
            SetGraphVisible(bq6.InstanceName, "bq6", rou2Str, route2Mux2 && mux1Sel == 2);
            SetGraphVisible(bq6.InstanceName, "bq6", rou3Str, route3Mux2 && mux1Sel == 2);
            SetGraphVisible(bq8.InstanceName, "bq8", rou1Str, route1Bq8);
            SetGraphVisible(bq8.InstanceName, "bq8", rou2Str, route2Bq8);
            SetGraphVisible(bq8.InstanceName, "bq8", rou3Str, route3Bq8);
            SetGraphVisible(mix1.InstanceName, "mix1", rou1Str, route1Mix1);
            SetGraphVisible(mix1.InstanceName, "mix1", rou2Str, route2Mix1);
            SetGraphVisible(mix1.InstanceName, "mix1", rou3Str, route3Mix1);
            SetGraphVisible(bq9.InstanceName, "bq9", rou1Str, route1Mix1);
            SetGraphVisible(bq9.InstanceName, "bq9", rou2Str, route2Mix1);
            SetGraphVisible(bq9.InstanceName, "bq9", rou3Str, route3Mix1);
            // Chan3 is on a route only when Mux3 is at position 2 and that route's mixer drives it
            // through Ch1.
            SetGraphVisible(chan3.InstanceName, "chan3", rou1Str, mux3Sel == 2 && mix2Ch1);
            SetGraphVisible(chan3.InstanceName, "chan3", rou2Str, mux3Sel == 2 && mix3Ch1);
            SetGraphVisible(chan3.InstanceName, "chan3", rou3Str, mux3Sel == 2 && mix4Ch1);
            // BQ10 and BQ11 follow each mixer's Ch1 gain directly, with no mux condition.
            SetGraphVisible(bq10.InstanceName, "bq10", rou1Str, mix2Ch1);
            SetGraphVisible(bq10.InstanceName, "bq10", rou2Str, mix3Ch1);
            SetGraphVisible(bq10.InstanceName, "bq10", rou3Str, mix4Ch1);
            SetGraphVisible(bq11.InstanceName, "bq10", rou1Str, mix2Ch1);
            SetGraphVisible(bq11.InstanceName, "bq10", rou2Str, mix3Ch1);
            SetGraphVisible(bq11.InstanceName, "bq10", rou3Str, mix4Ch1);

            // Each mixer's gains are added last, and only to its own route's list.
            SetGraphVisible(mix2.InstanceName, "mix2", rou1Str, mix2Ch1 || mix2Ch2 || mix2Ch3);
            SetGraphVisible(mix3.InstanceName, "mix3", rou2Str, mix3Ch1 || mix3Ch2 || mix3Ch3);
            SetGraphVisible(mix4.InstanceName, "mix4", rou3Str, mix4Ch2 || mix4Ch1);

            #region Graph Properties
            // Each list is comma-separated. It is an empty string when nothing on that route
            // carries signal.
            this.propAccess.SetPropertyValue("Graph1", "ComponentList", rou1Str.ToString());
            this.propAccess.SetPropertyValue("Graph2", "ComponentList", rou2Str.ToString());
            this.propAccess.SetPropertyValue("Graph3", "ComponentList", rou3Str.ToString());
            #endregion

        }

        /// <summary>
        /// Sets only Opacity and never Visibility, so dimmed elements stay in the layout and can
        /// still be hit-tested. Calls from another thread are sent synchronously to the UI thread
        /// with Dispatcher.Invoke, so the caller waits until the opacity is set.
        /// </summary>
        private void SetVisible(UIElement e, bool vis)
        {
            if (!this.Dispatcher.CheckAccess())
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate(object obj)
                    {
                        if (ControlConsoleGUI.MainForm.ScreenShotMode)
                            e.Opacity = OpEnable;
                        else
                            e.Opacity = vis ? OpEnable : OpDisable;
                        return null;
                    }), null);
            else
            {
                if (ControlConsoleGUI.MainForm.ScreenShotMode)
                    e.Opacity = OpEnable;
                else
                    e.Opacity = vis ? OpEnable : OpDisable;
            }
        }

        /// <summary>
        /// Appends to the route list only when visible is true. The first entry gets no leading
        /// comma. Knob components add one entry per gain in the order chosen by controlName, and
        /// all other names are added bare. For example, an empty list with controlName scale1 and
        /// component Chan1 becomes "Chan1.Ch2_Gain,Chan1.Ch1_Gain".
        /// </summary>
        private void SetGraphVisible(string component, string controlName, StringBuilder str, bool visible)
        {
            if (visible)
            {
                switch (controlName)
                {
                    case "chan1":
                    case "chan2":
                        if(str.Length > 0)
                            str.AppendFormat(",{0}.Ch4_Gain", component);
                        else
                            str.AppendFormat("{0}.Ch4_Gain", component);

                         str.AppendFormat(",{0}.Ch3_Gain", component);
                        break;
                    case "scale1":
                    case "scale2":
                    case "chan3":
                    case "mix4":
                        if(str.Length > 0)
                            str.AppendFormat(",{0}.Ch2_Gain", component);
                        else
                            str.AppendFormat("{0}.Ch2_Gain", component);

                        str.AppendFormat(",{0}.Ch1_Gain", component);
                        break;
                    case "mix1":
                    case "mix2":
                    case "mix3":
                        if (str.Length > 0)
                            str.AppendFormat(",{0}.Ch3_Gain", component);
                        else
                            str.AppendFormat("{0}.Ch3_Gain", component);

                        str.AppendFormat(",{0}.Ch2_Gain", component);
                        str.AppendFormat(",{0}.Ch1_Gain", component);
                        break;
                    default:
                        if (str.Length > 0)
                            str.AppendFormat(",{0}", component);
                        else
                            str.AppendFormat("{0}", component);
                        break;
                }
            }
        }
        #endregion

        #region Volume Helpers
        /// <summary>
        /// Writes the index to the store first and then recolours the four sliders. In each
        /// configuration, the pair that VolumePropertyHasChanged mirrors shares a colour. In
        /// configuration 0, vol1 and vol4 are red and vol2 and vol3 green, matching its two
        /// mirrored pairs. An index outside 0 through 3 only updates the store.
        /// </summary>
        private void UpdateVolume()
        {
            propAccess.SetPropertyValue("VolumeConfiguration", "VolumeConfiguration", volConfigIndex.ToString());
            switch (volConfigIndex)
            {
                case 0:
                    vol1.SetNewImage("Red", volConfigIndex);
                    vol2.SetNewImage("Green", volConfigIndex);
                    vol3.SetNewImage("Green", volConfigIndex);
                    vol4.SetNewImage("Red", volConfigIndex);
                    break;
                case 1:
                    vol1.SetNewImage("Red", volConfigIndex);
                    vol2.SetNewImage("Green", volConfigIndex);
                    vol3.SetNewImage("Yellow", volConfigIndex);
                    vol4.SetNewImage("Red", volConfigIndex);
                    break;
                case 2:
                    vol1.SetNewImage("Red", volConfigIndex);
                    vol2.SetNewImage("Green", volConfigIndex);
                    vol3.SetNewImage("Green", volConfigIndex);
                    vol4.SetNewImage("Yellow", volConfigIndex);
                    break;
                case 3:
                    vol1.SetNewImage("Red", volConfigIndex);
                    vol2.SetNewImage("Green", volConfigIndex);
                    vol3.SetNewImage("Yellow", volConfigIndex);
                    vol4.SetNewImage("Yellow", volConfigIndex);
                    break;
            }
        }

        /// <summary>
        /// Copies a slider's new value onto its partner for the active configuration. Configuration
        /// 0 links both pairs, 1 and 4 and 2 and 3; configuration 1 links only 1 and 4;
        /// configuration 2 only 2 and 3; configuration 3 only 3 and 4. Changes to any other slider,
        /// or an index outside 0 through 3, are not mirrored.
        /// </summary>
        public void VolumePropertyHasChanged(object sender, SliderPropertyChangeEventArgs data)
        {
            switch (volConfigIndex)
            {
                case 0:
                    if (data.PropertyName == "Vol1_Value")
                        vol4.SetValue(data.NewValue);
                    else if (data.PropertyName == "Vol4_Value")
                        vol1.SetValue(data.NewValue);
                    else if (data.PropertyName == "Vol3_Value")
                        vol2.SetValue(data.NewValue);
                    else if (data.PropertyName == "Vol2_Value")
                        vol3.SetValue(data.NewValue);
                    break;
                case 1:
                    if (data.PropertyName == "Vol1_Value")
                        vol4.SetValue(data.NewValue);
                    else if (data.PropertyName == "Vol4_Value")
                        vol1.SetValue(data.NewValue);
                    break;
                case 2:
                    if (data.PropertyName == "Vol2_Value")
                        vol3.SetValue(data.NewValue); 
                    else if (data.PropertyName == "Vol3_Value")
                        vol2.SetValue(data.NewValue);
                    break;
                case 3:
                    if (data.PropertyName == "Vol3_Value")
                        vol4.SetValue(data.NewValue);
                    else if (data.PropertyName == "Vol4_Value")
                        vol3.SetValue(data.NewValue);
                    break;
            }
        }
        #endregion

        #region Mux Helpers
        /// <summary>
        /// Keeps Mux1 and Mux2 in the same position, and Mux4 and Mux5 likewise, by copying the new
        /// position to the partner. Only these four switches are subscribed, and Mux3 is not
        /// linked.
        /// </summary>
        public void MuxPropertyHasChanged(object sender, SwitchPropertyChangeEventArgs data)
        {
            string name = data.PropertyName;
            if (name == "Mux1")
                mux2.SetValue(data.NewValue);
            else if (name == "Mux2")
                mux1.SetValue(data.NewValue);
            else if (name == "Mux4")
                mux5.SetValue(data.NewValue);
            else if (name == "Mux5")
                mux4.SetValue(data.NewValue);
        }
        #endregion

        #region I2C Visible Commands
        /// <summary>
        /// Shows or hides all thirty-five I2C elements together. Hidden keeps their layout space,
        /// and a null check state from a three-state box counts as unchecked.
        /// </summary>
        private void CheckBoxClick(object sender, RoutedEventArgs e)
        {
            Visibility visible = (cbShowI2C.IsChecked == true) ? Visibility.Visible : Visibility.Hidden;
            this.I2C1.Visibility = visible;
            this.I2C2.Visibility = visible;
            this.I2C3.Visibility = visible;
            this.I2C4.Visibility = visible;
            this.I2C5.Visibility = visible;
            this.I2C6.Visibility = visible;
            this.I2C7.Visibility = visible;
            this.I2C8.Visibility = visible;
            this.I2C9.Visibility = visible;
            this.I2C10.Visibility = visible;
            this.I2C11.Visibility = visible;
            this.I2C12.Visibility = visible;
            this.I2C13.Visibility = visible;
            this.I2C14.Visibility = visible;
            this.I2C15.Visibility = visible;
            this.I2C16.Visibility = visible;
            this.I2C17.Visibility = visible;
            this.I2C18.Visibility = visible;
            this.I2C19.Visibility = visible;
            this.I2C20.Visibility = visible;
            this.I2C21.Visibility = visible;
            this.I2C22.Visibility = visible;
            this.I2C23.Visibility = visible;
            this.I2C24.Visibility = visible;
            this.I2C25.Visibility = visible;
            this.I2C26.Visibility = visible;
            this.I2C27.Visibility = visible;
            this.I2C28.Visibility = visible;
            this.I2C29.Visibility = visible;
            this.I2C30.Visibility = visible;
            this.I2C31.Visibility = visible;
            this.I2C32.Visibility = visible;
            this.I2C33.Visibility = visible;
            this.I2C34.Visibility = visible;
            this.I2C35.Visibility = visible;
        }
        #endregion

        #region Component Logic
        /// <summary>
        /// Keeps at most one lime border in the DRC group and one red border in the biquad and
        /// graph group, independently of each other. The previous holder is cleared before the new
        /// one is marked, so selecting the same block again leaves it marked. DRCNone and BQNone
        /// clear the group without marking anything. A name outside both groups is ignored and
        /// leaves the stored selection unchanged.
        /// </summary>
        private void SelectedComponentChange(string component)
        {
            switch (component)
            {
                case "DRC1":
                case "DRC2":
                case "DRCNone":
                    switch (currentSelectedDRCComponent)
                    {
                        case "DRC1":
                            drc1.BorderBrush = Brushes.Transparent;
                            break;
                        case "DRC2":
                            drc2.BorderBrush = Brushes.Transparent;
                            break;
                        default:
                            break;
                    }

                    switch (component)
                    {
                        case "DRC1":
                            drc1.BorderBrush = Brushes.Lime;
                            break;
                        case "DRC2":
                            drc2.BorderBrush = Brushes.Lime;
                            break;
                        default:
                            break;
                    }

                    // Remembered so the next DRC selection can clear this border.
                    currentSelectedDRCComponent = component;
                    break;
                case "BQ1":
                case "BQ2":
                case "BQ3":
                case "BQ4":
                case "BQ5":
                case "BQ6":
                case "BQ7":
                case "BQ8":
                case "BQ9":
                case "BQ10":
                case "BQ11":
                case "Graph1":
                case "Graph2":
                case "Graph3":
                case "BQNone":

                    switch (currentSelectedBQComponent)
                    {
                        case "BQ1":
                            bq1.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ2":
                            bq2.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ3":
                            bq3.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ4":
                            bq4.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ5":
                            bq5.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ6":
                            bq6.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ7":
                            bq7.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ8":
                            bq8.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ9":
                            bq9.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ10":
                            bq10.BorderBrush = Brushes.Transparent;
                            break;
                        case "BQ11":
                            bq11.BorderBrush = Brushes.Transparent;
                            break;
                        case "Graph1":
                            compGraph1.BorderBrush = Brushes.Transparent;
                            break;
                        case "Graph2":
                            compGraph2.BorderBrush = Brushes.Transparent;
                            break;
                        case "Graph3":
                            compGraph3.BorderBrush = Brushes.Transparent;
                            break;
                    }


                    switch (component)
                    {
                        case "BQ1":
                            bq1.BorderBrush = Brushes.Red;
                            break;
                        case "BQ2":
                            bq2.BorderBrush = Brushes.Red;
                            break;
                        case "BQ3":
                            bq3.BorderBrush = Brushes.Red;
                            break;
                        case "BQ4":
                            bq4.BorderBrush = Brushes.Red;
                            break;
                        case "BQ5":
                            bq5.BorderBrush = Brushes.Red;
                            break;
                        case "BQ6":
                            bq6.BorderBrush = Brushes.Red;
                            break;
                        case "BQ7":
                            bq7.BorderBrush = Brushes.Red;
                            break;
                        case "BQ8":
                            bq8.BorderBrush = Brushes.Red;
                            break;
                        case "BQ9":
                            bq9.BorderBrush = Brushes.Red;
                            break;
                        case "BQ10":
                            bq10.BorderBrush = Brushes.Red;
                            break;
                        case "BQ11":
                            bq11.BorderBrush = Brushes.Red;
                            break;
                        case "Graph1":
                            compGraph1.BorderBrush = Brushes.Red;
                            break;
                        case "Graph2":
                            compGraph2.BorderBrush = Brushes.Red;
                            break;
                        case "Graph3":
                            compGraph3.BorderBrush = Brushes.Red;
                            break;
                    }
                    // Remembered for the next biquad or graph selection, including BQNone, which
                    // matches no clearing case next time.
                    currentSelectedBQComponent = component;

                    break;
            }
        }
        #endregion

        #region Biquad Gang Logic
        /// <summary>
        /// Reads the component's ActiveGangList, for example "BQ3/BQ4", splits it on '/', gangs
        /// those members in the store, and relabels each listed BQ1 through BQ8 with its pair name,
        /// moved left to fit the longer text. With "BQ3/BQ4", both labels read "BQ3/4" and shift
        /// left by labelShiftWidth. If the property cannot be read, nothing happens. Other names
        /// are ganged in the store but their labels are left as they are.
        /// </summary>
        private void InitializeComponentGang(string component)
        {
            string activeGangList;
            if (propAccess.TryGetPropertyValue(component, "ActiveGangList", out activeGangList))
            {
                string[] gangList = activeGangList.Split('/');
                propAccess.SetComponentGanging(component, gangList);

                foreach (string gang in gangList)
                {
                    switch (gang)
                    {
                        case "BQ1":
                            lblBQ1.Content  = "BQ1/2";
                            ShiftComponent(lblBQ1, -labelShiftWidth);
                            break;
                        case "BQ2":
                            lblBQ2.Content = "BQ1/2";
                            ShiftComponent(lblBQ2, -labelShiftWidth);
                            break;
                        case "BQ3":
                            lblBQ3.Content = "BQ3/4";
                            ShiftComponent(lblBQ3, -labelShiftWidth);
                            break;
                        case "BQ4":
                            lblBQ4.Content = "BQ3/4";
                            ShiftComponent(lblBQ4, -labelShiftWidth);
                            break;
                        case "BQ5":
                            lblBQ5.Content = "BQ5/6";
                            ShiftComponent(lblBQ5, -labelShiftWidth);
                            break;
                        case "BQ6":
                            lblBQ6.Content = "BQ5/6";
                            ShiftComponent(lblBQ6, -labelShiftWidth);
                            break;
                        case "BQ7":
                            lblBQ7.Content = "BQ7/8";
                            ShiftComponent(lblBQ7, -labelShiftWidth);
                            break;
                        case "BQ8":
                            lblBQ8.Content = "BQ7/8";
                            ShiftComponent(lblBQ8, -labelShiftWidth);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses InitializeComponentGang: it clears the ganging in the store, restores each
        /// label to its own name and moves it right by the same width. The label positions return
        /// to where they were only if ActiveGangList still lists the same members as when the gang
        /// was set.
        /// </summary>
        private void ClearComponentGang(string component)
        {
            string activeGangList;
            if (propAccess.TryGetPropertyValue(component, "ActiveGangList", out activeGangList))
            {
                string[] gangList = activeGangList.Split('/');
                propAccess.ClearComponentGanging(component, gangList);

                foreach (string gang in gangList)
                {
                    switch (gang)
                    {
                        case "BQ1":
                            lblBQ1.Content = gang;
                            ShiftComponent(lblBQ1, labelShiftWidth);
                            break;
                        case "BQ2":
                            lblBQ2.Content = gang;
                            ShiftComponent(lblBQ2, labelShiftWidth);
                            break;
                        case "BQ3":
                            lblBQ3.Content = gang;
                            ShiftComponent(lblBQ3, labelShiftWidth);
                            break;
                        case "BQ4":
                            lblBQ4.Content = gang;
                            ShiftComponent(lblBQ4, labelShiftWidth);
                            break;
                        case "BQ5":
                            lblBQ5.Content = gang;
                            ShiftComponent(lblBQ5, labelShiftWidth);
                            break;
                        case "BQ6":
                            lblBQ6.Content = gang;
                            ShiftComponent(lblBQ6, labelShiftWidth);
                            break;
                        case "BQ7":
                            lblBQ7.Content = gang;
                            ShiftComponent(lblBQ7, labelShiftWidth);
                            break;
                        case "BQ8":
                            lblBQ8.Content = gang;
                            ShiftComponent(lblBQ8, labelShiftWidth); 
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The cast throws an InvalidCastException for anything but a Label. Only the left margin
        /// moves; for example, a left margin of 100 shifted by -6 becomes 94.
        /// </summary>
        private void ShiftComponent(UIElement control, Double dist)
        {
            Label label = (Label)control;
            label.Margin = new Thickness(label.Margin.Left + dist, label.Margin.Top, label.Margin.Right, label.Margin.Bottom);
        }
        #endregion
    }
}
