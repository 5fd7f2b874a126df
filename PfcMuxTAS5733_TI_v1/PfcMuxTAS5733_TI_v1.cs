/*
 * Applies a mux selection to hardware when a component property changes in run mode. It reads the
 * USB type, default I2C setting and device type from the framework component, then opens an I2C
 * device. If the device connects, it writes a four-byte frame to the component's I2C address.
 * UpdateComponent replays the stored MuxSelect value through the same path. RegisterPropertyAccess
 * must be called first.
 */
using System;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public class PfcMuxTAS5733_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess; it stays null until then.
        /// </summary>
        private IPropertyAccess pAccess;
        
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void OnPropertyChanged(string component, string property, string propValue, bool runMode)
        {
            if (runMode)
            {
                string framework = pAccess.GetFrameworkComponent();
                string usbType = pAccess.GetPropertyValue(framework, "USBType");
                byte defaultI2C = (byte)int.Parse(pAccess.GetPropertyValue(framework, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(framework, "DeviceType");

                II2CHandler general = new II2CHandler();
                general.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);
                
                // If no handler is returned or the connection reports anything but None, nothing
                // is written.
                if (general.I2C != null && general.I2C.DeviceConnect() == I2CStatus.None)
                {
                    byte[] datawriteMSB = new byte[4];
                    byte I2CAddress1 = byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                    int I2CLength1 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                    string propertyValue = pAccess.GetPropertyValue(component, property);
                    // The value comes from the property store, not from the propValue argument;
                    // non-numeric text makes int.Parse throw.
                    int propvalue = int.Parse(propertyValue);

                    // 32-bit I2C write: DAP 0x0F, index 0x70, command 0x80
                    datawriteMSB[0] = 15;   // DAP
                    datawriteMSB[1] = 112;  // Index 
                    datawriteMSB[2] = 128;  // Command

                    datawriteMSB[3] = 0x00; // reserve value for Mux Control
                    // Only bit 0 of the value is used, moved to bit 7: 1 gives 0x80, 2 gives 0x00,
                    // 3 gives 0x80.
                    datawriteMSB[3] |= (byte)((propvalue & 0x01) << 7);

                    I2CStatus I2CError = general.I2C.Write(I2CAddress1, I2CLength1, datawriteMSB);
                    // Only InvalidLength becomes an exception; any other status lets the method
                    // return normally.
                    if (I2CError == I2CStatus.InvalidLength)
                        throw (new System.ArgumentException("I2C Communication Error."));
                }
            }
        }

        public void UpdateComponent(string component, bool runMode)
        {
            // Components without a MuxSelect property are skipped.
            if(pAccess.HasProperty(component, "MuxSelect"))
                OnPropertyChanged(component, "MuxSelect", pAccess.GetPropertyValue(component, "MuxSelect"), runMode);
        }
    }
}
