/*
 * Pushes a full tone-control setup to an I2C device, but only when an update-all request arrives
 * in run mode. The registered IPropertyAccess supplies two kinds of settings. The framework
 * component provides the USB and device settings used to build and connect an I2C link through
 * ConfigFactory. The tone component provides its own properties, which are parsed and packed into
 * byte buffers. Those buffers are sent in a fixed order: bass centre frequencies, bass boost,
 * treble centre frequencies, treble boost, eight per-channel enable blocks at consecutive
 * addresses, and finally a read-modify-write of one register that sets the slew rate.
 * RegisterPropertyAccess must run before any update, since every step reads through the stored
 * accessor.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    #region DALDAREL Tone Process Flow Controller

    /// <summary>
    /// IProcessFlowController for TAS5548 tone control.
    /// </summary>
    public class PfcToneDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        #region Private Variables
        /// <summary>
        /// Property source set by RegisterPropertyAccess and read throughout OnPropertyChanged; it
        /// stays null until that call, so an update before registration fails with a
        /// NullReferenceException on the first lookup.
        /// </summary>
        private IPropertyAccess pAccess;
        #endregion
        #region IProcessFlowController methods

        /// <summary>
        /// Register an IPropertyAccess object with the IProcessflowController
        /// </summary>
        /// <param name="prop">The IPropertyAccess object to use</param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            // A later call replaces the earlier accessor; a null argument is stored as given and
            // only fails once an update runs.
            pAccess = prop;
        }

        /// <summary>
        /// Resister an IResourceManager object with the IProcessFlowController
        /// </summary>
        /// <param name="res">The IResourceManager object to use</param>
        public void RegisterResourceManager(IResourceManager res)
        {

        }

        /// <summary>
        /// Run the ProcessFlowController for the property specified
        /// </summary>
        /// <param name="component">The GUI component to use</param>
        /// <param name="property">The GUI property to use</param>
        /// <param name="value">The value of the specified property</param>
        /// <param name="runMode">Run mode- if false, runs Design Mode instead</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Design mode skips all hardware traffic, so nothing is read or written unless runMode
            // is true.
            if (!runMode)
            {
                // If not in Run Mode, return
                return;
            }

            // Individual property edits are ignored; only the sentinel name, which UpdateComponent
            // passes, triggers the rewrite, so every register below is sent together each time.
            if (property != "%%UpdateAll%%")
            {
                // If the property is not UpdateAll, return
                return;
            }

            // Update all of the properties

            // Get USBController - It is the frame work because the tone control is a feature of the Audio GUI
            // so we need the USBType of the Audio GUI
            string ControllerType = pAccess.GetFrameworkComponent();

            // Connection settings come from the framework component, not from the component
            // argument, so the tone component uses the link of its host.
            string USBType = pAccess.GetPropertyValue(ControllerType, "USBType");
            // DefaultI2C is parsed as an int and cast to byte, so in the default unchecked context
            // a value such as 300 keeps only its low 8 bits (44); a missing value throws
            // ArgumentNullException and non-numeric text throws FormatException.
            Byte DefaultI2C = (byte)int.Parse(pAccess.GetPropertyValue(ControllerType, "DefaultI2C"));

            string DeviceType = pAccess.GetPropertyValue(ControllerType, "DeviceType");
            II2CHandler I2CHandler = new II2CHandler();
            // The USB type string is converted to an enum and combined with the default address
            // and device type to choose an I2C object; I2CHandler wraps it for every read and
            // write below.
            I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), DefaultI2C, DeviceType);
            // A missing object or a failed connect ends the update silently with nothing written;
            // the null test comes first so DeviceConnect is never called on null.
            if (I2CHandler.I2C == null || I2CHandler.I2C.DeviceConnect() != I2CStatus.I2C_SUCCESS)
            {
                return;
            }

            // One 4-byte buffer is reused by the four coefficient writes, each group overwriting
            // all four bytes before sending; the final read may replace it through ref.
            Byte[] I2CData = new Byte[4];
            
            //Bass CF - Center Frequency
            int BassCFF = int.Parse(pAccess.GetPropertyValue(component, "BassCFF"));
            int BassCFR = int.Parse(pAccess.GetPropertyValue(component, "BassCFR"));
            int BassCFC = int.Parse(pAccess.GetPropertyValue(component, "BassCFC"));
            int BassCFW = int.Parse(pAccess.GetPropertyValue(component, "BassCFW"));

            // Write the Buffer
            I2CData[0] = (byte)BassCFW;
            // Channels are packed in reverse order, W first and F last, the same order used by
            // every 4-byte block below.
            I2CData[1] = (byte)BassCFC;
            I2CData[2] = (byte)BassCFR;
            I2CData[3] = (byte)BassCFF;
            // Each register address is a 16-bit number split into high and low bytes for I2CWrite,
            // e.g. 0x0150 gives MSB 0x01 and LSB 0x50; masking keeps both inside 0..255, so
            // Convert.ToByte cannot overflow.
            UInt16 I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            Byte LSB = Convert.ToByte((I2CAddress & 0x00FF));
            Byte MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            int I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
            // The length comes from I2CLength1 rather than from the buffer size, so that property
            // decides how many bytes the handler is told to send.
            I2CStatus status = I2CHandler.I2CWrite(MSB, LSB, I2CLength, I2CData);

            // Bass Boost
            int BassF = (int)double.Parse(pAccess.GetPropertyValue(component, "BassF"));
            // Boost is parsed as a double and truncated toward zero by the int cast, so 2.7
            // becomes 2. The offset is 18 plus the boost, and the next line subtracts it from 0x24
            // (36), giving 18 minus the boost: 0 maps to 18, +6 to 12, -18 to 36.
            int OffsetBassF = System.Convert.ToInt32(System.Math.Abs(-18) + (double)BassF / 1);
            // A boost above 18 makes the difference negative, and Convert.ToUInt32 then throws
            // OverflowException, ending the update partway with the earlier writes already sent.
            UInt32 OutDataF = System.Convert.ToUInt32(0x24 - OffsetBassF);

            // R, C and W use the same mapping as F.
            int BassR = (int)double.Parse(pAccess.GetPropertyValue(component, "BassR"));
            int OffsetBassR = System.Convert.ToInt32(System.Math.Abs(-18) + (double)BassR / 1);
            UInt32 OutDataR = System.Convert.ToUInt32(0x24 - OffsetBassR);

            int BassC = (int)double.Parse(pAccess.GetPropertyValue(component, "BassC"));
            int OffsetBassC = System.Convert.ToInt32(System.Math.Abs(-18) + (double)BassC / 1);
            UInt32 OutDataC = System.Convert.ToUInt32(0x24 - OffsetBassC);

            int BassW = (int)double.Parse(pAccess.GetPropertyValue(component, "BassW"));
            int OffsetBassW = System.Convert.ToInt32(System.Math.Abs(-18) + (double)BassW / 1);
            UInt32 OutDataW = System.Convert.ToUInt32(0x24 - OffsetBassW);

            // Write the Buffer
            I2CData[0] = (byte)OutDataW;
            // Same W, C, R, F order as the centre-frequency block, so each channel's boost lands
            // in the matching byte position.
            I2CData[1] = (byte)OutDataC;
            I2CData[2] = (byte)OutDataR;
            I2CData[3] = (byte)OutDataF;
            I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
            LSB = Convert.ToByte((I2CAddress & 0x00FF));
            MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
            status = I2CHandler.I2CWrite(MSB, LSB, I2CLength, I2CData);


            //Treble CF - Center Frequency
            int TrebleCFF = int.Parse(pAccess.GetPropertyValue(component, "TrebleCFF"));
            int TrebleCFR = int.Parse(pAccess.GetPropertyValue(component, "TrebleCFR"));
            int TrebleCFC = int.Parse(pAccess.GetPropertyValue(component, "TrebleCFC"));
            int TrebleCFW = int.Parse(pAccess.GetPropertyValue(component, "TrebleCFW"));

            // Write the Buffer
            I2CData[0] = (byte)TrebleCFW;
            I2CData[1] = (byte)TrebleCFC;
            I2CData[2] = (byte)TrebleCFR;
            I2CData[3] = (byte)TrebleCFF;
            // Treble centre frequencies go to I2CAddress3 with the same packing and address split
            // as the bass block.
            I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
            LSB = Convert.ToByte((I2CAddress & 0x00FF));
            MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));
            status = I2CHandler.I2CWrite(MSB, LSB, I2CLength, I2CData);

            // Treble Boost

            int TrebleF = (int)double.Parse(pAccess.GetPropertyValue(component, "TrebleF"));
            // Treble boost reuses the bass mapping: the value written is 18 minus the truncated
            // setting, with the same OverflowException when the setting exceeds 18.
            int OffsetTrebleF = System.Convert.ToInt32(System.Math.Abs(-18) + (double)TrebleF / 1);
            UInt32 OutDataTF = System.Convert.ToUInt32(0x24 - OffsetTrebleF);

            int TrebleR = (int)double.Parse(pAccess.GetPropertyValue(component, "TrebleR"));
            int OffsetTrebleR = System.Convert.ToInt32(System.Math.Abs(-18) + (double)TrebleR / 1);
            UInt32 OutDataTR = System.Convert.ToUInt32(0x24 - OffsetTrebleR);

            int TrebleC = (int)double.Parse(pAccess.GetPropertyValue(component, "TrebleC"));
            int OffsetTrebleC = System.Convert.ToInt32(System.Math.Abs(-18) + (double)TrebleC / 1);
            UInt32 OutDataTC = System.Convert.ToUInt32(0x24 - OffsetTrebleC);

            int TrebleW = (int)double.Parse(pAccess.GetPropertyValue(component, "TrebleW"));
            int OffsetTrebleW = System.Convert.ToInt32(System.Math.Abs(-18) + (double)TrebleW / 1);
            UInt32 OutDataTW = System.Convert.ToUInt32(0x24 - OffsetTrebleW);

            // Write the Buffer
            I2CData[0] = (byte)OutDataTW;
            I2CData[1] = (byte)OutDataTC;
            I2CData[2] = (byte)OutDataTR;
            I2CData[3] = (byte)OutDataTF;
            I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
            LSB = Convert.ToByte((I2CAddress & 0x00FF));
            MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));
            status = I2CHandler.I2CWrite(MSB, LSB, I2CLength, I2CData);

            // Enables
            int I2CLength5 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength5"));

            // All eight enable buffers share the length I2CLength5, and indexes 0 to 7 are filled
            // below, so a length under 8 throws IndexOutOfRangeException; bytes past index 7 stay
            // zero.
            byte[] Enable1CFBuffer = new byte[I2CLength5];
            byte[] Enable2CFBuffer = new byte[I2CLength5];
            byte[] Enable1CRBuffer = new byte[I2CLength5];
            byte[] Enable2CRBuffer = new byte[I2CLength5];
            byte[] Enable1CCBuffer = new byte[I2CLength5];
            byte[] Enable2CCBuffer = new byte[I2CLength5];
            byte[] Enable3CFBuffer = new byte[I2CLength5];
            byte[] Enable1CWBuffer = new byte[I2CLength5];


            // bool.Parse accepts only true or false text, ignoring case and surrounding
            // whitespace; anything else throws.
            bool EnableF = bool.Parse(pAccess.GetPropertyValue(component, "EnableF"));
            bool EnableR = bool.Parse(pAccess.GetPropertyValue(component, "EnableR"));
            bool EnableC = bool.Parse(pAccess.GetPropertyValue(component, "EnableC"));
            bool EnableW = bool.Parse(pAccess.GetPropertyValue(component, "EnableW"));

            // Enable 1
            Enable1CFBuffer[0] = 0x00;
            // Each enable buffer holds one pattern: 0x80 at index 1 when the channel is disabled,
            // or 0x80 at index 5 when enabled, with every other byte zero.
            Enable1CFBuffer[1] = (byte)(EnableF ? 0x00 : 0x80);
            Enable1CFBuffer[2] = 0x00;
            Enable1CFBuffer[3] = 0x00;
            Enable1CFBuffer[4] = 0x00;
            Enable1CFBuffer[5] = (byte)(EnableF ? 0x80 : 0x00);
            Enable1CFBuffer[6] = 0x00;
            Enable1CFBuffer[7] = 0x00;

            // Enable 2
            Enable2CFBuffer[0] = 0x00;
            // F controls three of the eight buffers (the first, this one and the seventh); R and C
            // control two each, and W one.
            Enable2CFBuffer[1] = (byte)(EnableF ? 0x00 : 0x80);
            Enable2CFBuffer[2] = 0x00;
            Enable2CFBuffer[3] = 0x00;
            Enable2CFBuffer[4] = 0x00;
            Enable2CFBuffer[5] = (byte)(EnableF ? 0x80 : 0x00);
            Enable2CFBuffer[6] = 0x00;
            Enable2CFBuffer[7] = 0x00;

            // Enable 3
            Enable1CRBuffer[0] = 0x00;
            Enable1CRBuffer[1] = (byte)(EnableR ? 0x00 : 0x80);
            Enable1CRBuffer[2] = 0x00;
            Enable1CRBuffer[3] = 0x00;
            Enable1CRBuffer[4] = 0x00;
            Enable1CRBuffer[5] = (byte)(EnableR ? 0x80 : 0x00);
            Enable1CRBuffer[6] = 0x00;
            Enable1CRBuffer[7] = 0x00;

            // Enable 4
            Enable2CRBuffer[0] = 0x00;
            Enable2CRBuffer[1] = (byte)(EnableR ? 0x00 : 0x80);
            Enable2CRBuffer[2] = 0x00;
            Enable2CRBuffer[3] = 0x00;
            Enable2CRBuffer[4] = 0x00;
            Enable2CRBuffer[5] = (byte)(EnableR ? 0x80 : 0x00);
            Enable2CRBuffer[6] = 0x00;
            Enable2CRBuffer[7] = 0x00;

            // Enable 5
            Enable1CCBuffer[0] = 0x00;
            Enable1CCBuffer[1] = (byte)(EnableC ? 0x00 : 0x80);
            Enable1CCBuffer[2] = 0x00;
            Enable1CCBuffer[3] = 0x00;
            Enable1CCBuffer[4] = 0x00;
            Enable1CCBuffer[5] = (byte)(EnableC ? 0x80 : 0x00);
            Enable1CCBuffer[6] = 0x00;
            Enable1CCBuffer[7] = 0x00;

            // Enable 6
            Enable2CCBuffer[0] = 0x00;
            Enable2CCBuffer[1] = (byte)(EnableC ? 0x00 : 0x80);
            Enable2CCBuffer[2] = 0x00;
            Enable2CCBuffer[3] = 0x00;
            Enable2CCBuffer[4] = 0x00;
            Enable2CCBuffer[5] = (byte)(EnableC ? 0x80 : 0x00);
            Enable2CCBuffer[6] = 0x00;
            Enable2CCBuffer[7] = 0x00;

            // Enable 7
            Enable3CFBuffer[0] = 0x00;
            Enable3CFBuffer[1] = (byte)(EnableF ? 0x00 : 0x80);
            Enable3CFBuffer[2] = 0x00;
            Enable3CFBuffer[3] = 0x00;
            Enable3CFBuffer[4] = 0x00;
            Enable3CFBuffer[5] = (byte)(EnableF ? 0x80 : 0x00);
            Enable3CFBuffer[6] = 0x00;
            Enable3CFBuffer[7] = 0x00;

            // Enable 8
            Enable1CWBuffer[0] = 0x00;
            Enable1CWBuffer[1] = (byte)(EnableW ? 0x00 : 0x80);
            Enable1CWBuffer[2] = 0x00;
            Enable1CWBuffer[3] = 0x00;
            Enable1CWBuffer[4] = 0x00;
            Enable1CWBuffer[5] = (byte)(EnableW ? 0x80 : 0x00);
            Enable1CWBuffer[6] = 0x00;
            Enable1CWBuffer[7] = 0x00;

            // The eight buffers go to consecutive low-byte addresses starting at I2CAddress5, e.g.
            // 0x0150 writes 0x50 through 0x57 with MSB 0x01, in the Enable 1 to 8 order.
            I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress5"));
            LSB = Convert.ToByte((I2CAddress & 0x00FF));
            MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable1CFBuffer);
            // Only the low byte advances; in the default unchecked context it wraps from 0xFF to
            // 0x00 with no carry into MSB.
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable2CFBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable1CRBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable2CRBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable1CCBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable2CCBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable3CFBuffer);
            LSB++;
            I2CHandler.I2CWrite(MSB, LSB, I2CLength5, Enable1CWBuffer);

            // Read the Buffer
            I2CAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress6"));
            // MSB and LSB are recomputed from I2CAddress6, replacing the values left by the enable
            // writes, and the same pair is reused by the write-back at the end.
            LSB = Convert.ToByte((I2CAddress & 0x00FF));
            MSB = Convert.ToByte(((I2CAddress & 0xFF00) >> 8));
            I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength6"));
            // The register is read first so the write-back keeps its other bytes and changes only
            // index 3, which needs a buffer of at least four bytes.
            I2CHandler.I2CRead(MSB, LSB, I2CLength, ref I2CData);

            string SlewRate = pAccess.GetPropertyValue(component, "SlewRate");
            // Only the four listed rates change byte 3; any other text, or a null value, leaves
            // the read value in place, and it is written back unchanged.
            if (SlewRate != null)
            {
                switch (SlewRate)
                {
                    case "0.083ms":
                        I2CData[3] = 0x04;
                        break;
                    case "0.67ms":
                        I2CData[3] = 0x20;
                        break;
                    case "1.31ms":
                        I2CData[3] = 0x3F;
                        break;
                    case "5.08ms":
                        I2CData[3] = 0xFF;
                        break;
                    default:
                        break;
                }
            }


            // Write back the buffer
            status = I2CHandler.I2CWrite(MSB, LSB, I2CLength, I2CData);
        }

        /// <summary>
        /// Run the ProcessFlowController on all properties in the software
        /// </summary>
        /// <param name="component">The GUI component to use</param>
        /// <param name="runMode">Run mode - if false, runs Design Mode instead</param>
        public void UpdateComponent(string component, bool runMode)
        {
            // Delegates to the update-all path with a placeholder value, which OnPropertyChanged
            // ignores; component names the tone component whose properties are read.
            OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }

        /// <summary>
        /// Get a string of a component and value
        /// </summary>
        /// <param name="component">The GUI component to use</param>
        /// <param name="value"> The GUI value to use</param>
        /// <returns>The hex string</returns>
        public string GetHexValue(string component, string property, string value)
        {
            // Not implemented right now
            return string.Empty;
        }

        #endregion

    }
    #endregion
}
