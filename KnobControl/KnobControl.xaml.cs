/*
 * Drives a knob drawn as one image frame per value, bound to a named property of a component
 * through an IPropertyAccess that must be supplied with RegisterPropertyAccess before Init. Init
 * picks one of two modes, chosen by whether the component has a "Custom" property. The default
 * mode counts the value in 1/64 steps from 0 to 64; the custom mode reads minimum, maximum and
 * step from the property store and keeps a double snapped to that step. In both modes, dragging,
 * the wheel, the arrow keys and a double-click edit box change the value, redraw the frame and
 * raise this control's change event at once, while a DispatcherTimer writes the value to the store
 * on its Tick and then stops. Changes coming from the store redraw the knob, and the
 * settingProperty flag makes the control skip notifications raised by its own write.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using CalteZa.Gde;
using System.Windows.Threading;
using System.Globalization;
using static ControlConsole.ControlConsoleGUI;
using CalteZa.Common;

namespace ControlConsole
{
    /// <summary> This file defines the behaviour of the KnobControl.
    /// </summary>
    public partial class KnobControl : UserControl
    {
        #region attributes
        /// <summary>
        /// Wheel handlers divide MouseWheelEventArgs.Delta by this with integer division, so 120
        /// gives one step, 240 two, and 60 none.
        /// </summary>
        private const int WheelDelta = 120;     // Mouse WheelDelta : 120. http://msdn.microsoft.com/en-us/library/system.windows.input.mousewheeleventargs.delta.aspx
        private const int WheelMultiplier = 1;
        /// <summary>
        /// Pointer position, in control coordinates, at the press or at the previous move; each
        /// drag move measures its step count from here and then overwrites it.
        /// </summary>
        private Point lastPt;
        private bool mouseDown;
        /// <summary>
        /// Set by Init; selects which handlers, which value field (PropValue or PropValueCustom)
        /// and which edit-box conversion are used.
        /// </summary>
        private bool isCustom;
        private IPropertyAccess pAccess;
        private string instanceName;
        private DispatcherTimer propTimer;
        private string imageFile;
        private ToolTip tip;
        /// <summary>
        /// Screen position of the pointer when a drag began; ImageMouseUp moves the system cursor
        /// back here, because the cursor is hidden during the drag.
        /// </summary>
        private Point mousePosition;
        /// <summary>
        /// True only while this control is writing to the store, so the store's change handlers
        /// ignore notifications raised during that write.
        /// </summary>
        private bool settingProperty;
        private string enablePropertyName;
        /// <summary>
        /// Records whether ImageMouseDown and ImageMouseUp are currently subscribed by SetEnabled,
        /// so enabling twice does not subscribe them twice.
        /// </summary>
        private bool hasEvents;
        private int minVal = 64;
        /// <summary>
        /// Default-mode bounds in 1/64 units; the frame index is PropValue offset by the absolute
        /// value of minVal.
        /// </summary>
        private int maxVal;
        /// <summary>
        /// Highest value, in 1/64 units, treated as below the fixed-point limit; at or above it the
        /// tooltip and the written value use maxFixed instead of PropValue/64.
        /// </summary>
        private int maxPropVal;
        private string maxStrVal;
        /// <summary>
        /// Largest value the framework's fixed-point coefficient format can hold, capped at 1.0 by
        /// SetupDefault.
        /// </summary>
        private double maxFixed;
        private double minValCustom;
        /// <summary>
        /// Custom-mode bounds and step; these initial values are replaced by SetupCustom from the
        /// store.
        /// </summary>
        private double maxValCustom = 1;
        private double deltaCustom = 0.125;
        /// <summary>
        /// Composite format built by SetupCustom for the custom tooltip, such as "{0:0.000}".
        /// </summary>
        private String formatString;
        #endregion

        #region Members
        public string PropName { get; set; }
        /// <summary>
        /// Default-mode value as a count of 1/64 steps, so 32 stands for 0.5.
        /// </summary>
        public int PropValue { get; set; }
        /// <summary>
        /// Custom-mode value, kept as a multiple of deltaCustom by every path that changes it
        /// except SetupCustom's clamping-free read.
        /// </summary>
        public double PropValueCustom { get; set; }
        #endregion

        #region public methods
        /// <summary>
        /// State initialization.
        /// </summary>
        public KnobControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Method used to set the initial values of its attributes.
        /// </summary>
        /// <param name="componentDir"></param>
        /// <param name="component"></param>
        /// <param name="propName"></param>
        /// <param name="iFile"></param>
        /// <param name="epn"></param>
        public void Init(string componentDir, string component, string propName, string iFile, string epn)
        {
            // Precondition: RegisterPropertyAccess must already have been called, since pAccess is
            // used below without a null check.
            instanceName = component;
            PropName = propName;

            hasEvents = false;
            // iFile is used as a format pattern: every redraw passes this path to string.Format
            // with the frame index and then to new Uri, so it needs a {0} placeholder and must
            // form a valid URI.
            imageFile = Path.Combine(componentDir, iFile);
            tip = new ToolTip();
            pcbKnobImage.ToolTip = tip;
            // The numeric edit box stays hidden until a double-click on the knob calls
            // ShowEditText.
            txtValue.Visibility = Visibility.Collapsed;

            //Checks if the control is using floating or fixed format
            if (pAccess.HasProperty(instanceName, "Custom"))
            {
                // Only the presence of a "Custom" property matters here, not its value.
                isCustom = true;
                this.SetupCustom();
            }
            else
            {
                isCustom = false;
                this.SetupDefault();
            }

            // With a usable enable property, SetEnabled decides whether press and release handlers
            // are attached, so a knob that starts disabled never gets them; otherwise they are
            // attached unconditionally and hasEvents stays false.
            if (!string.IsNullOrEmpty(epn) && pAccess.HasProperty(instanceName, epn))
            {
                enablePropertyName = epn;
                this.SetEnabled();
            }
            else
            {
                pcbKnobImage.MouseDown += ImageMouseDown;
                pcbKnobImage.MouseUp += ImageMouseUp;
            }

            // MouseLeave is wired in every case so the tooltip is hidden whether or not the knob
            // is enabled.
            pcbKnobImage.MouseLeave += PcbKnobImageMouseLeave;
        }

        /// <summary>
        /// Method used to set the component enabled or disabled
        /// </summary>
        private void SetEnabled()
        {
            // Only the exact string "1" enables the knob; any other value, including an empty
            // string, disables it.
            bool enable = pAccess.GetPropertyValue(instanceName, enablePropertyName) == "1";
            if (!enable)
            {
                // disable the site component
                Opacity = 0.2;
                // Removing a handler that is not subscribed has no effect in C#, so disabling an
                // already disabled knob changes nothing but the opacity.
                pcbKnobImage.MouseDown -= ImageMouseDown;
                pcbKnobImage.MouseUp -= ImageMouseUp;
                hasEvents = false;
            }
            else
            {
                Opacity = 1.0;
                if (!hasEvents)
                {
                    pcbKnobImage.MouseDown += ImageMouseDown;
                    pcbKnobImage.MouseUp += ImageMouseUp;
                    hasEvents = true;
                }
            }
        }

        /// <summary>
        /// Method to activate the timer and the events for the default component. 
        /// </summary>
        private void SetupDefault()
        {
            // These default-mode handlers are the only move, wheel and enter handlers attached in
            // this mode; SetupCustom attaches its own set instead.
            pcbKnobImage.MouseMove += ImageMouseMove;
            pcbKnobImage.MouseWheel += ImageMouseWheel;
            pcbKnobImage.MouseEnter += PcbKnobImageMouseEnter;

            minVal = 0;
            maxVal = 64;
            string framework = pAccess.GetFrameworkComponent();
            // int.Parse throws if either framework property is missing or not an integer, and Init
            // does not catch it.
            int coefWidth = int.Parse(pAccess.GetPropertyValue(framework, "CoefWidth"));
            int coefDefaultQ = int.Parse(pAccess.GetPropertyValue(framework, "CoefDefaultQ"));
            // Example: CoefWidth 16 and CoefDefaultQ 15 give 2^0 = 1 and maxFixed = 1 - 1/32768 =
            // 0.999969...; with CoefDefaultQ of 1 or less the range term is 0 and maxFixed becomes
            // negative.
            double integerRange = coefDefaultQ > 1 ? Math.Pow(2, (coefWidth - coefDefaultQ - 1)) : 0;
            this.maxFixed = integerRange - (1 / Math.Pow(2, coefDefaultQ));

            //Obtains the lesser of both max fixed values
            double maxFixedCompare = Convert.ToDouble((1 / new decimal(64)) * maxVal);
            // maxFixedCompare is 1/64 times 64, which is 1, so maxFixed never exceeds 1.0.
            if (maxFixed > maxFixedCompare)
            {
                maxFixed = maxFixedCompare;
            }

            // Truncating to four decimals keeps the displayed maximum at or below maxFixed:
            // 0.999969 becomes "0.9999" rather than rounding to "1.0000".
            double maxFixedTruncated = (Math.Truncate(maxFixed * 10000)) / 10000;
            this.maxStrVal = String.Format("{0:0.0000}", maxFixedTruncated);
            // Continuing the example, 0.999969 times 64 is 63.998, truncated to 63, so PropValue
            // 63 and 64 both count as at the limit.
            this.maxPropVal = (int)(decimal.Parse(this.maxFixed.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) * (64));
            this.maxPropVal = this.maxPropVal < this.maxVal ? this.maxPropVal : this.maxVal;

            var propValue = pAccess.GetPropertyValue(instanceName, PropName);
            // The stored text is read as a decimal fraction and scaled to 1/64 units, truncating:
            // "0.5" gives 32 and "0.3" gives 19 (19.2 truncated); the result is not clamped to
            // minVal or maxVal.
            this.PropValue = (int)(decimal.Parse(propValue, CultureInfo.InvariantCulture) * (64));
            int frameIndex = Math.Abs(this.minVal) + this.PropValue;


            // The edit box shares the knob's limits and steps in 1/64 increments.
            this.txtValue.MaxValue = maxFixed;
            this.txtValue.MinValue = 0;
            this.txtValue.Step = (double)(1 / new decimal(64));
            this.txtValue.Value = double.Parse(propValue, CultureInfo.InvariantCulture);
            this.txtValue.NumberDecimalDigits = 3;



            this.pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(this.imageFile, frameIndex)));
            // propTimer is still null here, so SetPropertyValue redraws and raises PropertyChange
            // but starts no timer, and the value just read is not written back.
            SetPropertyValue();

            // Store writes wait for this 0.1 second Tick, so a burst of drag or wheel steps within
            // it produces one write.
            propTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.1) };
            propTimer.Tick += this.PropTimerElapsed;
            // Subscribing last means the store's notifications only reach a fully set up control.
            pAccess.PropertyChange += this.PAccessPropertyChange;
        }

        private void PropTimerElapsed(object sender, EventArgs e)
        {
            this.TimerElapsed();
        }

        /// <summary>
        /// Public, so a caller can also flush the pending value directly; it stops the timer either
        /// way.
        /// </summary>
        public void TimerElapsed()
        {
            // Fires the event when the knob setting has changed and the time has passed, so as not to generate an
            // overhead while the mouse is still moving.
            string value = (maxPropVal < this.PropValue) ? this.maxFixed.ToString(CultureInfo.InvariantCulture) : String.Format(CultureInfo.InvariantCulture, "{0:0.0000}", (decimal)(1 / new decimal(64)) * this.PropValue);
            // Above maxPropVal the exact maxFixed text is written; otherwise PropValue/64 with
            // four decimals in the invariant culture, so 32 is written as "0.5000".
            settingProperty = true;
            pAccess.SetPropertyValue(instanceName, PropName, value);
            settingProperty = false;
            // Traces each write to the debug output.
            SDS_Debug.Print(string.Format("The Elapsed event was raised at {0} - Name:{1} - PropName:{2} - Value:{3}",
                DateTime.Now, instanceName, PropName, value));
            propTimer.Stop();
        }

        void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Only notifications for this component's own value or enable property matter, and
            // none raised during this control's own write.
            if (settingProperty ||
                data.ComponentName != instanceName ||
                (data.PropertyName != PropName && data.PropertyName != enablePropertyName))
                return;

            if (data.PropertyName == PropName)
            {
                // The incoming value is converted to 1/64 units by truncation, not clamped, and
                // only the frame is redrawn; no event is raised and no write is scheduled.
                PropValue = (int)(decimal.Parse(data.Value, CultureInfo.InvariantCulture) * (64));
                int frameIndex = Math.Abs(minVal) + PropValue;

                pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
            }
            else
                if (data.PropertyName == enablePropertyName)
                {
                    this.SetEnabled();
                }
        }

        /// <summary>
        /// Handles the ImageMouseMove event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evtArgs"></param>
        private void ImageMouseMove(object sender, MouseEventArgs evtArgs)
        {
            if (mouseDown == false)
            {
                return;
            }

            // Formatting and parsing PropValue yields the same integer, so intValue equals
            // PropValue.
            var str = PropValue.ToString(CultureInfo.InvariantCulture);
            int intValue = int.Parse(str);
            int increment;
            int decrement;
            Point newPoint;

            // WPF Y grows downward, so moving up raises the value, one step per 2 pixels rounded
            // away from zero: up 7 pixels gives 3.5, rounded to 4 steps, capped at maxVal.
            if ((newPoint = evtArgs.GetPosition(this)).Y < lastPt.Y)
            {
                increment = (int)Math.Round((lastPt.Y - evtArgs.GetPosition(this).Y) / 2.0, MidpointRounding.AwayFromZero);
                this.PropValue = intValue + increment < this.maxVal ? intValue + increment : maxVal;
            }

            else if ((newPoint = evtArgs.GetPosition(this)).Y > lastPt.Y)
            {
                // Dividing the negative difference by -2.0 gives a positive count: down 5 pixels
                // gives 2.5, rounded to 3 steps, floored at minVal.
                decrement = (int)Math.Round((lastPt.Y - evtArgs.GetPosition(this).Y) / -2.0, MidpointRounding.AwayFromZero);
                PropValue = intValue - decrement < minVal ? minVal : intValue - decrement;
            }

            // lastPt is refreshed even for purely horizontal moves, which leave the value
            // unchanged but still redraw and restart the timer.
            lastPt = evtArgs.GetPosition(this);

            ShowToolTip();
            SetPropertyValue();
        }

        /// <summary>
        /// Handles the ImageMouseWheel event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evtArgs"></param>
        private void ImageMouseWheel(object sender, MouseEventArgs evtArgs)
        {
            var args = evtArgs as MouseWheelEventArgs;
            int increment;
            int decrement;
            var str = PropValue.ToString(CultureInfo.InvariantCulture);
            int intValue = int.Parse(str);

            if (args != null)
            {
                // Integer division: a Delta of 240 gives 2 steps and -120 gives -1; a Delta of 60
                // gives 0, which takes the else branch with a decrement of 0.
                increment = args.Delta / WheelDelta;

                if (increment > 0)
                {
                    this.PropValue = intValue + increment < this.maxVal ? intValue + increment : maxVal;
                }
                else
                {
                    decrement = Math.Abs(increment);
                    PropValue = intValue - decrement < minVal ? minVal : intValue - decrement;
                }
            }
            // The tooltip and redraw run even when the event carries no wheel data.
            ShowToolTip();
            SetPropertyValue();
        }

        /// <summary>
        /// Starts the property timer, updates the knob image and raises the PropertyChange event.
        /// </summary>
        public void SetPropertyValue()
        {
            // propTimer is null until SetupDefault finishes creating it.
            if (propTimer != null)
                this.propTimer.Start();
            int frameIndex = Math.Abs(minVal) + PropValue;
            this.pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
            // Raised on every change, including each drag step, while the store write waits for
            // the timer.
            this.OnPropertyChange(this, new KnobPropertyChangeEventArgs(this.instanceName, this.PropName, this.PropValue));
        }

        /// <summary>
        /// This method allows a component to modify the knob's value
        /// </summary>
        /// <param name="newValue"></param>
        public void SetValue(int newValue)
        {
            // An unchanged value returns without redraw, event or timer; a changed value is not
            // clamped to minVal or maxVal.
            if (PropValue == newValue)
                return;
            this.PropValue = newValue;

            this.SetPropertyValue();
        }

        /// <summary>
        /// Shows a tooltip wich indicates the value of the knob
        /// </summary>
        public void ShowToolTip()
        {
            if (tip == null)
                return;
            // At or above maxPropVal the truncated maximum is shown; otherwise PropValue/64 with
            // four decimals, formatted with the current culture, so 32 shows 0.5000.
            string tooltipText = (this.maxPropVal <= this.PropValue) ? this.maxStrVal : String.Format("{0:0.0000}", (decimal)(1 / new decimal(64)) * this.PropValue);

            tip.Content = tooltipText;
            tip.IsOpen = true;
        }

        /// <summary>
        /// Sets the tooltip text wich indicates the value of the knob
        /// </summary>
        private void SetToolTip()
        {
            if (tip == null)
                return;
            // Same text as ShowToolTip but leaves the tooltip's open state alone, for updates from
            // the edit box.
            string tooltipText = (this.maxPropVal <= this.PropValue) ? this.maxStrVal : String.Format("{0:0.0000}", (decimal)(1 / new decimal(64)) * this.PropValue);

            tip.Content = tooltipText;
        }

        /// <summary>
        /// Method that handles the image MouseEnter event.
        /// Needed when console is framing and the focus is lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PcbKnobImageMouseEnter(object sender, EventArgs e)
        {
            // Giving the image keyboard focus lets arrow-key presses bubble to OnKeyDown while the
            // pointer is over the knob.
            this.pcbKnobImage.Focus();
            this.ShowToolTip();
            MouseEventArgs args = e as MouseEventArgs;
            // base.OnMouseEnter is UserControl's own handler, not this class's override.
            if (args != null)
                base.OnMouseEnter(args);
        }

        /// <summary>
        /// Default-mode change event carrying PropValue in 1/64 units.
        /// </summary>
        public delegate void KnobPropertyChangeHandler(object sender, KnobPropertyChangeEventArgs data);
        public event KnobPropertyChangeHandler PropertyChange;

        protected void OnPropertyChange(object sender, KnobPropertyChangeEventArgs data)
        {
            if (this.PropertyChange != null)
                this.PropertyChange(this, data);
        }
        #endregion

        #region private methods Custom
        /// <summary>
        /// Method to activate the timer and the events for the custom component. 
        /// </summary>
        private void SetupCustom()
        {
            // The custom counterparts of SetupDefault's handlers; only one set is attached per
            // control.
            pcbKnobImage.MouseMove += ImageMouseMoveCustom;
            pcbKnobImage.MouseWheel += ImageMouseWheelCustom;
            pcbKnobImage.MouseEnter += PcbKnobImageMouseEnterCustom;

            // The store supplies min, max and step as text; double.Parse throws if any is null or
            // not a number in the invariant culture.
            string strMin = pAccess.GetPropertyMin(instanceName, PropName);
            string strMax = pAccess.GetPropertyMax(instanceName, PropName);
            string strDelta = pAccess.GetPropertyDelta(instanceName, PropName);

            minValCustom = double.Parse(strMin, CultureInfo.InvariantCulture);
            maxValCustom = double.Parse(strMax, CultureInfo.InvariantCulture);
            deltaCustom = double.Parse(strDelta, CultureInfo.InvariantCulture); 

            // The current value is snapped to the step grid but not clamped: with step 0.125, 0.3
            // gives 2.4, rounded to 2, so 0.25; Math.Round's default rounds halves to even, so
            // 0.3125 gives 2.5, then 2, also 0.25.
            this.PropValueCustom = Math.Round(double.Parse(pAccess.GetPropertyValue(instanceName, PropName), CultureInfo.InvariantCulture) / deltaCustom) * deltaCustom;
            
            //Obtains the number of decimals of the delta
            if (strDelta != null)
            {
                // This is the index just after the dot, so the digit count is length minus it:
                // "0.125" gives 5 - 2 = 3; a step with no dot gives -1 + 1 = 0, so "2" counts 1
                // digit.
                int numDecimals = strDelta.IndexOf(".", StringComparison.Ordinal) + 1;
                // The edit box shows at most 3 decimals even when the step has more.
                txtValue.NumberDecimalDigits = (strDelta.Length - numDecimals) > 3 ? 3 : strDelta.Length - numDecimals;

                // "0.125" builds "0:0.000"; a step below 1 with 4 or more decimals uses four; a
                // step of 1 or more shows no fixed decimals.
                if (deltaCustom < 1)
                {
                    if (strDelta.Length - numDecimals < 4)
                    {
                        formatString = "0:0.";

                        for (var i = 0; i < strDelta.Length - numDecimals; i++)
                        {
                            formatString = formatString + "0";
                        }
                    }
                    else
                    {
                        formatString = "0:0.0000";
                    }
                }
                else
                {
                    formatString = "0";
                }
            }

            // The braces turn the fragment into a composite format, for example "{0:0.000}".
            formatString = "{" + formatString + "}";


            // The edit box gets the store's limits and step.
            this.txtValue.MaxValue = maxValCustom;
            this.txtValue.MinValue = minValCustom;
            this.txtValue.Step = deltaCustom; 
            this.txtValue.Value = this.PropValueCustom;
            

            // Both branches equal max minus the value, so valueRot is the value minus min: with
            // min -1, max 1, step 0.25 and value 0.5 it is 1.5, giving frame 6.
            double valueRot = (maxValCustom - minValCustom) - (this.PropValueCustom < 0 ? maxValCustom + Math.Abs(PropValueCustom) : maxValCustom - PropValueCustom);
            // The cast truncates, so a value just below a grid point from floating-point error
            // drops to the previous frame.
            int frameIndex = (int)(valueRot / deltaCustom);

            this.pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(this.imageFile, frameIndex)));
            // Runs before propTimer exists, so as in default mode nothing is written back during
            // setup.
            SetPropertyValueCustom();

            // Custom mode batches writes over 0.5 seconds instead of 0.1.
            propTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(0.5) };
            propTimer.Tick += this.PropTimerElapsedCustom;
            pAccess.PropertyChange += this.PAccessPropertyChangeCustom;
        }

        private void PropTimerElapsedCustom(object sender, EventArgs e)
        {
            this.TimerElapsedCustom();
        }

        public void TimerElapsedCustom()
        {
            settingProperty = true;
            // The raw double is written with invariant formatting, not with formatString.
            pAccess.SetPropertyValue(instanceName, PropName, PropValueCustom.ToString(CultureInfo.InvariantCulture));
            settingProperty = false;
            propTimer.Stop();
        }

        void PAccessPropertyChangeCustom(object sender, PropertyChangeEventArgs data)
        {
            // Unlike the default handler, only this component's PropName is handled here.
            if (settingProperty || data.ComponentName != instanceName || data.PropertyName != PropName)
                return;

            // Snapping happens before clamping, so a min or max that is off the step grid is kept
            // exactly when a value is clamped to it.
            this.PropValueCustom = (Math.Round(double.Parse(data.Value, CultureInfo.InvariantCulture) / deltaCustom)) * deltaCustom;
            PropValueCustom = PropValueCustom < maxValCustom ? PropValueCustom : maxValCustom;
            PropValueCustom = PropValueCustom < minValCustom ? minValCustom : PropValueCustom;

            double valueRot = (maxValCustom - minValCustom) - (this.PropValueCustom < 0 ? maxValCustom + Math.Abs(PropValueCustom) : maxValCustom - PropValueCustom);

            int frameIndex = (int)(valueRot / deltaCustom);

            pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
        }
        #endregion

        #region private methods Custom
        /// <summary>
        /// Handles the ImageMouseMoveCustom event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evtArgs"></param>
        private void ImageMouseMoveCustom(object sender, MouseEventArgs evtArgs)
        {
            if (mouseDown == false)
            {
                return;
            }

            double increment;
            double decrement;
            Point newPoint;
            double mult;


            // Same 2-pixel rule as the default drag, each step worth deltaCustom: up 7 pixels with
            // step 0.125 gives 4 steps, so +0.5.
            if ((newPoint = evtArgs.GetPosition(this)).Y < lastPt.Y)
            {
                increment = Math.Round((lastPt.Y - evtArgs.GetPosition(this).Y) / 2.0, MidpointRounding.AwayFromZero);
                mult = increment * deltaCustom;
                this.PropValueCustom = PropValueCustom + mult < this.maxValCustom ? PropValueCustom + mult : maxValCustom;
                // Re-snapping after the cap can move an off-grid maximum: max 1.1 with step 0.25
                // gives 4.4, rounded to 4, so 1.0.
                this.PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
            }

            else if ((newPoint = evtArgs.GetPosition(this)).Y > lastPt.Y)
            {
                // The count is positive here; the decrease is floored at minValCustom before
                // snapping.
                decrement = Math.Round((lastPt.Y - evtArgs.GetPosition(this).Y) / -2.0, MidpointRounding.AwayFromZero);
                mult = decrement * deltaCustom;
                this.PropValueCustom = PropValueCustom - mult < minValCustom ? minValCustom : PropValueCustom - mult;
                this.PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
            }
            // Refreshed on every move so the next event measures only the new movement.
            lastPt = evtArgs.GetPosition(this);
            ShowToolTipCustom();
            SetPropertyValueCustom();
        }

        /// <summary>
        /// Handles the ImageMouseWheelCutom event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evtArgs"></param>
        private void ImageMouseWheelCustom(object sender, MouseEventArgs evtArgs)
        {
            MouseWheelEventArgs args = evtArgs as MouseWheelEventArgs;
            

            if (args != null)
            {
                // Integer division, as in the default wheel handler; a zero result subtracts
                // nothing.
                int increment = args.Delta / WheelDelta;

                if (increment > 0)
                {
                    this.PropValueCustom = PropValueCustom + (increment * deltaCustom) < maxValCustom ? PropValueCustom + (increment * deltaCustom) : maxValCustom;
                    PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
                }
                else
                {
                    increment = Math.Abs(increment);
                    PropValueCustom = PropValueCustom - (increment * deltaCustom) < minValCustom ? minValCustom : PropValueCustom - (increment * deltaCustom);
                    PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
                }
            }
            // The tooltip and redraw run even when no wheel data arrived.
            ShowToolTipCustom();
            SetPropertyValueCustom();
        }

        /// <summary>
        /// Starts the property timer, updates the knob image and raises the PropertyChangeCustom event.
        /// </summary>
        public void SetPropertyValueCustom()
        {
            // Store writes wait for the timer; this only starts it.
            if (this.propTimer != null)
                this.propTimer.Start();

            double valueRot = (maxValCustom - minValCustom) - (this.PropValueCustom < 0 ? maxValCustom + Math.Abs(PropValueCustom) : maxValCustom - PropValueCustom);

            int frameIndex = (int)(valueRot / deltaCustom);

            this.pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
            // Raised at once with the snapped value, separate from the default-mode PropertyChange
            // event.
            this.OnPropertyChangeCustom(this, new CustomKnobPropertyChangeEventArgs(this.instanceName, this.PropName, this.PropValueCustom));
        }

        /// <summary>
        /// This method allows a component to modify the knob's value
        /// </summary>
        /// <param name="newValue"></param>
        public void SetValueCustom(double newValue)
        {
            // Compares before snapping, so a value that snaps to the current one still redraws,
            // raises the event and restarts the timer.
            if (this.PropValueCustom == newValue)
                return;
            this.PropValueCustom = newValue;
            // Snapped to the step but not clamped to min or max.
            PropValueCustom = Math.Round(PropValueCustom / deltaCustom) * deltaCustom;

            this.SetPropertyValueCustom();
        }

        /// <summary>
        /// Shows a tooltip wich indicates the value of the knob
        /// </summary>
        public void ShowToolTipCustom()
        {
            if (tip == null)
                return;

            // Formatted with the current culture.
            string tooltipText = string.Format(formatString, PropValueCustom);

            tip.Content = tooltipText;
            tip.IsOpen = true;
        }

        /// <summary>
        /// Sets the tooltip text wich indicates the value of the knob
        /// </summary>
        public void SetToolTipCustom()
        {
            if (tip == null)
                return;
            // Updates the text without opening the tooltip, for edit-box changes.
            string tooltipText = string.Format(formatString, PropValueCustom);

            tip.Content = tooltipText;
        }

        /// <summary>
        /// Method that handles the image MouseEnter event.
        /// Needed when console is framing and the focus is lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PcbKnobImageMouseEnterCustom(object sender, EventArgs e)
        {
            // Same focus handling as PcbKnobImageMouseEnter, with the custom tooltip.
            this.pcbKnobImage.Focus();
            this.ShowToolTipCustom();
            MouseEventArgs args = e as MouseEventArgs;
            if (args != null)
                base.OnMouseEnter(args);
        }

        /// <summary>
        /// Custom-mode change event carrying the double value.
        /// </summary>
        public delegate void CustomKnobPropertyChangeHandler(object sender, CustomKnobPropertyChangeEventArgs data);
        public event CustomKnobPropertyChangeHandler PropertyChangeCustom;

        protected void OnPropertyChangeCustom(object sender, CustomKnobPropertyChangeEventArgs data)
        {
            if (this.PropertyChangeCustom != null)
                this.PropertyChangeCustom(this, data);
        }
        #endregion

        #region public methods
        /// <summary>
        /// Must be called before Init, which uses pAccess at once.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            this.pAccess = propAccess;
        }
        #endregion
        #region private methods
        /// <summary>
        /// Handles the ImageMouseDown event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click opens the edit box instead of starting a drag; the first click of the
            // pair, with ClickCount 1, has already started one.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                this.ShowEditText();
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The drag measures movement from this point.
                lastPt = e.GetPosition(this);

                // capture mouse so we still get move events when the mouse leaves the control
                Mouse.Capture(this.pcbKnobImage);

                // Stored in screen coordinates so ImageMouseUp can put the system cursor back
                // here.
                this.mousePosition = this.PointToScreen(Mouse.GetPosition(this.pcbKnobImage));

                // Move handlers change the value only while this is true.
                mouseDown = true;

                //hide the mouse if it is not hidden 
                if (!MainForm.MouseHidden)
                {
                    // MainForm.MouseHidden is shared, so the cursor is hidden once and restored by
                    // whichever release sees the flag set.
                    this.Cursor = Cursors.None;
                    MainForm.MouseHidden = true;
                }
            }
        }

        /// <summary>
        /// Loads the current value into the edit box before showing it; default mode converts by
        /// dividing by 64, so 32 shows 0.5.
        /// </summary>
        public void ShowEditText()
        {
            if (isCustom)
            {
                txtValue.Value = (PropValueCustom);
            }
            else
            {
                txtValue.Value = Convert.ToDouble(PropValue / (decimal)64);
            }
            txtValue.Visibility = Visibility.Visible;
        }

        private void TxtValueLostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus closes the editor; the value entered so far stays applied.
            txtValue.Visibility = Visibility.Collapsed;
        }

        private void TxtValueIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (txtValue.Visibility == Visibility.Visible)
            {
                // Queued at Render priority instead of called directly, so focus is given after
                // the visibility change has been processed.
                this.txtValue.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Keyboard.Focus(txtValue);
                }), System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        private void TxtValueKeyDown(object sender, KeyEventArgs e)
        {
            // In WPF Key.Enter and Key.Return are the same value, so either name matches the Enter
            // key.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                txtValue.Visibility = Visibility.Collapsed;
            }
        }

        private void TxtValueValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Until Init has set imageFile there is no frame to draw, so edits before that are
            // ignored.
            if (imageFile == null)
            {
                return;
            }


            if (isCustom)
            {
                if (txtValue.Value != null)
                {
                    // Snap first, then clamp, as in PAccessPropertyChangeCustom.
                    this.PropValueCustom = (Math.Round((double)txtValue.Value / deltaCustom)) * deltaCustom;
                    PropValueCustom = PropValueCustom < maxValCustom ? PropValueCustom : maxValCustom;
                    PropValueCustom = PropValueCustom < minValCustom ? minValCustom : PropValueCustom;

                    double valueRot = (maxValCustom - minValCustom) - (this.PropValueCustom < 0 ? maxValCustom + Math.Abs(PropValueCustom) : maxValCustom - PropValueCustom);

                    int frameIndex = (int)(valueRot / deltaCustom);

                    pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
                    // SetPropertyValueCustom draws the same frame again, raises the event and
                    // schedules the write.
                    SetPropertyValueCustom();
                    SetToolTipCustom();
                }
            }
            else
            {
                if (txtValue.Value != null)
                {
                    // Truncates to 1/64 units: 0.3 gives 19.2, so 19; no clamping beyond the edit
                    // box's own limits.
                    PropValue = (int)(((decimal)(double)txtValue.Value) * (64));
                    int frameIndex = Math.Abs(minVal) + PropValue;

                    pcbKnobImage.Source = new BitmapImage(new Uri(string.Format(imageFile, frameIndex)));
                    // Schedules the write and raises PropertyChange like a drag step.
                    SetPropertyValue();
                    SetToolTip();
                }
            }
        }

        // Handles the image MouseUp event.
        private void ImageMouseUp(object sender, MouseEventArgs e)
        {
            // Restores the cursor only for a release that ends a drag.
            if (mouseDown)
            {
                // Moves the system cursor back to where the drag began, using Windows Forms'
                // screen-coordinate cursor.
                System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)mousePosition.X, (int)mousePosition.Y);

                this.Focus();

                if (MainForm.MouseHidden)
                {
                    // Restores the arrow and clears the shared flag so the next drag hides the
                    // cursor again.
                    this.Cursor = Cursors.Arrow;
                    MainForm.MouseHidden = false;
                }

            }

            // release the mouse capture so the mouse events will propagate again
            Mouse.Capture(null);

            // Cleared on every release so later moves change nothing until the next press.
            mouseDown = false;
        }

        /// <summary>
        /// Method that handles the image MouseLeave event.
        /// Needed when console is framing and the focus is lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PcbKnobImageMouseLeave(object sender, EventArgs e)
        {
            // Focus moves back to the control itself, away from the image.
            this.Focus();
            this.HideToolTip();
            MouseEventArgs args = e as MouseEventArgs;
            if (args != null)
                base.OnMouseLeave(args);
        }

        /// <summary>
        /// Method to hide the tooltip
        /// </summary>
        public void HideToolTip()
        {
            if (tip == null)
                return;

            // Only closes the tooltip; its content is kept for the next show.
            tip.IsOpen = false;
        }

        /// <summary>
        /// Method that handles the user control mouse enter
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Focus goes to the image when the pointer enters anywhere on the control.
            pcbKnobImage.Focus(); //The knob image is used to get focus
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Method that handles the user control mouse leave
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Focus returns to the control itself when the pointer leaves.
            this.Focus();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Method that handles the user control key down
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {

            // Any exception raised while handling a key is caught and discarded, so the key event
            // returns normally.
            try
            {
                if (isCustom)
                {
                    switch (e.Key)
                    {
                        case Key.Up:
                            // Up adds one step, capped at the maximum, then re-snaps to the step
                            // grid.
                            PropValueCustom = (PropValueCustom + deltaCustom) < maxValCustom ? PropValueCustom + deltaCustom : maxValCustom;
                            PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
                            SetPropertyValueCustom();
                            ShowToolTipCustom();
                            e.Handled = true;
                            break;

                        case Key.Down:
                            // Down subtracts one step, floored at the minimum, then re-snaps.
                            PropValueCustom = (PropValueCustom - deltaCustom) < minValCustom ? minValCustom : PropValueCustom - deltaCustom;
                            PropValueCustom = (Math.Round(PropValueCustom / deltaCustom)) * deltaCustom;
                            SetPropertyValueCustom();
                            ShowToolTipCustom();
                            e.Handled = true;
                            break;

                        default:
                            // Keys other than Up and Down go to the default handling.
                            base.OnKeyDown(e);
                            break;
                    }
                }
                else
                {
                    string str;
                    int intValue;
                    switch (e.Key)
                    {
                        case Key.Up:
                            str = PropValue.ToString(CultureInfo.InvariantCulture);
                            intValue = int.Parse(str);
                            // One 1/64 step up, capped at maxVal.
                            PropValue = intValue + 1 < this.maxVal ? intValue + 1 : maxVal;
                            SetPropertyValue();
                            ShowToolTip();
                            e.Handled = true;
                            break;
                        case Key.Down:
                            str = PropValue.ToString(CultureInfo.InvariantCulture);
                            intValue = int.Parse(str);
                            // One 1/64 step down, floored at minVal.
                            PropValue = intValue - 1 < minVal ? minVal : intValue - 1;
                            SetPropertyValue();
                            ShowToolTip();
                            e.Handled = true;
                            break;

                        default:
                            base.OnKeyDown(e);
                            break;
                    }
                }
            }
            catch (Exception)
            { }
        }
        #endregion

    }

    /// <summary>
    /// Holds data for the PropertyChange event
    /// </summary>
    public class KnobPropertyChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Setters are internal, so code outside this assembly can only read these values.
        /// </summary>
        public string InstanceName { get; internal set; }
        public string PropertyName { get; internal set; }
        public int NewValue { get; internal set; }

        public KnobPropertyChangeEventArgs(string instanceName, string propertyName, int newValue)
        {
            this.InstanceName = instanceName;
            this.PropertyName = propertyName;
            this.NewValue = newValue;
        }
    }

    /// <summary>
    /// Custom-mode counterpart of KnobPropertyChangeEventArgs, carrying the double value.
    /// </summary>
    public class CustomKnobPropertyChangeEventArgs : EventArgs
    {
        public string InstanceName { get; internal set; }
        public string PropertyName { get; internal set; }
        public double NewValue { get; internal set; }

        public CustomKnobPropertyChangeEventArgs(string instanceName, string propertyName, double newValue)
        {
            this.InstanceName = instanceName;
            this.PropertyName = propertyName;
            this.NewValue = newValue;
        }
    }
}
