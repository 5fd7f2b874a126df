using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Input;

using CalteZa.Common;
using CalteZa.Gde;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using static CalteZa.Common.Enums;

namespace ControlConsole
{
    /// <summary>
    /// Provides arguments to a property change event handler
    /// </summary>
    public class BassMixPropertyChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Instance name of the component that changed the property
        /// </summary>
        public string InstanceName { get; internal set; }

        /// <summary>
        /// The name of the property
        /// </summary>
        public string PropertyName { get; internal set; }

        /// <summary>
        /// The new value of the property
        /// </summary>
        public string NewValue { get; internal set; }

        /// <summary>
        /// Constructor takes the necessary fields for the event arguments object
        /// </summary>
        /// <param name="instanceName">Instance name of the component setting the property</param>
        /// <param name="propertyName">Name of the property that has changed</param>
        /// <param name="newValue">New value of the property</param>
        public BassMixPropertyChangeEventArgs(string instanceName, string propertyName, string newValue)
        {
            InstanceName = instanceName;
            PropertyName = propertyName;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// Interaction logic for BassMixControl.xaml
    /// </summary>
    public partial class BassMixControl : UserControl
    {
        /// <summary>
        /// Property access for the solution
        /// </summary>
        private IPropertyAccess pAccess;
        
        /// <summary>
        /// Delegate method for property chager handlers. 
        /// </summary>
        /// <param name="sender">The class or instance raising the event</param>
        /// <param name="data">Arguments to the event.</param>
        public delegate void BassMixPropertyChangeHandler(object sender, BassMixPropertyChangeEventArgs data);

        /// <summary>
        /// Property changed event.  Raised when the value of a property on the control has changed
        /// </summary>
        public event BassMixPropertyChangeHandler PropertyChange;

        /// <summary>
        /// Fires the PropertyChanged event.  This should be called by any method that needs to
        /// fire the property changed event.
        /// </summary>
        /// <param name="sender">The object firing the event</param>
        /// <param name="data">Event arguments that accompany the event</param>
        protected void OnPropertyChange(object sender, BassMixPropertyChangeEventArgs data)
        {
            // If nothing is subscribed, the change is not reported anywhere.
            if (PropertyChange != null)
            {
                // The event always reports this control as sender, whatever sender the caller
                // passes in.
                PropertyChange(this, data);
            }
        }

        /// <summary>
        /// Instance name of the component
        /// </summary>
        public string InstanceName { get; set; }

        /// <summary>
        /// Pop up Dll name
        /// </summary>
        private string popUpDll;

        /// <summary>
        /// Pop up text
        /// </summary>
        private string popUpText;

        /// <summary>
        /// Help file
        /// </summary>
        private string helpFile;

        /// <summary>
        /// Property dialog this control is embedded in
        /// </summary>
        private string tabName;

        /// <summary>
        /// List of components this control is ganged to
        /// </summary>
        private List<string> gangList = new List<string>();

        /// <summary>
        /// Constructor
        /// </summary>
        public BassMixControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Method is used to dynamically initialize an instance of the bass mix control
        /// </summary>
        /// <param name="componentDir">Directroy the component is in</param>
        /// <param name="component">Instance name of the component this control is to control</param>
        /// <param name="propAccess">Property access object for the solution</param>
        /// <param name="tab">Name of property tab</param>
        /// <param name="popUpGUIManger">Pop up GUI manager</param>
        /// <param name="bypass">Bypass boolean value</param>
        /// <param name="Fc">Bass Mix cutoff frequency</param>
        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger, bool bypass, double Fc)
        {
            // Init depends on this running first. InitGangList reads through pAccess, and the two
            // assignments at the end of Init fire handlers that use pAccess and InstanceName.
            this.RegisterPropertyAccess(propAccess);

            InstanceName = component;

            tabName = tab;

            InitGangList(component);

            // Setting IsChecked here raises Checked or Unchecked when the state changes, so the
            // initial bypass value is written back to the component's "Bypass" property.
            cbBypassBassMix.IsChecked = bypass;
            // Setting Value raises ValueChanged, so a valid initial Fc is also reported to
            // PropertyChange listeners. InstanceName has to be assigned before this line.
            txtValue.Value = Fc;
        }

        public void SetBypass(bool bypass)
        {
            // Unchecked and Checked only fire on an actual state change, so setting the same value
            // again writes nothing to the component.
            cbBypassBassMix.IsChecked = bypass ;
        }

        public void SetFc(double Fc)
        {
            // The new value goes through the same range check and PropertyChange event as a typed
            // value.
            txtValue.Value = Fc;
        }

        /// <summary>
        /// Registers property access for the mixer control
        /// </summary>
        /// <param name="propAccess">Property access object for the solution</param>
        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            pAccess = propAccess;
        }
        /// <summary>
        /// Launches the default pop up GUI
        /// </summary>
        public void LaunchPopUpGui()
        {
            
        }

        /// <summary>
        /// Handles the Bass Mix Fc text box losing focus
        /// </summary>
        /// <param name="sender">object that has generated event</param>
        /// <param name="e">Event parameters</param>
        private void TxtValueLostFocus(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Returns back the sampling rate
        /// </summary>
        /// <returns>Sampling rate</returns>
        public int GetSampleRate()
        {
            try
            {
                // CurrentRate is a rate name such as "Rate44", which maps to 44100. The string
                // overload returns 0 for any name missing from its table, so with that result no
                // Fc passes the range check.
                int SampleRate = SamplingRateConverter.ToInt32(pAccess.GetPropertyValue(InstanceName, "CurrentRate"));
                return SampleRate;
            }
            catch
            {
                // This value is used whenever reading or converting CurrentRate throws, for
                // example when pAccess is not set yet.
                return 48000;
            }
        }

        /// <summary>
        /// Fires the PropertyChange event
        /// </summary>
        /// <param name="d">Object participating in event change generation</param>
        /// <param name="e">Event parameters</param>
        private void TxtValueValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (txtValue.Value != null)
            {
                // Value is known to be non-null at this point, so GetValueOrDefault gives the
                // entered value.
                Double Fc = txtValue.Value.GetValueOrDefault();

                // Both ends are inclusive. At 48000 Hz, any Fc from 1 to 48000 is reported, while
                // values such as 0.5 or 50000 are dropped without raising an event.
                if (Fc >= 1 && Fc <= GetSampleRate())
                {
					// Fc is sent as text, because listeners receive the new value as a string in
					// the event arguments.
					OnPropertyChange(this, new BassMixPropertyChangeEventArgs(InstanceName, "Fc", DoubleConverter.ToExactString(Fc)));
				}
            }
        }

        /// <summary>
        /// Handles the cbBypassBassMix Checked event.
        /// </summary>
        /// <param name="sender">object that has generated event</param>
        /// <param name="e">Event parameters</param>
        private void cbBypassBassMix_Checked(object sender, RoutedEventArgs e)
        {
            // Bypass goes straight to the component's settings and does not raise PropertyChange.
            pAccess.SetPropertyValue(InstanceName, "Bypass", "true");
        }

        /// <summary>
        /// Hanldes the cbBypassBassMix UnChecked event.
        /// </summary>
        /// <param name="sender">object that has generated event</param>
        /// <param name="e">Event parameters</param>
        private void cbBypassBassMix_Unchecked(object sender, RoutedEventArgs e)
        {
            // The control writes the string "false" rather than a boolean.
            pAccess.SetPropertyValue(InstanceName, "Bypass", "false");
        }

        /// <summary>
        /// Reads the gang list of the component and adds each of its comma separated instances to the gang list.
        /// </summary>
        /// <param name="component">Instance name of component this control is to control</param>
        private void InitGangList(string component)
        {
            string gangListString;
            // If the component has no GangList property, the gang list stays empty.
            if (pAccess.TryGetPropertyValue(component, "GangList", out gangListString))
            {
                // Split keeps every piece as it is. "A, B" gives "A" and " B" with a leading
                // space, and an empty string gives one empty entry.
                var ganged = gangListString.Split(',');
                foreach (string gang in ganged)
                {
                    // Entries are appended without checking for duplicates, so calling this again
                    // adds the names a second time.
                    gangList.Add(gang);
                }
            }
        }
        public static class SamplingRateConverter
        {
            /// <summary>
            /// This table covers names from "Rate8" up to "Rate192", as the enum overload does.
            /// </summary>
            static readonly Dictionary<string, int> enumsSamplingRateList = new Dictionary<string, int>()
                {
                    {"Rate8", 8000},
                    {"Rate11", 11025},
                    {"Rate12", 12000},
                    {"Rate16", 16000},
                    {"Rate22", 22050},
                    {"Rate24", 24000},
                    {"Rate32", 32000},
                    {"Rate44", 44100},
                    {"Rate48", 48000},
                    {"Rate88", 88200},
                    {"Rate96", 96000},
                    {"Rate176", 176400},
                    {"Rate192", 192000},
                };

            public static int ToInt32(string enumSamplingRate)
            {
                int samplingRate;
                // On a miss, TryGetValue leaves samplingRate at 0, and that 0 is returned.
                enumsSamplingRateList.TryGetValue(enumSamplingRate, out samplingRate);
                return samplingRate;
            }
            public static int ToInt32(SupportedRates value)
            {
                switch (value)
                {
                    case SupportedRates.Rate8:
                        return 8000;

                    case SupportedRates.Rate11:
                        return 11025;

                    case SupportedRates.Rate16:
                        return 16000;

                    case SupportedRates.Rate22:
                        return 22050;

                    case SupportedRates.Rate24:
                        return 24000;

                    case SupportedRates.Rate32:
                        return 32000;

                    case SupportedRates.Rate44:
                        return 44100;

                    case SupportedRates.Rate48:
                        return 48000;

                    case SupportedRates.Rate88:
                        return 88200;

                    case SupportedRates.Rate96:
                        return 96000;

                    case SupportedRates.Rate176:
                        return 176400;

                    case SupportedRates.Rate192:
                        return 192000;

                    // Any enum value not listed above falls back to 44100.
                    default:
                        return 44100;
                }
            }
            public static SupportedRates ToEnumsSamplingRate(int value)
            {
                switch (value)
                {
                    case 8000:
                        return SupportedRates.Rate8;

                    case 11025:
                        return SupportedRates.Rate11;

                    case 16000:
                        return SupportedRates.Rate16;

                    case 22050:
                        return SupportedRates.Rate22;

                    case 24000:
                        return SupportedRates.Rate24;

                    case 32000:
                        return SupportedRates.Rate32;

                    case 44100:
                        return SupportedRates.Rate44;

                    case 48000:
                        return SupportedRates.Rate48;

                    case 88200:
                        return SupportedRates.Rate88;

                    case 96000:
                        return SupportedRates.Rate96;

                    case 176400:
                        return SupportedRates.Rate176;

                    case 192000:
						return SupportedRates.Rate192;

					// Any rate not listed maps to Rate44. For example, 12000 has no enum case
					// here, so it becomes Rate44.
					default:
						return SupportedRates.Rate44;
                }
            }
        }

        private void TxtValueIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Focus is only moved when the box becomes visible. Hiding it leaves keyboard focus
            // where it is.
            if (txtValue.Visibility == Visibility.Visible)
            {
                // Focusing is queued at Render priority, so it happens after the visibility change
                // has been processed rather than during the event.
                txtValue.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Keyboard.Focus(txtValue);
                }), DispatcherPriority.Render);
            }
        }

        private void TxtValueKeyDown(object sender, KeyEventArgs e)
        {
            
        }

    }
}
