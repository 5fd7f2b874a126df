/*
 * A WPF window that shows and edits DSP settings kept in a shared property store under the
 * component "SystemControl", and reads status bits from a device over I2C. On load it copies the
 * program, left and right volume, filter and mute values from the store into the controls. It then
 * subscribes to store change events so that edits made elsewhere appear here. Control events write
 * back to the store while the settingProperty flag is set, so the window ignores the change events
 * its own writes raise. Volume edits are also pushed through half-second DispatcherTimers, and
 * Refresh reconnects to the device and redraws the overflow and GPIO labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CalteZa.Gde;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using CalteZa.Common;
using System.Windows.Interop;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for DSPControlGUI.xaml
    /// </summary>
    public partial class DSPControlGUI
    {
        #region Constructor & Member Variables
        /// <summary>
        /// The property store is kept for the window's lifetime. Nothing is read from it until
        /// RibbonWindowLoaded, so the controls start with their XAML values.
        /// </summary>
        public DSPControlGUI(IPropertyAccess pAccess)
        {
            InitializeComponent();
            this.prop = pAccess;
        }
        
        private IPropertyAccess prop;
        /// <summary>
        /// True only while this window is inside its own SetPropertyValue call. PropPropertyChange
        /// returns early while it is set, so a write does not come back as an update to the
        /// controls.
        /// </summary>
        private bool settingProperty;
        private bool leftmute;
        private bool rightmute;
        /// <summary>
        /// Set by the text boxes' ValueChanged handlers and cleared on LostFocus, so a focus change
        /// commits a value only when the user actually edited the box.
        /// </summary>
        private bool leftValueChanged;
        private bool rightValueChanged;
        /// <summary>
        /// Created in RibbonWindowLoaded. Until then both timers are null and SetLeftPropertyValue
        /// and SetRightPropertyValue do nothing.
        /// </summary>
        private DispatcherTimer leftPropTimer;
        private DispatcherTimer rightPropTimer;
        #endregion

        #region Properties that we will use to work with the GUI Client. 
        /// <summary>
        /// Setting this always runs MuteLeftChange, which updates the controls and writes the state
        /// to the store, even when the value is unchanged or came from the store.
        /// </summary>
        public bool LeftMute
        {
            get { return this.leftmute; }
            set
            {
                this.leftmute = value;
                this.MuteLeftChange();
            }
        }

        public bool RightMute
        {
            get { return this.rightmute; }
            set
            {
                this.rightmute = value;
                this.MuteRightChange();
            }
        }
        /// <summary>
        /// Volume as an invariant-culture string, set by the slider and text box handlers and held
        /// here until the left timer tick writes it to the store.
        /// </summary>
        public string PropLeftValue { get; set; }

        public string PropRightValue { get; set; }
        #endregion

        #region Event Handlers
        /// <summary>
        /// No-op action passed to Dispatcher.Invoke at Render priority. The call returns only after
        /// queued work at that priority or higher has run, so label changes are drawn before
        /// Refresh blocks on I2C.
        /// </summary>
        private Action EmptyDelegate = delegate() { };
        /// <summary>
        /// Order matters here. Mutes and volumes are set before the timers exist, so the
        /// SetLeft/RightPropertyValue calls they trigger are skipped. The PropertyChange
        /// subscription comes last, so store events cannot reach controls that are not filled yet.
        /// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            // These Parse calls throw if the store holds a missing or non-boolean value; the
            // volume entries must be numbers Double.Parse can read in the invariant culture.
            this.LeftMute = Boolean.Parse(this.prop.GetPropertyValue("SystemControl", "DSPLeftMute"));
            this.RightMute = Boolean.Parse(this.prop.GetPropertyValue("SystemControl", "DSPRightMute"));
            // Setting SelectedItem can raise CBProgSelectionChanged, which writes the program back
            // to the store.
            this.cbProg.SelectedItem = this.prop.GetPropertyValue("SystemControl", "DSPProgram");
            this.PropLeftValue = this.prop.GetPropertyValue("SystemControl", "DSPLeftVol");
            // Assigning the slider raises VolLeftValueChanged, which rounds the value to a 0.5
            // step and writes it straight back to the store; the same happens for the right slider
            // below.
            this.volLeft.Value = Double.Parse(this.PropLeftValue, System.Globalization.CultureInfo.InvariantCulture);
            this.PropRightValue = this.prop.GetPropertyValue("SystemControl", "DSPRightVol");
            this.volRight.Value = Double.Parse(this.PropRightValue, System.Globalization.CultureInfo.InvariantCulture);
            this.txtLeft.Setup(this.volLeft.Value, -103, 24, .5, "0.#");
            this.txtRight.Setup(this.volRight.Value, -103, 24, .5, "0.#");
            this.ckbFilter.IsChecked = Boolean.Parse(this.prop.GetPropertyValue("SystemControl", "DSPFilter"));
            // Both timers use a 0.5 second interval and stop themselves on their first tick, so
            // each Start produces one delayed write.
            this.leftPropTimer = new DispatcherTimer();
            this.leftPropTimer.Interval = TimeSpan.FromSeconds(0.5);
            this.leftPropTimer.Tick += new EventHandler(this.LeftPropTimerElapsed);
            this.rightPropTimer = new DispatcherTimer();
            this.rightPropTimer.Interval = TimeSpan.FromSeconds(0.5);
            this.rightPropTimer.Tick += new EventHandler(this.RightPropTimerElapsed);
            this.Refresh();
            this.prop.PropertyChange += new PropertyChangeHandler(this.PropPropertyChange);
        }

        /// <summary>
        /// Applies a store change made elsewhere to the matching control. It drops events for other
        /// components and events raised while this window is writing. A "%%Refresh%%" event
        /// triggers a hardware Refresh unless its value is "DSP", the tag this window sends with
        /// its own refresh broadcasts, so those broadcasts do not cause a second Refresh. Unknown
        /// property names fall through with no effect.
        /// </summary>
        private void PropPropertyChange(object sender, PropertyChangeEventArgs e)
        {
            if (e.ComponentName != "SystemControl" || this.settingProperty)
            {
                return;
            }
            if(e.PropertyName == "%%Refresh%%" && e.Value != "DSP")
            {
                this.Refresh();
                return;
            }
            if(e.PropertyName == "DSPProgram")
            {
                this.cbProg.SelectedItem = e.Value;
                return;
            }
            // Assigning the slider raises VolLeftValueChanged, which rounds the value and writes
            // it back under the settingProperty guard, so that echo is not handled here again.
            if(e.PropertyName == "DSPLeftVol")
            {
                this.volLeft.Value = Double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            if (e.PropertyName == "DSPRightVol")
            {
                this.volRight.Value = Double.Parse(e.Value, System.Globalization.CultureInfo.InvariantCulture);
                return;
            }
            if(e.PropertyName == "DSPFilter")
            {
                this.ckbFilter.IsChecked = Boolean.Parse(e.Value);
                return;
            }
            // Going through the LeftMute property updates the image, the read-only state and the
            // store. Unmuting also starts the left timer to resend the volume.
            if (e.PropertyName == "DSPLeftMute")
            {
                this.LeftMute = Boolean.Parse(e.Value);
                return;
            }
            if (e.PropertyName == "DSPRightMute")
            {
                this.RightMute = Boolean.Parse(e.Value);
                return;
            }
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Re-reads the device here first. It then broadcasts a refresh tagged "DSP" so that other
        /// listeners on the store refresh too; PropPropertyChange skips that tag.
        /// </summary>
        private void BtnRefreshClick(object sender, RoutedEventArgs e)
        {
            this.Refresh();
            this.prop.SetPropertyValue("SystemControl", "%%Refresh%%", "DSP");
        }

        /// <summary>
        /// Reconnects to the device on every call, using the framework component's USBType,
        /// DefaultI2C and DeviceType entries. If the connection fails, every status label shows "No
        /// Connection" or "NC" and the status ends as "Failed". Otherwise two one-byte reads fill
        /// the overflow and GPIO labels. A failed read marks its own labels and sets the final
        /// status to "Failed", but the other read still runs.
        /// </summary>
        private void Refresh()
        {
            lblStatus.Content = "Working";
            lblStatus.Foreground = Brushes.Yellow;
            lblStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
            II2CHandler i2cHandler = new II2CHandler();
            String comp = this.prop.GetFrameworkComponent();
            String strUSBType = this.prop.GetPropertyValue(comp, "USBType");
            // Int32.Parse throws on a non-numeric entry. The cast to Byte is unchecked and keeps
            // only the low byte, so 300 becomes 44.
            Byte bDefault = (Byte)Int32.Parse(this.prop.GetPropertyValue(comp, "DefaultI2C"));
            String deviceType = this.prop.GetPropertyValue(comp, "DeviceType");
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(strUSBType), bDefault, deviceType);
            // The || short-circuits, so DeviceConnect is called only when the factory returned an
            // object.
            if (i2cHandler.I2C == null || i2cHandler.I2C.DeviceConnect() != I2CStatus.SUCCESS)
            {
                this.lblLeft1.Content = "No Connection";
                this.lblLeft1.Foreground = Brushes.Red;
                this.lblLeft2.Content = "No Connection";
                this.lblLeft2.Foreground = Brushes.Red;
                this.lblRight1.Content = "No Connection";
                this.lblRight1.Foreground = Brushes.Red;
                this.lblRight2.Content = "No Connection";
                this.lblRight2.Foreground = Brushes.Red;
                this.lblShifter.Content = "No Connection";
                this.lblShifter.Foreground = Brushes.Red;
                this.lblGpio0.Content = "NC";
                this.lblGpio0.Foreground = Brushes.Red;
                this.lblGpio1.Content = "NC";
                this.lblGpio1.Foreground = Brushes.Red;
                this.lblGpio2.Content = "NC";
                this.lblGpio2.Foreground = Brushes.Red;
                this.lblGpio3.Content = "NC";
                this.lblGpio3.Foreground = Brushes.Red;
                this.lblGpio4.Content = "NC";
                this.lblGpio4.Foreground = Brushes.Red;
                this.lblGpio5.Content = "NC";
                this.lblGpio5.Foreground = Brushes.Red;
                this.lblGpio6.Content = "NC";
                this.lblGpio6.Foreground = Brushes.Red;
                this.lblGpio7.Content = "NC";
                this.lblGpio7.Foreground = Brushes.Red;
                this.lblStatus.Content = "Failed";
                this.lblStatus.Foreground = Brushes.Red;
                this.lblStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, this.EmptyDelegate);
                return;
            }
            Boolean pass = true;
            Byte[] input = new Byte[1];
            Boolean b;
            // Bits 4 to 0 of the byte map to lblLeft1, lblLeft2, lblRight1, lblRight2 and
            // lblShifter. A clear bit shows "No overflow" in lime and a set bit shows "Overflow"
            // in red. For example, 0x12 sets bits 4 and 1, so lblLeft1 and lblRight2 show Overflow
            // and the rest show No overflow. Bits 7 to 5 are ignored.
            if (i2cHandler.I2CRead(0x00, 0x5A, 1, ref input) == I2CStatus.SUCCESS)
            {
                b = ((input[0] & 0x10) >> 4 == 0);
                this.lblLeft1.Content = (b ? "No overflow" : "Overflow");
                this.lblLeft1.Foreground = (b ? Brushes.Lime : Brushes.Red);
                b = ((input[0] & 0x08) >> 3 == 0);
                this.lblLeft2.Content = (b ? "No overflow" : "Overflow");
                this.lblLeft2.Foreground = (b ? Brushes.Lime : Brushes.Red);
                b = ((input[0] & 0x04) >> 2 == 0);
                this.lblRight1.Content = (b ? "No overflow" : "Overflow");
                this.lblRight1.Foreground = (b ? Brushes.Lime : Brushes.Red);
                b = ((input[0] & 0x02) >> 1 == 0);
                this.lblRight2.Content = (b ? "No overflow" : "Overflow");
                this.lblRight2.Foreground = (b ? Brushes.Lime : Brushes.Red);
                b = ((input[0] & 0x01) == 0);
                this.lblShifter.Content = (b ? "No overflow" : "Overflow");
                this.lblShifter.Foreground = (b ? Brushes.Lime : Brushes.Red);
            }
            else
            {
                this.lblLeft1.Content = "Failed Read";
                this.lblLeft1.Foreground = Brushes.Red;
                this.lblLeft2.Content = "Failed Read";
                this.lblLeft2.Foreground = Brushes.Red;
                this.lblRight1.Content = "Failed Read";
                this.lblRight1.Foreground = Brushes.Red;
                this.lblRight2.Content = "Failed Read";
                this.lblRight2.Foreground = Brushes.Red;
                this.lblShifter.Content = "Failed Read";
                this.lblShifter.Foreground = Brushes.Red;
                pass = false;
            }
            // The same buffer is reused. Each bit n of this byte is shown as "0" or "1" on lblGpio
            // n, so 0x05 gives 1 on GPIO0 and GPIO2 and 0 elsewhere. "FR" marks a failed read.
            if (i2cHandler.I2CRead(0x00, 0x0A, 1, ref input) == I2CStatus.SUCCESS)
            {
                b = ((input[0] & 0x01) == 0);
                this.lblGpio0.Content = (b ? "0" : "1");
                this.lblGpio0.Foreground = Brushes.White;
                b = ((input[0] & 0x02) >> 1 == 0);
                this.lblGpio1.Content = (b ? "0" : "1");
                this.lblGpio1.Foreground = Brushes.White;
                b = ((input[0] & 0x04) >> 2 == 0);
                this.lblGpio2.Content = (b ? "0" : "1");
                this.lblGpio2.Foreground = Brushes.White;
                b = ((input[0] & 0x08) >> 3 == 0);
                this.lblGpio3.Content = (b ? "0" : "1");
                this.lblGpio3.Foreground = Brushes.White;
                b = ((input[0] & 0x10) >> 4 == 0);
                this.lblGpio4.Content = (b ? "0" : "1");
                this.lblGpio4.Foreground = Brushes.White;
                b = ((input[0] & 0x20) >> 5 == 0);
                this.lblGpio5.Content = (b ? "0" : "1");
                this.lblGpio5.Foreground = Brushes.White;
                b = ((input[0] & 0x40) >> 6 == 0);
                this.lblGpio6.Content = (b ? "0" : "1");
                this.lblGpio6.Foreground = Brushes.White;
                b = ((input[0] & 0x80) >> 7 == 0);
                this.lblGpio7.Content = (b ? "0" : "1");
                this.lblGpio7.Foreground = Brushes.White;
            }
            else
            {
                this.lblGpio0.Content = "FR";
                this.lblGpio0.Foreground = Brushes.Red;
                this.lblGpio1.Content = "FR";
                this.lblGpio1.Foreground = Brushes.Red;
                this.lblGpio2.Content = "FR";
                this.lblGpio2.Foreground = Brushes.Red;
                this.lblGpio3.Content = "FR";
                this.lblGpio3.Foreground = Brushes.Red;
                this.lblGpio4.Content = "FR";
                this.lblGpio4.Foreground = Brushes.Red;
                this.lblGpio5.Content = "FR";
                this.lblGpio5.Foreground = Brushes.Red;
                this.lblGpio6.Content = "FR";
                this.lblGpio6.Foreground = Brushes.Red;
                this.lblGpio7.Content = "FR";
                this.lblGpio7.Foreground = Brushes.Red;
                pass = false;
            }
            // pass stays true only when both reads succeed.
            this.lblStatus.Content = (pass ? "Done" : "Failed");
            this.lblStatus.Foreground = (pass ? Brushes.Lime : Brushes.Red);
            this.lblStatus.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, this.EmptyDelegate);
        }

        /// <summary>
        /// Nothing is written when the selection is empty. The flag keeps the resulting store event
        /// from being applied back to the combo box.
        /// </summary>
        private void CBProgSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.cbProg.SelectedItem != null)
            {
                this.settingProperty = true;
                this.prop.SetPropertyValue("SystemControl", "DSPProgram", this.cbProg.SelectedItem.ToString());
                this.settingProperty = false;
            }
        }

        /// <summary>
        /// Snaps the slider to the nearest 0.5: -12.3 / 0.5 = -24.6, rounded to -25, times 0.5
        /// gives -12.5. Math.Round rounds halves to even, so 1.25 becomes 1.0. Setting Value to the
        /// snapped number raises this handler once more, but that value is already on the grid, so
        /// the second pass leaves it unchanged. The value is then written to the store both
        /// directly below and again when the left timer fires.
        /// </summary>
        private void VolLeftValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.volLeft.Value = Math.Round(this.volLeft.Value / .5) * .5;
            this.PropLeftValue = this.volLeft.Value.ToString("", System.Globalization.CultureInfo.InvariantCulture);
            // txtLeft is null if the slider raises this event before the text box field is
            // assigned, such as while the XAML is being loaded.
            if(this.txtLeft != null)
            {
                this.txtLeft.Value = this.volLeft.Value;
            }
            this.SetLeftPropertyValue();
  
            this.settingProperty = true;
            this.prop.SetPropertyValue("SystemControl", "DSPLeftVol", this.volLeft.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.settingProperty = false;
        }

        /// <summary>
        /// Right-channel counterpart of VolLeftValueChanged, with the same 0.5 rounding and the
        /// same two writes.
        /// </summary>
        private void VolRightValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.volRight.Value = Math.Round(this.volRight.Value / 0.5) * 0.5;
            this.PropRightValue = this.volRight.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (this.txtRight != null)
            {
                this.txtRight.Value = this.volRight.Value;
            }
            this.SetRightPropertyValue();
            this.settingProperty = true;
            this.prop.SetPropertyValue("SystemControl", "DSPRightVol", this.volRight.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.settingProperty = false;
        }

        /// <summary>
        /// IsChecked is a nullable bool, and the indeterminate null state is not stored. The
        /// written text is "True" or "False", which Boolean.Parse reads back.
        /// </summary>
        private void CkbFilterCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (this.ckbFilter.IsChecked != null)
            {
                this.settingProperty = true;
                this.prop.SetPropertyValue("SystemControl", "DSPFilter", this.ckbFilter.IsChecked.ToString());
                this.settingProperty = false;
            }
        }

        /// <summary>
        /// Clicking the mute image toggles the state; the LeftMute setter does the rest.
        /// </summary>
        private void PbLeftMuteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.LeftMute = !this.LeftMute;
        }

        /// <summary>
        /// While muted, the text box is read-only and the slider is disabled. The store write runs
        /// under settingProperty, so PropPropertyChange ignores it. Unmuting restarts the left
        /// timer so the held volume is sent again.
        /// </summary>
        private void MuteLeftChange()
        {
            this.txtLeft.IsReadOnly = this.LeftMute;
            this.volLeft.IsEnabled = !this.LeftMute;
            this.settingProperty = true;
            if (this.LeftMute)
            {
                // Images are loaded from the DSPControlGUI assembly's resources through a pack
                // URI.
                this.pbLeftMute.Source = new BitmapImage(new Uri("pack://application:,,,/DSPControlGUI;component/Images/mute.png"));
                this.prop.SetPropertyValue("SystemControl", "DSPLeftMute", "true");
            }
            else
            {
                this.pbLeftMute.Source = new BitmapImage(new Uri("pack://application:,,,/DSPControlGUI;component/Images/unmute.png"));
                this.prop.SetPropertyValue("SystemControl", "DSPLeftMute", "false");
                this.SetLeftPropertyValue();
            }
            this.settingProperty = false;
        }

        private void PbRightMuteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.RightMute = !this.RightMute;
        }

        /// <summary>
        /// Right-channel counterpart of MuteLeftChange.
        /// </summary>
        private void MuteRightChange()
        {
            this.txtRight.IsReadOnly = this.RightMute;
            this.volRight.IsEnabled = !this.RightMute;
            this.settingProperty = true;
            if (this.RightMute)
            {
                this.pbRightMute.Source = new BitmapImage(new Uri("pack://application:,,,/DSPControlGUI;component/Images/mute.png"));
                this.prop.SetPropertyValue("SystemControl", "DSPRightMute", "true");
            }
            else
            {
                this.pbRightMute.Source = new BitmapImage(new Uri("pack://application:,,,/DSPControlGUI;component/Images/unmute.png"));
                this.prop.SetPropertyValue("SystemControl", "DSPRightMute", "false");
                this.SetRightPropertyValue();
            }
            this.settingProperty = false;
        }

        /// <summary>
        /// Commits a typed value on loss of focus, only if the box was edited. Setting the slider
        /// runs VolLeftValueChanged, which snaps the value to 0.5, overwrites PropLeftValue and
        /// writes it, so the timer later resends the rounded value.
        /// </summary>
        private void TxtLeftLostFocus(object sender, RoutedEventArgs e)
        {
            if (this.leftValueChanged)
            {
                this.leftValueChanged = false;
                this.PropLeftValue = this.txtLeft.Value.ToString("", System.Globalization.CultureInfo.InvariantCulture);
                if (this.volLeft != null)
                {
                    this.volLeft.Value = this.txtLeft.Value;
                }
                this.SetLeftPropertyValue();
            }
        }

        private void TxtRightLostFocus(object sender, RoutedEventArgs e)
        {
            if (this.rightValueChanged)
            {
                this.rightValueChanged = false;
                this.PropRightValue = this.txtRight.Value.ToString("", System.Globalization.CultureInfo.InvariantCulture);
                if (this.volRight != null)
                {
                    this.volRight.Value = this.txtRight.Value;
                }
                this.SetRightPropertyValue();
            }
        }

        /// <summary>
        /// Only marks the edit; the value is committed in TxtLeftLostFocus.
        /// </summary>
        private void TxtLeftValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.leftValueChanged = true;
        }

        private void TxtRightValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.rightValueChanged = true;
        }

        /// <summary>
        /// Enter moves focus to the slider and back. This raises LostFocus on the text box and so
        /// commits the typed value without leaving the field.
        /// </summary>
        private void TxtLeftPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Enter || e.Key == Key.Return)
            {
                this.volLeft.Focus();
                this.txtLeft.Focus();
            }
        }

        private void TxtRightPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                this.volRight.Focus();
                this.txtRight.Focus();
            }
        }

        /// <summary>
        /// Starts the left timer. The store write happens on its tick half a second later, using
        /// whatever PropLeftValue holds at that time.
        /// </summary>
        public void SetLeftPropertyValue()
        {
            if(this.leftPropTimer != null)
            {
                this.leftPropTimer.Start();
            }
        }

        private void LeftPropTimerElapsed(object sender, EventArgs e)
        {
            this.LeftTimerElapsed();
        }

        /// <summary>
        /// Writes the held left volume under the settingProperty guard, then stops the timer so it
        /// fires once per start.
        /// </summary>
        public void LeftTimerElapsed()
        {
            this.settingProperty = true;
            this.prop.SetPropertyValue("SystemControl", "DSPLeftVol", this.PropLeftValue);
            this.settingProperty = false;
            this.leftPropTimer.Stop();
        }

        public void SetRightPropertyValue()
        {
            if (this.rightPropTimer != null)
            {
                this.rightPropTimer.Start();
            }
        }

        private void RightPropTimerElapsed(object sender, EventArgs e)
        {
            this.RightTimerElapsed();
        }

        /// <summary>
        /// Right-channel counterpart of LeftTimerElapsed.
        /// </summary>
        public void RightTimerElapsed()
        {
            this.settingProperty = true;
            this.prop.SetPropertyValue("SystemControl", "DSPRightVol", this.PropRightValue);
            this.settingProperty = false;
            this.rightPropTimer.Stop();
        }

        /// <summary>
        /// Each activation re-reads the device and broadcasts a "DSP"-tagged refresh, as the
        /// Refresh button does.
        /// </summary>
        private void RibbonWindowActivated(object sender, EventArgs e)
        {
            this.Refresh();
            this.prop.SetPropertyValue("SystemControl", "%%Refresh%%", "DSP");
        }
        #endregion
    }
}
