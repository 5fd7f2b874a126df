/*
 * Applies a sample-rate choice to an I2C audio device in run mode. It reads USB type, I2C address
 * and device type from the framework component, connects, and for TAS5739, TAS5735 or TAS5745
 * rewrites the upper nibble of register 0x00. UpdateComponent replays a component's current
 * SampleRate through this path. RegisterPropertyAccess must run first, as pAccess is used
 * unchecked.
 */
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PfcFramework : IProcessFlowController
    {
        private IPropertyAccess pAccess;
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            if (runMode == false)
                return;

            string comp = pAccess.GetFrameworkComponent();
            string tempUsb = pAccess.GetPropertyValue(comp, "USBType");
            // int.Parse throws on non-numeric text; the cast keeps only the low byte, so 418
            // (0x1A2) becomes 0xA2.
            byte address = (byte)int.Parse(pAccess.GetPropertyValue(comp, "DefaultI2C"));
            string tempDevice = pAccess.GetPropertyValue(comp, "DeviceType");
            II2CHandler i2c = new II2CHandler() {I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(tempUsb), address, tempDevice)};
            if (i2c.I2C != null) i2c.I2C.ControllerConnect();

            // Without a handler or a PASS device connect, nothing is written.
            if (i2c.I2C == null || i2c.I2C.DeviceConnect() != I2CStatus.PASS)
                return;

            if (tempDevice != "TAS5739" && tempDevice != "TAS5735" && tempDevice !="TAS5745")
                return;

            if (property == "SampleRate")
            {
                byte[] dataWrite = new byte[1];

                switch (value)
                {
                    case "32kHz":
                        i2c.I2CRead((byte)0x00, 0x00, 1, ref dataWrite);
                        // Keeps the low nibble and sets the upper nibble to 1: 0xA7 becomes 0x17.
                        dataWrite[0] &= 0x0F;
                        dataWrite[0] |= 1 << 4;
                        i2c.I2CWrite((byte)0x00, 0x00, 1, dataWrite);
                            
                        break;
                    case "44.1kHz":
                    case "48kHz":
                        i2c.I2CRead((byte)0x00, 0x00, 1, ref dataWrite);
                        // Clears the upper nibble: 0xA7 becomes 0x07.
                        dataWrite[0] &= 15;
                        i2c.I2CWrite((byte)0x00, 0x00, 1, dataWrite);
                        break;

                    default:
                        return;
                }
            }
        }

        public void UpdateComponent(string component, bool runMode)
        {
            // Settings are still read from the framework component, not from this component.
            if (pAccess.HasProperty(component, "SampleRate"))
                OnPropertyChanged(component, "SampleRate",
                    pAccess.GetPropertyValue(component, "SampleRate"), runMode);
        }
    }
}
