/*
 * Shows and edits audio interface settings kept in a shared property store under the
 * "SystemControl" component, and shows clock and sampling status read from hardware over I2C. The
 * combo boxes, the shift spinner and the two mute check boxes are filled from the store when the
 * window loads. They write back on each user change and follow store changes through the
 * PropertyChange event. The settingProperty flag is raised around each write so that a
 * notification caused by the window's own write is ignored. Refresh connects using the framework
 * component's settings, reads four registers and colours each status label from the decoded bits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
	/// <summary>
	/// Interaction logic for AudioInterfaceGUI.xaml
	/// </summary>
	public partial class AudioInterfaceGUI : Syncfusion.Windows.Tools.Controls.RibbonWindow
	{
		#region Constructors
		
		/// <summary>
		/// Property store used for every setting read and write, for the framework component name,
		/// and as the source of PropertyChange notifications.
		/// </summary>
		private IPropertyAccess prop;
		/// <summary>
		/// Passing this no-op to Dispatcher.Invoke at Render priority blocks until queued work of
		/// that priority and above has run, so label changes are drawn before the blocking I2C
		/// calls that follow.
		/// </summary>
		private Action EmptyDelegate = delegate {}; //Used to DoEvents
		/// <summary>
		/// True only while a change handler is inside SetPropertyValue; PropPropertyChange returns
		/// early while it is set, so a notification raised during the window's own write is not
		/// pushed back into the control that produced it.
		/// </summary>
		private bool settingProperty = false;
		
        public AudioInterfaceGUI(IPropertyAccess pAccess)
		{
            this.InitializeComponent();
            prop = pAccess;
            // The handler sets controls directly without going through the dispatcher, so
            // PropertyChange must be raised on the window's thread.
            prop.PropertyChange += new PropertyChangeHandler(PropPropertyChange);
		}
		
		#endregion
		
		#region Event Handlers
		
		void WindowLoaded(object sender, RoutedEventArgs e)
		{
			// The stored string itself is used as the selected item, so a selection only appears
			// if the combo box holds string items equal to the stored values.
			cbFormat.SelectedItem = prop.GetPropertyValue("SystemControl", "AudioI2SFormat");
			cbLength.SelectedItem = prop.GetPropertyValue("SystemControl", "AudioI2SLength");
			cbLeftDAC.SelectedItem = prop.GetPropertyValue("SystemControl", "AudioLeftDACData");
			cbRightDAC.SelectedItem = prop.GetPropertyValue("SystemControl", "AudioRightDACData");
			cbSDIO.SelectedItem = prop.GetPropertyValue("SystemControl", "AudioSDIOSelect");
            // double.Parse and bool.Parse throw on text they cannot read; bool.Parse accepts
            // "True" and "False" in any case, which is the form the check box handlers write.
            upShift.Value = double.Parse(prop.GetPropertyValue("SystemControl", "AudioI2SShift"));
            ckbLeft.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "DSPLeftMute"));
            ckbRight.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "DSPRightMute"));

            // Hardware status is read only after the controls hold the stored values.
            Refresh();
		}

        void PropPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Only "SystemControl" notifications matter, and all of them are dropped while this
            // window is writing.
            if (data.ComponentName != "SystemControl" || settingProperty)
                return;

            // After its own refresh this window broadcasts "%%Refresh%%" with the value "Audio";
            // skipping that value stops a second refresh for its own broadcast. A refresh request
            // with any other value re-reads hardware here, while one with "Audio" matches no
            // branch and does nothing.
            if (data.PropertyName == "%%Refresh%%" && data.Value != "Audio")
            {
                Refresh();
            }
            else if (data.PropertyName == "AudioI2SFormat")
            {
                cbFormat.SelectedItem = data.Value;
            }
            else if (data.PropertyName == "AudioI2SLength")
            {
                cbLength.SelectedItem = data.Value;
            }
            else if (data.PropertyName == "AudioLeftDACData")
            {
                cbLeftDAC.SelectedItem = data.Value;
            }
            else if (data.PropertyName == "AudioRightDACData")
            {
                cbRightDAC.SelectedItem = data.Value;
            }
            else if (data.PropertyName == "AudioSDIOSelect")
            {
                cbSDIO.SelectedItem = data.Value;
            }
            else if (data.PropertyName == "AudioI2SShift")
            {
                // The shift arrives as text and is parsed the same way as in WindowLoaded.
                upShift.Value = double.Parse(data.Value);
            }
            else if (data.PropertyName == "DSPLeftMute")
            {
                ckbLeft.IsChecked = bool.Parse(data.Value);
            }
            else if (data.PropertyName == "DSPRightMute")
            {
                ckbRight.IsChecked = bool.Parse(data.Value);
            }
        }
		
		#endregion
		
		#region UI Event Handlers
		
		void BtnCloseClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}
		
		void BtnRefreshClick(object sender, RoutedEventArgs e)
		{
            
            Refresh();
            // The broadcast comes after the local refresh; this window's handler ignores it
            // because of the "Audio" value, not because of settingProperty.
            prop.SetPropertyValue("SystemControl", "%%Refresh%%", "Audio");
		}
        	
        /// <summary>
        /// Reads address 94 for status flags, 91 for detected rate and ratio codes, then 92 and 93
        /// for a count. Each group fills its labels or shows "Failed Read", and any failed read
        /// makes the final status "Failed". Only a failed connection returns early, with every
        /// label showing "No Connection".
        /// </summary>
        void Refresh()
        {
            lblStatus.Content = "Working";
            lblStatus.Foreground = Brushes.Yellow;
            // Draws "Working" before the connection attempt and reads block the thread.
            lblStatus.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);

            string fcomp = prop.GetFrameworkComponent();
            string USBType = prop.GetPropertyValue(fcomp, "USBType");
            // int.Parse throws on non-numeric text; in an unchecked context the cast keeps the low
            // eight bits, so 300 would become 44.
            byte defaultI2C  = (byte)int.Parse(prop.GetPropertyValue(fcomp, "DefaultI2C"));
            string Device = prop.GetPropertyValue(fcomp, "DeviceType");

            II2CHandler i2c = new II2CHandler();
            i2c.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaultI2C, Device);

            // The || short-circuits, so DeviceConnect is only called on a non-null connection.
            if (i2c.I2C == null || i2c.I2C.DeviceConnect() != I2CStatus.SUCCESS)
            {
                //No Connection status
                lblBCK.Content = "No Connection";
                lblBCK.Foreground = Brushes.Red;
                lblLRCK_BCK.Content = "No Connection";
                lblLRCK_BCK.Foreground = Brushes.Red;
                lblPLL.Content = "No Connection";
                lblPLL.Foreground = Brushes.Red;
                lblRatio.Content = "No Connection";
                lblRatio.Foreground = Brushes.Red;
                lblSCK1.Content = "No Connection";
                lblSCK1.Foreground = Brushes.Red;
                lblSCK2.Content = "No Connection";
                lblSCK2.Foreground = Brushes.Red;
                lblSamplingRate.Content = "No Connection";
                lblSamplingRate.Foreground = Brushes.Red;
                lblDetFS.Content = "No Connection";
                lblDetFS.Foreground = Brushes.Red;
                lblDetSCK.Content = "No Connection";
                lblDetSCK.Foreground = Brushes.Red;
                lblDetBCK.Content = "No Connection";
                lblDetBCK.Foreground = Brushes.Red;

                lblStatus.Content = "Failed";
                lblStatus.Foreground = Brushes.Red;
                // Drawn here because the method returns without attempting any register read.
                lblStatus.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);

                return;
            }

            // Stays true only if every register read below succeeds.
            bool Status = true;
            byte[] Buffer = new byte[1];
            bool tempBool;

            // Each flag is good when its bit is cleared. Example: a byte of 0x50 has bits 6 and 4
            // set, so SCK1 and LRCK_BCK show "Missing" and the other five flags show good; bit 7
            // is not used.
            if (i2c.I2CRead(0, (byte)94, 1, ref Buffer) == I2CStatus.SUCCESS)
            {
                tempBool = ((Buffer[0] & 64) >> 6) == 0;
                lblSCK1.Content = tempBool ? "Present" : "Missing";
                lblSCK1.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 16) >> 4) == 0;
                lblLRCK_BCK.Content = tempBool ? "Present" : "Missing";
                lblLRCK_BCK.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 32) >> 5) == 0;
                lblPLL.Content = tempBool ? "Locked" : "Unlocked";
                lblPLL.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 8) >> 3) == 0;
                lblRatio.Content = tempBool ? "Valid" : "Error";
                lblRatio.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 4) >> 2) == 0;
                lblSCK2.Content = tempBool ? "Valid" : "Invalid";
                lblSCK2.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 2) >> 1) == 0;
                lblBCK.Content = tempBool ? "Present" : "Missing";
                lblBCK.Foreground = tempBool ? Brushes.Lime : Brushes.Red;

                tempBool = ((Buffer[0] & 1)) == 0;
                lblSamplingRate.Content = tempBool ? "Valid" : "Invalid";
                lblSamplingRate.Foreground = tempBool ? Brushes.Lime : Brushes.Red;
            }
            else
            {
                lblBCK.Content = "Failed Read";
                lblBCK.Foreground = Brushes.Red;
                lblLRCK_BCK.Content = "Failed Read";
                lblLRCK_BCK.Foreground = Brushes.Red;
                lblPLL.Content = "Failed Read";
                lblPLL.Foreground = Brushes.Red;
                lblRatio.Content = "Failed Read";
                lblRatio.Foreground = Brushes.Red;
                lblSCK1.Content = "Failed Read";
                lblSCK1.Foreground = Brushes.Red;
                lblSCK2.Content = "Failed Read";
                lblSCK2.Foreground = Brushes.Red;
                lblSamplingRate.Content = "Failed Read";
                lblSamplingRate.Foreground = Brushes.Red;

                Status = false;
            }

            // The byte at address 91 packs two codes: bits 4 to 6 give the rate and bits 0 to 3
            // give the ratio. Example: 0x35 gives (0x30 >> 4) = 3, shown as "32-48 kHz", and 0x35
            // & 15 = 5, shown as "192 * Fs".
            string temp = "";
            int counter;

            if (i2c.I2CRead(0, (byte)91, 1, ref Buffer) == I2CStatus.SUCCESS)
            {
                // The result is in 0 to 7; 0 and 7 fall to the default and show "Error".
                counter = (Buffer[0] & 112) >> 4;

                switch (counter)
                {
                    case 1:
                        temp = "8 kHz";
                        tempBool = true;
                        break;
                    case 2:
                        temp = "16 kHz";
                        tempBool = true;
                        break;
                    case 3:
                        temp = "32-48 kHz";
                        tempBool = true;
                        break;
                    case 4:
                        temp = "88.2-96 kHz";
                        tempBool = true;
                        break;
                    case 5:
                        temp = "176.4-192 kHz";
                        tempBool = true;
                        break;
                    case 6:
                        temp = "384 kHz";
                        tempBool = true;
                        break;
                    default:
                        temp = "Error";
                        tempBool = false;
                        break;
                }

                lblDetFS.Content = temp;
                // Decoded codes are shown in white, undecodable ones in red.
                lblDetFS.Foreground = tempBool ? Brushes.White : Brushes.Red;

                // The low nibble is in 0 to 15; 0 and 15 fall to the default and show "Ratio
                // Error".
                counter = (Buffer[0] & 15);

                switch (counter)
                {
                    case 1:
                        temp = "32 * Fs";
                        tempBool = true;
                        break;
                    case 2:
                        temp = "48 * Fs";
                        tempBool = true;
                        break;
                    case 3:
                        temp = "64 * Fs";
                        tempBool = true;
                        break;
                    case 4:
                        temp = "128 * Fs";
                        tempBool = true;
                        break;
                    case 5:
                        temp = "192 * Fs";
                        tempBool = true;
                        break;
                    case 6:
                        temp = "256 * Fs";
                        tempBool = true;
                        break;
                    case 7:
                        temp = "384 * Fs";
                        tempBool = true;
                        break;
                    case 8:
                        temp = "512 * Fs";
                        tempBool = true;
                        break;
                    case 9:
                        temp = "768 * Fs";
                        tempBool = true;
                        break;
                    case 10:
                        temp = "1024 * Fs";
                        tempBool = true;
                        break;
                    case 11:
                        temp = "1152 * Fs";
                        tempBool = true;
                        break;
                    case 12:
                        temp = "1536 * Fs";
                        tempBool = true;
                        break;
                    case 13:
                        temp = "2048 * Fs";
                        tempBool = true;
                        break;
                    case 14:
                        temp = "3072 * Fs";
                        tempBool = true;
                        break;
                    default:
                        temp = "Ratio Error";
                        tempBool = false;
                        break;
                }

                lblDetSCK.Content = temp;
                lblDetSCK.Foreground = tempBool ? Brushes.White : Brushes.Red;
            }
            else
            {
                lblDetFS.Content = "Failed Read";
                lblDetFS.Foreground = Brushes.Red;
                lblDetSCK.Content = "Failed Read";
                lblDetSCK.Foreground = Brushes.Red;

                Status = false;
            }

            // Two separate buffers keep the first byte while the second is read.
            byte[] Buffer1 = new byte[1];
            byte[] Buffer2 = new byte[1];

            // The && means address 93 is read only if address 92 succeeded; either failure shows
            // "Failed Read".
            if (i2c.I2CRead(0, (byte)92, 1, ref Buffer1) == I2CStatus.SUCCESS &&
                i2c.I2CRead(0, (byte)93, 1, ref Buffer2) == I2CStatus.SUCCESS)
            {
                // A 9-bit count: bit 0 of the first byte becomes bit 8, and the second byte
                // supplies bits 0 to 7, giving 0 to 511. Example: 0x03 and 0x20 give 1 * 256 + 32
                // = 288.
                counter = ((Buffer1[0] & 1) * 256) + (Buffer2[0] & 255);

                // The int itself is the label content, and WPF shows its text form.
                lblDetBCK.Content = counter;
                lblDetBCK.Foreground = Brushes.White;
            }
            else
            {
                lblDetBCK.Content = "Failed Read";
                lblDetBCK.Foreground = Brushes.Red;

                Status = false;
            }
			
			// Done is shown only if all three read groups succeeded.
			lblStatus.Content = (Status ? "Done" : "Failed");
			lblStatus.Foreground = (Status ? Brushes.Lime : Brushes.Red);
			lblStatus.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        void CBFormatSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection writes nothing, so the store keeps its last value.
            if (cbFormat.SelectedItem != null)
            {
                // The flag brackets the write so that PropPropertyChange ignores any notification
                // raised during it.
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "AudioI2SFormat", cbFormat.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        void CBLengthSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbLength.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "AudioI2SLength", cbLength.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        void CBLeftDacSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbLeftDAC.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "AudioLeftDACData", cbLeftDAC.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        void CBRightDacSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRightDAC.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "AudioRightDACData", cbRightDAC.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        void CBSdioSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbSDIO.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "AudioSDIOSelect", cbSDIO.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        /// <summary>
        /// The spinner value is a double and cannot be null, so every change is written; the text
        /// form matches what double.Parse reads back in the same culture.
        /// </summary>
        void UpShiftValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            settingProperty = true;
            prop.SetPropertyValue("SystemControl", "AudioI2SShift", upShift.Value.ToString());
            settingProperty = false;
        }

        void CkbLeftCheckedChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; the indeterminate null state writes nothing, otherwise
            // the store receives "True" or "False".
            if (ckbLeft.IsChecked != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DSPLeftMute", ckbLeft.IsChecked.ToString());
                settingProperty = false;
            }
        }

        void CkbRightCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ckbRight.IsChecked != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DSPRightMute", ckbRight.IsChecked.ToString());
                settingProperty = false;
            }
        }
		
		#endregion

        /// <summary>
        /// Each time the window is activated, including when it is first shown, it re-reads
        /// hardware and broadcasts the same refresh as the Refresh button.
        /// </summary>
        private void RibbonWindowActivated(object sender, EventArgs e)
        {
            Refresh();
            prop.SetPropertyValue("SystemControl", "%%Refresh%%", "Audio");
        }
    }
}
