/*
 * Routes four outputs, OutA to OutD, each to one of four PWM selections by rewriting bit fields in
 * a register block on an I2C device. The host must call RegisterPropertyAccess first, because both
 * working methods read every setting through the stored accessor. OnPropertyChanged opens an I2C
 * link from framework settings, reads the block at the component's address and length, edits one
 * field and writes the whole block back. UpdateComponent replays all four output settings through
 * that same path in turn.
 */
using System;

using CalteZa.Gde;

using CalteZa.Common;

namespace ControlConsole
{
    public class PfcOutputMux_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess and null until then, so any earlier call to the other
        /// methods fails on it.
        /// </summary>
        private IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// The resource manager is not stored or used.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        public void OnPropertyChanged( string component, string property, string value, bool runMode )
        {
            // Outside run mode the method returns before any device access.
            if (false == runMode) return;
            string fw = pAccess.GetFrameworkComponent();
            string USBType = pAccess.GetPropertyValue(fw, "USBType");
            // Parsed as an int and then cast, which keeps only the low byte, so 300 becomes 44.
            byte defaultI2C = (byte)int.Parse(pAccess.GetPropertyValue(fw, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(fw, "DeviceType");

            II2CHandler i2c = new II2CHandler();

            i2c.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaultI2C, deviceType);

            // A missing device or a failed connect ends the call quietly, with no read or write.
            if (null == i2c.I2C || i2c.I2C.DeviceConnect() != I2CStatus.I2C_SUCCESS) return;

            byte[] data = new byte[4];

            ushort parsedAddr1;
            byte   addr1;
            int    len1;

            parsedAddr1 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            // Only the low byte of the parsed address is kept, so 0x1A5 becomes 0xA5.
            addr1 = System.Convert.ToByte(parsedAddr1 & 0xFF);

            len1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

            // Reads the current block first so that bits outside the edited field are written back
            // as they were.
            i2c.I2C.Read(addr1, len1, ref data);

            // ToUpper makes the match case-insensitive, so UpdateComponent's "OutA" lands on
            // "OUTA".
            switch (property.ToUpper())
            {
                case "OUTA":
                    switch (value.ToUpper())
                    {
                        case "PWM1":
                            // 0xC7 clears bits 3 to 5, then PWM2 to PWM4 set bits 4 and 5 to 01,
                            // 10 or 11, while bit 3 stays cleared for every choice; for example,
                            // 0xFF with PWM3 gives 0xC7 | 0x20 = 0xE7.
                            data[1] &= 0xC7;
                            break;
                        case "PWM2":
                            data[1] &= 0xC7; 
                            data[1] |= 0x10;
                            break;
                        case "PWM3":
                            data[1] &= 0xC7; 
                            data[1] |= 0x20; 
                            break;
                        case "PWM4":
                            data[1] &= 0xC7; 
                            data[1] |= 0x30;
                            break;
                        default:
                            break;
                    }
                    break;
                case "OUTB":
                    switch (value.ToUpper())
                    {
                        case "PWM1":
                            // 0xFC clears bits 0 and 1, and PWM1 to PWM4 leave them as 00, 01, 10
                            // or 11; for example, 0xFF with PWM2 gives 0xFD.
                            data[1] &= 0xFC;
                            break;
                        case "PWM2":
                            data[1] &= 0xFC;
                            data[1] |= 0x1;
                            break;
                        case "PWM3":
                            data[1] &= 0xFC;
                            data[1] |= 0x2;
                            break;
                        case "PWM4":
                            data[1] &= 0xFC;
                            data[1] |= 0x3;
                            break;
                        default:
                            break;
                    }
                    break;
                // OutC and OutD use the same two fields as OutA and OutB, but in byte 2 instead of
                // byte 1.
                case "OUTC":
                    switch (value.ToUpper())
                    {
                        case "PWM1":
                            data[2] &= 0xC7;
                            break;
                        case "PWM2":
                            data[2] &= 0xC7;
                            data[2] |= 0x10;
                            break;
                        case "PWM3":
                            data[2] &= 0xC7;
                            data[2] |= 0x20;
                            break;
                        case "PWM4":
                            data[2] &= 0xC7;
                            data[2] |= 0x30;
                            break;
                        default:
                            break;
                    }
                    break;
                case "OUTD":
                    switch (value.ToUpper())
                    {
                        case "PWM1":
                            data[2] &= 0xFC;
                            break;
                        case "PWM2":
                            data[2] &= 0xFC;
                            data[2] |= 0x1;
                            break;
                        case "PWM3":
                            data[2] &= 0xFC;
                            data[2] |= 0x2;
                            break;
                        case "PWM4":
                            data[2] &= 0xFC;
                            data[2] |= 0x3;
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }

            // The block goes back even when the property or value matched no case, and then it
            // holds the bytes just read.
            i2c.I2C.Write(addr1, len1, data);
        }

        /// <summary>
        /// Each call connects again and does its own read, edit and write, so each call reads the
        /// bytes left by the one before and all four fields end up combined.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            this.OnPropertyChanged(component, "OutA", pAccess.GetPropertyValue(component, "OutA"), runMode);
            this.OnPropertyChanged(component, "OutB", pAccess.GetPropertyValue(component, "OutB"), runMode);
            this.OnPropertyChanged(component, "OutC", pAccess.GetPropertyValue(component, "OutC"), runMode);
            this.OnPropertyChanged(component, "OutD", pAccess.GetPropertyValue(component, "OutD"), runMode);
        }
    }
}
