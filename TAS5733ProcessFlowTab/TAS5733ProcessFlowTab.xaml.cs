/*
 * Sets up the TAS5733 process-flow tab and answers the TabCall requests made to it.
 * InitializeInstance must run first: it stores the popup manager and property access, then gives
 * the two AGL blocks and the mux block the tab's folder and their names. Popups are opened,
 * applied and closed only through the manager.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// The "TAS5733 Process Flow" tab: the AGL1 and AGL2 blocks of the TAS5733 setup (061), which
    /// open their "AGL" popup, and its Mux1 (079).
    /// </summary>
    public partial class TAS5733ProcessFlowTab : UserControl, IUserTabControl, IProcessFlowTabControl
    {
        /// <summary>
        /// Null until InitializeInstance sets it; used by every block and by popups created
        /// silently.
        /// </summary>
        private IPropertyAccess propAccess;

        public TAS5733ProcessFlowTab()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        public PopUpGUIManager PopUpManager { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            InstanceName = "TAS5733 Process Flow";
            PopUpManager = guiManager;
            propAccess = pAccess;

            // The folder holding the tab's dll, e.g. a dllPath of Tabs\Tab.dll gives Tabs; the AGL
            // blocks also receive the popup manager.
            agl1.Init(Path.GetDirectoryName(dllPath), "AGL1", propAccess, InstanceName, guiManager);
            agl2.Init(Path.GetDirectoryName(dllPath), "AGL2", propAccess, InstanceName, guiManager);
            // The image path is a format with a {0} placeholder.
            mux1.Init(Path.GetDirectoryName(dllPath), "Mux1", "MuxSelect", @"Images\Mux{0}.dat", propAccess, true);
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
                    // For example {"AGL1","AGL","false"} creates the popup silently, while
                    // {"AGL1","AGL","true"} fails here and opens it visibly below; other lengths
                    // do nothing.
                    if (vals != null && vals.Length == 3 && bool.TryParse(vals[2], out visible) && !visible)
                        OpenGuiSilent(vals[0], vals[1]);
                    else if (vals != null && (vals.Length == 2 || vals.Length == 3))
                        OpenGui(vals[0], vals[1]);
                    break;
                case "CloseGUI":
                    CloseGuis();
                    break;
                case "ApplyGUI":
                    if (value is string)
                        Apply((string)value);
                    break;
                case "ControlEnabled":
                    // The named block, or null when the tab has none of that name.
                    value = FindName(value as string) as UIElement;
                    break;
                case "StateOfAllControls":
                    // A new list on each call with the three blocks.
                    value = new List<UIElement> { agl1, agl2, mux1 };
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
