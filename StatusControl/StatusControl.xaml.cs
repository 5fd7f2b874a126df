/*
 * Shows a device's 8-bit error register as eight indicator elements, b0 to b7, read over I2C. Init
 * must run first: it stores the property source that every later call uses to find the USB type,
 * default I2C value, device type and register number. Refresh checks the connection, reads one
 * byte from the register and colours each indicator. Clear writes a zero byte to the same
 * register, and the mouse handler then calls Refresh so the display matches the device.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using CalteZa.Gde;
using CalteZa.Common;


namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for StatusControl.xaml
    /// </summary>
    public partial class StatusControl : UserControl
    {
        /// <summary>
        /// Both brushes are made once in the constructor and reused by UpdateBits for every
        /// indicator.
        /// </summary>
        LinearGradientBrush errorBackground;
        LinearGradientBrush noErrorBackground;
        /// <summary>
        /// Stays null until Init runs. Calling Refresh or Clear before that makes Connect catch the
        /// resulting exception and return false.
        /// </summary>
        IPropertyAccess propAccess; 


        public StatusControl()
        {
            InitializeComponent();
            // The end points (0,0) and (0,1) make each gradient run from top to bottom.
            errorBackground = new LinearGradientBrush(Colors.Red, Colors.Maroon, new Point(0, 0), new Point(0, 1));
            noErrorBackground = new LinearGradientBrush(Colors.Gray, Colors.Black, new Point(0, 0), new Point(0, 1));
        }

        /// <summary>
        /// Each indicator's tooltip comes from the framework component's property of the same name,
        /// B0 to B7.
        /// </summary>
        public void Init(ITabCallSupport tcs, IPropertyAccess pAccess) 
        {
            propAccess = pAccess;
            string fcn = propAccess.GetFrameworkComponent();
            b0.ToolTip = propAccess.GetPropertyValue(fcn, "B0");
            b1.ToolTip = propAccess.GetPropertyValue(fcn, "B1");
            b2.ToolTip = propAccess.GetPropertyValue(fcn, "B2");
            b3.ToolTip = propAccess.GetPropertyValue(fcn, "B3");
            b4.ToolTip = propAccess.GetPropertyValue(fcn, "B4");
            b5.ToolTip = propAccess.GetPropertyValue(fcn, "B5");
            b6.ToolTip = propAccess.GetPropertyValue(fcn, "B6");
            b7.ToolTip = propAccess.GetPropertyValue(fcn, "B7");
        }

        private void RefreshMouseUp(object sender, MouseButtonEventArgs e)
        {
            Refresh();
        }

        private void ClearMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The display is only refreshed when Clear got past the connection check.
            Boolean success = Clear();
            if (success)
            {
                Refresh();
            }
        }


        /// <summary>
        /// Returns false only when Connect fails. It still returns true when the component has no
        /// ErrorRegister property or when the write's status is not Pass.
        /// </summary>
        private Boolean Clear()
        {
            if (!Connect())
            {
                return false;
            }
            string fcn = propAccess.GetFrameworkComponent();
            if (propAccess.HasProperty(fcn, "ErrorRegister"))
            {
                // Writing this single zero byte to the error register is what clears it.
                byte[] data = new byte[] { 0 };
                string usbType = propAccess.GetPropertyValue(fcn, "USBType");
                byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(fcn, "DefaultI2C"));
                string deviceType = propAccess.GetPropertyValue(fcn, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);
                var status = i2cHandler.I2CWrite(0x00, (byte)int.Parse(propAccess.GetPropertyValue(fcn, "ErrorRegister")), 1, data);
            }
            return true;
        }

        /// <summary>
        /// Returns false on a failed connection or on any exception. A read whose status is not
        /// Pass leaves the indicators unchanged but still returns true.
        /// </summary>
        public Boolean Refresh()
        {
            try
            {
                if (!Connect())
                {
                    return false;
                }
                string fcn = propAccess.GetFrameworkComponent();
                if (propAccess.HasProperty(fcn, "ErrorRegister"))
                {
                    byte[] data = new byte[1];
                    string usbType = propAccess.GetPropertyValue(fcn, "USBType");
                    byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(fcn, "DefaultI2C"));
                    string deviceType = propAccess.GetPropertyValue(fcn, "DeviceType");
                    II2CHandler i2cHandler = new II2CHandler();
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);
                    var status = i2cHandler.I2CRead(0x00, (byte)int.Parse(propAccess.GetPropertyValue(fcn, "ErrorRegister")), 1, ref data);
                    // A byte of 5 becomes "101" and is padded to "00000101", so only b2 and b0
                    // turn red.
                    if (status == I2CStatus.Pass) UpdateBits(Convert.ToString(data[0], 2).PadLeft(8, '0').ToCharArray());
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Any exception here, such as a DefaultI2C value that int.Parse rejects, counts as not
        /// connected.
        /// </summary>
        private Boolean Connect()
        {
            try
            {
                string fcn = propAccess.GetFrameworkComponent();
                string usbType = propAccess.GetPropertyValue(fcn, "USBType");
                byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(fcn, "DefaultI2C"));
                string deviceType = propAccess.GetPropertyValue(fcn, "DeviceType");
                II2C iI2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);
                // A null handler from ConfigFactory and a DeviceConnect result other than Pass are
                // both treated as failure.
                if (iI2C == null || iI2C.DeviceConnect() != I2CStatus.Pass)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects eight characters with the most significant bit first, so bits[0] drives b7 and
        /// bits[7] drives b0.
        /// </summary>
        private void UpdateBits(char[] bits)
        {
            b7.Background = (bits[0] == '1') ? errorBackground : noErrorBackground;
            b6.Background = (bits[1] == '1') ? errorBackground : noErrorBackground;
            b5.Background = (bits[2] == '1') ? errorBackground : noErrorBackground;
            b4.Background = (bits[3] == '1') ? errorBackground : noErrorBackground;
            b3.Background = (bits[4] == '1') ? errorBackground : noErrorBackground;
            b2.Background = (bits[5] == '1') ? errorBackground : noErrorBackground;
            b1.Background = (bits[6] == '1') ? errorBackground : noErrorBackground;
            b0.Background = (bits[7] == '1') ? errorBackground : noErrorBackground;
        }

    }
}
