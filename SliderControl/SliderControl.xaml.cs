/*
 * Binds a slider and a numeric box to one property of a named component through IPropertyAccess,
 * showing the value as half of the stored integer. An edit from the slider, the box or the mouse
 * wheel is mirrored into the other view and raised as PropertyChange. It is written back to
 * pAccess when a 0.5-second DispatcherTimer ticks. Changes reported by pAccess update the slider
 * unless this control is doing the write itself. Init must run first, since the handlers and
 * SetNewImage rely on pAccess and on the timer it creates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using CalteZa.Gde;

using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    public partial class SliderControl : UserControl
    {
        #region Protected/Private Fields
        private IPropertyAccess pAccess;
        /// <summary>
        /// Set when the numeric box changes and cleared when its focus loss commits the edit, so
        /// losing focus without an edit writes nothing.
        /// </summary>
        private bool            valueChanged;
        /// <summary>
        /// Delays the write to pAccess; SetPropertyValue starts it and TimerElapsed stops it after
        /// one tick.
        /// </summary>
        private DispatcherTimer propTimer;
        /// <summary>
        /// Ganging configuration index handed to the VolumeGanging dialog; SetNewImage sets it.
        /// </summary>
        private int             volAliasIndex;
        private ToolTip         tip;
        /// <summary>
        /// True while the pointer is over the control; ShowToolTip opens the tip only then.
        /// </summary>
        private bool            mouseEnter;

        /// <summary>
        /// True only during the write in TimerElapsed, so a synchronous PropertyChange from that
        /// write is ignored by PAccessPropertyChange.
        /// </summary>
        public  bool            settingProperty;
        #endregion

        #region Public Properties
        public string InstanceName { get; set; }
        public string PropName { get; set; }
        /// <summary>
        /// Displayed value times two, e.g. display -3.5 is -7; the raw property value is 48 minus
        /// PropValue.
        /// </summary>
        public int PropValue { get; set; }
        public string TabName { get; set; }
        #endregion
        #region Private Fields
        /// <summary>
        /// Raw bounds of the property; the slider and box show half of them, -103 to 24.
        /// </summary>
        private int maxVal    = 48;
        private int minVal    = -206;
        /// <summary>
        /// Cleared while code sets the views itself, so SetPropertyValue neither starts the timer
        /// nor raises PropertyChange.
        /// </summary>
        private bool update = true;
        #endregion

        #region Constructors
        public SliderControl()
        {
            InitializeComponent();
       
        }
        #endregion

        #region Public Methods
        public void Init(string component, string propName, IPropertyAccess propAccess, 
                         bool muteDefault, string tabName)
        {
            TabName = tabName;
            InstanceName = component;
            PropName = propName;
            pAccess = propAccess;

            minVal = int.Parse("-206");
            maxVal = int.Parse("48");

            PropValue = 0;
            pcbSliderImage.Minimum = (double) minVal / 2;
            pcbSliderImage.Maximum = (double) maxVal / 2;
            numIntPropVal.Setup((double) PropValue / 2, (double) minVal / 2,
                                              (double) maxVal / 2, 0.5, "0.#");

            tip = new ToolTip { PlacementTarget = this };
            ToolTip = tip;

            // propTimer is still null here, so this only raises PropertyChange with the initial
            // value and schedules no write.
            SetPropertyValue();

            propTimer = new DispatcherTimer();
            propTimer.Interval = TimeSpan.FromSeconds(0.5); 
            propTimer.Tick += PropTimerElapsed;

            pAccess.PropertyChange += PAccessPropertyChange;
        }

 
        public void TimerElapsed()
        {
            // Converts back to the raw value: 48 - (-206) - (206 + PropValue) = 48 - PropValue, so
            // display 0 sends "48", display 24 sends "0" and display -103 sends "254".
            int iValue = Math.Abs(minVal) + PropValue;
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, PropName, (maxVal - minVal - iValue).ToString());
            settingProperty = false;
            // Stopping here makes each Start produce a single write.
            propTimer.Stop();
        }



        public void SetPropertyValue()
        {
            if (update == false)
            {
                return;
            }

            // Null until Init has created the timer.
            if (propTimer != null)
            {
                propTimer.Start();
            }
            // Reports the display value, not the raw one.
            OnPropertyChange(this, new SliderPropertyChangeEventArgs(PropName, InstanceName, pcbSliderImage.Value));
        }

        private void LaunchVolumeConfiguration(object sender, EventArgs e)
        {
            VolumeGanging volGang = new VolumeGanging { SelectedIndex  = volAliasIndex,
                                                        TabName        = TabName,
                                                        Owner          = ControlConsoleGUI.MainForm
                                                      };
            volGang.ShowDialog();
        }

        public void SetNewImage(string color, int volConfigIndex)
        {
            string strTemp = pAccess.GetPropertyValue(InstanceName, PropName);
            // Inverts the TimerElapsed mapping: PropValue = 48 - raw, e.g. raw 60 gives -12, shown
            // as -6.
            PropValue = maxVal - minVal - Convert.ToInt32(strTemp) - Math.Abs(minVal);
            // Keeps the slider's ValueChanged handler from writing back the value just read.
            update = false;
            numIntPropVal.Value = pcbSliderImage.Value = (double) PropValue / 2;
            update = true;
            volAliasIndex = volConfigIndex;

            // Any other colour, including null, selects DefaultSlider; FindResource throws when a
            // key is missing, so the null checks only skip a resource that is not a Style.
            if (color == "Red")
            {
                Style redStyle = FindResource("RedSlider") as Style;
                if (redStyle != null)
                    pcbSliderImage.Style = redStyle;
            }
            else if (color == "Green")
            {
                Style greenStyle = FindResource("GreenSlider") as Style;
                if (greenStyle != null)
                    pcbSliderImage.Style = greenStyle;
            }
            else if (color == "Yellow")
            {
                Style yellowStyle = FindResource("YellowSlider") as Style;
                if (yellowStyle != null)
                    pcbSliderImage.Style = yellowStyle;
            }
            else
            {
                Style defaultStyle = FindResource("DefaultSlider") as Style;
                if (defaultStyle != null)
                    pcbSliderImage.Style = defaultStyle;
            }
        }

        public void SetValue(double newValue)
        {
            // Sets both views from a display value without writing to pAccess or raising
            // PropertyChange.
            update = false;
            PropValue = Convert.ToInt32(newValue * 2);
            numIntPropVal.Value = pcbSliderImage.Value = newValue;
            update = true;
        }
        #endregion

        #region Event Publish/Subscribe
        public delegate void SliderPropertyChangeHandler(Object sender, SliderPropertyChangeEventArgs data);
        public event SliderPropertyChangeHandler PropertyChange;

        protected void OnPropertyChange(Object sender, SliderPropertyChangeEventArgs data)
        {
            if (PropertyChange != null)
            {
                // Passes this as sender whatever the sender argument is.
                PropertyChange(this, data);
            }
        }
        #endregion

        #region Event Control
        private void UserControlMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click anywhere on the control moves keyboard focus to the numeric box.
            numIntPropVal.Focus();
            Keyboard.Focus(numIntPropVal);
        }

        public void ShowToolTip()
        {
            if (tip != null)
            {
                int iValue = Math.Abs(minVal) + PropValue;
                // Same raw value as TimerElapsed, formatted by pAccess as hex text.
                string newValue = pAccess.GetPropertyHexValue(InstanceName, PropName, (maxVal - minVal - iValue).ToString());
                tip.Content = newValue;
                // The content is refreshed even when the tip stays closed.
                if (mouseEnter)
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

        private void UserControlMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseEnter = true;
            Focus();
            ShowToolTip();
        }

        private void UserControlMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            mouseEnter = false;
            HideToolTip();
        }
        #endregion

        #region Private/Protected Methods
        private void PropTimerElapsed(object sender, EventArgs e)
        {
            TimerElapsed();
        }

        private void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Ignores the echo of this control's own write and changes to other components or
            // properties.
            if (settingProperty || data.ComponentName != InstanceName || data.PropertyName != PropName)
            {
                return;
            }

            PropValue = maxVal - minVal - Convert.ToInt32(data.Value) - Math.Abs(minVal); 
            // Setting the slider raises PcbSliderImageValueChanged when the value differs, which
            // schedules another write of this value.
            pcbSliderImage.Value = (double) PropValue / 2;
        }

        private void NumIntPropValValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            valueChanged = true;
        }

        private void NumIntPropValLostFocus(object sender, RoutedEventArgs e)
        {
            // Commits a box edit once per focus loss; NumIntPropValPreviewKeyDown forces this on
            // Return.
            if (valueChanged)
            {
                valueChanged = false;
                PropValue = Convert.ToInt32(numIntPropVal.Value * 2);
                
                if (pcbSliderImage != null)
                {
                    pcbSliderImage.Value = numIntPropVal.Value;
                }
                
                SetPropertyValue();
                ShowToolTip();
            }
        }

        private void PcbSliderImageValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Snaps to the nearest 0.5: 3.3 gives round(6.6) = 7, then 3.5.
            pcbSliderImage.Value = Math.Round((pcbSliderImage.Value * 10) / 5) * 5 / 10;
            
            if (pcbSliderImage.Value > maxVal)
            {
                pcbSliderImage.Value = maxVal;
            }
            else if (pcbSliderImage.Value < minVal)
            {
                pcbSliderImage.Value = minVal;
            }

            PropValue = Convert.ToInt32(pcbSliderImage.Value * 2);
            
            if (numIntPropVal != null)
            {
                numIntPropVal.Value = pcbSliderImage.Value;
            }

            SetPropertyValue();
            ShowToolTip();
        }

        private void UserControlMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Each wheel notch moves one SmallChange; PcbSliderImageValueChanged then snaps the
            // value and schedules the write.
            if (e.Delta > 0)
            {
                pcbSliderImage.Value = pcbSliderImage.Value + pcbSliderImage.SmallChange;
            }
            else
            {
                pcbSliderImage.Value = pcbSliderImage.Value - pcbSliderImage.SmallChange;
            }
        }

        private void NumIntPropValPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Moving focus to the slider and back raises LostFocus on the box, which commits the
            // typed value.
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                pcbSliderImage.Focus();
                numIntPropVal.Focus();
            }
        }
        #endregion
    }
}
