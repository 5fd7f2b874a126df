/*
 * Binds one numeric property of a named component, and optionally that component's Mute flag, to a
 * slider and a numeric box through IPropertyAccess. Init must run first: it reads step, range and
 * current value, picks the background, builds the box's display format, creates the tooltip and a
 * half-second timer, then subscribes to change events. Edits in the slider, box or mouse wheel
 * update PropValue and start the timer, whose tick writes the latest value once and stops.
 * Incoming changes are applied with propertyChanged set so they are not written back, and
 * settingProperty makes the handler ignore events raised during this control's own writes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Threading;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class LightMasterSliderControl : UserControl
    {
        #region ***** Private Fields
        IPropertyAccess pAccess;
        /// <summary>
        /// Set by the box's ValueChanged and consumed on LostFocus, so typed values are committed
        /// only when the box loses focus.
        /// </summary>
        bool valueChanged = false;
        /// <summary>
        /// Stays null until Init, so SetPropertyValue starts no write before then.
        /// </summary>
        DispatcherTimer propTimer = null;
        bool mute = false;
        /// <summary>
        /// Device step size from GetPropertyDelta; used as the slider's SmallChange and as the
        /// snapping unit.
        /// </summary>
        double delta = 0;
        ToolTip tip = null;
        bool mouseEnter = false;
        /// <summary>
        /// True while this control calls SetPropertyValue on pAccess, so PAccessPropertyChange
        /// skips events raised during that call.
        /// </summary>
        bool settingProperty = false;
        /// <summary>
        /// True while an external change is applied, so SetPropertyValue and MuteChange do not send
        /// it back.
        /// </summary>
        bool propertyChanged = false;
        /// <summary>
        /// Both limits are replaced by the component's min and max in Init.
        /// </summary>
        private double maxVal = 48.0;
        private double minVal = -206.0;
        #endregion

        #region ***** Public Fields
        public string InstanceName { get; set; }
        public string PropName { get; set; }
        public string PropValue { get; set; }
        /// <summary>
        /// The setter may run from PAccessPropertyChange, so MuteChange is marshalled to the UI
        /// thread when called from another thread.
        /// </summary>
        public bool Mute
        {
            get { return mute; }
            set
            {
                mute = value;
                if (!Dispatcher.CheckAccess())
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new DispatcherOperationCallback(delegate { MuteChange(); return null; }), null);
                else
                    MuteChange();
            }
        }
        #endregion

        #region ***** Public Functions
        public LightMasterSliderControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Inputs 1 to 4 select a matching background; any other value uses masterslider0.
        /// </summary>
        public void Init(string component, string propName, IPropertyAccess propAccess, int inputs)
        {
            InstanceName = component;
            PropName = propName;
            pAccess = propAccess;

            switch (inputs)
            {
                case 1:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/masterslider1.png"));
                    break;
                case 2:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/masterslider2.png"));
                    break;
                case 3:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/masterslider3.png"));
                    break;
                case 4:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/masterslider4.png"));
                    break;                                        
                default:
                    BackgroundSource.ImageSource = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/masterslider0.png"));
                    break;
            }

            string propValueDelta = pAccess.GetPropertyDelta(InstanceName, PropName);
            delta = Convert.ToDouble(propValueDelta);
            // IndexOf gives -1 when there is no '.', making decIndex 0; for "0.25" it is 2,
            // leaving 2 decimal digits.
            int decIndex = propValueDelta.IndexOf(".") + 1;
            string format;
            // Steps below 1 show as many decimals as the step string has, capped at three: "0.25"
            // gives "0.##", "0.0625" gives "0.###"; steps of 1 or more give "0".
            if (delta < 1)
            {
                if ((propValueDelta.Length - decIndex) < 4)
                {
                    format = "0.";
                    for (int i = 0; i < (propValueDelta.Length - decIndex); i++)
                        format = format + "#";
                }
                else
                    format = "0.###";
            }
            else
                format = "0";
              
            string minPropVal = pAccess.GetPropertyMin(InstanceName, PropName);
            string maxPropVal = pAccess.GetPropertyMax(InstanceName, PropName);
            PropValue = pAccess.GetPropertyValue(InstanceName, PropName);
            minVal = double.Parse(minPropVal);
            maxVal = double.Parse(maxPropVal);
            
            pcbSliderImage.Minimum = minVal;
            pcbSliderImage.Maximum = maxVal;
            pcbSliderImage.SmallChange = delta;
            // propTimer is still null here, so SetPropertyValue and any slider change handler
            // triggered during setup start no write.
            pcbSliderImage.Value = Convert.ToDouble(PropValue);
            numIntPropVal.Setup(Convert.ToDouble(PropValue), minVal, maxVal, delta, format);            
            SetPropertyValue();
            
            // HasMute and Mute are read as properties of the component itself, not of PropName.
            if (Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "HasMute")))
            {
                contextMenu.Visibility = Visibility.Visible;
                pbMute.Visibility = Visibility.Visible;
                // propertyChanged is false here, so MuteChange writes the current mute state back
                // to the component.
                Mute = Convert.ToBoolean(pAccess.GetPropertyValue(InstanceName, "Mute"));
            }
            else
            {
                contextMenu.Visibility = Visibility.Collapsed;
                pbMute.Visibility = Visibility.Collapsed;
            }

            tip = new ToolTip();
            tip.PlacementTarget = this;
            this.ToolTip = (ToolTip)tip;

            // Not started here; SetPropertyValue starts it and TimerElapsed stops it after a
            // single write.
            propTimer = new System.Windows.Threading.DispatcherTimer();
            propTimer.Interval = TimeSpan.FromSeconds((double)0.5f);
            propTimer.Tick += new EventHandler(PropTimerElapsed);

            pAccess.PropertyChange += PAccessPropertyChange;
        }

        /// <summary>
        /// Applies changes made elsewhere to this component's property or Mute flag;
        /// propertyChanged brackets each update so the resulting handlers do not queue a write.
        /// </summary>
        void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            //if the same instance and property and not setting the property through this control
            if (!settingProperty && data.ComponentName == InstanceName && (data.PropertyName == PropName || data.PropertyName == "Mute"))
            {
                if (data.PropertyName == "Mute")
                {
                    propertyChanged = true;
                    Mute = Convert.ToBoolean(data.Value);
                    propertyChanged = false;
                }
                else
                {
                    propertyChanged = true;
                    // This runs PcbSliderImageValueChanged, which snaps and updates PropValue and
                    // the box, but its SetPropertyValue call starts no timer.
                    pcbSliderImage.Value = Convert.ToDouble(data.Value);
                    propertyChanged = false;
                }
            }
        }

        private void PropTimerElapsed(object sender, EventArgs e)
        {
            TimerElapsed();
       }
        
        /// <summary>
        /// Sends whatever PropValue holds at tick time, so several quick moves result in one write
        /// of the last value.
        /// </summary>
        public void TimerElapsed()
        {
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, PropName, PropValue.ToString());
            settingProperty = false;
            propTimer.Stop();
        }

        #endregion

        private void NumIntPropValValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            valueChanged = true;
        }

        /// <summary>
        /// Commits the box value only if it changed since the last commit, then syncs the slider
        /// and queues the write.
        /// </summary>
        private void NumIntPropValLostFocus(object sender, RoutedEventArgs e)
        {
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
        /// Snaps to a multiple of delta: with delta 0.5, 1.3 / 0.5 = 2.6, rounded to 3, gives 1.5.
        /// Setting Value re-enters this handler once; the snapped value is already a multiple, so
        /// that pass leaves Value unchanged.
        /// </summary>
        private void PcbSliderImageValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            //cause the slider to snap to the next value supported by the device
            //set the value of the textbox and control property
            pcbSliderImage.Value = Math.Round(pcbSliderImage.Value/delta) * delta;
            PropValue = pcbSliderImage.Value.ToString();
            if (numIntPropVal != null)
                numIntPropVal.Value = pcbSliderImage.Value;
            SetPropertyValue();
            ShowToolTip();
        }

        private void PbMuteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mute = !Mute;
        }

        /// <summary>
        /// Only starts the timer; the write itself happens in TimerElapsed, and nothing is queued
        /// while propertyChanged is set.
        /// </summary>
        public void SetPropertyValue()
        {
            if ((propTimer != null) && (propertyChanged == false))
            {
                propTimer.Start();
            }
        }

        private void MuteMenuItemClick(object sender, RoutedEventArgs e)
        {
            Mute = !Mute;
        }

        /// <summary>
        /// Muting makes the box read-only and disables the slider. On unmute the timer is also
        /// started so the current value is sent again; externally caused changes skip both writes.
        /// </summary>
        private void MuteChange()
        {
            MuteMenuItem.IsChecked = Mute;
            numIntPropVal.IsReadOnly = Mute;
            pcbSliderImage.IsEnabled = !Mute;
            // Suppresses the event echo of the Mute write below.
            settingProperty = true;
            if (Mute)
            {
                pbMute.Source = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/mute.png"));
                if (!propertyChanged)
                    pAccess.SetPropertyValue(InstanceName, "Mute", "true");
            }
            else
            {
                pbMute.Source = new BitmapImage(new Uri("pack://application:,,,/LightMasterSliderControl;component/Images/unmute.png"));
                if (!propertyChanged)
                {
                    pAccess.SetPropertyValue(InstanceName, "Mute", "false");
                    SetPropertyValue();
                }
            }
            settingProperty = false;

            ShowToolTip();
        }

        /// <summary>
        /// Steps one SmallChange per wheel notch direction; the slider handler then snaps, syncs
        /// and queues the write. Ignored while muted.
        /// </summary>
        private void UserControlMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (mute)
                return;

            if (e.Delta > 0)
                pcbSliderImage.Value = pcbSliderImage.Value + pcbSliderImage.SmallChange;
            else
                pcbSliderImage.Value = pcbSliderImage.Value - pcbSliderImage.SmallChange;
        }

        /// <summary>
        /// Moving focus to the slider and back raises the box's LostFocus, so Enter commits the
        /// typed value.
        /// </summary>
        private void NumIntPropValPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                pcbSliderImage.Focus();
                numIntPropVal.Focus();
            }
        }

        private void UserControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            numIntPropVal.Focus();
            Keyboard.Focus(numIntPropVal);
        }
        
        /// <summary>
        /// Text comes from GetPropertyHexValue for the current value; the tip opens only while the
        /// mouse is over the control, placed 5 right and 180 down from its top-left.
        /// </summary>
        public void ShowToolTip()
        {
            if (tip != null)
            {
                string tipText = pAccess.GetPropertyHexValue(InstanceName, PropName, PropValue.ToString());
                tip.Content = tipText;
                if (mouseEnter)
                {
                    tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
                    tip.HorizontalOffset = 5;
                    tip.VerticalOffset = 180;
                    tip.IsOpen = true;
                }
            }
        }

        public void HideToolTip()
        {
            if (tip != null)
                tip.IsOpen = false;
        }

        /// <summary>
        /// Taking focus here lets the control receive mouse wheel input.
        /// </summary>
        private void UserControlMouseEnter(object sender, MouseEventArgs e)
        {
            mouseEnter = true;
            this.Focus();
            ShowToolTip();
        }

        private void UserControlMouseLeave(object sender, MouseEventArgs e)
        {
            mouseEnter = false;
            HideToolTip();
        }
    }
}
