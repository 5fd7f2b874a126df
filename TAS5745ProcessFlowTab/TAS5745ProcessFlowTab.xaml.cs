/*
 * Sets up the TAS5745 process-flow tab, which has one block, and answers the TabCall requests made
 * to it. InitializeInstance must run first: it stores the popup manager and property access, then
 * gives LevelMeter1 the tab's folder, its name and the manager. Popups are opened, applied and
 * closed only through the manager.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// The "TAS5745 Process Flow" tab: the LevelMeter1 block of the TAS5745 setup (073), which
    /// opens its "Level Meter" popup.
    /// </summary>
    public partial class TAS5745ProcessFlowTab : UserControl, IUserTabControl, IProcessFlowTabControl
    {
        /// <summary>
        /// Null until InitializeInstance sets it; used by the block and by popups created silently.
        /// </summary>
        private IPropertyAccess propAccess;

        public TAS5745ProcessFlowTab()
        {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        public PopUpGUIManager PopUpManager { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            InstanceName = "TAS5745 Process Flow";
            PopUpManager = guiManager;
            propAccess = pAccess;

            // Path.GetDirectoryName gives the folder of the tab's dll, e.g. Tabs for Tabs\Tab.dll.
            levelMeter1.Init(Path.GetDirectoryName(dllPath), "LevelMeter1", propAccess, InstanceName, guiManager);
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
                    // For example {"LevelMeter1","Level Meter","False"} creates silently, since
                    // bool.TryParse ignores case; "True" or a third entry that doesn't parse opens
                    // it visibly below.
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
                    // A new list on each call holding only levelMeter1.
                    value = new List<UIElement> { levelMeter1 };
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
