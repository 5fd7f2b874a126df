/*
 * Binds a slider and a numeric input box to one numeric property of a named component, reached
 * through IPropertyAccess, with an optional mute toggle and a tooltip. Init must run first: it
 * reads the step, range, current value and mute support, then subscribes to outside changes. User
 * edits keep both controls in step, raise PropertyChange and start a half-second timer whose tick
 * writes PropValue back through pAccess. Outside changes come in through pAccess_PropertyChange.
 * While settingProperty is set, PropertyChange events from pAccess are ignored, so the control's
 * own writes are not handled as outside changes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for SimpleSliderControl.xaml
    /// </summary>
    public partial class SimpleSliderControl : UserControl
    {
        #region Properties

        private double minVal;
        private double maxVal = 1.0;
        /// <summary>
        /// Source and sink for the property's value, range, step, mute state and tooltip text; used
        /// by almost every member, so it must be set by Init first.
        /// </summary>
        private IPropertyAccess pAccess;
        /// <summary>
        /// Set by each edit in the numeric box and cleared when that edit is committed on focus
        /// loss.
        /// </summary>
        private bool valueChanged;
        private DispatcherTimer propTimer;
        private bool mute;
        private double delta;
        private ToolTip tip;
        private bool mouseEnter;
        /// <summary>
        /// When false, SetPropertyValue raises no PropertyChange; SetValue clears it while it
        /// pushes a value in.
        /// </summary>
        private bool update = true;
        /// <summary>
        /// Set around this control's own writes to pAccess so that pAccess_PropertyChange skips
        /// them.
        /// </summary>
        private bool settingProperty;

        #endregion Properties

        #region Initialization

        public SimpleSliderControl()
        {
            InitializeComponent();
        }

        public void Init(string component, string propName, IPropertyAccess propAccess, string tabName, int inputs)
        {
            TabName = tabName;
            InstanceName = component;
            PropName = propName;
            pAccess = propAccess;

            // The step's text also sets the display format. For "0.01", decIndex is 2 and two
            // digits follow the point, giving "0.##". "0.0001" has four digits, so it is capped at
            // "0.###". A step of 1 or more gives "0".
            string pDelta = pAccess.GetPropertyDelta(InstanceName, PropName);
            delta = Convert.ToDouble(pDelta, CultureInfo.InvariantCulture);
            int decIndex = pDelta.IndexOf(".") + 1;
            string d;
            if (delta < 1.0)
            {
                if (pDelta.Length - decIndex < 4)
                {
                    d = "0.";
                    for (int i = 0; i < (pDelta.Length - decIndex); i++)
                        d += "#";
                }
                else
                    d = "0.###";
            }
            else
                d = "0";

            string pmin = pAccess.GetPropertyMin(InstanceName, PropName);
            string pmax = pAccess.GetPropertyMax(InstanceName, PropName);
            PropValue = pAccess.GetPropertyValue(InstanceName, PropName);
            minVal = Double.Parse(pmin, CultureInfo.InvariantCulture);
            maxVal = Double.Parse(pmax, CultureInfo.InvariantCulture);
            Volume.Minimum = minVal;
            Volume.Maximum = maxVal;
            Volume.SmallChange = delta;
            Volume.Value = Convert.ToDouble(PropValue);
            numIntPropVal.Setup(Convert.ToDouble(PropValue), minVal, maxVal, delta, d);

            // propTimer and tip are still null here, so this call and the Mute setter below send
            // no timed write and show no tooltip. The Mute setter still writes "Mute" back through
            // pAccess.
            SetPropertyValue();
            if (Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "HasMute")))
            {
                pbMute.Visibility = Visibility.Visible;
                Mute = Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "Mute"));
            }
            else
                pbMute.Visibility = Visibility.Hidden;
            tip = new ToolTip() { PlacementTarget = this };
            ToolTip = tip;
            propTimer = new DispatcherTimer();
            propTimer.Interval = TimeSpan.FromSeconds(0.5);

            // The handlers are attached last, so nothing done above is handled as an outside
            // change.
            pAccess.PropertyChange += new PropertyChangeHandler(pAccess_PropertyChange);
            propTimer.Tick += PropTimerElapsed;
        }

        void pAccess_PropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Only this instance's bound property and its "Mute" flag are handled.
            if (settingProperty || data.ComponentName != this.InstanceName || (data.PropertyName != this.PropName && data.PropertyName != "Mute"))
                return;

            if (data.PropertyName == "Mute")
                Mute = Convert.ToBoolean(data.Value);
            else
                Volume.Value = Convert.ToDouble(data.Value);
        }

        private void PropTimerElapsed(object sender, EventArgs e) { TimerElapsed(); }

        /// <summary>
        /// Writes the latest PropValue once and stops the timer, so several quick edits within the
        /// half second end in one write of the last value.
        /// </summary>
        public void TimerElapsed()
        {
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, PropName, PropValue);
            settingProperty = false;
            propTimer.Stop();
        }

        #endregion Initialization

        #region EventHandlers
        /// <summary>
        /// Typing only marks the value as changed; the commit waits for focus loss so partial
        /// entries are not sent.
        /// </summary>
        private void NumIntPropValValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            valueChanged = true;
        }

        private void NumIntPropValLostFocus(object sender, RoutedEventArgs e)
        {
            if (valueChanged)
            {
                valueChanged = false;
                PropValue = numIntPropVal.Value.ToString();
                if (Volume != null)
                    Volume.Value = numIntPropVal.Value;
                SetPropertyValue();
                ShowToolTip();
            }
        }

        /// <summary>
        /// Snaps to a multiple of the step. With delta 0.5 and a drag to 1.3, 1.3/0.5 = 2.6 rounds
        /// to 3, giving 1.5. If the snapped value differs, the assignment raises this handler again
        /// with 1.5.
        /// </summary>
        private void PcbSliderImageValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Volume.Value = Math.Round(Volume.Value / delta) * delta;
            PropValue = Volume.Value.ToString();
            if (numIntPropVal != null)
                numIntPropVal.Value = Volume.Value;
            SetPropertyValue();
            ShowToolTip();
        }

        /// <summary>
        /// Ignored while muted, matching the disabled slider. Each notch moves by one step, and the
        /// slider's change handler then snaps and sends the value.
        /// </summary>
        private void UserControlMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (mute)
                return;

            if (e.Delta > 0)
                Volume.Value += Volume.SmallChange;
            else
                Volume.Value -= Volume.SmallChange;

            ShowToolTip();
        }

        /// <summary>
        /// The timer is started even when update is false, so values pushed in through SetValue are
        /// still written back through pAccess.
        /// </summary>
        public void SetPropertyValue()
        {
            if (propTimer != null)
                propTimer.Start();

            if (!update)
                return;

            OnPropertyChange(this, new SimpleSliderPropertyChangeEventArgs(PropName, InstanceName, Volume.Value));
        }

        private void PbMuteMouseLeftButtonUp(object sender, MouseButtonEventArgs e) { Mute = !Mute; }

        /// <summary>
        /// Applies the current mute state to the controls and writes it through pAccess under the
        /// settingProperty guard. Unmuting also sends the slider value again.
        /// </summary>
        private void MuteChange()
        {
            numIntPropVal.IsReadOnly = Mute;
            Volume.IsEnabled = !Mute;
            settingProperty = true;
            if (Mute)
            {
                pbMute.Source = new BitmapImage(new Uri(@"pack://application:,,,/SimpleSliderControl;component/Images/mute.png"));
                pAccess.SetPropertyValue(InstanceName, "Mute", "true");
            }
            else
            {
                pbMute.Source = new BitmapImage(new Uri(@"pack://application:,,,/SimpleSliderControl;component/Images/unmute.png"));
                pAccess.SetPropertyValue(InstanceName, "Mute", "false");
                SetPropertyValue();
            }
            settingProperty = false;
            ShowToolTip();
        }

        /// <summary>
        /// Moving focus to the slider and back makes the box lose focus, so Enter commits the typed
        /// value through NumIntPropValLostFocus.
        /// </summary>
        private void NumIntPropValPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                Volume.Focus();
                numIntPropVal.Focus();
          }
        }

        private void UserControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            numIntPropVal.Focus();
            Keyboard.Focus(numIntPropVal);
        }

        /// <summary>
        /// The text always comes from pAccess for the current PropValue. The tooltip is opened only
        /// while the pointer is over the control.
        /// </summary>
        public void ShowToolTip()
        {
            if (tip != null)
            {
                string tipString = pAccess.GetPropertyHexValue(InstanceName, PropName, PropValue);
                tip.Content = tipString;
                if (mouseEnter)
                {
                    tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                    tip.HorizontalOffset = 5;
                    tip.VerticalOffset = 30;
                    tip.IsOpen = true;
                }
            }
        }

        public void HideToolTip()
        {
            if (tip != null)
                tip.IsOpen = false;
        }

        private void UserControlMouseEnter(object sender, MouseEventArgs e)
        {
            mouseEnter = true;
            Focus();
            ShowToolTip();
        }

        private void UserControlMouseLeave(object sender, MouseEventArgs e)
        {
            mouseEnter = false;
            HideToolTip();
        }

        /// <summary>
        /// Updates both controls and PropValue without raising PropertyChange. The timed write
        /// started by the slider's change handler still reaches pAccess.
        /// </summary>
        public void SetValue(double newValue)
        {
            update = false;

            PropValue = newValue.ToString();
            numIntPropVal.Value = (Volume.Value = newValue);
            update = true;
        }
        #endregion EventHandlers

        #region Event_Handlers

        /// <summary>
        /// Prototype for the signature of an event handler method triggered when a Property is changed.
        /// </summary> 
        public delegate void SimpleSliderPropertyChangeHandler(object sender, SimpleSliderPropertyChangeEventArgs data);
        /// <summary>
        /// Triggers an event when a Property value has been changed.
        /// </summary>
        // The property change event that notifies subscribers that the property value has been changed.
        public event SimpleSliderPropertyChangeHandler PropertyChange;

        protected void OnPropertyChange(Object sender, SimpleSliderPropertyChangeEventArgs data)
        {
            if (PropertyChange != null)
                PropertyChange(this, data);
        }

        #endregion Event_Handlers

        #region Property_Methods
        public string InstanceName { get; set; }
        public string PropName { get; set; }
        public string PropValue { get; set; }
        public string TabName { get; set; }

        /// <summary>
        /// Each assignment, even of the same value, calls MuteChange, which updates the image and
        /// controls and writes "Mute" through pAccess.
        /// </summary>
        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                MuteChange();
            }
        }
        #endregion Property_Methods
    }

    /// <summary>
    /// Carries the property name, instance name and snapped slider value sent with each
    /// PropertyChange.
    /// </summary>
    public class SimpleSliderPropertyChangeEventArgs : EventArgs
    {
        public string PropertyName { get; internal set; }
        public string InstanceName { get; internal set; }
        public double NewValue { get; internal set; }
        public SimpleSliderPropertyChangeEventArgs(string propertyName, string instanceName, double newValue)
        {
            PropertyName = propertyName;
            InstanceName = instanceName;
            NewValue = newValue;
        }
    }
}
