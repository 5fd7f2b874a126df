/*
 * Converts volume and mute settings of the Vol1–Vol8 and Master components into a 4-byte gain word
 * and either writes it over I2C or returns it as text. RegisterPropertyAccess must run first,
 * since every other method reads settings through the stored property access. OnPropertyChanged
 * opens the device named by the framework settings, then writes to the component's I2CAddress1.
 * UpdateComponent replays Volume and then Mute through it, and GetHexValue builds the same bytes
 * without touching the device.
 */
using System;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public class PfcVolumeDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        private IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            
        }

        /// <summary>
        /// The value argument is not used; the value written is reread from the property store.
        /// Only bytes 2 and 3 carry data, and the first two stay zero.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {           
            byte[] data = new byte[4];

            if (!runMode)
            {
                return;
            }

            string framework = pAccess.GetFrameworkComponent();
            string usbType = pAccess.GetPropertyValue(framework, "USBType");
            byte I2C = (byte)int.Parse(pAccess.GetPropertyValue(framework, "DefaultI2C"));
            string type = pAccess.GetPropertyValue(framework, "DeviceType");

            II2CHandler I2CParams = new II2CHandler();
                        
            I2CParams.I2C = ConfigFactory.GetII2C(CalteZa.Common.Enums.USBTypeFromString(usbType), I2C, type);

            // Nothing is written unless the device reports Pass on connect.
            if (I2CParams.I2C == null || I2CParams.I2C.DeviceConnect() != I2CStatus.Pass)
            {
                return;
            }

            string value1;
            if (!pAccess.TryGetPropertyValue(component, property, out value1))
            {
                return;
            }            
            
            ushort addr1 = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            // Only the low byte of I2CAddress1 is kept, so 0x1A4 becomes 0xA4.
            byte addr = System.Convert.ToByte(addr1 & 0xFF);
            int len = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
           
            switch (component)
            {
                case "Vol1":
                case "Vol2":
                case "Vol3":
                case "Vol4":
                case "Vol5":
                case "Vol6":
                case "Vol7":
                case "Vol8":
                case "Master":
                    // A true mute writes the code 0x245 (581), one step past the 580 that -127 dB
                    // produces. A false mute returns without writing anything. Any other property
                    // falls through to the volume code.
                    if (property.ToUpper() == "MUTE")
                    {
                        bool val = bool.Parse(value1);
                        if (val)
                        {
                            data[2] = 0x02;
                            data[3] = 0x45;
                            break;
                        }
                        return;
                    }
                               
                // The gain code is 580 minus quarter-dB steps above -127 dB, rounded to the
                // nearest step. For example, 0 dB gives 127/0.25 = 508 and a code of 72 (0x048),
                // so byte 2 is 0x00 and byte 3 is 0x48. A level of 18 dB gives 0. Anything above
                // 18 dB makes the code negative, and ToUInt32 throws. Bits 8–9 of the code go into
                // byte 2, and the low eight bits go into byte 3.
                double val1 = Double.Parse(value1);
                UInt32 mute_gain = System.Convert.ToUInt32(580 - System.Convert.ToInt32((((System.Math.Abs((double)-127) + val1)) / (double).25)));
                data[2] = (byte)((mute_gain & 0x300) >> 8);
                data[3] = (byte)(mute_gain & 0x0FF);
            break;
                default:
                    return;
            }

            I2CStatus status = I2CParams.I2CWrite(0x00, addr, len, data);
            // Only ArbitrationLost raises an error; any other failing status returns silently.
            if (status == I2CStatus.ArbitrationLost)
            {
                throw new ArgumentException("I2C Communication Error.");
            }
            
        }

        /// <summary>
        /// Volume is written before Mute, and both go to the same I2CAddress1. When a component is
        /// muted, the mute code is therefore the value left on the device.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            if (pAccess.HasProperty(component, "Volume"))
            {
                OnPropertyChanged(component, "Volume", pAccess.GetPropertyValue(component, "Volume"), runMode);
            }
          
            string value;
            if (pAccess.TryGetPropertyValue(component, "HasMute", out value))
            {
                if (Convert.ToBoolean(value))
                {
                    OnPropertyChanged(component, "Mute", pAccess.GetPropertyValue(component, "Mute"), runMode);
                }
            }   
        }

        /// <summary>
        /// The result is in BitConverter's dashed form. A muted component gives "00-00-02-45", and
        /// 0 dB gives "00-00-00-48". The muted result comes from the stored Mute property, not from
        /// the arguments.
        /// </summary>
        public string GetHexValue(string component, string property, string value)
        {
            byte[] data = new byte[4];
            string value1;
            switch (component)
            {
                case "Vol1":
                case "Vol2":
                case "Vol3":
                case "Vol4":
                case "Vol5":
                case "Vol6":
                case "Vol7":
                case "Vol8":
                case "Master":
                    if (!pAccess.TryGetPropertyValue(component, "Mute", out value1))
                    {
                        return string.Empty;
                    }
                    break;
                default:
                    return string.Empty;
            }            
            
            if (bool.Parse(value1))
            {
                data[2] = 0x02;
                data[3] = 0x45;
                return BitConverter.ToString(data);
            }
            
            double val1 = Double.Parse(value);
            UInt32 mute_gain = System.Convert.ToUInt32(580 - System.Convert.ToInt32((((System.Math.Abs((double)-127) + val1)) / (double).25)));
            data[2] = (byte)((mute_gain & 0x300) >> 8);
            data[3] = (byte)(mute_gain & 0x0FF);

            return BitConverter.ToString(data);
        }
    }
}
