/*
 * Maps designer property changes onto single bits of device registers over I2C. The host must call
 * RegisterPropertyAccess first, because every other method reads settings through the stored
 * pAccess. OnPropertyChanged builds and connects a fresh I2C handler on each call, using settings
 * from the framework component. It then reads one register, changes one bit field in its first
 * byte, and writes the buffer back. UpdateComponent replays the five stored properties through
 * that same path.
 */
using System;

using CalteZa.Gde;

using FrameworkControlConsole = ControlConsole;
using ControlConsole;

namespace PfcSystemControlTAS5729
{
    public class PfcSystemControlTAS5729 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Property store supplied by the host; it stays null until RegisterPropertyAccess runs.
        /// </summary>
        IPropertyAccess pAccess;
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode the change is only recorded and no bus traffic happens.
            if (!runMode)
                return;

            string systemViewComponentName = pAccess.GetFrameworkComponent();
            // Connection type, default bus address and device type come from the framework
            // component, not from the component that changed.
            CalteZa.Common.Enums.USBType usbType = CalteZa.Common.Enums.USBTypeFromString(pAccess.GetPropertyValue(systemViewComponentName, "USBType"));
            byte defaultI2CAddress = Convert.ToByte(pAccess.GetPropertyValue(systemViewComponentName, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(systemViewComponentName, "DeviceType");

            FrameworkControlConsole.II2CHandler I2CHandler = new FrameworkControlConsole.II2CHandler();
            I2CHandler.I2C = CalteZa.Common.ConfigFactory.GetII2C(usbType, defaultI2CAddress, deviceType);
            // A missing I2C object or a failed connect ends the call silently and leaves the
            // register unchanged.
            if (I2CHandler.I2C == null || I2CHandler.I2C.DeviceConnect() != CalteZa.Common.I2CStatus.NoError)
                return;

            // Only byte 0 is modified; any other bytes read are written back as they were.
            byte[] data = new byte[4];
            // Upper-casing lets the mixed-case names sent by UpdateComponent, such as "Ch1Mute",
            // match these labels.
            switch (property.ToUpper())
            {
                case "MODE":
                    break;

                case "SHUTDOWN":
                    UInt16 I2CAddress1 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                    // Only the low byte of the stored address is used, e.g. 0x1A2 becomes 0xA2, so
                    // Convert.ToByte cannot overflow.
                    byte addr1 = Convert.ToByte(I2CAddress1 & 0xFF);
                    int len1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                    I2CHandler.I2C.Read(addr1, len1, ref data);
                    // The 0xBF mask clears bit 6, and "ENTER" in any case sets it, e.g. 0x05
                    // becomes 0x45.
                    data[0] = (byte)((data[0] & 0xBF) | (((value.ToUpper() == "ENTER") ? 0x01 : 0x00) << 6));
                    I2CHandler.I2C.Write(addr1, len1, data);
                    break;

                case "VOLCONFIG":
                    UInt16 I2CAddress3 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
                    byte addr3 = Convert.ToByte(I2CAddress3 & 0xFF);
                    int len3 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));
                    I2CHandler.I2C.Read(addr3, len3, ref data);
                    // The 0x9F mask clears bits 5–6, and "VOL3" sets both (0x60), e.g. 0x81
                    // becomes 0xE1; any other value leaves both clear.
                    data[0] = (byte)((data[0] & 0x9F) | (((value.ToUpper() == "VOL3") ? 0x03 : 0x00) << 5));
                    I2CHandler.I2C.Write(addr3, len3, data);
                    break;

                // All three mute flags share the register at I2CAddress2, at bits 0, 1 and 2.
                case "CH1MUTE":
                    UInt16 I2CAddress2_1 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                    byte addr2_1 = Convert.ToByte(I2CAddress2_1 & 0xFF);
                    int len2_1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                    I2CHandler.I2C.Read(addr2_1, len2_1, ref data);
                    // Boolean.Parse accepts only "true" or "false", ignoring case, and throws
                    // otherwise after the register has already been read.
                    int temp = (Boolean.Parse(value) == true) ? 0x01 : 0x00;
                    data[0] = (byte)((data[0] & 0xFE) | temp);
                    I2CHandler.I2C.Write(addr2_1, len2_1, data);
                    break;

                case "CH2MUTE":
                    UInt16 I2CAddress2_2 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                    byte addr2_2 = Convert.ToByte(I2CAddress2_2 & 0xFF);
                    int len2_2 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                    I2CHandler.I2C.Read(addr2_2, len2_2, ref data);
                    int temp2_2 = (Boolean.Parse(value) == true) ? 1 : 0;
                    data[0] = (byte)((data[0] & 0xFD) | (temp2_2 << 1));
                    I2CHandler.I2C.Write(addr2_2, len2_2, data);
                    break;

                case "CH3MUTE":
                    UInt16 I2CAddress2_3 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                    byte addr2_3 = Convert.ToByte(I2CAddress2_3 & 0xFF);
                    int len2_3 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                    I2CHandler.I2C.Read(addr2_3, len2_3, ref data);
                    int temp2_3 = (Boolean.Parse(value) == true) ? 1 : 0;
                    data[0] = (byte)((data[0] & 0xFB) | (temp2_3 << 2));
                    I2CHandler.I2C.Write(addr2_3, len2_3, data);
                    break;

                default:
                    break;
            }
        }

        public void UpdateComponent(string component, bool runMode)
        {
                // Each call reconnects separately, and a failed connect skips only that property's
                // write.
                OnPropertyChanged(component, "Shutdown", pAccess.GetPropertyValue(component, "Shutdown"), runMode);
                OnPropertyChanged(component, "VolConfig", pAccess.GetPropertyValue(component, "VolConfig"), runMode);
                OnPropertyChanged(component, "Ch1Mute", pAccess.GetPropertyValue(component, "Ch1Mute"), runMode);
                OnPropertyChanged(component, "Ch2Mute", pAccess.GetPropertyValue(component, "Ch2Mute"), runMode);
                OnPropertyChanged(component, "Ch3Mute", pAccess.GetPropertyValue(component, "Ch3Mute"), runMode);
        }
            
    }
}
