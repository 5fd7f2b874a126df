/*
 * Reacts to property changes on AGL components by reading their settings through the property
 * accessor, turning them into fixed-point coefficients and writing them to the device over I2C.
 * RegisterPropertyAccess must run first, because it stores the accessor and fills the sample-rate
 * table that GetSampleRate reads. Each change builds a fresh I2C handler from the platform's
 * USBType, DefaultI2C and DeviceType values, and returns early if the device does not connect. An
 * AGLEnable change does a read-modify-write of one enable bit. An update-all writes the
 * alpha/omega, attack/release and threshold blocks, then the enable bit when the component has
 * one, and UpdateComponent goes through this same path.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PfcAGLTAS5733Style_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        private const byte I2CSlaveAddress = 0x00;
        /// <summary>
        /// Fixed register from which the enable word is read; the write-back instead goes to the
        /// address in the component's I2CAddress4 property.
        /// </summary>
        private const byte I2CMemoryAddress4 = 0x46;
        private const int I2CMemoryByteSize = 4;

        private IPropertyAccess pAccess;
        private II2CHandler i2CHandler = new II2CHandler();
        /// <summary>
        /// Sample rates in Hz, indexed by GetSampleRate; this stays null until
        /// RegisterPropertyAccess runs.
        /// </summary>
        private double[] samplingFrequency;

        public PfcAGLTAS5733Style_TI_v1()
        { }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
            // Eleven entries, one per Rate* key in GetSampleRate; index 5 (44100) also serves as
            // the fallback for unknown keys.
            samplingFrequency = new double[11];
            samplingFrequency[0] = 8000;
            samplingFrequency[1] = 12000;
            samplingFrequency[2] = 16000;
            samplingFrequency[3] = 24000;
            samplingFrequency[4] = 32000;
            samplingFrequency[5] = 44100;
            samplingFrequency[6] = 48000;
            samplingFrequency[7] = 88200;
            samplingFrequency[8] = 96000;
            samplingFrequency[9] = 176400;
            samplingFrequency[10] = 192000;
        }

        public void RegisterResourceManager(IResourceManager res)
        { }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside run mode nothing is sent to hardware.
            if (!runMode) return;

            string platform = pAccess.GetFrameworkComponent();
            string USBType = pAccess.GetPropertyValue(platform, "USBType");
            // The cast to byte keeps only the low 8 bits of the parsed number, so 0x134 would
            // become 0x34.
            byte deviceI2C = (byte)int.Parse(pAccess.GetPropertyValue(platform, "DefaultI2C"));
            string deviceProtocol = pAccess.GetPropertyValue(platform, "DeviceType");

            II2CHandler i2c = new II2CHandler();
            i2c.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), deviceI2C, deviceProtocol);
            // A missing handler or an unacknowledged connect drops the change silently, with no
            // exception or retry.
            if (i2c.I2C == null || i2c.I2C.DeviceConnect() != I2CStatus.ACK)
                return;

            if (property == "AGLEnable")
            {
                int I2CAddress = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
                int I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));
                // Only the low byte of the configured register address is used, so Convert.ToByte
                // cannot overflow after the mask.
                byte I2CBAddress = System.Convert.ToByte(I2CAddress & 0xFF);

                // The buffer is sized by I2CLength4, but the read asks for I2CMemoryByteSize
                // bytes, and Buffer[3] below needs a length of at least 4.
                byte[] Buffer = new byte[I2CLength];
                string value1 = pAccess.GetPropertyValue(component, "AGLEnable");
                // The comparison ignores case, and any other text, such as "Disabled", gives 0.
                int AGLEn = (value1.ToUpper() == "ENABLED") ? 1 : 0;

                i2c.I2CRead(I2CSlaveAddress, I2CMemoryAddress4, I2CMemoryByteSize, ref Buffer);
                // AGL1 to AGL4 each own one bit (bits 0 to 3) of byte 3, and each mask clears only
                // that bit before the OR. For example, 0x0F with AGL3 disabled becomes 0x0F & 0xFB
                // = 0x0B. Other component names leave the bytes unchanged, but they are still
                // written back.
                if (component == "AGL1")
                    Buffer[3] = (byte)((Buffer[3] & 0xFE) | AGLEn);
                else if (component == "AGL2")
                    Buffer[3] = (byte)((Buffer[3] & 0xFD) | (AGLEn << 1));
                else if (component == "AGL3")
                    Buffer[3] = (byte)((Buffer[3] & 0xFB) | (AGLEn << 2));
                else if (component == "AGL4")
                    Buffer[3] = (byte)((Buffer[3] & 0xF7) | (AGLEn << 3));

                i2c.I2CWrite(I2CSlaveAddress, I2CBAddress, I2CLength, Buffer);
            }
            else if (property == "%%UpdateAll%%")
            {
                double Threshold = double.Parse(pAccess.GetPropertyValue(component, "Threshold"));
                double Softening = double.Parse(pAccess.GetPropertyValue(component, "Softening"));
                double Attack = double.Parse(pAccess.GetPropertyValue(component, "Attack"));
                double Release = double.Parse(pAccess.GetPropertyValue(component, "Release"));

                int ThresholdCoef = GetThresholdCoef(Threshold);
                // CurrentRate is looked up again for each coefficient, and an unknown rate name
                // falls back to 44100 Hz.
                int AlphaCoef = GetAlphaCoef(GetSampleRate(pAccess.GetPropertyValue(component, "CurrentRate")), Softening);
                int OmegaCoef = GetOmegaCoef(AlphaCoef);
                int AttackCoef = GetAttackCoef(GetSampleRate(pAccess.GetPropertyValue(component, "CurrentRate")), Attack, Release);
                int ReleaseCoef = GetReleaseCoef(GetSampleRate(pAccess.GetPropertyValue(component, "CurrentRate")), Release);

                // Each coefficient is packed as a 32-bit word, most significant byte first, so
                // AlphaCoef 0x00123456 becomes 00 12 34 56, and two words fill the 8 bytes.
                byte[] Buffer = new byte[8];
                Buffer[0] = (byte)((AlphaCoef & 0xFF000000) >> 24);
                Buffer[1] = (byte)((AlphaCoef & 0xFF0000) >> 16);
                Buffer[2] = (byte)((AlphaCoef & 0xFF00) >> 8);
                Buffer[3] = (byte)(AlphaCoef & 0xFF);
                Buffer[4] = (byte)((OmegaCoef & 0xFF000000) >> 24);
                Buffer[5] = (byte)((OmegaCoef & 0xFF0000) >> 16);
                Buffer[6] = (byte)((OmegaCoef & 0xFF00) >> 8);
                Buffer[7] = (byte)(OmegaCoef & 0xFF);

                int I2CAddress = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                int I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                byte I2CBAddress = System.Convert.ToByte(I2CAddress & 0xFF);

                // I2CLength1 decides how many of the 8 bytes are sent.
                i2c.I2CWrite(I2CSlaveAddress, I2CBAddress, I2CLength, Buffer);

                Buffer[0] = (byte)((AttackCoef & 0xFF000000) >> 24);
                Buffer[1] = (byte)((AttackCoef & 0xFF0000) >> 16);
                Buffer[2] = (byte)((AttackCoef & 0xFF00) >> 8);
                Buffer[3] = (byte)(AttackCoef & 0xFF);
                // ReleaseCoef is negative, so its bytes come out in two's complement; for example,
                // -273 gives FF FF FE EF.
                Buffer[4] = (byte)((ReleaseCoef & 0xFF000000) >> 24);
                Buffer[5] = (byte)((ReleaseCoef & 0xFF0000) >> 16);
                Buffer[6] = (byte)((ReleaseCoef & 0xFF00) >> 8);
                Buffer[7] = (byte)(ReleaseCoef & 0xFF);

                I2CAddress = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                I2CBAddress = System.Convert.ToByte(I2CAddress & 0xFF);

                i2c.I2CWrite(I2CSlaveAddress, I2CBAddress, I2CLength, Buffer);

                // Only bytes 0 to 3 are refreshed, while bytes 4 to 7 still hold the release
                // coefficient, so an I2CLength3 above 4 sends them too.
                Buffer[0] = (byte)((ThresholdCoef & 0xFF000000) >> 24);
                Buffer[1] = (byte)((ThresholdCoef & 0xFF0000) >> 16);
                Buffer[2] = (byte)((ThresholdCoef & 0xFF00) >> 8);
                Buffer[3] = (byte)(ThresholdCoef & 0xFF);

                I2CAddress = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
                I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));
                I2CBAddress = System.Convert.ToByte(I2CAddress & 0xFF);
                i2c.I2CWrite(I2CSlaveAddress, I2CBAddress, I2CLength, Buffer);

                // The enable bit is written only for components that define AGLEnable, using the
                // same read-modify-write as the AGLEnable branch.
                if (pAccess.HasProperty(component, "AGLEnable"))
                {
                    int I2CAddress2 = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
                    int I2CLength2 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));
                    byte I2CBAddress2 = System.Convert.ToByte(I2CAddress2 & 0xFF);

                    byte[] Buffer2 = new byte[I2CLength2];
                    string value1 = pAccess.GetPropertyValue(component, "AGLEnable");
                    int AGLEn = (value1.ToUpper() == "ENABLED") ? 1 : 0;

                    i2c.I2CRead(I2CSlaveAddress, I2CMemoryAddress4, I2CMemoryByteSize, ref Buffer2);
                    if (component == "AGL1")
                        Buffer2[3] = (byte)((Buffer2[3] & 0xFE) | AGLEn);
                    else if (component == "AGL2")
                        Buffer2[3] = (byte)((Buffer2[3] & 0xFD) | (AGLEn << 1));
                    else if (component == "AGL3")
                        Buffer2[3] = (byte)((Buffer2[3] & 0xFB) | (AGLEn << 2));
                    else if (component == "AGL4")
                        Buffer2[3] = (byte)((Buffer2[3] & 0xF7) | (AGLEn << 3));

                    i2c.I2CWrite(I2CSlaveAddress, I2CBAddress2, I2CLength2, Buffer2);
                }
            }
        }

        /// <summary>
        /// Converts decibels to a linear gain with 27 fractional bits (2^27 = 134217728). For
        /// example, 0 dB gives 134217728, and -6 dB gives about 0.501 × 2^27, roughly 67.27
        /// million, truncated toward zero.
        /// </summary>
        public static int GetThresholdCoef(double value)
        {
            return (int)(Math.Pow(10, (value / 20)) * 134217728);
        }

        public static int GetAlphaCoef(double fs, double value)
        {
            // Computes 2^23 × (1 − e^(−1000/(fs·value))), a smoothing factor with 23 fractional
            // bits. For example, fs 48000 and value 10 give about 0.0020812 × 8388608 ≈ 17458. A
            // value of 0 makes the exponent negative infinity, so the result is 2^23.
            return (int)((1 << 23) * (1 - Math.Exp(-1000 / (fs * value))));
        }

        public int GetOmegaCoef(int value)
        {
            // Omega is the complement of alpha, so the two always sum to 2^23; for example, 17458
            // gives 8371150.
            return ((1 << 23) - value);
        }

        public static int GetAttackCoef(double fs, double attack, double release)
        {
            // Computes 2^18 × (attack + release) / fs. For example, fs 48000, attack 10 and
            // release 100 give 262144 × 110 / 48000 ≈ 600.7, truncated to 600.
            double r = release / fs;
            return (int)((1 << 18) * ((attack / fs) + r));
        }

        public static int GetReleaseCoef(double fs, double release)
        {
            // Computes −(2^17 × release / fs), truncated toward zero. For example, release 100 at
            // 48000 Hz gives −273.
            return (int)(((1 << 17) * (release / fs)) * -1);
        }

        private double GetSampleRate(string rate)
        {
            switch(rate)
            {
                // Any string not listed below, including null, falls to the default of 44.1 kHz.
                case "Rate8":
                    return samplingFrequency[0];
                case "Rate12":
                    return samplingFrequency[1];
                case "Rate16":
                    return samplingFrequency[2];
                case "Rate24":
                    return samplingFrequency[3];
                case "Rate32":
                    return samplingFrequency[4];
                case "Rate44":
                    return samplingFrequency[5];
                case "Rate48":
                    return samplingFrequency[6];
                case "Rate88":
                    return samplingFrequency[7];
                case "Rate96":
                    return samplingFrequency[8];
                case "Rate176":
                    return samplingFrequency[9];
                case "Rate192":
                    return samplingFrequency[10];
                default:
                    return samplingFrequency[5];
            }
        }

        public void UpdateComponent(string component, bool runMode)
        {
            // OnPropertyChanged never reads the value argument, so "None" is only a placeholder
            // for the update-all path.
            OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }
    }
}
