/*
 * Converts channel gain properties of mixer components into 32-bit big-endian words and writes
 * them to an I2C device, but only in run mode. The property store registered through
 * RegisterPropertyAccess supplies both the gains and the bus settings (USB type, default I2C bus,
 * device type, per-component address and length). OnPropertyChanged opens a new I2C connection on
 * every call and picks a layout by component name. UpdateComponent replays it once for each gain
 * property a component has. RegisterPropertyAccess must run before either method uses the store.
 */
namespace ControlConsole
{
    using System;
    using CalteZa.Common;
    using CalteZa.Gde;

    public class PfcMixTAS5729 : IProcessFlowController, IProcessFlowController2
    {        
        /// <summary>
        /// Set by RegisterPropertyAccess. UpdateComponent and a run-mode OnPropertyChanged
        /// dereference it without a null check.
        /// </summary>
        private IPropertyAccess pAccess = null;
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// The value argument is never read. Every gain is fetched again from pAccess, so the other
        /// channels of the same component are picked up too.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {            
            // Holds up to three 4-byte gain words. Bytes that are not filled stay zero, and the
            // number actually sent comes from the I2CLength property, not from how many were
            // filled.
            byte[] transferBytes = new byte[12];

            if (!runMode) return;

            string frameworkComponent = pAccess.GetFrameworkComponent();
            string usbType = pAccess.GetPropertyValue(frameworkComponent, "USBType");
            byte I2CBusSelect = (byte)int.Parse(pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            var I2CHandler = new II2CHandler
            {
                I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), I2CBusSelect, deviceType)
            };

            // A missing handler or a failed connect returns quietly, without an exception.
            if (I2CHandler.I2C == null || !(I2CHandler.I2C.DeviceConnect() == I2CStatus.I2C_SUCCESS)) { return; }

            uint converted_Ch1_Gain = 0;
            uint converted_Ch2_Gain = 0;
            uint converted_Ch3_Gain = 0;

            int count = 0;
            int j = 0;
            I2CStatus status = I2CStatus.TIMEOUT;

            string Ch1_GainStr;
            string Ch2_GainStr;
            string Ch3_GainStr;
            // Each gain that is found is converted to an unsigned word. count ends as the number
            // of the highest channel found, because later hits overwrite it. With Ch1 and Ch3
            // present but no Ch2, count is 3 and Ch2 is sent as zero.
            if (pAccess.TryGetPropertyValue(component, "Ch1_Gain", out Ch1_GainStr))
            {
                converted_Ch1_Gain = (new QFixed(Ch1_GainStr, 26, 23) as FixedPoint).ToUInt();
                count = 1;
            }
            if (pAccess.TryGetPropertyValue(component, "Ch2_Gain", out Ch2_GainStr))
            {
                converted_Ch2_Gain = (new QFixed(Ch2_GainStr, 26, 23) as FixedPoint).ToUInt();
                count = 2;
            }
            if (pAccess.TryGetPropertyValue(component, "Ch3_Gain", out Ch3_GainStr))
            {
                converted_Ch3_Gain = (new QFixed(Ch3_GainStr, 26, 23) as FixedPoint).ToUInt();
                count = 3;
            }
            
            switch (component)
            {
                case "Mix1":
                case "Mix2":
                case "Mix3":
                case "Mix4":
                    // Mix1 to Mix4 write only the changed channel, Ch1 through the first address
                    // and Ch2 through the second. Any other property leaves status at TIMEOUT, so
                    // nothing is written and nothing is thrown.
                    if (property == "Ch1_Gain")
                    {
                        int i2cAddr = (ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1")));
                        // Only the low byte of the parsed 16-bit address is used, so 0x1A2 becomes
                        // 0xA2.
                        byte addr = Convert.ToByte(i2cAddr & 0x00FF);
                        byte length = Byte.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                        // Most significant byte first.
                        transferBytes[0] = (byte)((converted_Ch1_Gain & 0xFF000000) >> 24);
                        transferBytes[1] = (byte)((converted_Ch1_Gain & 0x00FF0000) >> 16);
                        transferBytes[2] = (byte)((converted_Ch1_Gain & 0x0000FF00) >> 8);
                        transferBytes[3] = (byte)((converted_Ch1_Gain & 0x000000FF));

                        status = I2CHandler.I2CWrite(0x00, addr, length, transferBytes);
                    }
                    else if (property == "Ch2_Gain")
                    {
                        int i2cAddr = (ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress2")));
                        byte addr = Convert.ToByte(i2cAddr & 0x00FF);
                        byte length = Byte.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));

                        transferBytes[0] = (byte)((converted_Ch2_Gain & 0xFF000000) >> 24);
                        transferBytes[1] = (byte)((converted_Ch2_Gain & 0x00FF0000) >> 16);
                        transferBytes[2] = (byte)((converted_Ch2_Gain & 0x0000FF00) >> 8);
                        transferBytes[3] = (byte)((converted_Ch2_Gain & 0x000000FF));

                        status = I2CHandler.I2CWrite(0x00, addr, length, transferBytes);
                    }
                    break;
                case "Mix5":
                case "Mix6":
                    // Mix5 and Mix6 always write the whole block, whichever property changed. The
                    // order is Ch3, Ch1, then Ch2. With count 3 this fills bytes 0 to 11. With
                    // count 2, Ch1 fills 0 to 3 and Ch2 fills 4 to 7. With count 0 or 1, only Ch2
                    // fills 0 to 3.
                    if (count > 2)
                    {
                        transferBytes[j++] = (byte)((converted_Ch3_Gain & 0xFF000000) >> 24);
                        transferBytes[j++] = (byte)((converted_Ch3_Gain & 0x00FF0000) >> 16);
                        transferBytes[j++] = (byte)((converted_Ch3_Gain & 0x0000FF00) >> 8);
                        transferBytes[j++] = (byte)((converted_Ch3_Gain & 0x000000FF));
                    }
                    if (count > 1)
                    {
                        transferBytes[j++] = (byte)((converted_Ch1_Gain & 0xFF000000) >> 24);
                        transferBytes[j++] = (byte)((converted_Ch1_Gain & 0x00FF0000) >> 16);
                        transferBytes[j++] = (byte)((converted_Ch1_Gain & 0x0000FF00) >> 8);
                        transferBytes[j++] = (byte)((converted_Ch1_Gain & 0x000000FF));
                    }
                    transferBytes[j++] = (byte)((converted_Ch2_Gain & 0xFF000000) >> 24);
                    transferBytes[j++] = (byte)((converted_Ch2_Gain & 0x00FF0000) >> 16);
                    transferBytes[j++] = (byte)((converted_Ch2_Gain & 0x0000FF00) >> 8);
                    // j is not advanced here, so it is left on the index of the last byte written.
                    transferBytes[j] = (byte)((converted_Ch2_Gain & 0x000000FF));

                    {
                        int i2cAddr = (ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1")));
                        byte addr = Convert.ToByte(i2cAddr & 0x00FF);
                        byte length = Byte.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                        status = I2CHandler.I2CWrite(0x00, addr, length, transferBytes);
                    }
                    break;
            }
            // Only a read error is raised. TIMEOUT and any other status return normally.
            if (status == I2CStatus.I2C_READ_ERROR)
            {
                throw new ArgumentException("I2C Communication Error.");
            }
        }

        /// <summary>
        /// Tests six gain names, Ch1 to Ch6, and reconnects for each one present. A Mix5 component
        /// with three gains therefore has its full block written three times. Ch4 to Ch6 only lead
        /// to a write for Mix5 or Mix6. HasProperty is called even when runMode is false.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            if (pAccess.HasProperty(component, "Ch1_Gain")) OnPropertyChanged(component, "Ch1_Gain", pAccess.GetPropertyValue(component, "Ch1_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch2_Gain")) OnPropertyChanged(component, "Ch2_Gain", pAccess.GetPropertyValue(component, "Ch2_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch3_Gain")) OnPropertyChanged(component, "Ch3_Gain", pAccess.GetPropertyValue(component, "Ch3_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch4_Gain")) OnPropertyChanged(component, "Ch4_Gain", pAccess.GetPropertyValue(component, "Ch4_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch5_Gain")) OnPropertyChanged(component, "Ch5_Gain", pAccess.GetPropertyValue(component, "Ch5_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch6_Gain")) OnPropertyChanged(component, "Ch6_Gain", pAccess.GetPropertyValue(component, "Ch6_Gain"), runMode);
        }
    }
}
