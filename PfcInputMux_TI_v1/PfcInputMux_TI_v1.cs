/*
 * In run mode, each property change is applied to an I2C device as a read-modify-write of one
 * register. The device is chosen from the framework component's USBType, DefaultI2C and
 * DeviceType, and the register address and length come from the changed component. Only byte 1 of
 * the data read is edited: bit 7 for Chan1Mode, bits 4-6 for Chan1Route, bit 3 for Chan2Mode and
 * bits 0-2 for Chan2Route.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PfcInputMux_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// OnPropertyChanged dereferences this without a check, so RegisterPropertyAccess must run
        /// first.
        /// </summary>
        IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {            
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }
        
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Design-time changes return here, before any device access.
            if (runMode == false) { return; }
            string frameworkComponent = pAccess.GetFrameworkComponent();
            string USBType = this.pAccess.GetPropertyValue(frameworkComponent, "USBType");
            byte I2C = (byte)int.Parse(this.pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            string DeviceType = this.pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), I2C, DeviceType);

            // A null handler or failed connect returns silently, so nothing is written.
            if (i2cHandler.I2C == null || i2cHandler.I2C.DeviceConnect() != I2CStatus.OK) { return; }

            // Read Register
            byte[] bData = new byte[4];
            UInt16 registerAddress = UInt16.Parse(this.pAccess.GetPropertyValue(component, "I2CAddress1"));
            // Only the low byte of the address is kept, e.g. 0x1234 gives 0x34.
            byte address = Convert.ToByte(registerAddress & 0xFF);
            int length = int.Parse(this.pAccess.GetPropertyValue(component, "I2CLength1"));
            i2cHandler.I2C.Read(address, length, ref bData);

            switch (property)
            {
                case "Chan1Mode":
                    // Any value other than "BD" in any case clears the bit.
                    int setValue1 = ((value.ToUpper() == "BD") ? 1 : 0);
                    bData[1] = (byte)((bData[1] & 0x7F) | setValue1 << 7);
                    break;
                case "Chan2Mode":
                    int setValue2 = ((value.ToUpper() == "BD") ? 1 : 0);
                    bData[1] = (byte)((bData[1] & 0xF7) | setValue2 << 3);
                    break;
                case "Chan1Route":
                    // Mask 0x8F clears bits 4-6, so 0xFF with GROUND becomes 0x8F | 0x60 = 0xEF.
                    // An unmatched value leaves the byte as read, and it is still written back.
                    if (value.ToUpper() == "LEFT") { bData[1] = (byte)((bData[1] & 0x8F)); }
                    else if (value.ToUpper() == "RIGHT") { bData[1] = (byte)((bData[1] & 0x8F) | (0x01 << 4)); }
                    else if (value.ToUpper() == "GROUND") { bData[1] = (byte)((bData[1] & 0x8F) | (0x03 << 5)); }
                    break;
                case "Chan2Route":
                    // Mask 0xF8 clears bits 0-2; RIGHT sets 0x01 and GROUND sets 0x06.
                    if (value.ToUpper() == "LEFT") { bData[1] = (byte)((bData[1] & 0xF8)); }
                    else if (value.ToUpper() == "RIGHT") { bData[1] = (byte)((bData[1] & 0xF8) | 0x01); }
                    else if (value.ToUpper() == "GROUND") { bData[1] = (byte)((bData[1] & 0xF8) | 0x06); }
                    break;
            }

            // The other bytes are written back as they were read.
            i2cHandler.I2C.Write(address, length, bData);
        }

        /// <summary>
        /// Each call connects, reads and writes on its own, so each later field reads the earlier
        /// writes.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            OnPropertyChanged(component, "Chan1Mode", this.pAccess.GetPropertyValue(component, "Chan1Mode"), runMode);
            OnPropertyChanged(component, "Chan2Mode", this.pAccess.GetPropertyValue(component, "Chan2Mode"), runMode);
            OnPropertyChanged(component, "Chan1Route", this.pAccess.GetPropertyValue(component, "Chan1Route"), runMode);
            OnPropertyChanged(component, "Chan2Route", this.pAccess.GetPropertyValue(component, "Chan2Route"), runMode);
        }

    }
}
