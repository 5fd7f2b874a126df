/*
 * Reads and changes three GPIO banks on a device reached through an I2C controller from
 * ConfigFactory, showing each bank as per-bit numeric boxes and checkboxes in a ribbon window.
 * Every read, write, set and clear builds its own II2C object for address 0x30 and does nothing
 * when ControllerConnect does not return SUCCESS. Each operation makes two ControlGPIO calls: the
 * bank index with code 0b100 first, then a data byte with an operation code (0b011 read, 0b010
 * write, 0b000 set, 0b001 clear). Reads decode the returned value into the numeric boxes; write
 * encodes those boxes, set and clear encode the checkboxes, and each of these ends by re-reading
 * all banks.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Common;
using static CalteZa.Common.Enums;

namespace ControlConsole
{
    public partial class TAS1020GPIOGUI : RibbonWindow
    {
        public TAS1020GPIOGUI()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs once the window has loaded, so the bit boxes show device state from the start.
        /// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.ConnectedHelper();
        }

        /// <summary>
        /// Public route into the same full re-read used on load and by the Refresh button.
        /// </summary>
        public void ConnectedHelper()
        {
            this.Refresh();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Banks are read in order 0, 1, 2, and each read overwrites lblStatus, so the label ends
        /// on the bank 2 read whenever that connection succeeds.
        /// </summary>
        private void Refresh()
        {
            ReadBank0();
            ReadBank1();
            ReadBank2();
        }

        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void BtnReadBank0_Click(object sender, RoutedEventArgs e)
        {
            ReadBank0();
        }

        private void btnReadBank1_Click(object sender, RoutedEventArgs e)
        {
            ReadBank1();
        }

        private void btnReadBank2_Click(object sender, RoutedEventArgs e)
        {
            ReadBank2();
        }

        /// <summary>
        /// Sends bank index 0 with code 0b100, then 0 with code 0b011, and decodes only the second
        /// call's return into the bank 0 boxes.
        /// </summary>
        private void ReadBank0()
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var gpioResult = ii2c.ControlGPIO(0, 0b_0000_0100);
                // Replaces the first call's return, so the index call's result is never shown.
                gpioResult = ii2c.ControlGPIO(0, 0b_0000_0011);
                SetBitsBank0(gpioResult);
                // ToString("X") does not pad, so a result of 5 shows as "0x5".
                lblStatus.Content = string.Format("ReadBank0: 0x{0}", gpioResult.ToString("X"));
            }
        }
        private void ReadBank1()
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                // Same sequence as ReadBank0 with bank index 1.
                var gpioResult = ii2c.ControlGPIO(1, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(0, 0b_0000_0011);
                SetBitsBank1(gpioResult);
                lblStatus.Content = string.Format("ReadBank1: 0x{0}", gpioResult.ToString("X"));
            }
        }
        private void ReadBank2()
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                // 0b_0000_0010 is index 2, the same value the write, set and clear handlers pass
                // for bank 2.
                var gpioResult = ii2c.ControlGPIO(0b_0000_0010, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(0, 0b_0000_0011);
                SetBitsBank2(gpioResult);
                lblStatus.Content = string.Format("ReadBank2: 0x{0}", gpioResult.ToString("X"));
            }
        }
        /// <summary>
        /// Encodes the numeric boxes with GetBitsBank0, sends index 0 with 0b100, then the byte
        /// with code 0b010. A return of 1 is reported as failed and any other value as passed; the
        /// label shows the byte sent, not the returned value.
        /// </summary>
        private void BtnWriteBank0_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetBitsBank0();
                var gpioResult = ii2c.ControlGPIO(0, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0010);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Write Failed: 0x{0}" : "Write Passed: 0x{0}", value.ToString("X"));
                // Re-reads all three banks so the boxes reflect what the device now returns.
                Refresh();
            }
        }
        /// <summary>
        /// Same write sequence for bank 1 with index 1 and the eight bank 1 boxes.
        /// </summary>
        private void btnWriteBank1_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetBitsBank1();
                var gpioResult = ii2c.ControlGPIO(1, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0010);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Write Failed: 0x{0}" : "Write Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Same write sequence for bank 2 with index 2 and the six bank 2 boxes.
        /// </summary>
        private void btnWriteBank2_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetBitsBank2();
                var gpioResult = ii2c.ControlGPIO(2, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0010);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Write Failed: 0x{0}" : "Write Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Concatenates a leading 0 and boxes B6 to B0 into an eight-digit binary string, so bit 7
        /// is always 0; for example 1,0,0,0,0,1,1 gives "01000011" = 0x43. Each box must render as
        /// a single 0 or 1, since other digits make Convert.ToByte with base 2 throw
        /// FormatException.
        /// </summary>
        private byte GetBitsBank0()
        {
            var value = string.Format("0{0}{1}{2}{3}{4}{5}{6}", txtB6.Value, txtB5.Value, txtB4.Value, txtB3.Value, txtB2.Value, txtB1.Value, txtB0.Value);
            return Convert.ToByte(value, 2);
        }
        /// <summary>
        /// Eight boxes plus the leading 0 make nine digits; the extra zero adds nothing, so boxes 7
        /// to 0 map straight to bits 7 to 0.
        /// </summary>
        private byte GetBitsBank1()
        {
            var value = string.Format("0{0}{1}{2}{3}{4}{5}{6}{7}", txtB1_7.Value, txtB1_6.Value, txtB1_5.Value, txtB1_4.Value, txtB1_3.Value, txtB1_2.Value, txtB1_1.Value, txtB1_0.Value);
            return Convert.ToByte(value, 2);
        }
        /// <summary>
        /// Only six boxes, so with the leading 0 bits 7 and 6 come out 0; for example 1,0,0,0,0,1
        /// gives "0100001" = 0x21.
        /// </summary>
        private byte GetBitsBank2()
        {
            var value = string.Format("0{0}{1}{2}{3}{4}{5}", txtB2_5.Value, txtB2_4.Value, txtB2_3.Value, txtB2_2.Value, txtB2_1.Value, txtB2_0.Value);
            return Convert.ToByte(value, 2);
        }
        /// <summary>
        /// Turns the read value into binary, pads it to eight digits and maps them to the boxes:
        /// index 0 is bit 7 and index 7 is bit 0. Bank 0 has no box for bit 7, so index 0 is
        /// skipped. For example 0x43 gives "1000011", padded to "01000011", setting B6 and B1 and
        /// B0 to 1.
        /// </summary>
        private void SetBitsBank0(int value)
        {
            var bits = Convert.ToString(value, 2);
            // PadLeft never shortens, so the mapping holds only for values from 0 to 0xFF; each
            // character '0' or '1' is parsed into an int for the box.
            var bitValues = bits.PadLeft(8, '0').Select(c => int.Parse(c.ToString(CultureInfo.InvariantCulture))).ToArray();
            txtB6.Value = bitValues[1];
            txtB5.Value = bitValues[2];
            txtB4.Value = bitValues[3];
            txtB3.Value = bitValues[4];
            txtB2.Value = bitValues[5];
            txtB1.Value = bitValues[6];
            txtB0.Value = bitValues[7];
        }
        /// <summary>
        /// All eight digits are used, so bit 7 goes to txtB1_7 and bit 0 to txtB1_0.
        /// </summary>
        private void SetBitsBank1(int value)
        {
            var bits = Convert.ToString(value, 2);
            var bitValues = bits.PadLeft(8, '0').Select(c => int.Parse(c.ToString(CultureInfo.InvariantCulture))).ToArray();
            txtB1_7.Value = bitValues[0];
            txtB1_6.Value = bitValues[1];
            txtB1_5.Value = bitValues[2];
            txtB1_4.Value = bitValues[3];
            txtB1_3.Value = bitValues[4];
            txtB1_2.Value = bitValues[5];
            txtB1_1.Value = bitValues[6];
            txtB1_0.Value = bitValues[7];
        }
        /// <summary>
        /// Indexes 0 and 1 (bits 7 and 6) are skipped; bits 5 to 0 fill the six bank 2 boxes.
        /// </summary>
        private void SetBitsBank2(int value)
        {
            var bits = Convert.ToString(value, 2);
            var bitValues = bits.PadLeft(8, '0').Select(c => int.Parse(c.ToString(CultureInfo.InvariantCulture))).ToArray();
            txtB2_5.Value = bitValues[2];
            txtB2_4.Value = bitValues[3];
            txtB2_3.Value = bitValues[4];
            txtB2_2.Value = bitValues[5];
            txtB2_1.Value = bitValues[6];
            txtB2_0.Value = bitValues[7];
        }
        /// <summary>
        /// Builds the byte from the bank 0 checkboxes instead of the numeric boxes and sends it
        /// with code 0b000 after the index call; pass or fail follows the same rule as the write
        /// handlers.
        /// </summary>
        private void BtnSetBank0_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank0();
                var gpioResult = ii2c.ControlGPIO(0, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0000);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Set Failed: 0x{0}" : "Set Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Set sequence for bank 1 with index 1 and the bank 1 checkboxes.
        /// </summary>
        private void btnSetBank1_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank1();
                var gpioResult = ii2c.ControlGPIO(1, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0000);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Set Failed: 0x{0}" : "Set Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Set sequence for bank 2 with index 2 and the bank 2 checkboxes.
        /// </summary>
        private void btnSetBank2_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank2();
                var gpioResult = ii2c.ControlGPIO(2, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0000);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Set Failed: 0x{0}" : "Set Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Uses the same checkbox byte as set, but sends it with code 0b001; a return of 1 is
        /// reported as failed.
        /// </summary>
        private void BtnClearBank0_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank0();
                var gpioResult = ii2c.ControlGPIO(0, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0001);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Clear Failed: 0x{0}" : "Clear Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Clear sequence for bank 1 with index 1.
        /// </summary>
        private void btnClearBank1_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank1();
                var gpioResult = ii2c.ControlGPIO(1, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0001);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Clear Failed: 0x{0}" : "Clear Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Clear sequence for bank 2 with index 2.
        /// </summary>
        private void btnClearBank2_Click(object sender, RoutedEventArgs e)
        {
            var ii2c = ConfigFactory.GetII2C(USBType.HydraBoard, 0x30, "AIC3262");
            if (ii2c.ControllerConnect() == I2CStatus.SUCCESS)
            {
                var value = GetCheckBitsBank2();
                var gpioResult = ii2c.ControlGPIO(2, 0b_0000_0100);
                gpioResult = ii2c.ControlGPIO(value, 0b_0000_0001);
                lblStatus.Content = string.Format(gpioResult == 1 ? "Clear Failed: 0x{0}" : "Clear Passed: 0x{0}", value.ToString("X"));
                Refresh();
            }
        }
        /// <summary>
        /// Checked boxes become 1; unchecked and indeterminate (IsChecked null) boxes both become
        /// 0. The leading 0 keeps bit 7 clear, as in GetBitsBank0.
        /// </summary>
        private byte GetCheckBitsBank0()
        {
            string value = string.Format("0{0}{1}{2}{3}{4}{5}{6}",
            chkB6.IsChecked == true ? 1 : 0,
            chkB5.IsChecked == true ? 1 : 0,
            chkB4.IsChecked == true ? 1 : 0,
            chkB3.IsChecked == true ? 1 : 0,
            chkB2.IsChecked == true ? 1 : 0,
            chkB1.IsChecked == true ? 1 : 0,
            chkB0.IsChecked == true ? 1 : 0
            );
            return Convert.ToByte(value, 2);
        }
        /// <summary>
        /// Nine digits with a leading 0, so chkB1_B7 to chkB1_B0 map to bits 7 to 0.
        /// </summary>
        private byte GetCheckBitsBank1()
        {
            string value = string.Format("0{0}{1}{2}{3}{4}{5}{6}{7}",
            chkB1_B7.IsChecked == true ? 1 : 0,
            chkB1_B6.IsChecked == true ? 1 : 0,
            chkB1_B5.IsChecked == true ? 1 : 0,
            chkB1_B4.IsChecked == true ? 1 : 0,
            chkB1_B3.IsChecked == true ? 1 : 0,
            chkB1_B2.IsChecked == true ? 1 : 0,
            chkB1_B1.IsChecked == true ? 1 : 0,
            chkB1_B0.IsChecked == true ? 1 : 0
            );
            return Convert.ToByte(value, 2);
        }
        /// <summary>
        /// Six checkboxes plus the leading 0, so bits 7 and 6 are always 0.
        /// </summary>
        private byte GetCheckBitsBank2()
        {
            string value = string.Format("0{0}{1}{2}{3}{4}{5}",
            chkB2_B5.IsChecked == true ? 1 : 0,
            chkB2_B4.IsChecked == true ? 1 : 0,
            chkB2_B3.IsChecked == true ? 1 : 0,
            chkB2_B2.IsChecked == true ? 1 : 0,
            chkB2_B1.IsChecked == true ? 1 : 0,
            chkB2_B0.IsChecked == true ? 1 : 0
            );
            return Convert.ToByte(value, 2);
        }
    }
}
