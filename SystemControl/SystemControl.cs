/*
 * Keeps a WPF panel of two toggle switches and three channel mute images in step with named
 * properties of one component, read and written through an IPropertyAccess. Init must run first:
 * it stores the component name, tab name and accessor, loads the current values, then hooks the
 * switch and property-change events. User actions push values out through SetPropertyValue, and
 * outside changes come back through PAccessPropertyChange. The shared settingProperty flag is
 * raised around each write, so any change notification raised during that write is ignored instead
 * of being applied back to the panel.
 */
namespace ControlConsole
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SystemControl.xaml
    /// </summary>
    public partial class SystemControl
    {
        #region Fields

        /// <summary>
        /// Backing fields for the mute properties; each setter also updates the image and writes
        /// the property out.
        /// </summary>
        private bool ch1Mute;
        private bool ch2Mute;
        private bool ch3Mute;
        /// <summary>
        /// Accessor supplied by Init; every member except the constructor and the mute getters uses
        /// it, so they need Init to have run first.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess pAccess;
        /// <summary>
        /// Tab name passed to SendCallToTab when the mode switch changes.
        /// </summary>
        private string tabName;
        /// <summary>
        /// True only while this control is writing a property, so PAccessPropertyChange drops the
        /// echo of its own write.
        /// </summary>
        private bool settingProperty;

        #endregion Fields

        #region Constructors

        public SystemControl()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Component name used as the first argument of every property read and write, and to
        /// filter incoming change events.
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// declare Ch1Mute
        /// </summary>
        public bool Ch1Mute
        {
            get
            {
                return this.ch1Mute;
            }

            set
            {
                // The setter runs ChXMuteChanged even when the value is unchanged, so every
                // assignment writes the property back out.
                this.ch1Mute = value;
                this.Ch1MuteChanged();
            }
        }

        /// <summary>
        /// declare Ch2Mute
        /// </summary>
        public bool Ch2Mute
        {
            get
            {
                return this.ch2Mute;
            }

            set
            {
                this.ch2Mute = value;
                this.Ch2MuteChanged();
            }
        }

        /// <summary>
        /// declare Ch3Mute
        /// </summary>
        public bool Ch3Mute
        {
            get
            {
                return this.ch3Mute;
            }

            set
            {
                this.ch3Mute = value;
                this.Ch3MuteChanged();
            }
        }

        #endregion Properties

        #region Methods

        public void Init(string component, CalteZa.Gde.IPropertyAccess propAccess, string tab)
        {
            this.InstanceName = component;
            this.tabName = tab;
            this.pAccess = propAccess;

            //Setup GUI control objects
            //Shutdown and mode switches
            this.tsc1.IsChecked = this.pAccess.GetPropertyValue(this.InstanceName, "Shutdown") == "Enter";
            // The switches are set here before their handlers are attached below, so loading them
            // does not write anything back. Any Shutdown value other than "Enter" leaves tsc1
            // unchecked, and any Mode other than "2.1" leaves tsc2 unchecked.
            this.tsc2.IsChecked = this.pAccess.GetPropertyValue(this.InstanceName, "Mode") == "2.1";

            // Convert.ToBoolean accepts "true" or "false" in any case, treats null as false and
            // throws FormatException on other text. These assignments go through the setters, so
            // they also write each value straight back.
            this.Ch1Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch1Mute"));
            this.Ch2Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch2Mute"));
            this.Ch3Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch3Mute"));

            //Register callback events when the switches are toggled
            this.tsc1.Checked += this.TSShutDownChecked;
            this.tsc1.Unchecked += this.TSShutdownUnchecked;

            this.tsc2.Checked += this.TSModeChecked;
            this.tsc2.Unchecked += this.TSModeUnchecked;

            // Subscribed last, after every initial value has been loaded.
            this.pAccess.PropertyChange += this.PAccessPropertyChange;
        }

        private void PAccessPropertyChange(object sender, CalteZa.Gde.PropertyChangeEventArgs data)
        {
            // Ignores changes this control is making itself and changes for other components.
            if (this.settingProperty || (data.ComponentName != this.InstanceName))
            {
                return;
            }

            switch (data.PropertyName)
            {
                case "Shutdown":
                    // Setting IsChecked fires the switch handler, which writes "Enter" or "Exit"
                    // back. That write happens under settingProperty, so its own notification is
                    // dropped.
                    this.tsc1.IsChecked = data.Value == "Enter";
                    break;
                case "Mode":
                    // A remote mode change also runs TSModeChecked or TSModeUnchecked, including
                    // the SetMaster call and the clearing of the shutdown switch.
                    this.tsc2.IsChecked = data.Value == "2.1";
                    break;
                case "Ch1Mute":
                    // The setter writes the same value back with settingProperty raised, so the
                    // echo is ignored.
                    this.Ch1Mute = Convert.ToBoolean(data.Value);
                    break;
                case "Ch2Mute":
                    this.Ch2Mute = Convert.ToBoolean(data.Value);
                    break;
                case "Ch3Mute":
                    this.Ch3Mute = Convert.ToBoolean(data.Value);
                    break;
            }
        }

        /// <summary>
        /// function for shutdown check event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TSShutDownChecked(object sender, RoutedEventArgs e)
        {
            // The flag must be set before the write, because PropertyChange may be raised from
            // inside SetPropertyValue.
            this.settingProperty = true;
            this.pAccess.SetPropertyValue(this.InstanceName, "Shutdown", "Enter"); //Puts class d amp into shutdown mode
            this.settingProperty = false;
        }

        /// <summary>
        /// function for shutodwn uncheck event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TSShutdownUnchecked(object sender, RoutedEventArgs e)
        {
            this.settingProperty = true;
            this.pAccess.SetPropertyValue(this.InstanceName, "Shutdown", "Exit"); //Puts class d amp in normal mode
            this.settingProperty = false;
        }

        /// <summary>
        /// function for mode check event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TSModeChecked(object sender, RoutedEventArgs e)
        {
            // Runs before settingProperty is raised. If tsc1 was checked, unchecking it runs
            // TSShutdownUnchecked, which writes Shutdown "Exit" first.
            this.tsc1.IsChecked = false;
            object value = -8.0;
            // Passes a boxed double of -8.0 by reference as the "SetMaster" call to the tab stored
            // by Init.
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(this.tabName, "SetMaster", ref value);
            this.settingProperty = true;
            this.pAccess.SetPropertyValue(this.InstanceName, "Mode", "2.1");

            this.settingProperty = false;
        }

        /// <summary>
        /// function for mode uncheck event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void TSModeUnchecked(object sender, RoutedEventArgs e)
        {
            // Same sequence as TSModeChecked; only the Mode value written differs.
            this.tsc1.IsChecked = false;
            object value = -8.0;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(this.tabName, "SetMaster", ref value);
            this.settingProperty = true;

            // Any unchecked state writes "2.0".
            this.pAccess.SetPropertyValue(this.InstanceName, "Mode", "2.0");
            this.settingProperty = false;
        }

        /// <summary>
        /// update gui if Ch1Mute is changed
        /// </summary>
        private void Ch1MuteChanged()
        {
            // Raised before the image swap and the write, and lowered only after the write
            // returns.
            this.settingProperty = true;
            if (this.Ch1Mute)
            {
                // The image is loaded from the SystemControl assembly's Images resources through a
                // pack URI; mute.png marks the muted state.
                this.pbCh1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                // Written as lowercase text, which Convert.ToBoolean reads back correctly in Init
                // and PAccessPropertyChange.
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch1Mute", "true");
            }
            else
            {
                this.pbCh1.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch1Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        /// update gui if Ch2Mute is changed
        /// </summary>
        private void Ch2MuteChanged()
        {
            // Same pattern as Ch1MuteChanged, applied to pbCh2 and the Ch2Mute property.
            this.settingProperty = true;
            if (this.Ch2Mute)
            {
                this.pbCh2.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch2Mute", "true");
            }
            else
            {
                this.pbCh2.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch2Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        /// update gui if Ch3Mute is changed
        /// </summary>
        private void Ch3MuteChanged()
        {
            // Same pattern as Ch1MuteChanged, applied to pbCh3 and the Ch3Mute property.
            this.settingProperty = true;
            if (this.Ch3Mute)
            {
                this.pbCh3.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch3Mute", "true");
            }
            else
            {
                this.pbCh3.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch3Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        /// event for when channel 1 mute image is clicked
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void PbCh1MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggling through the property swaps the image and writes the new value; for example,
            // false becomes true and "true" is sent.
            this.Ch1Mute = !this.Ch1Mute;
        }

        /// <summary>
        /// event for when channel 2 mute image is clicked
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void PbCh2MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles channel 2 the same way as channel 1.
            this.Ch2Mute = !this.Ch2Mute;
        }

        /// <summary>
        /// event for when channel 3 mute image is clicked
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void PbCh3MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Toggles channel 3 the same way as channel 1.
            this.Ch3Mute = !this.Ch3Mute;
        }

        #endregion Methods
    }
}
