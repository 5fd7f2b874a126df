/*
 * A WPF window that mirrors two boolean "SystemControl" properties, power-down and standby, as
 * checkboxes. User clicks are written to the property store, and changes arriving through the
 * PropertyChange event are copied back into the checkboxes. A settingProperty flag, raised around
 * each write, stops the window's own changes from echoing back. Two reset buttons are enabled only
 * while standby is checked. Each one opens an I2C connection from the framework component's
 * settings and sets one bit by reading one byte, changing it and writing it back.
 */
using System.Windows;
using System.Windows.Controls;
using CalteZa.Common;
using IPropertyAccess = CalteZa.Gde.IPropertyAccess;

namespace ControlConsole
{
    public partial class ControlStatusPCM5142GUI
    {
        private IPropertyAccess prop;
        /// <summary>
        /// True only while a checkbox handler is calling SetPropertyValue, so PropPropertyChange
        /// skips the notification caused by that write.
        /// </summary>
        private bool settingProperty;

        public ControlStatusPCM5142GUI(IPropertyAccess pAccess)
        {
            InitializeComponent();
            this.prop = pAccess;
            this.prop.PropertyChange += new CalteZa.Gde.PropertyChangeHandler(this.PropPropertyChange);
        }

        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            ckbPowerDown.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "ControlPowerDown"));
            ckbStandby.IsChecked = bool.Parse(prop.GetPropertyValue("SystemControl", "ControlStandby"));
            // IsChecked was just set from bool.Parse, so .Value cannot be null here; bool.Parse
            // throws if the stored text is not "True" or "False".
            btnResetReg.IsEnabled = ckbStandby.IsChecked.Value;
            brnResetMod.IsEnabled = ckbStandby.IsChecked.Value;
        }

        private void PropPropertyChange(object sender, CalteZa.Gde.PropertyChangeEventArgs data)
        {
            // Events for other components, or any raised during this window's own write, are
            // ignored.
            if (data.ComponentName == "SystemControl" && this.settingProperty == false)
            {
                if (data.PropertyName == "ControlPowerDown")
                {
                    ckbPowerDown.IsChecked = bool.Parse(data.Value);
                }
                else if (data.PropertyName == "ControlStandby")
                {
                    ckbStandby.IsChecked = bool.Parse(data.Value);
                }
            }
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void BrnResetModClick(object sender, RoutedEventArgs e)
        {
            var componentName = prop.GetFrameworkComponent();
            var typeStr = prop.GetPropertyValue(componentName, "USBType");
            // The stored number is parsed as int and then truncated to a byte, so "332" becomes 76
            // (332 & 0xFF).
            var address = (byte)int.Parse(prop.GetPropertyValue(componentName, "DefaultI2C"));
            var deviceType = prop.GetPropertyValue(componentName, "DeviceType");
            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(typeStr), address, deviceType);
            // The null check short-circuits, so DeviceConnect is never called on a missing
            // handler.
            if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.I2COK)
            {
                var data = new byte[1];
                if (i2cHandler.I2CRead(0x00, 0x01, 1, ref data) == I2CStatus.I2COK)
                {
                    // Masking with 0xef clears bit 4 and OR 0x10 sets it again, so the net effect
                    // is to set bit 4 and keep the rest, e.g. 0x03 becomes 0x13.
                    data[0] = (byte)((data[0] & 0xef) | 0x10);
                    i2cHandler.I2CWrite(0x00, 0x01, 1, data);
                }
            }
        }

        private void BtnResetRegClick(object sender, RoutedEventArgs e)
        {
            var componentName = prop.GetFrameworkComponent();
            var typeStr = prop.GetPropertyValue(componentName, "USBType");
            var address = (byte)int.Parse(prop.GetPropertyValue(componentName, "DefaultI2C"));
            var deviceType = prop.GetPropertyValue(componentName, "DeviceType");
            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(typeStr), address, deviceType);
            if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.I2COK)
            {
                var data = new byte[1];
                if (i2cHandler.I2CRead(0x00, 0x01, 1, ref data) == I2CStatus.I2COK)
                {
                    // Sets bit 0 and keeps the other bits, e.g. 0x10 becomes 0x11.
                    data[0] = (byte)((data[0] & 0xfe) | 0x01);
                    i2cHandler.I2CWrite(0x00, 0x01, 1, data);
                }
            }
        }

        private void CkbPowerDownCheckedChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool and the indeterminate state is skipped; ToString yields
            // "True" or "False", which bool.Parse reads back.
            if (ckbPowerDown.IsChecked != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "ControlPowerDown", ckbPowerDown.IsChecked.ToString());
                settingProperty = false;
            }
        }

        private void CkbStandbyCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (ckbStandby.IsChecked != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "ControlStandby", ckbStandby.IsChecked.ToString());
                settingProperty = false;
                // The reset buttons follow the standby state here, as they do on load.
                btnResetReg.IsEnabled = ckbStandby.IsChecked.Value;
                brnResetMod.IsEnabled = ckbStandby.IsChecked.Value;
            }
        }
    }
}
