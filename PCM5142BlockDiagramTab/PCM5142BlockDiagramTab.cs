/*
 * A WPF block-diagram tab whose buttons open pop-up windows. Each window is created with the
 * property-access object passed to InitializeInstance, so that call must come before any button is
 * clicked. There is one field per window kind; a window is reused while it is still loaded and
 * rebuilt after it has been closed. A "CloseGUI" tab call closes every window opened so far.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalteZa.Gde;

namespace ControlConsole {

    /// <summary>
    /// PCM5142BlockDiagramTab
    /// </summary>
    public partial class PCM5142BlockDiagramTab : UserControl, IUserTabControl, IProcessFlowTabControl {

        /// <summary>
        /// Holds the cursor that was active on mouse-enter, so that mouse-leave can put it back
        /// after the hand cursor.
        /// </summary>
        private Cursor saveCursor;
        /// <summary>
        /// Each window field stays null until its button is first clicked, and it keeps its
        /// reference after the window closes.
        /// </summary>
        private AdvanceMuteControlGUI amcgui;
        private AudioInterfaceGUI aigui;
        private ClockTreePCM5142GUI ctgui;
        private ControlStatusPCM5142GUI csgui;
        private DACGUI dacgui;
        private DSPControlGUI dspcontgui;
        private GPIOControlPCM5142GUI gpiocgui;
        /// <summary>
        /// Set by InitializeInstance and handed to every pop-up window's constructor.
        /// </summary>
        private IPropertyAccess propAccess;

        public PCM5142BlockDiagramTab() {
            InitializeComponent();
        }

        public string InstanceName { get; set; }

        /// <summary>
        /// Only pAccess is used; the other arguments are ignored. If this returns false, the
        /// failure has already been printed to the main form's output.
        /// </summary>
        public bool InitializeInstance(string deviceName, string folderName, string tabDLLPath, PopUpGUIManager guiManager, IPropertyAccess pAccess) {
            try {
                // InstanceName is set first so that the error message below can include it.
                InstanceName = "PCM5142 Block Diagram";
                propAccess = pAccess;
                propAccess.PropertyChange += new PropertyChangeHandler(ComponentPropertyChanged);
            } catch (Exception ex) {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("{0} Tab - Failed to load, {1}", InstanceName, ex.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subscribed to property changes, but it does nothing with them.
        /// </summary>
        private void ComponentPropertyChanged(object sender, PropertyChangeEventArgs data) {
        }

        public string[] GetMenuItems() {
            return null;
        }

        public void MenuItemCall(string menuItemName) {
        }

        /// <summary>
        /// Only "CloseGUI" is acted on, and value is left unchanged.
        /// </summary>
        public void TabCall(string call, ref object value) {
            if (call == "CloseGUI") {
                CloseGuis();
            }
        }

        public void OnTabsLoaded() {
        }

        public void OnConnectionChanged(string mode, bool isConnected) {
        }

        /// <summary>
        /// Never blocks a connection, and error is left untouched.
        /// </summary>
        public bool CanConnect(ref string error) {
            return true;
        }

        public void OnConnectionCompleted() {
        }

        public void OpenGui(string component, string gui) {
        }

        public void OpenGuiSilent(string component, string gui) {
        }

        /// <summary>
        /// Closes each window that has been created, but does not null the fields. The next click
        /// therefore sees IsLoaded false and builds a fresh window.
        /// </summary>
        public void CloseGuis() {
            if (amcgui != null) {
                amcgui.Close();
            }
            if (aigui != null) {
                aigui.Close();
            }
            if (ctgui != null) {
                ctgui.Close();
            }
            if (csgui != null) {
                csgui.Close();
            }
            if (dacgui != null) {
                dacgui.Close();
            }
            if (dspcontgui != null) {
                dspcontgui.Close();
            }
            if (gpiocgui != null) {
                gpiocgui.Close();
            }
        }

        public void Apply(string gui) {
        }

        /// <summary>
        /// Switches to a hand cursor while the pointer is over a processor button.
        /// </summary>
        private void BtnProcessorMouseEnter(object sender, EventArgs e) {
            saveCursor = Cursor;
            Cursor = Cursors.Hand;
        }

        private void BtnProcessorMouseLeave(object sender, EventArgs e) {
            Cursor = saveCursor;
        }

        /// <summary>
        /// Builds a window when none exists or the previous one is no longer loaded. Owning it by
        /// the main form keeps it tied to that window. Show then Activate brings an already open
        /// window to the front instead of creating a second one.
        /// </summary>
        private void BtnAudioInterfaceClick(object sender, RoutedEventArgs e) {
            if (aigui == null || !aigui.IsLoaded) {
                aigui = new AudioInterfaceGUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            aigui.Show();
            aigui.Activate();
        }

        private void BtnProgminiDspClick(object sender, RoutedEventArgs e) {
            if (dspcontgui == null || !dspcontgui.IsLoaded) {
                dspcontgui = new DSPControlGUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            dspcontgui.Show();
            dspcontgui.Activate();
        }

        private void BtnAdvMuteControlClick(object sender, RoutedEventArgs e) {
            if (amcgui == null || !amcgui.IsLoaded) {
                amcgui = new AdvanceMuteControlGUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            amcgui.Show();
            amcgui.Activate();
        }

        private void BtnDacClick(object sender, RoutedEventArgs e) {
            if (dacgui == null || !dacgui.IsLoaded) {
                dacgui = new DACGUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            dacgui.Show();
            dacgui.Activate();
        }

        private void BtnSpii2CClick(object sender, RoutedEventArgs e) {
            if (csgui == null || !csgui.IsLoaded) {
                csgui = new ControlStatusPCM5142GUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            csgui.Show();
            csgui.Activate();
        }

        private void BtnGPIOClick(object sender, RoutedEventArgs e) {
            if (gpiocgui == null || !gpiocgui.IsLoaded) {
                gpiocgui = new GPIOControlPCM5142GUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            gpiocgui.Show();
            gpiocgui.Activate();
        }

        /// <summary>
        /// Uses the same create-or-reuse pattern as the other buttons, for the clock-tree window.
        /// </summary>
        private void BtnPllClockClick(object sender, RoutedEventArgs e) {
            if (ctgui == null || !ctgui.IsLoaded) {
                ctgui = new ClockTreePCM5142GUI(propAccess) { Owner = ControlConsoleGUI.MainForm };
            }
            ctgui.Show();
            ctgui.Activate();
        }
    }
}
