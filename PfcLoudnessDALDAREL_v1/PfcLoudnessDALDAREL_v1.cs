/*
 * Pushes a component's loudness settings to a device over I2C. The host calls OnPropertyChanged
 * directly, or calls UpdateComponent, which forwards the update-all marker to it. The framework
 * component supplies the USB type, default I2C address, device type, and coefficient width and Q.
 * The target component supplies four values and an address word. Each value becomes a 32-bit word,
 * and the four words go out in one 16-byte write. RegisterPropertyAccess must run before any
 * update, because every property read goes through pAccess.
 */
using System;
using CalteZa.Gde;

namespace ControlConsole
{
    public class PfcLoudnessDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        /// <summary>
        /// Stays null until RegisterPropertyAccess sets it.
        /// </summary>
        private IPropertyAccess pAccess;

        #region IProcessFlowController Members

        public void RegisterPropertyAccess(CalteZa.Gde.IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        /// <summary>
        /// No resources are used, so the manager is accepted and ignored.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {

        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode nothing is read and no hardware is touched.
            if (runMode == false)
                return;

            // Any other property name is ignored, so single edits write nothing until a full
            // update arrives.
            if (property == "%%UpdateAll%%")
            {
                string frameworkcomponent = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(frameworkcomponent, "USBType");
                // Int32.Parse throws on text that is not numeric, before any connection is
                // attempted.
                byte i2cAddress = (byte)Int32.Parse(pAccess.GetPropertyValue(frameworkcomponent, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(frameworkcomponent, "DeviceType");

                II2CHandler II2C = new II2CHandler();
                II2C.I2C = CalteZa.Common.ConfigFactory.GetII2C(CalteZa.Common.Enums.USBTypeFromString(usbtype), i2cAddress, deviceType);
                // A null handler or a failed connection ends the method silently, without writing
                // anything.
                if (II2C.I2C != null)
                {
                    if (II2C.I2C.DeviceConnect() != CalteZa.Common.I2CStatus.SUCCESS)
                    {
                        return;
                    }
                }
                else
                    return;

                int coefWidth = Int32.Parse(pAccess.GetPropertyValue(frameworkcomponent, "CoefWidth"));
                int coefQ = Int32.Parse(pAccess.GetPropertyValue(frameworkcomponent, "CoefDefaultQ"));

                String LogCh2Vol = pAccess.GetPropertyValue(component, "LogOffset");
                String Ch2Vol = pAccess.GetPropertyValue(component, "Offset");
                String LogCh3Vol = pAccess.GetPropertyValue(component, "LogGain");
                String Ch3Vol = pAccess.GetPropertyValue(component, "Gain");

                // Each string goes through QFixed with the framework's width and Q. The sources
                // are LogOffset for ch2, Offset for ch3, LogGain for ch4 and Gain for ch5.
                uint ch2VolVal = new CalteZa.Common.QFixed(LogCh2Vol, coefWidth, coefQ).ToUInt();
                uint ch3VolVal = new CalteZa.Common.QFixed(Ch2Vol, coefWidth, coefQ).ToUInt();
                uint ch4VolVal = new CalteZa.Common.QFixed(LogCh3Vol, coefWidth, coefQ).ToUInt();
                uint ch5VolVal = new CalteZa.Common.QFixed(Ch3Vol, coefWidth, coefQ).ToUInt();
                
                // The buffer holds LogGain, LogOffset, Gain and Offset in that order, four bytes
                // each, most significant byte first. For example, 0x12345678 becomes 12 34 56 78.
                byte[] dataWrite = new byte[16];
                // Shift binds tighter than the mask, so this isolates the top byte and brings it
                // down to the range 0 to 255 before conversion.
                dataWrite[0] = System.Convert.ToByte((ch4VolVal & 0xFF << 3 * 8) >> 3 * 8);
                dataWrite[1] = System.Convert.ToByte((ch4VolVal & 0xFF << 2 * 8) >> 2 * 8);
                dataWrite[2] = System.Convert.ToByte((ch4VolVal & 0xFF << 1 * 8) >> 1 * 8);
                dataWrite[3] = System.Convert.ToByte(ch4VolVal & 0xFF);

                dataWrite[4] = System.Convert.ToByte((ch2VolVal & 0xFF << 3 * 8) >> 3 * 8);
                dataWrite[5] = System.Convert.ToByte((ch2VolVal & 0xFF << 2 * 8) >> 2 * 8);
                dataWrite[6] = System.Convert.ToByte((ch2VolVal & 0xFF << 1 * 8) >> 1 * 8);
                dataWrite[7] = System.Convert.ToByte(ch2VolVal & 0xFF);

                dataWrite[8] = System.Convert.ToByte((ch5VolVal & 0xFF << 3 * 8) >> 3 * 8);
                dataWrite[9] = System.Convert.ToByte((ch5VolVal & 0xFF << 2 * 8) >> 2 * 8);
                dataWrite[10] = System.Convert.ToByte((ch5VolVal & 0xFF << 1 * 8) >> 1 * 8);
                dataWrite[11] = System.Convert.ToByte(ch5VolVal & 0xFF);

                dataWrite[12] = System.Convert.ToByte((ch3VolVal & 0xFF << 3 * 8) >> 3 * 8);
                dataWrite[13] = System.Convert.ToByte((ch3VolVal & 0xFF << 2 * 8) >> 2 * 8);
                dataWrite[14] = System.Convert.ToByte((ch3VolVal & 0xFF << 1 * 8) >> 1 * 8);
                dataWrite[15] = System.Convert.ToByte(ch3VolVal & 0xFF);

                // The address word is parsed as decimal. Its low byte is the device id and its
                // high byte is the register address, so 10896 (0x2A90) gives device 0x90 and
                // register 0x2A.
                UInt16 I2CAddrs = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                byte DeviceId = System.Convert.ToByte(I2CAddrs & 0xFF);
                byte regAddrs = System.Convert.ToByte((I2CAddrs & 0xFF00) >> 8);
                int I2Clength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                // The write length comes from I2CLength1, not from the buffer's size.
                CalteZa.Common.I2CStatus status = II2C.I2CWrite(regAddrs, DeviceId, I2Clength, dataWrite);
            }
        }

        #endregion

        #region IProcessFlowController2 Members

        public void UpdateComponent(string component, bool runMode)
        {
            // Reuses the update-all path, which never reads the value argument.
            OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }

        #endregion

        #region IProcessFlowController3 Members

        public string GetHexValue(string component, string property, string value)
        {
            // Returns an empty string for every input.
            return string.Empty;
        }

        #endregion
    }
}
