/*
 * Turns volume, mute and gain settings from a property store into register bytes for an I2C
 * amplifier, then writes them or formats them as a hex string. RegisterPropertyAccess must run
 * first, because every other method reads through the stored property accessor. OnPropertyChanged
 * opens an I2C connection from the framework component's USBType, DefaultI2C and DeviceType
 * settings. It then encodes the value according to the component name and writes it to the
 * register given by that component's I2CAddress1. UpdateComponent replays a component's Volume and
 * then its Mute through OnPropertyChanged, and GetHexValue produces the same encodings without
 * using the bus.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PfcVolumeTAS5729_TI_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        II2CHandler i2CHandler = new II2CHandler();
     
        #region "IProcessFlowController Members"

        IPropertyAccess pAccess;
        /// <summary>
        /// Must be called before any other member, since the accessor kept here serves every later
        /// lookup.
        /// </summary>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// The resource manager is not kept or used.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {

        }

       
        /// <summary>
        /// Does nothing unless runMode is true. Volume and mute values are read from the store
        /// under component and property, while Pre Output and Post Output parse the value argument
        /// instead. A failed connection, a missing property or an unlisted component ends the call
        /// without a write.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            II2CHandler I2CBoard = null;
            uint volValue;
            // Four bytes hold the largest encoding; volume and mute fill only the first two and
            // leave the rest zero.
            byte[] buf = new byte[4];
            string volume;

            if (runMode == false) return;

            string frameworkDataComponent = pAccess.GetFrameworkComponent();

            string valUSB = pAccess.GetPropertyValue(frameworkDataComponent, "USBType");
            var usbtype = Enums.USBTypeFromString(valUSB);
            byte board = (byte)int.Parse(pAccess.GetPropertyValue(frameworkDataComponent, "DefaultI2C"));
            var devicetype = pAccess.GetPropertyValue(frameworkDataComponent, "DeviceType");

            I2CBoard = new II2CHandler();
            I2CBoard.I2C = ConfigFactory.GetII2C(usbtype, board, devicetype);

            // A null device or a failed connect returns before any property of the component is
            // read.
            if (I2CBoard.I2C == null || I2CBoard.I2C.DeviceConnect() != I2CStatus.I2C_SUCCESS) return;

            if (pAccess.TryGetPropertyValue(component, property, out volume) != true) return;

            ushort tempX = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));

            // Only the low byte of I2CAddress1 is used as the register address, so 0x0107 gives
            // 0x07.
            byte addrX = Convert.ToByte(tempX & 0xff);
            // I2CLength1 sets how many bytes of buf the write sends.
            int len = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

            switch (component)
            {
                case "Vol1": 
                case "Vol2":
                case "Vol2_2":
                case "Vol1_2":
                case "Vol3": 
                case "Master":
                    {
                        //Volume1 & Volume2 have Left Channel & Right Channel
                        if (property.ToUpper() == "MUTE")
                        {
                            // bool.Parse throws on anything other than true or false, in any
                            // letter case.
                            bool muteOn = bool.Parse(volume);
                            if (muteOn == true)
                            {
                                buf[0] = 0x03;
                                buf[1] = 0xFF;
                            }
                            else
                            {
                                // Mute off sends the stored volume again.
                                volValue = Convert.ToUInt32(1024 - Convert.ToInt32((Math.Abs(-104.0) + double.Parse(pAccess.GetPropertyValue(component, "Volume"))) / 0.125));
                                buf[0] = (byte)((volValue & 0xFF00) >> 8);
                                buf[1] = (byte)(volValue & 0x00FF);
                            }
                        }
                        else
                        {
                            double curVol = double.Parse(volume);

                            // Maps dB to a count of 0.125 dB steps down from 1024. For example, 0
                            // dB gives 1024 - 104/0.125 = 1024 - 832 = 192 (0x00C0), -104 dB gives
                            // 1024 (0x0400), and +24 dB gives 0. Convert.ToInt32 rounds halves to
                            // even, and a level above +24 makes the result negative, so
                            // Convert.ToUInt32 throws OverflowException.
                            volValue = Convert.ToUInt32(1024 - Convert.ToInt32((Math.Abs(-104.0) + curVol) / 0.125));

                            // High byte first: 192 becomes buf[0] = 0x00 and buf[1] = 0xC0.
                            buf[0] = (byte)((volValue & 0xFF00) >> 8);
                            buf[1] = (byte)(volValue & 0x00FF);
                        }
                    }
                    break;
                case "Pre Output":
                    {
                        // Converts dB to a linear gain with 17 fraction bits; dividing by 20.0
                        // keeps the exponent fractional. For example, value "0" gives 10^0 ×
                        // 131072 = 0x00020000, sent big-endian as 00 02 00 00.
                        volValue = (uint)(Math.Pow(10, int.Parse(value) / 20.0) * (1 << 17));

                        buf[0] = (byte)((volValue & 0xFF000000) >> 24);
                        buf[1] = (byte)((volValue & 0x00FF0000) >> 16);
                        buf[2] = (byte)((volValue & 0x0000FF00) >> 8);
                        buf[3] = (byte)(volValue & 0x000000FF);
                    }
                    break;
                case "Post Output":
                    {
                        // Uses the same dB-to-linear form with 23 fraction bits, so "0" gives
                        // 8388608 = 0x00800000, sent as 00 80 00 00.
                        volValue = (uint)(int)(Math.Pow(10, int.Parse(value) / 20.0) * (1 << 23));

                        buf[0] = (byte)((volValue & 0xFF000000) >> 24);
                        buf[1] = (byte)((volValue & 0x00FF0000) >> 16);
                        buf[2] = (byte)((volValue & 0x0000FF00) >> 8);
                        buf[3] = (byte)(volValue & 0x000000FF);
                    }
                    break;
                default: return;
            }

            // Only ACK_ERROR counts as a failure; other statuses return normally.
            if (I2CBoard.I2CWrite(0x00, addrX, len, buf) == I2CStatus.ACK_ERROR)
                throw new ArgumentException("I2C Communication Error.");

        }

       
        /// <summary>
        /// Volume is sent before Mute, and both go to the same I2CAddress1 register. A muted
        /// component therefore ends at 0x03FF, while an unmuted one ends with its stored volume
        /// rewritten by the mute-off path.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            if (pAccess.HasProperty(component, "Volume") == true)
            {
                OnPropertyChanged(component, "Volume", pAccess.GetPropertyValue(component, "Volume"), runMode);
            }

            string hasMute;
            // Without a HasMute property the mute step is skipped, and HasMute false returns
            // early.
            if (pAccess.TryGetPropertyValue(component, "HasMute", out hasMute) == true)
            {
                if (Convert.ToBoolean(hasMute) == false) return;

                OnPropertyChanged(component, "Mute", pAccess.GetPropertyValue(component, "Mute"), runMode);
            }
        }

        #endregion




        #region "IProcessFlowController2 Members"


       
        /// <summary>
        /// Returns the bytes OnPropertyChanged would write, as hyphen-separated hex from
        /// BitConverter.ToString, but takes the level from valVolume. Unknown components, and
        /// volume components without a Mute property, give an empty string.
        /// </summary>
        public string GetHexValue(string component, string property, string valVolume)
        {
            string muteValue;
            uint volValue;
            byte[] buf;
            
            string strDataLen;
            // Defaults to 4 bytes when I2CLength1 is absent. A length under 2 for volume, or under
            // 4 for Pre or Post Output, throws IndexOutOfRangeException when buf is filled.
            int DataLen = 4;
            if (pAccess.TryGetPropertyValue(component, "I2CLength1", out strDataLen) == true)
            {
                DataLen = int.Parse(strDataLen);
            }
            buf = new byte[DataLen];
            switch (component)
            {
                case "Vol1":
                case "Vol2":
                case "Vol3":
                case "Vol2_2":
                case "Vol1_2":
                case "Master":
                    //Volume1 & Volume2 have Left Channel & Right Channel
                    
                    if (pAccess.TryGetPropertyValue(component, "Mute", out muteValue) == false)
                    {
                        return string.Empty;
                    }

                    if (bool.Parse(muteValue))
                    {
                        // When muted, the result is the 0x03FF that OnPropertyChanged writes.
                        buf[0] = 0x03; buf[1] = 0xFF; return BitConverter.ToString(buf);
                    }
                    else
                    {
                        double curVol=double.Parse(valVolume);

                        // Uses the same mapping as OnPropertyChanged, so valVolume "0" with a
                        // length of 2 yields "00-C0".
                        volValue =Convert.ToUInt32(1024 - Convert.ToInt32((Math.Abs(-104.0) + curVol) / 0.125));

                        buf[0] = (byte)((volValue & 0xFF00) >> 8);
                        buf[1] = (byte)(volValue & 0x00FF);
                    }

                    break;
                case "Pre Output":
                    // "0" with the default length gives "00-02-00-00".
                    volValue = (uint)(Math.Pow(10, int.Parse(valVolume) / 20.0) * (1 << 17));

                    buf[0] = (byte)((volValue & 0xFF000000) >> 24);
                    buf[1] = (byte)((volValue & 0x00FF0000) >> 16);
                    buf[2] = (byte)((volValue & 0x0000FF00) >> 8);
                    buf[3] = (byte)(volValue & 0x000000FF);

                    break;
                case "Post Output":
                    // "0" with the default length gives "00-80-00-00".
                    volValue = (uint)(int)(Math.Pow(10, int.Parse(valVolume) / 20.0) * (1 << 23));

                    buf[0] = (byte)((volValue & 0xFF000000) >> 24);
                    buf[1] = (byte)((volValue & 0x00FF0000) >> 16);
                    buf[2] = (byte)((volValue & 0x0000FF00) >> 8);
                    buf[3] = (byte)(volValue & 0x000000FF);

                    break;
                default:
                    return string.Empty;
            }

            return BitConverter.ToString(buf);
        }


        #endregion
    }
}
