/*
 * Turns property changes from a host design environment into single-byte register writes on a
 * device reached over I2C, through the CalteZa.Gde controller interfaces. The host first passes in
 * a property-access object with RegisterPropertyAccess. OnPropertyChanged then uses it to read the
 * framework component's USB and I2C settings and open a connection. It maps one named property and
 * its text value to a register address and a bit field. Most cases read the register, replace only
 * their own field using a mask and a shift, and leave the write to one shared step at the end.
 * UpdateComponent replays a fixed list of properties through OnPropertyChanged, and GetHexValue
 * returns null.
 */
using System;
using System.Threading;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Holds no device state between calls. The only stored object is the property-access
    /// reference. Each property change opens its own I2C handler, so calls do not depend on a
    /// connection left over from an earlier call.
    /// </summary>
    public class PfcPCM5142Controls_TI_v1 : CalteZa.Gde.IProcessFlowController, CalteZa.Gde.IProcessFlowController2, CalteZa.Gde.IProcessFlowController3
    {
        /// <summary>
        /// The page number passed with every I2CRead and I2CWrite in this class. Every register
        /// address used below is taken on this single page.
        /// </summary>
        private const byte PAGE = 0;

        /// <summary>
        /// Set only by RegisterPropertyAccess. OnPropertyChanged (past its early returns) and
        /// UpdateComponent use it without a null check, so the host must register it before any
        /// run-mode property change or update arrives.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess pAccess;

        /// <summary>
        /// This function is called by the GDE to pass the property access object to the DLL
        /// </summary>
        /// <param name="prop">IPropertyAccess</param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            // Keeps the reference for later calls. A second registration replaces the first, and
            // later lookups go to the new object.
            this.pAccess = prop;
        }

        /// <summary>
        /// This function is called by the GDE to pass the resource manager object to the DLL
        /// </summary>
        /// <param name="res">IResourceManager</param>
        public void RegisterResourceManager(IResourceManager res)
        {
            return;
        }

        /// <summary>
        /// This function is called by the GDE to notify the DLL that a property changed on a registered component
        /// </summary>
        /// <param name="component">Component name</param>
        /// <param name="property">Property name</param>
        /// <param name="value">Property value</param>
        /// <param name="runMode">0 - user is changing the property; 1 - user is not changing the property</param>
        public void OnPropertyChanged(String component, String property, String value, Boolean runMode)
        {
            // handle the change only if in run mode
            if (runMode == false)
            {
                // This return comes before any use of pAccess or the device. With runMode false no
                // register is read or written, and that also applies to every call UpdateComponent
                // makes when it is handed false.
                return;
            }

            // Ignore property change caused by "%%Refresh%%" for delayed registers
            if (property == "%%Refresh%%")
            {
                // This return also comes before any connection is opened, so a refresh
                // notification costs no I2C traffic.
                return;
            }

            // The connection settings come from the framework component, not from the component
            // argument. All properties therefore go to the same bus and device settings, whichever
            // component reported the change.
            String frameworkComponent = this.pAccess.GetFrameworkComponent();
            String usbType = this.pAccess.GetPropertyValue(frameworkComponent, "USBType");
            // Int32.Parse throws FormatException on text that is not an integer, and the exception
            // leaves the method before any I2C access. The cast to Byte keeps only the low 8 bits
            // in the default unchecked context, so for example 300 becomes 44.
            Byte defaultI2C = (Byte)Int32.Parse(this.pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            String deviceType = this.pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            // obtain access to Control Console I2C
            II2CHandler i2cHandler = new II2CHandler();
            // A new handler and a new II2C object are built on every call. USBTypeFromString turns
            // the text setting into the enum that ConfigFactory expects.
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);
            // The || short-circuits, so DeviceConnect is called only when a non-null object came
            // back. On either failure the method returns without touching any register.
            if (i2cHandler.I2C == null || i2cHandler.I2C.DeviceConnect() != I2CStatus.I2C_SUCCESS)
            {
                return;
            }

            // isValidData is the gate for the single write after the switch. Any case that fails a
            // read, meets an unknown text value, or is refused by a GPIO direction check clears
            // it, and then nothing is written for that property.
            Boolean isValidData = true;
            int regAddress = 0;
            // writeVal is a one-byte buffer used in both directions. I2CRead fills it with the
            // register's current byte, the case edits bits in place, and the shared write sends it
            // back, so bits outside the edited field are written back as they were read.
            byte[] writeVal = new byte[1];
            // bitValue starts at 0. If an inner switch falls to its default, the mask line still
            // runs with whatever bitValue holds, but isValidData is already false, so that byte is
            // never sent.
            int bitValue = 0;

            // Matches the property name exactly, with case sensitivity. Any name not listed falls
            // to the default case and produces no write.
            switch (property)
            {
                // Register 40, bits 5:4. This shares its byte with AudioI2SLength, which owns bits
                // 1:0, so each of the two can change without disturbing the other.
                case "AudioI2SFormat":
                    regAddress = 40;
                    // A break inside this if leaves the outer switch, not just the if. With
                    // isValidData false, control goes straight past the shared write.
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "I2S": bitValue = 0; break;
                        case "DSP": bitValue = 1; break;
                        case "RTJ": bitValue = 2; break;
                        case "LTJ": bitValue = 3; break;
                        // This break only leaves the inner switch on value. The masking line below
                        // still runs, but the cleared flag stops the write.
                        default: isValidData = false; break;
                    }
                    // 0xCF clears bits 5:4 and the shifted value fills them. For example, "DSP"
                    // gives bitValue 1, and a read byte of 0xFF becomes (0xFF & 0xCF) | 0x10 =
                    // 0xDF.
                    writeVal[0] = (byte)((writeVal[0] & 0xCF) | ((byte)bitValue << 4));
                    break;
                // Register 40 again, this time bits 1:0.
                case "AudioI2SLength":
                    regAddress = 40;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false; 
                        break;
                    }
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "16 Bits": bitValue = 0; break;
                        case "20 Bits": bitValue = 1; break;
                        case "24 Bits": bitValue = 2; break;
                        case "32 Bits": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    // 0xFC clears bits 1:0. For example, "24 Bits" gives 2, and a read byte of
                    // 0x13 becomes 0x10 | 0x02 = 0x12.
                    writeVal[0] = (byte)((writeVal[0] & 0xFC) | (byte)bitValue);
                    break;
                // Register 41 is written as a whole byte, with no read first, so every bit of it
                // comes from the value text.
                case "AudioI2SShift":
                    regAddress = 41;
                    // Unlike the volume cases, Double.Parse here uses the current culture, so the
                    // decimal separator it accepts depends on the machine's settings. The cast
                    // drops any fractional part, so "3.7" is written as 3.
                    writeVal[0] = (byte)(Double.Parse(value));
                    break;
                // Register 42, bits 5:4. For the left channel, "Left" is 1 and "Right" is 2.
                case "AudioLeftDACData":
                    regAddress = 42;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false; 
                        break;
                    }
                    switch (value)
                    {
                        case "Mute": bitValue = 0; break;
                        case "Left": bitValue = 1; break;
                        case "Right": bitValue = 2; break;
                        default: isValidData = false; break;
                    }
                    // Same mask as AudioI2SFormat. For example, "Right" gives 2, which puts 0x20
                    // into bits 5:4 of the byte read from register 42.
                    writeVal[0] = (byte)((writeVal[0] & 0xCF) | ((byte)bitValue << 4));
                    break;
                // Register 42, bits 1:0, in the same byte as the left channel field. Here the
                // labels swap: "Right" is 1 and "Left" is 2, so in each channel the channel's own
                // side maps to 1.
                case "AudioRightDACData":
                    regAddress = 42;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false; 
                        break;
                    }
                    switch (value)
                    {
                        case "Mute": bitValue = 0; break;
                        case "Right": bitValue = 1; break;
                        case "Left": bitValue = 2; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xFC) | (byte)bitValue);
                    break;
                // Register 7, bit 0. DSPFilter uses bit 4 of this same register, and each case
                // keeps the other's bit through the read-modify-write.
                case "AudioSDIOSelect":
                    regAddress = 7;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "Output": bitValue = 0; break;
                        case "Input": bitValue = 1; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    break;
                // Register 2, bit 0. Boolean.Parse accepts "True" or "False" in any letter case
                // and throws FormatException on other text. The exception then leaves the method
                // without a write.
                case "ControlPowerDown":
                    regAddress = 2;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    // A parsed true sets the bit and false clears it. This is the reverse of the
                    // GPIODirection cases below.
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    break;
                // Register 2, bit 4. DSPProgram sets this same bit for a while and then writes
                // back the byte it saved earlier.
                case "ControlStandby":
                    regAddress = 2;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    // 0xEF clears only bit 4. For example, true with a read byte of 0x01 gives
                    // 0x11, and bit 0 from ControlPowerDown is kept.
                    writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    break;
                // Register 64, bits 7:6.
                case "DACEmergRampDownFreq":
                    regAddress = 64;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "1 * FS": bitValue = 0; break;
                        case "2 * FS": bitValue = 1; break;
                        case "4 * FS": bitValue = 2; break;
                        case "Restore Volume": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    // 0x3F keeps bits 5:0. For example, "Restore Volume" gives 3 << 6 = 0xC0, so a
                    // read byte of 0x12 becomes 0xD2.
                    writeVal[0] = (byte)((writeVal[0] & 0x3F) | ((byte)bitValue << 6));
                    break;
                // Register 64, bits 5:4, in the same byte as the emergency ramp-down frequency
                // field. The step labels map in falling order, from "4 dB" as 0 to "0.5 dB" as 3.
                case "DACEmergRampDownStep":
                    regAddress = 64;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "4 dB": bitValue = 0; break;
                        case "2 dB": bitValue = 1; break;
                        case "1 dB": bitValue = 2; break;
                        case "0.5 dB": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xCF) | ((byte)bitValue << 4));
                    break;
                // Register 60, bits 1:0. Only 0, 1 and 2 can be produced here, so the field value
                // 3 is never written by this case.
                case "DACLRVolume":
                    regAddress = 60;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "The volume for Left and right channels are independent": bitValue = 0; break;
                        case "Right channel volume follows Left channel volume": bitValue = 1; break;
                        case "Left channel volume follows Right channel volume": bitValue = 2; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xFC) | (byte)bitValue);
                    break;
                // Register 121, bit 0. "Mode 1" clears it and "Mode 2" sets it.
                case "DACMode":
                    regAddress = 121;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "Mode 1": bitValue = 0; break;
                        case "Mode 2": bitValue = 1; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    break;
                // Register 63 holds four 2-bit fields: ramp-down frequency in bits 7:6, ramp-down
                // step in bits 5:4, ramp-up frequency in bits 3:2 and ramp-up step in bits 1:0.
                // Each of the four cases reads the register and changes only its own field.
                case "DACRampDownFreq":
                    regAddress = 63;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "1 * FS": bitValue = 0; break;
                        case "2 * FS": bitValue = 1; break;
                        case "4 * FS": bitValue = 2; break;
                        case "Restore Volume": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    // For example, "2 * FS" gives 1 << 6 = 0x40. A read byte of 0xFF becomes 0x3F
                    // | 0x40 = 0x7F.
                    writeVal[0] = (byte)((writeVal[0] & 0x3F) | ((byte)bitValue << 6));
                    break;
                // Register 63, bits 5:4. It uses the same step label table as the emergency
                // ramp-down step.
                case "DACRampDownStep":
                    regAddress = 63;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "4 dB": bitValue = 0; break;
                        case "2 dB": bitValue = 1; break;
                        case "1 dB": bitValue = 2; break;
                        case "0.5 dB": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xCF) | ((byte)bitValue << 4));
                    break;
                // Register 63, bits 3:2.
                case "DACRampUpFreq":
                    regAddress = 63;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "1 * FS": bitValue = 0; break;
                        case "2 * FS": bitValue = 1; break;
                        case "4 * FS": bitValue = 2; break;
                        case "Restore Volume": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    // 0xF3 clears bits 3:2. For example, "4 * FS" gives 2 << 2 = 0x08, so a read
                    // byte of 0x00 becomes 0x08.
                    writeVal[0] = (byte)((writeVal[0] & 0xF3) | ((byte)bitValue << 2));
                    break;
                // Register 63, bits 1:0.
                case "DACRampUpStep":
                    regAddress = 63;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "4 dB": bitValue = 0; break;
                        case "2 dB": bitValue = 1; break;
                        case "1 dB": bitValue = 2; break;
                        case "0.5 dB": bitValue = 3; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xFC) | (byte)bitValue);
                    break;
                // Register 7, bit 4. A parsed true sets it.
                case "DSPFilter":
                    regAddress = 7;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    break;
                // Register 3, bit 4. DSPRightMute uses bit 0 of the same register.
                case "DSPLeftMute":
                    regAddress = 3;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    break;
                // Register 61 is written as a whole byte computed from the text, with no read
                // first. The value is parsed with the invariant culture, so "-10.5" is read the
                // same on every machine.
                case "DSPLeftVol":
                    regAddress = 61;
                    Double value_1 = Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    // Math.Abs(-103) is just 103. The byte is 255 minus (2 × (103 + value),
                    // rounded, plus 1). For example, -10 gives 186 + 1 = 187 and a byte of 68.
                    // Also, -103 gives 254, 0 gives 48 and 24 gives 0. Convert.ToInt32 rounds
                    // halves to the even integer, so -10.25 gives 185.5, which rounds to 186.
                    int value_2 = 255 - (Convert.ToInt32((Math.Abs(-103) + value_1) / 0.5) + 1);
                    writeVal[0] = (byte)value_2;
                    break;
                // This case does its own writes and sets isValidData false at the start. That way
                // the shared write after the switch never runs for it, even when every step
                // succeeds.
                case "DSPProgram":
                    isValidData = false;
                    regAddress = 2;
                    // A separate buffer keeps register 2's original byte untouched. The final step
                    // of this case can then write that byte back unchanged.
                    byte[] readVal2 = new byte[1];
                    if (i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref readVal2) != I2CStatus.I2C_SUCCESS)
                    {
                        break;
                    }
                    bitValue = 1;
                    writeVal[0] = readVal2[0];
                    // Copies the saved byte and sets bit 4, the same bit ControlStandby drives.
                    // Every other bit of register 2 is kept as read.
                    writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    // This write goes out at once, rather than through the shared step. If it
                    // fails, the case ends before register 43 is touched.
                    if (i2cHandler.I2CWrite(PAGE, (byte)regAddress, 1, writeVal) != I2CStatus.I2C_SUCCESS)
                    {
                        break;                        
                    }
                    // regAddress is reused for register 43. From here on, writeVal holds that
                    // register's byte.
                    regAddress = 43;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        break;                        
                    }
                    // The labels map to 1 through 5, 7 and 31.
                    switch (value)
                    {
                        case "8x/4x/2x FIR interpolation filter with de-emphasis": bitValue = 1; break;
                        case "8x/4x/2x Low latency IIR interplation filter with de-emphasis": bitValue = 2; break;
                        case "16x FIR interpolation filter with de-emphasis": bitValue = 3; break;
                        case "16x Low latency IIR interpolation filter with de-emphasis": bitValue = 4; break;
                        case "Fixed process flow with configurable parameters": bitValue = 5; break;
                        case "8x Ringing-less low latency FIR interpolation filter without de-emphasis": bitValue = 7; break;
                        case "User program in RAM": bitValue = 31; break;
                        default: break;
                    }
                    // 0xE0 keeps bits 7:5 and puts the program number into bits 4:0. For example,
                    // "User program in RAM" gives 31 = 0x1F, so a read byte of 0xA3 becomes 0xA0 |
                    // 0x1F = 0xBF.
                    writeVal[0] = (byte)((writeVal[0] & 0xE0) | (byte)bitValue);
                    if (i2cHandler.I2CWrite(PAGE, (byte)regAddress, 1, writeVal) != I2CStatus.I2C_SUCCESS)
                    {
                        break;                        
                    }
                    // Waits 100 ms after the register 43 write. Only then is register 2 given back
                    // the byte saved at the start.
                    Thread.Sleep(100);
                    regAddress = 2;
                    // Writes back the unmodified byte saved in readVal2, which reverses the bit 4
                    // change made above. Its status is not checked, and since isValidData is
                    // false, the shared write below adds nothing.
                    i2cHandler.I2CWrite(PAGE, (byte)regAddress, 1, readVal2);                    
                    break;
                // Register 3, bit 0, next to DSPLeftMute's bit 4 in the same byte.
                case "DSPRightMute":
                    regAddress = 3;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    break;
                // Register 62 uses the same whole-byte formula as DSPLeftVol. For example, -50.5
                // gives 105 + 1 = 106 and a byte of 149.
                case "DSPRightVol":
                    regAddress = 62;
                    Double value_3 = Double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    int value_4 = 255 - (Convert.ToInt32((Math.Abs(-103) + value_3) / 0.5) + 1);
                    writeVal[0] = (byte)value_4;
                    break;
                // Register 8, bits 0 to 5 hold the six GPIO directions, one bit each. The mapping
                // is inverted: a parsed true clears the bit and false sets it.
                case "GPIODirection1":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    // For example, false gives bitValue 1, so a read byte of 0x00 becomes 0x01.
                    writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    break;
                // Register 8, bit 1. The mask 0xFD clears only that bit.
                case "GPIODirection2":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    writeVal[0] = (byte)((writeVal[0] & 0xFD) | ((byte)bitValue << 1));
                    break;
                // Register 8, bit 2. For example, true clears it, so 0xFF becomes 0xFB.
                case "GPIODirection3":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    writeVal[0] = (byte)((writeVal[0] & 0xFB) | ((byte)bitValue << 2));
                    break;
                // Register 8, bit 3. The mask is 0xF7.
                case "GPIODirection4":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    writeVal[0] = (byte)((writeVal[0] & 0xF7) | ((byte)bitValue << 3));
                    break;
                // Register 8, bit 4. The mask is 0xEF.
                case "GPIODirection5":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    break;
                // Register 8, bit 5. The mask is 0xDF, and bits 7:6 are always kept as read.
                case "GPIODirection6":
                    regAddress = 8;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 0 : 1);
                    writeVal[0] = (byte)((writeVal[0] & 0xDF) | ((byte)bitValue << 5));
                    break;
                // Register 6. The mask 0xFC clears bits 1:0, but only 0 or 1 is written back.
                // After this write, bit 1 is always clear and bit 0 follows the parsed boolean.
                case "GPIOFunction":
                    regAddress = 6;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    bitValue = (Boolean.Parse(value) ? 1 : 0);
                    writeVal[0] = (byte)((writeVal[0] & 0xFC) | (byte)bitValue);
                    break;
                    // Write GPIO Output Control strictly when it is configured as output
                case "GPIOOutControl1":
                    // Register 86, bits 0 to 5, one output level per GPIO.
                    regAddress = 86;
                    // The check reads the direction from the host's "SystemControl" component, not
                    // from the device or the component argument. Proceeding needs a false
                    // direction property, which GPIODirection1 writes as a set bit. A text that is
                    // not "True" or "False" makes Boolean.Parse throw, and the exception leaves
                    // the method.
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection1")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        // For example, "Output High" gives 1. A read byte of 0x20 becomes 0x21,
                        // and the other pins' levels are kept.
                        writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    }
                    else
                    {
                        // When the host reports the pin's direction as true, the register is not
                        // read and nothing is written for this property.
                        isValidData = false;
                    }
                    break;
                // Register 86, bit 1. This write is gated on the host's GPIODirection2 value.
                case "GPIOOutControl2":
                    regAddress = 86;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection2")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xFD) | ((byte)bitValue << 1));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 86, bit 2. This write is gated on the host's GPIODirection3 value.
                case "GPIOOutControl3":
                    regAddress = 86;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection3")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xFB) | ((byte)bitValue << 2));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 86, bit 3. This write is gated on the host's GPIODirection4 value.
                case "GPIOOutControl4":
                    regAddress = 86;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection4")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF7) | ((byte)bitValue << 3));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 86, bit 4. This write is gated on the host's GPIODirection5 value.
                case "GPIOOutControl5":
                    regAddress = 86;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection5")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 86, bit 5. This write is gated on the host's GPIODirection6 value.
                case "GPIOOutControl6":
                    regAddress = 86;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection6")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Output Low": bitValue = 0; break;
                            case "Output High": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xDF) | ((byte)bitValue << 5));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Registers 80 to 85 each hold one GPIO's output source in bits 3:0, starting at
                // register 80 for GPIO1. This case is gated on the same host direction property as
                // the output level. The table maps labels to 0 through 11, 14 and 15, so 12 and 13
                // are never written.
                case "GPIOOutSelection1":
                    regAddress = 80;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection1")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO1 output": bitValue = 1; break;
                            case "Register GPIO1 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        // 0xF0 keeps the high nibble. For example, "PLL lock flag" gives 10 =
                        // 0x0A, so a read byte of 0x37 becomes 0x30 | 0x0A = 0x3A.
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 81. The table matches GPIO1's, except the DSP and register output
                // labels name GPIO2.
                case "GPIOOutSelection2":
                    regAddress = 81;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection2")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO2 output": bitValue = 1; break;
                            case "Register GPIO2 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 82 serves GPIO3. It uses the same table and the same low-nibble mask.
                case "GPIOOutSelection3":
                    regAddress = 82;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection3")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO3 output": bitValue = 1; break;
                            case "Register GPIO3 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 83 serves GPIO4. It uses the same table and the same low-nibble mask.
                case "GPIOOutSelection4":
                    regAddress = 83;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection4")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO4 output": bitValue = 1; break;
                            case "Register GPIO4 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 84 serves GPIO5. It uses the same table and the same low-nibble mask.
                case "GPIOOutSelection5":
                    regAddress = 84;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection5")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO5 output": bitValue = 1; break;
                            case "Register GPIO5 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 85 serves GPIO6, the last of the six source registers.
                case "GPIOOutSelection6":
                    regAddress = 85;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection6")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "OFF": bitValue = 0; break;
                            case "DSP GPIO6 output": bitValue = 1; break;
                            case "Register GPIO6 output": bitValue = 2; break;
                            case "Auto mute flag": bitValue = 3; break;
                            case "Auto mute flag for left channel": bitValue = 4; break;
                            case "Auto mute flag for right channel": bitValue = 5; break;
                            case "Clock invalid flag": bitValue = 6; break;
                            case "Serial audio interface data output": bitValue = 7; break;
                            case "Analog mute flag for left channel": bitValue = 8; break;
                            case "Analog mute flag for right channel": bitValue = 9; break;
                            case "PLL lock flag": bitValue = 10; break;
                            case "Charge pump clock": bitValue = 11; break;
                            case "Under voltage flag, XSMUTE voltage > 0.7 DVDD": bitValue = 14; break;
                            case "Under voltage flag, XSMUTE voltage > 0.3 DVDD": bitValue = 15; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF0) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bits 0 to 5, one polarity bit per GPIO. It has the same direction
                // gate as the output cases. "Inverted" sets the bit and "Non-inverted" clears it.
                case "GPIOPolarity1":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection1")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xFE) | (byte)bitValue);
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bit 1. The mask is 0xFD.
                case "GPIOPolarity2":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection2")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xFD) | ((byte)bitValue << 1));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bit 2. The mask is 0xFB.
                case "GPIOPolarity3":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection3")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xFB) | ((byte)bitValue << 2));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bit 3. The mask is 0xF7.
                case "GPIOPolarity4":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection4")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xF7) | ((byte)bitValue << 3));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bit 4. The mask is 0xEF.
                case "GPIOPolarity5":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection5")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xEF) | ((byte)bitValue << 4));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 87, bit 5. The mask is 0xDF.
                case "GPIOPolarity6":
                    regAddress = 87;
                    if (Boolean.Parse(pAccess.GetPropertyValue("SystemControl", "GPIODirection6")) == false)
                    {
                        if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                        {
                            isValidData = false;
                            break;
                        }
                        switch (value)
                        {
                            case "Non-inverted": bitValue = 0; break;
                            case "Inverted": bitValue = 1; break;
                            default: isValidData = false; break;
                        }
                        writeVal[0] = (byte)((writeVal[0] & 0xDF) | ((byte)bitValue << 5));
                    }
                    else
                    {
                        isValidData = false;
                    }
                    break;
                // Register 59, bits 6:4. The eight time labels map to 0 through 7 in rising order.
                case "MuteLeftChan":
                    regAddress = 59;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "21 ms": bitValue = 0; break;
                        case "106 ms": bitValue = 1; break;
                        case "213 ms": bitValue = 2; break;
                        case "533 ms": bitValue = 3; break;
                        case "1.07 s": bitValue = 4; break;
                        case "2.13 s": bitValue = 5; break;
                        case "5.33 s": bitValue = 6; break;
                        case "10.66 s": bitValue = 7; break;
                        default: isValidData = false; break;
                    }
                    // 0x8F keeps bit 7 and bits 3:0. For example, "533 ms" gives 3 << 4 = 0x30, so
                    // a read byte of 0xFF becomes 0x8F | 0x30 = 0xBF.
                    writeVal[0] = (byte)((writeVal[0] & 0x8F) | ((byte)bitValue << 4));
                    break;
                // Register 59, bits 2:0, in the same byte as the left channel field. The mask 0xF8
                // keeps bits 7:3, so the left field and bit 3 survive.
                case "MuteRightChan":
                    regAddress = 59;
                    if (!(i2cHandler.I2CRead(PAGE, (byte)regAddress, 1, ref writeVal) == I2CStatus.I2C_SUCCESS))
                    {
                        isValidData = false;
                        break;
                    }
                    switch (value)
                    {
                        case "21 ms": bitValue = 0; break;
                        case "106 ms": bitValue = 1; break;
                        case "213 ms": bitValue = 2; break;
                        case "533 ms": bitValue = 3; break;
                        case "1.07 s": bitValue = 4; break;
                        case "2.13 s": bitValue = 5; break;
                        case "5.33 s": bitValue = 6; break;
                        case "10.66 s": bitValue = 7; break;
                        default: isValidData = false; break;
                    }
                    writeVal[0] = (byte)((writeVal[0] & 0xF8) | (byte)bitValue);
                    break;

                default:
                    // An unknown property name gets no read and no write. Only the connection made
                    // above has taken place.
                    isValidData = false;
                    break;
            }
            if (isValidData)
            {
                // The one write shared by the read-modify-write cases and the whole-byte cases. It
                // sends exactly one byte to regAddress on PAGE, and its status is not checked.
                i2cHandler.I2CWrite(PAGE, (byte)regAddress, 1, writeVal);
            }
        }


        /// <summary>
        /// This function is called by the GDE at the start of a run
        /// </summary>
        /// <param name="component">Component name</param>
        /// <param name="runMode">0 - regular register write during run; 1 - this is a run start update</param>
        public void UpdateComponent(String component, Boolean runMode)
        {
            // Update the component values
            OnPropertyChanged(component, "AudioI2SFormat", pAccess.GetPropertyValue(component, "AudioI2SFormat"), runMode);
            // Each call here goes through the same early returns, opens its own connection and
            // handles one register. A run-start update therefore makes one connection per
            // property, and a property that fails or throws stops the properties listed after it.
            OnPropertyChanged(component, "AudioI2SLength", pAccess.GetPropertyValue(component, "AudioI2SLength"), runMode);
            OnPropertyChanged(component, "AudioI2SShift", pAccess.GetPropertyValue(component, "AudioI2SShift"), runMode);
            OnPropertyChanged(component, "AudioLeftDACData", pAccess.GetPropertyValue(component, "AudioLeftDACData"), runMode);
            OnPropertyChanged(component, "AudioRightDACData", pAccess.GetPropertyValue(component, "AudioRightDACData"), runMode);
            OnPropertyChanged(component, "AudioSDIOSelect", pAccess.GetPropertyValue(component, "AudioSDIOSelect"), runMode);
            OnPropertyChanged(component, "ControlPowerDown", pAccess.GetPropertyValue(component, "ControlPowerDown"), runMode);
            OnPropertyChanged(component, "ControlStandby", pAccess.GetPropertyValue(component, "ControlStandby"), runMode);
            OnPropertyChanged(component, "DACEmergRampDownFreq", pAccess.GetPropertyValue(component, "DACEmergRampDownFreq"), runMode);
            OnPropertyChanged(component, "DACEmergRampDownStep", pAccess.GetPropertyValue(component, "DACEmergRampDownStep"), runMode);
            OnPropertyChanged(component, "DACLRVolume", pAccess.GetPropertyValue(component, "DACLRVolume"), runMode);
            OnPropertyChanged(component, "DACMode", pAccess.GetPropertyValue(component, "DACMode"), runMode);
            OnPropertyChanged(component, "DACRampDownFreq", pAccess.GetPropertyValue(component, "DACRampDownFreq"), runMode);
            OnPropertyChanged(component, "DACRampDownStep", pAccess.GetPropertyValue(component, "DACRampDownStep"), runMode);
            OnPropertyChanged(component, "DACRampUpFreq", pAccess.GetPropertyValue(component, "DACRampUpFreq"), runMode);
            OnPropertyChanged(component, "DACRampUpStep", pAccess.GetPropertyValue(component, "DACRampUpStep"), runMode);
            OnPropertyChanged(component, "DSPFilter", pAccess.GetPropertyValue(component, "DSPFilter"), runMode);
            OnPropertyChanged(component, "DSPLeftMute", pAccess.GetPropertyValue(component, "DSPLeftMute"), runMode);
            OnPropertyChanged(component, "DSPLeftVol", pAccess.GetPropertyValue(component, "DSPLeftVol"), runMode);
            // DSPProgram comes after the ControlStandby and DSPFilter writes. Its own
            // save-and-restore of register 2 then works on the byte those earlier calls left
            // there.
            OnPropertyChanged(component, "DSPProgram", pAccess.GetPropertyValue(component, "DSPProgram"), runMode);
            OnPropertyChanged(component, "DSPRightMute", pAccess.GetPropertyValue(component, "DSPRightMute"), runMode);
            OnPropertyChanged(component, "DSPRightVol", pAccess.GetPropertyValue(component, "DSPRightVol"), runMode);
            // The direction bits are written to the device before the GPIO output, source and
            // polarity cases below. Those cases still decide from the host's "SystemControl"
            // property values, not from what was just written.
            OnPropertyChanged(component, "GPIODirection1", pAccess.GetPropertyValue(component, "GPIODirection1"), runMode);
            OnPropertyChanged(component, "GPIODirection2", pAccess.GetPropertyValue(component, "GPIODirection2"), runMode);
            OnPropertyChanged(component, "GPIODirection3", pAccess.GetPropertyValue(component, "GPIODirection3"), runMode);
            OnPropertyChanged(component, "GPIODirection4", pAccess.GetPropertyValue(component, "GPIODirection4"), runMode);
            OnPropertyChanged(component, "GPIODirection5", pAccess.GetPropertyValue(component, "GPIODirection5"), runMode);
            OnPropertyChanged(component, "GPIODirection6", pAccess.GetPropertyValue(component, "GPIODirection6"), runMode);
            OnPropertyChanged(component, "GPIOFunction", pAccess.GetPropertyValue(component, "GPIOFunction"), runMode);
            OnPropertyChanged(component, "GPIOOutControl1", pAccess.GetPropertyValue(component, "GPIOOutControl1"), runMode);
            OnPropertyChanged(component, "GPIOOutControl2", pAccess.GetPropertyValue(component, "GPIOOutControl2"), runMode);
            OnPropertyChanged(component, "GPIOOutControl3", pAccess.GetPropertyValue(component, "GPIOOutControl3"), runMode);
            OnPropertyChanged(component, "GPIOOutControl4", pAccess.GetPropertyValue(component, "GPIOOutControl4"), runMode);
            OnPropertyChanged(component, "GPIOOutControl5", pAccess.GetPropertyValue(component, "GPIOOutControl5"), runMode);
            OnPropertyChanged(component, "GPIOOutControl6", pAccess.GetPropertyValue(component, "GPIOOutControl6"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection1", pAccess.GetPropertyValue(component, "GPIOOutSelection1"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection2", pAccess.GetPropertyValue(component, "GPIOOutSelection2"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection3", pAccess.GetPropertyValue(component, "GPIOOutSelection3"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection4", pAccess.GetPropertyValue(component, "GPIOOutSelection4"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection5", pAccess.GetPropertyValue(component, "GPIOOutSelection5"), runMode);
            OnPropertyChanged(component, "GPIOOutSelection6", pAccess.GetPropertyValue(component, "GPIOOutSelection6"), runMode);
            OnPropertyChanged(component, "GPIOPolarity1", pAccess.GetPropertyValue(component, "GPIOPolarity1"), runMode);
            OnPropertyChanged(component, "GPIOPolarity2", pAccess.GetPropertyValue(component, "GPIOPolarity2"), runMode);
            OnPropertyChanged(component, "GPIOPolarity3", pAccess.GetPropertyValue(component, "GPIOPolarity3"), runMode);
            OnPropertyChanged(component, "GPIOPolarity4", pAccess.GetPropertyValue(component, "GPIOPolarity4"), runMode);
            OnPropertyChanged(component, "GPIOPolarity5", pAccess.GetPropertyValue(component, "GPIOPolarity5"), runMode);
            OnPropertyChanged(component, "GPIOPolarity6", pAccess.GetPropertyValue(component, "GPIOPolarity6"), runMode);
            // The two mute-time fields come last. They share register 59, so the second call reads
            // the byte the first one wrote.
            OnPropertyChanged(component, "MuteLeftChan", pAccess.GetPropertyValue(component, "MuteLeftChan"), runMode);
            OnPropertyChanged(component, "MuteRightChan", pAccess.GetPropertyValue(component, "MuteRightChan"), runMode);
        }

        /// <summary>
        /// Returns null for every component, property and value. None of the register mapping above
        /// is used here.
        /// </summary>
        public String GetHexValue(String component, String property, String value)
        {
            return (null);
        }

    }
}
