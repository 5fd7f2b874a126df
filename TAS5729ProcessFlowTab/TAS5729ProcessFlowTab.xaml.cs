/*
 * Sets up the TAS5729 process-flow tab and answers the TabCall requests made to it.
 * InitializeInstance has to run first, storing the popup manager and property access that the
 * popup methods and every block use, then naming each block. All popup work passes through the
 * manager; the tab keeps no popup of its own.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// The "TAS5729xx Process Flow" tab: one block per component of the TAS5729 setup that a
    /// control drives (SystemControl through 085, the volumes through 091).
    /// </summary>
    public partial class TAS5729ProcessFlowTab : UserControl, IUserTabControl, IProcessFlowTabControl
    {
        /// <summary>
        /// Null until InitializeInstance sets it; also passed to the manager when a popup is
        /// created silently.
        /// </summary>
        private IPropertyAccess propAccess;

        public TAS5729ProcessFlowTab()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        public PopUpGUIManager PopUpManager { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // The processor button of the block diagram selects the tab by this name.
            InstanceName = "TAS5729xx Process Flow";
            PopUpManager = guiManager;
            propAccess = pAccess;

            // Unlike the other blocks, SystemControl gets no property name and no trailing 1.
            systemControl.Init("SystemControl", propAccess, InstanceName);
            // Master alone takes no instance name; the volume blocks below share the property
            // "Volume".
            master.Init("Master", "Volume", propAccess, 1);
            vol1.Init("Vol1", "Volume", propAccess, InstanceName, 1);
            vol2.Init("Vol2", "Volume", propAccess, InstanceName, 1);
            vol3.Init("Vol3", "Volume", propAccess, InstanceName, 1);
            preOutput.Init("Pre Output", "Volume", propAccess, InstanceName, 1);
            postOutput.Init("Post Output", "Volume", propAccess, InstanceName, 1);
            return true;
        }

        /// <summary>
        /// The manager takes the gui name before the component, so the two are passed in swapped
        /// order.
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
        /// Returns null, not an empty array, so callers must test for null.
        /// </summary>
        public string[] GetMenuItems()
        {
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {
        }

        public void TabCall(string call, ref object value)
        {
            switch (call)
            {
                case "OpenGUI":
                    // Component and gui; a third entry "false" creates the popup without showing it.
                    string[] vals = value as string[];
                    bool visible;
                    // For example {"c","g","FALSE"} creates silently, since bool.TryParse ignores
                    // case; {"c","g","yes"} doesn't parse and opens visibly; a one-entry array
                    // does nothing.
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
                case "StateOfAllControls":
                    // A new list on each call with all seven blocks.
                    value = new List<UIElement> { systemControl, master, vol1, vol2, vol3, preOutput, postOutput };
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
