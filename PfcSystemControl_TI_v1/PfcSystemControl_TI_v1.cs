/*
 * Turns property changes on a designer component into bit changes in device registers over I2C. In
 * run mode, OnPropertyChanged reads the framework component's USB type, default I2C address and
 * device type, and opens an I2C handle. For each known property it reads a register block, changes
 * one bit of byte 0 and writes the block back. UpdateComponent sends all five stored properties
 * through that same path. The only state kept between calls is the registered property accessor,
 * so RegisterPropertyAccess must run before either method.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;
using ControlConsole;

namespace PfcSystemControl_TI_v1
{
    public class PfcSystemControl_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// After a mode write, one of these two arrays is passed whole to the console's
        /// ExecuteString, picked by the same "2.1" test that sets the mode bit.
        /// </summary>
        string[] sequenceMode21 = { "X05 40", "X1B 00", "X1A 8F", "X05 04" };
        string[] sequenceMode20 = { "X05 40", "X1B 00", "X05 00", "X1A 8F" };
        IPropertyAccess pAccess;
        public void RegisterPropertyAccess(IPropertyAccess prop) { pAccess = prop; }
        public void RegisterResourceManager(IResourceManager res) { }

        public void OnPropertyChanged(string component,
                                      string property,
                                      string value,
                                      bool runMode)
        {
            // Outside run mode nothing is sent to the device.
            if(!runMode)
                return;
            string p = pAccess.GetFrameworkComponent();
            string usbType = pAccess.GetPropertyValue(p, "USBType");
            // DefaultI2C is parsed as a decimal int and then cast to a byte, so "300" becomes 44;
            // text that is not a number throws.
            byte defaultAddress = (byte)Int32.Parse(pAccess.GetPropertyValue(p, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(p, "DeviceType");

            // A new handle is built on every call; if the factory returns null or the connect
            // fails, the change is dropped without an error.
            II2CHandler ihandler = new II2CHandler() { I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultAddress, deviceType) };

            if (ihandler.I2C != null && ihandler.I2C.DeviceConnect() == I2CStatus.I2C_SUCCESS)
            {
                // Read fills this buffer with the register bytes before they are changed.
                byte[] data = new byte[4];
                // Property names match in any case; names not listed below cause no I2C traffic.
                switch (property.ToUpper())
                {
                    case "SHUTDOWN":
                        {
                            ushort address = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                            // Only the low byte of the configured address is used as the register
                            // offset, so "300" gives 44.
                            byte offset1 = Convert.ToByte(address & 0xFF);
                            int length1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                            ihandler.I2C.Read(offset1, length1, ref data);
                            int val = (value.ToUpper() == "ENTER") ? 1 : 0;
                            // Sets bit 6 for "Enter" in any case and clears it for every other
                            // value, keeping the other bits: 0x00 becomes 0x40.
                            data[0] = (byte)((data[0] & 0xbf) | (val << 6));
                            ihandler.I2C.Write(offset1, length1, data);
                            break;
                        }
                    case "MODE":
                        {
                            ushort address = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                            byte offset1 = Convert.ToByte(address & 0xFF);
                            int length1 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                            ihandler.I2C.Read(offset1, length1, ref data);
                            int val = (value.ToUpper() == "2.1") ? 1 : 0;
                            // Sets bit 2 for "2.1" and clears it otherwise: 0xFF with "2.0"
                            // becomes 0xFB.
                            data[0] = (byte)((data[0] & 0xfb) | (val << 2));
                            ihandler.I2C.Write(offset1, length1, data);
                            // The console sequence is sent after the register write, whatever that
                            // write returned.
                            ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteString((value.ToUpper() == "2.1") ? sequenceMode21 : sequenceMode20);
                            break;
                        }
                    case "CH1MUTE":
                        {

                            // The three mute flags are bits 0, 1 and 2 of byte 0 in the second
                            // register block, so each case masks only its own bit.
                            ushort address = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                            byte offset2 = Convert.ToByte(address & 0xFF);
                            int length2 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                            ihandler.I2C.Read(offset2, length2, ref data);
                            // Boolean.Parse takes "true" or "false" in any case and throws on
                            // anything else.
                            int val = Boolean.Parse(value) ? 0x01 : 0;
                            data[0] = (byte)((data[0] & 0xfe) | val);
                            ihandler.I2C.Write(offset2, length2, data);
                            break;
                        }
                    case "CH2MUTE":
                        {

                            ushort address = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                            byte offset2 = Convert.ToByte(address & 0xFF);
                            int length2 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                            ihandler.I2C.Read(offset2, length2, ref data);
                            int val = Boolean.Parse(value) ? 0x02 : 0x00;
                            data[0] = (byte)((data[0] & 0xfd) | val);
                            ihandler.I2C.Write(offset2, length2, data);
                            break;
                        }
                    case "CH3MUTE":
                        {
                            ushort address = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                            byte offset2 = Convert.ToByte(address & 0xFF);
                            int length2 = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                            ihandler.I2C.Read(offset2, length2, ref data);
                            int val = Boolean.Parse(value) ? 0x04 : 0x00;
                            // Read-modify-write keeps the other mutes: 0x03 with Ch3Mute true
                            // becomes 0x07.
                            data[0] = (byte)((data[0] & 0xfb) | val);
                            ihandler.I2C.Write(offset2, length2, data);
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Resends each stored property value in a fixed order: Shutdown, Mode, then the three
        /// mutes. Each call opens its own connection, and the Mode step also sends a console
        /// sequence.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            OnPropertyChanged(component, "Shutdown", pAccess.GetPropertyValue(component, "Shutdown"), runMode);
            OnPropertyChanged(component, "Mode", pAccess.GetPropertyValue(component, "Mode"), runMode);
            OnPropertyChanged(component, "Ch1Mute", pAccess.GetPropertyValue(component, "Ch1Mute"), runMode);
            OnPropertyChanged(component, "Ch2Mute", pAccess.GetPropertyValue(component, "Ch2Mute"), runMode);
            OnPropertyChanged(component, "Ch3Mute", pAccess.GetPropertyValue(component, "Ch3Mute"), runMode);
        }
    }
}
