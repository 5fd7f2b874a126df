using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for LightSliderControl.xaml
    /// </summary>
    public partial class LightSliderControl : UserControl
    {
        #region Public Properties

        public string InstanceName { get; set; }
        public string PropName { get; set; }
        public string PropValue { get; set; }
        public string TabName { get; set; }

        /// <summary>
        /// Every set, even to the same value, updates the UI and writes Mute through pAccess.
        /// </summary>
        public bool Mute { get {return mute; } set { mute = value; MuteChange(); } }

        #endregion

        private double minVal;
        private double maxVal = 1;  // set default value to 1 for display of single control
        private IPropertyAccess pAccess;
        /// <summary>
        /// Set by edits in the text box and cleared when the edit is committed on lost focus.
        /// </summary>
        private bool valueChanged;

        private System.Windows.Threading.DispatcherTimer propTimer; // this is used to limit the rate at which we send
        // writes. Without this limiting, can have the UI frozen for a long while
        // for slider updates.

        private bool mute;

        private double delta;

        private ToolTip tip;

        private bool mouseEnter;
        /// <summary>
        /// True only while this control is writing through pAccess.
        /// </summary>
        private bool settingProperty;

        public LightSliderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is the public function to initialize the Light Slider control variable
        /// </summary>
        public void Init(string component, string propName, IPropertyAccess propAccess, string tabName, int inputs)
        {
            this.TabName = tabName;
            InstanceName = component;
            PropName = propName;
            pAccess = propAccess;
            //Set back ground image depending on the number of display inputs
            switch (inputs)
            {
                // Inputs 1 to 4 pick the matching background. Any other count uses
                // sliderbackground0.
                case 1:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/sliderbackground1.png"));
                    break;
                case 2:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/sliderbackground2.png"));
                    break;
                case 3:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/sliderbackground3.png"));
                    break;
                case 4:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/sliderbackground4.png"));
                    break;
                default:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/sliderbackground0.png"));
                    break;
            }

            // Get the resolution of the property , determine if the property requires float specifier, and
            // create the BindingValue string
            string deltaString = pAccess.GetPropertyDelta(InstanceName, PropName);
            delta = Convert.ToDouble(deltaString);

            // With no "." IndexOf gives -1, so startIndex is 0. The number of digits after the
            // point picks the format: "0.05" gives startIndex 2 and 2 digits, so "0.##". Four or
            // more digits are capped at "0.###".
            int startIndex = deltaString.IndexOf(".") + 1;
            string BindingValue;
            if (delta < 1)
            {
                if ((deltaString.Length - startIndex) < 4)
                {
                    BindingValue = "0.";
                    for (int i = 0; i < (deltaString.Length - startIndex); i++)
                    {
                        BindingValue += "#";
                    }
                }
                else
                {
                    BindingValue = "0.###";
                }
            }
            else
            {
                BindingValue = "0";
            }

            // Now Get the Min, Max and Property values
            string mi = pAccess.GetPropertyMin(InstanceName, PropName);
            string ma = pAccess.GetPropertyMax(InstanceName, PropName);
            PropValue = pAccess.GetPropertyValue(InstanceName, PropName);

            minVal = double.Parse(mi);
            maxVal = double.Parse(ma);
            pcbSliderImage.Minimum = minVal;
            pcbSliderImage.Maximum = maxVal;
            pcbSliderImage.SmallChange = delta;
            // Delta, Minimum and Maximum are set first because setting Value runs the snapping
            // handler, which divides by delta. A value set before the range would also be coerced
            // into the slider's default range.
            pcbSliderImage.Value = Convert.ToDouble(PropValue);

            // Now Setup the double text box control that shows the property value. The last arg is the
            // double string format string. It got quite complicated to get a double box control that 
            // behaved like an integer box when the integer delta was greater than 1, and the 
            // textbox edit border behavior we desired.
            numIntPropVal.Setup(Convert.ToDouble(PropValue), minVal, maxVal, delta, BindingValue);
            // propTimer is still null here, so this only raises PropertyChange.
            SetPropertyValue();

            // Without HasMute the mute icon and menu are hidden and Mute stays false.
            if (Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "HasMute")))
            {
                contextMenu.Visibility = Visibility.Visible;
                pbMute.Visibility = Visibility.Visible;
                // This runs MuteChange, which writes Mute straight back through pAccess.
                Mute = Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "Mute"));
            }
            else
            {
                contextMenu.Visibility = Visibility.Collapsed;
                pbMute.Visibility = Visibility.Collapsed;
            }

            // tip is created after the calls above, so ShowToolTip did nothing for them.
            tip = new ToolTip();
            tip.PlacementTarget = this;
            this.ToolTip = tip;

            propTimer = new System.Windows.Threading.DispatcherTimer();
            propTimer.Interval = TimeSpan.FromSeconds(.5); // 500 ms timer delay added to prop updates from slider
            propTimer.Tick += new EventHandler(PropTimerElapsed);

            // register for a Mute property change, in case other means to change
            pAccess.PropertyChange += new PropertyChangeHandler(PAccessPropertyChange);
             
        }

        // This event should only be triggered if another mean to change control and property
        // values occurs, such as Tank Editor
        private void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Skips notifications that arrive while this control's own write in TimerElapsed or
            // MuteChange is in progress, so its own change is not applied back to itself.
            if(settingProperty == true)
                return;

            // Only this instance's own property and its Mute flag are handled. Everything else is
            // dropped.
            if ((data.ComponentName != InstanceName) ||
                ((data.PropertyName != PropName) && (data.PropertyName != "Mute")))
                return;

            // update the underlying mute property
            if (data.PropertyName == "Mute")
            {
                Mute = Convert.ToBoolean(data.Value);
            }
            else
            {
                // Setting the slider runs PcbSliderImageValueChanged, so the value is snapped, the
                // text box follows and the write timer is started.
                pcbSliderImage.Value = Convert.ToDouble(data.Value);
            }
        }

        /// <summary>
        /// Call back function from the property timer to send the slider information.
        /// </summary>
        private void PropTimerElapsed(object sender, EventArgs e)
        {
            TimerElapsed();
        }

        /// <summary>
        /// Wraps the dispatch timer in a test case.
        /// </summary>
        public void TimerElapsed()
        {
            // PropValue is read at tick time, so only the latest value is written and values
            // passed through between ticks are never sent. Because the timer is stopped
            // afterwards, the next change must start it again.
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, PropName, PropValue);
            settingProperty = false;
            propTimer.Stop();
        }

        /// <summary>
        /// This is the double text box valuechanged event call back function
        /// </summary>
        private void NumIntPropValValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            valueChanged = true;
        }

        /// <summary>
        /// This is the double text box lostfocused event call back function
        /// </summary>
        private void NumIntPropValLostFocus(object sender, RoutedEventArgs e)
        {
            // Text box edits are committed only when focus leaves, not on each keystroke.
            if (valueChanged)
            {
                valueChanged = false;
                PropValue = numIntPropVal.Value.ToString();

                if (pcbSliderImage != null)
                    pcbSliderImage.Value = numIntPropVal.Value;

                SetPropertyValue();
                ShowToolTip();
            }
        }

        /// <summary>
        /// This is the slider value changed event call back function
        /// </summary>
        private void PcbSliderImageValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Do this in case the user tries to go between the discrete steps of the range
            pcbSliderImage.Value = (Math.Round(pcbSliderImage.Value / delta)) * delta;
            // The snapped value was written just above, which raises ValueChanged once more; that
            // pass finds the value already on the grid and changes nothing. The grid is anchored
            // at zero, not at Minimum. Example: delta 0.25 and a drag to 1.1 gives Round(4.4) = 4,
            // so 1.0.
            PropValue = pcbSliderImage.Value.ToString();

            // The slider is declared before the text box in the XAML, so this handler can run
            // while numIntPropVal is still null.
            if(numIntPropVal != null)
                numIntPropVal.Value = pcbSliderImage.Value;

            SetPropertyValue();
            ShowToolTip();
        }

        /// <summary>
        /// This is the mouse wheel call back function
        /// </summary>
        private void UserControlMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The slider is disabled while muted, but the wheel is handled on the whole control,
            // so it has to be blocked here.
            if (mute == true)
            {
                return;
            }
            // Wheel up increments the value, wheel down decrements the value
            if (e.Delta > 0)
                pcbSliderImage.Value += pcbSliderImage.SmallChange;
            else
                pcbSliderImage.Value -= pcbSliderImage.SmallChange;
            ShowToolTip();
        }

        /// <summary>
        /// This is a function to handle the property  
        /// update for a slider control
        /// </summary>
        public void SetPropertyValue()
        {
            // The timer is only created at the end of Init, so calls made earlier in Init (the
            // initial value and an unmute) just raise PropertyChange and write nothing.
            if (propTimer != null)
            {
                propTimer.Start();
            }
            // Send the property change event
            OnPropertyChange(this, new SliderPropertyChangeEventArgs(this.PropName, this.InstanceName, pcbSliderImage.Value));
        }

        /// <summary>
        /// This is the mouse button up call back function for the mute picture box
        /// </summary>
        private void PbMuteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mute = !Mute;
        }

        /// <summary>
        /// This is the click call back function for the mute menu item
        /// </summary>
        private void MuteMenuItemClick(object sender, RoutedEventArgs e)
        {
            Mute = !Mute;
        }

        /// <summary>
        /// This function changes the control based on the underlying property of mute
        /// </summary>
        private void MuteChange()
        {
            MuteMenuItem.IsChecked = Mute;
            numIntPropVal.IsReadOnly = Mute;
            pcbSliderImage.IsEnabled = !Mute;
            // Marks the Mute write as this control's own so PAccessPropertyChange skips it.
            // Unmuting also queues a write of the current value through the timer.
            settingProperty = true;
            if (Mute == true)
            {
                pbMute.Source = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/mute.png"));    
                pAccess.SetPropertyValue(InstanceName, "Mute", "true");
            }
            else
            {
                pbMute.Source = new BitmapImage(new Uri("pack://application:,,,/LightSliderControl;component/Images/unmute.png"));
                pAccess.SetPropertyValue(InstanceName, "Mute", "false");
                SetPropertyValue();
            }
            settingProperty = false;
            ShowToolTip();
        }

        /// <summary>
        /// This function finishes editing the control contents if the enter key is hit in the double
        /// text box control.
        /// </summary>
        private void NumIntPropValPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Return) || (e.Key == Key.Return))
            {
                // Moving focus to the slider and back makes the text box lose focus, which commits
                // the typed value through NumIntPropValLostFocus.
                pcbSliderImage.Focus();
                numIntPropVal.Focus();
            }
        }

        // This is the toggle tool tip display interface and event handling
        // A control drawn with WPF is hard to tell if it has lost focus,
        // So activate the tool tip display when the mouse is in the slider

        public void ShowToolTip()
        {
            if (tip != null)
            {
                // The text comes from pAccess for the current PropValue. The tooltip only opens
                // while the mouse is over the control.
                String strVal = pAccess.GetPropertyHexValue(InstanceName, PropName, PropValue);
                tip.Content = strVal;
                if (mouseEnter == true)
                {
                    tip.Placement = PlacementMode.Relative;
                    tip.HorizontalOffset = 5;
                    tip.VerticalOffset = 90;
                    tip.IsOpen = true;
                }
            }
        }

        public void HideToolTip()
        {
            if (tip != null)
            {
                tip.IsOpen = false;
            }
        }

        /// Mouse handling routines
        ///  The ideal case would be to not have to do it like this, but WPF can be
        ///  very confusing
        private void UserControlMouseEnter(object sender, MouseEventArgs e)
        {
            mouseEnter = true;
            this.Focus();
            ShowToolTip();
        }

        // This should only happen when the mouse is outside the slider border
        private void UserControlMouseLeave(object sender, MouseEventArgs e)
        {
            mouseEnter = false;
            HideToolTip();
        }

        private void UserControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Don't want the numerical text box to get the focus, so set it here
            // Also, the EnterKeyDown event can then work, subsequent to this, when
            // Enter key is pressed
            numIntPropVal.Focus();
            // Focus() alone sets logical focus. Keyboard.Focus is also needed so that key presses
            // such as Enter reach the text box.
            Keyboard.Focus(numIntPropVal);
        }

        /// <summary>
        /// The delegate to access the properties
        /// </summary>
        /// <param name="sender">Object instance</param>
        /// <param name="data">Sender argument</param>
        public delegate void SliderPropertyChangeHandler(object sender,
            SliderPropertyChangeEventArgs data);

        /// <summary>
        /// Event to notify changed property 
        /// </summary>
        public event SliderPropertyChangeHandler PropertyChange;

        #region Event Raisers

        /// <summary>
        /// Fires when the PropertyChanged event.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="data">Sender argument</param>
        protected void OnPropertyChange(object sender,
            SliderPropertyChangeEventArgs data)
        {
            if (PropertyChange != null)
                PropertyChange(this, data);
        }

        /// <summary>
        /// The Change event holds the event data when a
        /// lightsliders property changes.
        /// </summary>
        public class SliderPropertyChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the SliderPropertyChangeEventArgs class.
            /// </summary>
            /// <param name="propertyName">property name as a string value.</param>
            /// <param name="instanceName">component instance name as a string value.</param>
            /// <param name="newValue">new value of the control in double.</param>
            public SliderPropertyChangeEventArgs(string propertyName, string instanceName, double newValue)
            {
                PropertyName = propertyName;
                InstanceName = instanceName;
                NewValue = newValue;
            }

            /// <summary>
            /// Gets the property name as a string value.
            /// </summary>
            public string PropertyName { get; internal set; }

            /// <summary>
            /// Gets the component instance name as a string value.
            /// </summary>
            public string InstanceName { get; internal set; }

            /// <summary>
            /// Gets the new value as a double value.
            /// </summary>
            public double NewValue { get; internal set; }
        }

        #endregion
    }
}
