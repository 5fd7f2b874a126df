/*
 * Hosts a small control that opens a popup mixer window whose ten channel controls, chan1 to
 * chan10, are set up by Init. Init creates the window, registers each channel with the given
 * IPropertyAccess, and then initializes each channel with its own property name, the shared image
 * and a per-channel enabled name. A left press, a double click or the context menu item shows the
 * window, building a bare one only if none exists yet. SetChannelVisibility and the channel setup
 * act on mixWindow directly, so it must exist, through Init or a launch, before they run.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ControlConsole;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for EightChanMixerControl.xaml
    /// </summary>
    public partial class EightChanMixerControl : UserControl
    {
        /// <summary>
        /// Set to the component name by Init and null before that.
        /// </summary>
        public string InstanceName;
        /// <summary>
        /// Holds the single popup instance that every launch, close and visibility call works on.
        /// </summary>
        private EightChannelMixerWindow mixWindow;

        public EightChanMixerControl()
        {
            InitializeComponent();
        }

        // Initialize function with passed in objects
        public void Init(string dllPath, string component, string propName1, 
                                                            string propName2, 
                                                            string propName3, 
                                                            string propName4, 
                                                            string propName5,
                                                            string propName6,
                                                            string propName7,
                                                            string propName8,
                                                            string propName9,
                                                            string propName10,
                                                            string image, 
                                                            IPropertyAccess propAccess)
        {
            // Each Init call builds a fresh window and replaces any earlier one held in mixWindow,
            // without closing the old instance.
            mixWindow = new EightChannelMixerWindow();
            mixWindow.Owner = ControlConsoleGUI.MainForm;
            // Register our visible Knob Control widgets for Property Access
            RegisterPropertyAccess(propAccess);

            // Set up the pop up window KnobControl XamlControl variables
            mixWindow.chan1.Init(dllPath, component, propName1, image, "chan1Enabled");
            // Like chan1 above, each channel n gets propName n and the enabled name chan n
            // Enabled, for example chan2 with propName2 and chan2Enabled.
            mixWindow.chan2.Init(dllPath, component, propName2, image, "chan2Enabled");
            mixWindow.chan3.Init(dllPath, component, propName3, image, "chan3Enabled");
            mixWindow.chan4.Init(dllPath, component, propName4, image, "chan4Enabled");
            mixWindow.chan5.Init(dllPath, component, propName5, image, "chan5Enabled");
            mixWindow.chan6.Init(dllPath, component, propName6, image, "chan6Enabled");
            mixWindow.chan7.Init(dllPath, component, propName7, image, "chan7Enabled");
            mixWindow.chan8.Init(dllPath, component, propName8, image, "chan8Enabled");
            mixWindow.chan9.Init(dllPath, component, propName9, image, "chan9Enabled");
            mixWindow.chan10.Init(dllPath, component, propName10, image, "chan10Enabled");

            // Give our popup window a name for its title bar
            mixWindow.Title = component;
            // save our instance name
            InstanceName = component;
        }

        /// <summary>
        /// Passes the same IPropertyAccess to all ten channel controls, so mixWindow must already
        /// exist; Init creates it before calling this.
        /// </summary>
        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            // Register our visible Knob Control widgets for Property Access
            this.mixWindow.chan1.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan2.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan3.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan4.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan5.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan6.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan7.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan8.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan9.RegisterPropertyAccess(propAccess);
            this.mixWindow.chan10.RegisterPropertyAccess(propAccess);
        }

        /// <summary>
        /// The test is an OR, so any left press shows the window, and so does a double click with
        /// any other button, such as a right double click.
        /// </summary>
        private void UserControlMouseDown(object sender, MouseButtonEventArgs e)
        {
            // if our mouse is a left double click or a standard click
            if (e.ClickCount == 2 || e.ChangedButton == MouseButton.Left)
            {
                // if our popup is null
                if (mixWindow == null)
                {
                    // A window made here gets only its owner; channel Init and property
                    // registration happen only in Init.
                    mixWindow = new EightChannelMixerWindow();
                    mixWindow.Owner = ControlConsoleGUI.MainForm;
                }
                // If the window was hidden rather than closed, this shows the same instance again
                // with its channel setup intact.
                mixWindow.Show();
            }
        }

        // Create our context menu
        private void UserControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The menu is rebuilt on every mouse up, and clearing first keeps it at one item, so
            // after three mouse ups there is still just one Launch Mixer entry.
            contextMenu.Items.Clear();

            // Launch Gui
            MenuItem launchMenu = new MenuItem();
            launchMenu.Header = "Launch Mixer";
            // The click is routed through the EventArgs overload below to the parameterless
            // LaunchPopUpGui.
            launchMenu.Click += LaunchPopUpGui;
            contextMenu.Items.Add(launchMenu);
        }

        // Pop up our gui if user selected
        public void LaunchPopUpGui()
        {
            // Same lazy creation as the mouse handler, so a launch before Init gives an
            // unconfigured window.
            if (mixWindow == null)
            {
                mixWindow = new EightChannelMixerWindow();
                mixWindow.Owner = ControlConsoleGUI.MainForm;
            }
            mixWindow.Show();
        }
        /// <summary>
        /// Adapts LaunchPopUpGui to the signature a MenuItem Click handler needs.
        /// </summary>
        void LaunchPopUpGui(object sender, EventArgs e) { LaunchPopUpGui(); }

        // Close our pop up gui if it is open
        public void ClosePopUpGui()
        {
            // mixWindow is never reset to null here, so a later LaunchPopUpGui calls Show on this
            // same instance.
            if (mixWindow != null)
            {
                mixWindow.Close();
            }
        }

        /// <summary>
        /// Applies one visibility to the knob and its label for each listed channel number from 1
        /// to 10; for example, channels {2, 11} with visible false collapse chan2 and lblChan2 and
        /// leave everything else as it is.
        /// </summary>
        public void SetChannelVisibility(List<int> channels,  bool visible)
        {
            // Collapsed rather than Hidden, so a hidden channel also gives up its space in the
            // window layout.
            Visibility v = visible ? Visibility.Visible : Visibility.Collapsed;

            foreach (int ch in channels)
            {
                // Numbers outside 1 to 10 match no case and are skipped, and a repeated number
                // just sets the same value again.
                switch (ch)
                {
                    case 1:
                        mixWindow.chan1.Visibility = v;
                        mixWindow.lblChan1.Visibility = v;
                        break;
                    case 2:
                        mixWindow.chan2.Visibility = v;
                        mixWindow.lblChan2.Visibility = v;
                        break;
                    case 3:
                        mixWindow.chan3.Visibility = v;
                        mixWindow.lblChan3.Visibility = v;
                        break;
                    case 4:
                        mixWindow.chan4.Visibility = v;
                        mixWindow.lblChan4.Visibility = v;
                        break;
                    case 5:
                        mixWindow.chan5.Visibility = v;
                        mixWindow.lblChan5.Visibility = v;
                        break;
                    case 6:
                        mixWindow.chan6.Visibility = v;
                        mixWindow.lblChan6.Visibility = v;
                        break;
                    case 7:
                        mixWindow.chan7.Visibility = v;
                        mixWindow.lblChan7.Visibility = v;
                        break;
                    case 8:
                        mixWindow.chan8.Visibility = v;
                        mixWindow.lblChan8.Visibility = v;
                        break;
                    case 9:
                        mixWindow.chan9.Visibility = v;
                        mixWindow.lblChan9.Visibility = v;
                        break;
                    case 10:
                        mixWindow.chan10.Visibility = v;
                        mixWindow.lblChan10.Visibility = v;
                        break;
                }
            }
        }
    }
}
