namespace ControlConsole
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media.Imaging;

    using CalteZa.Gde;

    /// <summary>
    ///     Specialized Interaction logic for SystemControlTAS5729.xaml.
    /// </summary>
    public partial class SystemControlTAS5729
    {
        #region Fields

        /// <summary>
        ///     Channel 1 Mute the property.
        /// </summary>
        private bool ch1Mute;

        /// <summary>
        ///     Channel 2 Mute the property.
        /// </summary>
        private bool ch2Mute;

        /// <summary>
        ///     Channel 3 Mute the property.
        /// </summary>
        private bool ch3Mute;

        /// <summary>
        ///     Is the property currently being set.
        /// </summary>
        private bool settingProperty;

        /// <summary>
        ///     Property access interface.
        /// </summary>
        private IPropertyAccess pAccess;

        /// <summary>
        ///     Tab name.
        /// </summary>
        private string tabName;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemControlTAS5729"/> class.
        /// </summary>
        public SystemControlTAS5729()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the name of the instance.
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether channel 1 is muted.
        /// </summary>
        public bool Ch1Mute
        {
            get
            {
                return this.ch1Mute;
            }

            set
            {
                this.ch1Mute = value;
                this.Ch1MuteChanged();
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether channel 2 is muted.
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
        ///     Gets or sets a value indicating whether channel 3 is muted.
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

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Initialization method called by parent. Passes in values of the instance that this UI displays, a property
        ///     access interface to access and set properties of the instance, caption of the tab that holds this, and the page ID.
        /// </summary>
        /// <param name="component">
        ///     Name of instance.
        /// </param>
        /// <param name="propAccess">
        ///     The property access interface.
        /// </param>
        /// <param name="tab">Name of the tab.</param>
        public void Init(string component, IPropertyAccess propAccess, string tab)
        {
            // First initialize private members.
            this.InstanceName = component;
            this.tabName = tab;
            this.pAccess = propAccess;

            // Set UI by getting all required properties from the instance.
            // Update private members to include all the properties you get from the instance.
            // Update UI components accordingly.
            // This activity typically can cause events, and so, you should handle that accordingly.
            this.tsc1.IsChecked = this.pAccess.GetPropertyValue(this.InstanceName, "Shutdown") == "Enter";
            this.tsc3.IsChecked = this.pAccess.GetPropertyValue(this.InstanceName, "VolConfig") == "Vol1/2";
            // Assigning through the property rather than the field also loads the icon and writes
            // the value just read back to the instance.
            this.Ch1Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch1Mute"));
            this.Ch2Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch2Mute"));
            this.Ch3Mute = Convert.ToBoolean(this.pAccess.GetPropertyValue(this.InstanceName, "Ch3Mute"));

            // Add GUI event handlers.
            this.tsc1.Checked += this.TSShutDownChecked;
            // Handlers are attached only after the initial switch state is set, so reading
            // Shutdown at start does not write it back to the instance.
            this.tsc1.Unchecked += this.TSShutdownUnchecked;
            this.tsc3.Checked += this.TSVolumeConfigChecked;
            this.tsc3.Unchecked += this.TSVolumeConfigUnchecked;

            // Add event handlers for property notifications from the instance.
            this.pAccess.PropertyChange += this.PAccessPropertyChange;
        }

        #endregion

        #region Methods

        #region Property Change Notification

        /// <summary>
        ///     Called on receiving notification about property changes from the instance. Event arguments contain the component
        ///     name, property name, and its value.
        /// </summary>
        /// <param name="sender">Not Used.</param>
        /// <param name="data">
        ///     The data.
        /// </param>
        private void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Look at setting-change GUI event handler. Setting the property will cause this event handler to
            // be called. Check against processing that event and causing an infinite loop.
            if (this.settingProperty == true || data.ComponentName != this.InstanceName)
            {
                // Skipping while settingProperty is set drops the notification our own
                // SetPropertyValue call raises, which would otherwise loop back into the setter.
                // Notifications for other instances sharing this access interface are also
                // ignored.
                return;
            }

            // Property names not listed here are ignored.
            switch (data.PropertyName)
            {
                case "Shutdown":
                    // Changing IsChecked raises Checked or Unchecked, which writes the value back
                    // to the instance. Any value other than "Enter" shows as unchecked.
                    this.tsc1.IsChecked = data.Value == "Enter";
                    break;

                case "VolConfig":
                    // Only "Vol1/2" checks the switch. Any other value, such as "Vol3", unchecks
                    // it. This string must match the one written in TSVolumeConfigChecked.
                    this.tsc3.IsChecked = data.Value == "Vol1/2";
                    break;
                case "Ch1Mute":
                    // Convert.ToBoolean accepts "true" or "false" in any case and returns false
                    // for null. Any other text, such as "1", throws FormatException.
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

        #endregion

        private void TSVolumeConfigChecked(object sender, RoutedEventArgs e)
        {
            // The flag must be raised before SetPropertyValue so any notification it raises is
            // ignored. It is cleared right after.
            this.settingProperty = true;
            // "Vol1/2" for checked and "Vol3" for unchecked form the mapping that
            // PAccessPropertyChange reverses.
            this.pAccess.SetPropertyValue(this.InstanceName, "VolConfig", "Vol1/2");
            this.settingProperty = false;
        }

        private void TSVolumeConfigUnchecked(object sender, RoutedEventArgs e)
        {
            this.settingProperty = true;
            this.pAccess.SetPropertyValue(this.InstanceName, "VolConfig", "Vol3");
            this.settingProperty = false;
        }

        private void TSShutDownChecked(object sender, RoutedEventArgs e)
        {
            this.settingProperty = true;
            // "Enter" and "Exit" must match the "Enter" comparisons in Init and
            // PAccessPropertyChange.
            this.pAccess.SetPropertyValue(this.InstanceName, "Shutdown", "Enter");
            this.settingProperty = false;
        }

        private void TSShutdownUnchecked(object sender, RoutedEventArgs e)
        {
            this.settingProperty = true;
            this.pAccess.SetPropertyValue(this.InstanceName, "Shutdown", "Exit");
            this.settingProperty = false;
        }

        /// <summary>
        ///     Updates GUI and the instance for Ch1Mute.
        /// </summary>
        private void Ch1MuteChanged()
        {
            // Raised for the whole method so the write below is not echoed back through
            // PAccessPropertyChange. The icon is set first, then the instance is updated.
            this.settingProperty = true;
            if (this.Ch1Mute)
            {
                // The image is loaded from the SystemControl assembly's resources. A new
                // BitmapImage is created on every change.
                this.pbCh1.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch1Mute", "true");
            }
            else
            {
                this.pbCh1.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch1Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        ///     Updates GUI and the instance for Ch2Mute.
        /// </summary>
        private void Ch2MuteChanged()
        {
            this.settingProperty = true;
            if (this.Ch2Mute)
            {
                this.pbCh2.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch2Mute", "true");
            }
            else
            {
                this.pbCh2.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch2Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        ///     Updates GUI and the instance for Ch3Mute.
        /// </summary>
        private void Ch3MuteChanged()
        {
            this.settingProperty = true;
            if (this.Ch3Mute)
            {
                this.pbCh3.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/mute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch3Mute", "true");
            }
            else
            {
                this.pbCh3.Source = new BitmapImage(new Uri("pack://application:,,,/SystemControl;component/Images/unmute.png"));
                this.pAccess.SetPropertyValue(this.InstanceName, "Ch3Mute", "false");
            }

            this.settingProperty = false;
        }

        /// <summary>
        ///     Change the mute button image.
        /// </summary>
        /// <param name="sender">
        ///     The picture box that was clicked.
        /// </param>
        /// <param name="e">The mouse events arguments.</param>
        private void PbCh1MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The toggle goes through the property so the icon and the instance are both updated.
            this.Ch1Mute = !this.Ch1Mute;
        }

        /// <summary>
        ///     Change the mute button image.
        /// </summary>
        /// <param name="sender">
        ///     The picture box that was clicked.
        /// </param>
        /// <param name="e">The mouse events arguments.</param>
        private void PbCh2MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Ch2Mute = !this.Ch2Mute;
        }

        /// <summary>
        ///     Change the mute button image.
        /// </summary>
        /// <param name="sender">
        ///     The picture box that was clicked.
        /// </param>
        /// <param name="e">The mouse events arguments.</param>
        private void PbCh3MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.Ch3Mute = !this.Ch3Mute;
        }

        #endregion
    }
}
