/*
 * Sets up the TAS5548 process-flow tab and answers the TabCall requests made to it.
 * InitializeInstance has to run first: it stores the popup manager and property access that every
 * later call uses, gives each block its name, and gives the mixer and DRC blocks the tab's folder.
 * The Tone and Loudness click handlers and the OpenGUI call all reach the popup manager through
 * OpenGui.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// The "TAS5548/58 Process Flow" tab: one block per component of the TAS5548 setup that a
    /// popup or control drives (the mixers through 071, 076 and 080, Tone 088, Loudness 074,
    /// DRC1/DRC2 068, the volumes 090).
    /// </summary>
    public partial class TAS5548ProcessFlowTab : UserControl, IUserTabControl, IProcessFlowTabControl
    {
        /// <summary>
        /// Null until InitializeInstance sets it; passed to each block and to popups created
        /// silently.
        /// </summary>
        private IPropertyAccess propAccess;

        public TAS5548ProcessFlowTab()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        public PopUpGUIManager PopUpManager { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // The processor button of the block diagram selects the tab by this name.
            InstanceName = "TAS5548/58 Process Flow";
            PopUpManager = guiManager;
            propAccess = pAccess;

            // The knobs read their frames from the tab's folder.
            string dir = Path.GetDirectoryName(dllPath);
            // A format with a {0} placeholder, shared by all the mixer blocks.
            string knob = @"Images\Knob{0}.dat";
            inputMix1.Init(dir, "InputMix1", "MIC_L", "MIC_R", "SDIN1_L", "SDIN1_R", "SDIN2_L", "SDIN2_R",
                "SDIN3_L", "SDIN3_R", "SDIN4_L", "SDIN4_R", knob, propAccess);
            mixer1.Init(dir, "Mixer1", "Ch1_Gain", "Ch2_Gain", "Ch3_Gain", "Ch4_Gain", knob, knob, knob, knob, propAccess);
            drc1.Init(dir, "DRC1", propAccess, InstanceName, guiManager);
            drc2.Init(dir, "DRC2", propAccess, InstanceName, guiManager);
            // Master takes no instance name, unlike the eight channel volumes below.
            master.Init("Master", "Volume", propAccess, 1);
            vol1.Init("Vol1", "Volume", propAccess, InstanceName, 1);
            vol2.Init("Vol2", "Volume", propAccess, InstanceName, 1);
            vol3.Init("Vol3", "Volume", propAccess, InstanceName, 1);
            vol4.Init("Vol4", "Volume", propAccess, InstanceName, 1);
            vol5.Init("Vol5", "Volume", propAccess, InstanceName, 1);
            vol6.Init("Vol6", "Volume", propAccess, InstanceName, 1);
            vol7.Init("Vol7", "Volume", propAccess, InstanceName, 1);
            vol8.Init("Vol8", "Volume", propAccess, InstanceName, 1);
            outputMix1.Init(dir, "OutputMix1", "Mix_L", "Mix_R", knob, knob, propAccess);
            outputMix7.Init(dir, "OutputMix7", "Mix_L", "Mix_C", "Mix_R", knob, knob, knob, propAccess);
            return true;
        }

        /// <summary>
        /// The manager takes the gui name first, so component X with gui Y reaches it as (Y, X,
        /// InstanceName).
        /// </summary>
        public void OpenGui(string component, string gui)
        {
            PopUpManager.OpenPopUpGui(gui, component, InstanceName);
        }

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
        /// Component and gui are both "Tone", so the order swap in OpenGui changes nothing here.
        /// </summary>
        private void ToneClick(object sender, RoutedEventArgs e)
        {
            OpenGui("Tone", "Tone");
        }

        private void LoudnessClick(object sender, RoutedEventArgs e)
        {
            OpenGui("Loudness", "Loudness");
        }

        /// <summary>
        /// Returns null, not an empty array, so callers must test for null.
        /// </summary>
        public string[] GetMenuItems()
        {
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {
        }

        /// <summary>
        /// Unknown call names do nothing; only ControlEnabled and StateOfAllControls write an
        /// answer back into value.
        /// </summary>
        public void TabCall(string call, ref object value)
        {
            switch (call)
            {
                case "OpenGUI":
                    // Component and gui; a third entry "false" creates the popup without showing it.
                    string[] vals = value as string[];
                    bool visible;
                    // For example {"Tone","Tone","false"} opens silently, while a third entry of
                    // "true" or one that doesn't parse fails here and opens visibly below; other
                    // lengths, or a value that isn't a string array, do nothing.
                    if (vals != null && vals.Length == 3 && bool.TryParse(vals[2], out visible) && !visible)
                        OpenGuiSilent(vals[0], vals[1]);
                    else if (vals != null && (vals.Length == 2 || vals.Length == 3))
                        OpenGui(vals[0], vals[1]);
                    break;
                case "CloseGUI":
                    CloseGuis();
                    break;
                case "ApplyGUI":
                    // A value that isn't a string is ignored.
                    if (value is string)
                        Apply((string)value);
                    break;
                case "ControlEnabled":
                    // The named block, or null when the tab has none of that name.
                    value = FindName(value as string) as UIElement;
                    break;
                // A new list on each call holding all 17 blocks, tone and loudness included even
                // though InitializeInstance doesn't set them up.
                case "StateOfAllControls":
                    value = new List<UIElement> { inputMix1, mixer1, tone, loudness, drc1, drc2, master, vol1, vol2, vol3, vol4,
                        vol5, vol6, vol7, vol8, outputMix1, outputMix7 };
                    break;
            }
        }

        public void OnTabsLoaded() { }
        /// <summary>
        /// Always allows connecting and leaves error unchanged.
        /// </summary>
        public bool CanConnect(ref string error) { return true; }
        public void OnConnectionChanged(string mode, bool isConnected) { }
        public void OnConnectionCompleted() { }
    }
}
