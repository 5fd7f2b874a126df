/*
 * Maps between device, target, adapter and memory enumerations, and derives per-device defaults
 * from them. The string helpers convert text to enum values and back, ignoring case. The device
 * lookups are parallel switch tables keyed on DeviceType, so a new device must be added to each
 * table by hand. Otherwise it falls through to a None result, the 0xFF address, or an
 * ArgumentException in the device string converters. Several enums carry alias members that share
 * a value with a primary member; since the switches compare values, an alias behaves like its
 * primary everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace CalteZa.Common
{
    /// <summary>
    /// Holds only static methods and nested enums, so callers refer to types such as
    /// Enums.DeviceType and never need an instance.
    /// </summary>
    public class Enums
    {
        #region TargetType Enums & Helper Functions
        /// <summary>
        /// Members without explicit values are numbered in order from 0, so None is 5, AIC3x is 6
        /// and FixedPoint is 7. Inserting a member before the end shifts every value after it,
        /// which matters wherever a value is stored or cast to int. AIC and TAS3108 are aliases,
        /// not new values: TargetType.AIC == TargetType.AIC3xxx is true.
        /// </summary>
        public enum TargetType
        {
            TAS3x0x = 0,
            AIC3xxx,
            TAS570x,
            uDSP,
            sCPU,
            None,
            AIC3x,
            FixedPoint,

            // The names other parts use for the same targets.
            AIC = AIC3xxx,
            TAS3108 = TAS3x0x
        }

        /// <summary>
        /// Upper-cases the input before matching, so "udsp" and "uDSP" both give uDSP. Only the
        /// five names that TargetTypeToString produces are recognised. Any other text, including
        /// "AIC3x", "FixedPoint" and the alias names "AIC" and "TAS3108", yields None rather than
        /// an error. A null string throws from ToUpper.
        /// </summary>
        public static TargetType TargetTypeFromString(string str)
        {
            switch (str.ToUpper())
            {
                case "TAS3X0X":
                    return TargetType.TAS3x0x;
                case "AIC3XXX":
                    return TargetType.AIC3xxx;
                case "TAS570X":
                    return TargetType.TAS570x;
                case "UDSP":
                    return TargetType.uDSP;
                case "SCPU":
                    return TargetType.sCPU;
            }
            return TargetType.None;
        }

        /// <summary>
        /// Inverse of TargetTypeFromString for the five recognised targets; AIC3x, FixedPoint and
        /// None all come back as "None". Because aliases share values, passing TargetType.AIC
        /// returns "AIC3xxx", the primary name.
        /// </summary>
        public static string TargetTypeToString(TargetType usb)
        {
            switch (usb)
            {
                case TargetType.TAS3x0x:
                    return "TAS3x0x";
                case TargetType.AIC3xxx:
                    return "AIC3xxx";
                case TargetType.TAS570x:
                    return "TAS570x";
                case TargetType.uDSP:
                    return "uDSP";
                case TargetType.sCPU:
                    return "sCPU";
            }
            return "None";
        }
        #endregion

        #region USBType Enums & Helper Functions
        /// <summary>
        /// Implicit numbering runs from TAS_TUSB3210 = 0 to Aardvark = 4. The alias block adds
        /// eight names on the first three values; for example USBHID, TAS3103 and TAS3210 are all 0
        /// and compare equal to TAS_TUSB3210. None and Aardvark have no aliases.
        /// </summary>
        public enum USBType
        {
            TAS_TUSB3210 = 0,
            AIC_TUSB1020B,
            TAS_TUSB1020B,
            None,
            Aardvark,

            // The names other parts use for the same adapters.
            TAS3210 = TAS_TUSB3210,
            TUSB1020B_AIC3xxx = AIC_TUSB1020B,
            TUSB1020B_TAS3xxx = TAS_TUSB1020B,
            TAS3103 = TAS_TUSB3210,
            USBHID = TAS_TUSB3210,
            AIC3254 = AIC_TUSB1020B,
            USB1020B = AIC_TUSB1020B,
            HydraBoard = AIC_TUSB1020B
        }

        /// <summary>
        /// Recognises only the three primary adapter names, ignoring case. Alias names such as
        /// "USBHID", the name "Aardvark" and any unknown text all return None.
        /// </summary>
        public static USBType USBTypeFromString(string str)
        {
            switch (str.ToUpper())
            {
                case "TAS_TUSB3210":
                    return USBType.TAS_TUSB3210;
                case "AIC_TUSB1020B":
                    return USBType.AIC_TUSB1020B;
                case "TAS_TUSB1020B":
                    return USBType.TAS_TUSB1020B;
            }
            return USBType.None;
        }

        /// <summary>
        /// Aliases print as their primary: HydraBoard is value 1, so it prints as "AIC_TUSB1020B".
        /// Aardvark prints as "None", which USBTypeFromString turns into USBType.None, so Aardvark
        /// does not round-trip through text.
        /// </summary>
        public static string USBTypeToString(USBType usb)
        {
            switch (usb)
            {
                case USBType.TAS_TUSB3210:
                    return "TAS_TUSB3210";
                case USBType.AIC_TUSB1020B:
                    return "AIC_TUSB1020B";
                case USBType.TAS_TUSB1020B:
                    return "TAS_TUSB1020B";
            }
            return "None";
        }
        #endregion

        /// <summary>
        /// Result type of GetMiniDSPTargetType, numbered 0 to 3 in declaration order.
        /// </summary>
        public enum MiniDSPTargetType
        {
            TypeA = 0,
            TypeB,
            TypeC,
            None
        }

        #region Device Enums & Helper Functions
        /// <summary>
        /// Numbered implicitly from TAS3108 = 0, so None is 33, and TUSB_Unknown, defined as None,
        /// is also 33. The seven members after None (DIX9211 through UCD90160A) appear in none of
        /// this class's switch tables. For them the lookups return None, 0xFF or false, and both
        /// device string converters throw ArgumentException.
        /// </summary>
        public enum DeviceType
        {
            TAS3108 = 0,
            TAS3204,
            TAS3208,
            TAS3308,
            AIC3254,
            ADC3001,
            ADC3101,
            TSC2117,
            AIC36,
            AIC3262A,
            AIC3262B,
            AIC3262D,
            AIC3263,
            AIC3266A,
            AIC3268,
            AIC3253,
            AIC3256,
            AIC3265A,
            AIC3285A,
            DAC31XX,
            DAC3220,
            PCM51XX,
            TAS5705,
            TAS5706,
            TAS5707,
            TAS5708,
            TAS5754,
            TAS3152,
            uDSP01,
            uDSP02,
            uDSP03,
            uDSP04,
            sCPU,
            None,
            DIX9211,
            TAS3003,
            UCD9080,
            UCD9081,
            UCD90120A,
            UCD90124A,
            UCD90160A,

            /// <summary>
            /// Same value as None, so every None branch also applies to it; for instance
            /// DeviceTypeToString prints it as "NONE".
            /// </summary>
            TUSB_Unknown = None
        }

        /// <summary>
        /// Splits the nineteen devices that GetTargetType assigns to AIC3xxx into three groups: six
        /// TypeA, five TypeB and eight TypeC. Every other device, including the TAS, uDSP and sCPU
        /// ones, gets None. The IsMiniDSPType helpers below only compare this result, so moving a
        /// device between cases here changes them too.
        /// </summary>
        public static MiniDSPTargetType GetMiniDSPTargetType(DeviceType dev)
        {
            switch (dev)
            {
                case DeviceType.AIC3254:
                case DeviceType.AIC3253:
                case DeviceType.AIC3256:
                case DeviceType.DAC3220:
                case DeviceType.PCM51XX:
                case DeviceType.TAS3152:
                    return MiniDSPTargetType.TypeA;
                case DeviceType.ADC3001:
                case DeviceType.ADC3101:
                case DeviceType.TSC2117:
                case DeviceType.AIC36:
                case DeviceType.DAC31XX:
                    return MiniDSPTargetType.TypeB;
                case DeviceType.AIC3262A:
                case DeviceType.AIC3262B:
                case DeviceType.AIC3262D:
                case DeviceType.AIC3263:
                case DeviceType.AIC3266A:
                case DeviceType.AIC3268:
                case DeviceType.AIC3265A:
                case DeviceType.AIC3285A:
                    return MiniDSPTargetType.TypeC;
                default:
                    return MiniDSPTargetType.None;
            }
        }

        /// <summary>
        /// Builds a fresh list on each call, so callers may modify it. For the four targets that
        /// have a case, every listed device maps back to that target through GetTargetType; for
        /// example TAS5754 is listed under TAS3x0x and maps back to it. The other targets (sCPU,
        /// None, AIC3x, FixedPoint) get a one-element list holding DeviceType.None, not an empty
        /// list, even though GetTargetType(DeviceType.sCPU) returns TargetType.sCPU.
        /// </summary>
        public static List<DeviceType> GetDeviceTypes(TargetType tar)
        {
            List<DeviceType> types = new List<DeviceType>();
            switch (tar)
            {
                case TargetType.uDSP:
                    types.Add(DeviceType.uDSP01);
                    types.Add(DeviceType.uDSP02);
                    types.Add(DeviceType.uDSP03);
                    types.Add(DeviceType.uDSP04);
                    break;
                case TargetType.AIC3xxx:
                    types.Add(DeviceType.AIC3254);
                    types.Add(DeviceType.AIC3253);
                    types.Add(DeviceType.AIC3256);
                    types.Add(DeviceType.ADC3001);
                    types.Add(DeviceType.ADC3101);
                    types.Add(DeviceType.TSC2117);
                    types.Add(DeviceType.AIC36);
                    types.Add(DeviceType.AIC3262A);
                    types.Add(DeviceType.AIC3262B);
                    types.Add(DeviceType.AIC3262D);
                    types.Add(DeviceType.AIC3266A);
                    types.Add(DeviceType.AIC3263);
                    types.Add(DeviceType.AIC3268);
                    types.Add(DeviceType.DAC31XX);
                    types.Add(DeviceType.PCM51XX);
                    types.Add(DeviceType.TAS3152);
                    types.Add(DeviceType.DAC3220);
                    types.Add(DeviceType.AIC3265A);
                    types.Add(DeviceType.AIC3285A);
                    break;
                case TargetType.TAS3x0x:
                    types.Add(DeviceType.TAS3108);
                    types.Add(DeviceType.TAS3204);
                    types.Add(DeviceType.TAS3208);
                    types.Add(DeviceType.TAS3308);
                    types.Add(DeviceType.TAS5754);
                    break;
                case TargetType.TAS570x:
                    types.Add(DeviceType.TAS5705);
                    types.Add(DeviceType.TAS5706);
                    types.Add(DeviceType.TAS5707);
                    types.Add(DeviceType.TAS5708);
                    break;
                default:
                    types.Add(DeviceType.None);
                    break;
            }
            return types;
        }

        /// <summary>
        /// The family comes purely from the case lists: TAS5754 falls under TAS3x0x, while PCM51XX
        /// and TAS3152 fall under AIC3xxx. sCPU is the only device mapped to TargetType.sCPU. None
        /// and the members after it give TargetType.None.
        /// </summary>
        public static TargetType GetTargetType(DeviceType dev)
        {
            switch (dev)
            {
                case DeviceType.sCPU:
                    return TargetType.sCPU;
                case DeviceType.uDSP01:
                case DeviceType.uDSP02:
                case DeviceType.uDSP03:
                case DeviceType.uDSP04:
                    return TargetType.uDSP;
                case DeviceType.AIC3254:
                case DeviceType.ADC3001:
                case DeviceType.ADC3101:
                case DeviceType.TSC2117:
                case DeviceType.AIC36:
                case DeviceType.AIC3262A:
                case DeviceType.AIC3262B:
                case DeviceType.AIC3262D:
                case DeviceType.AIC3263:
                case DeviceType.AIC3266A:
                case DeviceType.AIC3268:
                case DeviceType.AIC3253:
                case DeviceType.AIC3256:
                case DeviceType.AIC3265A:
                case DeviceType.AIC3285A:
                case DeviceType.DAC31XX:
                case DeviceType.DAC3220:
                case DeviceType.PCM51XX:
                case DeviceType.TAS3152:
                    return TargetType.AIC3xxx;
                case DeviceType.TAS3108:
                case DeviceType.TAS3204:
                case DeviceType.TAS3208:
                case DeviceType.TAS3308:
                case DeviceType.TAS5754:
                    return TargetType.TAS3x0x;
                case DeviceType.TAS5705:
                case DeviceType.TAS5706:
                case DeviceType.TAS5707:
                case DeviceType.TAS5708:
                    return TargetType.TAS570x;
                default:
                    return TargetType.None;
            }
        }

        /// <summary>
        /// True for the six TypeA devices; like its two siblings it re-runs the
        /// GetMiniDSPTargetType switch on each call.
        /// </summary>
        public static bool IsMiniDSPTypeA(DeviceType dev)
        {
            return GetMiniDSPTargetType(dev) == MiniDSPTargetType.TypeA;
        }

        /// <summary>
        /// True for ADC3001, ADC3101, TSC2117, AIC36 and DAC31XX.
        /// </summary>
        public static bool IsMiniDSPTypeB(DeviceType dev)
        {
            return GetMiniDSPTargetType(dev) == MiniDSPTargetType.TypeB;
        }

        /// <summary>
        /// True for the three AIC3262 variants and the five other TypeC devices.
        /// </summary>
        public static bool IsMiniDSPTypeC(DeviceType dev)
        {
            return GetMiniDSPTargetType(dev) == MiniDSPTargetType.TypeC;
        }

        /// <summary>
        /// Implicit values: Legacy 0, Graphic 1, Custom 2.
        /// </summary>
        public enum ComponentDrawType
        {
            Legacy = 0,
            Graphic,
            Custom
        }

        /// <summary>
        /// Parses text ignoring case but, unlike the target and adapter parsers, throws
        /// ArgumentException for unknown text instead of returning None. Several spellings collapse
        /// onto one member: bare "AIC3262" gives AIC3262D, "PCM3070" gives AIC3254, and five names
        /// give PCM51XX. DeviceTypeToString prints member names, so "PCM5142" parses and prints
        /// back as "PCM51XX"; only the member names round-trip unchanged.
        /// </summary>
        public static DeviceType DeviceTypeFromString(string name)
        {
            switch (name.ToUpper())
            {
                case "SCPU":
                    return DeviceType.sCPU;
                case "UDSP01":
                    return DeviceType.uDSP01;
                case "UDSP02":
                    return DeviceType.uDSP02;
                case "UDSP03":
                    return DeviceType.uDSP03;
                case "UDSP04":
                    return DeviceType.uDSP04;
                case "TAS3108":
                    return DeviceType.TAS3108;
                case "TAS3204":
                    return DeviceType.TAS3204;
                case "TAS3208":
                    return DeviceType.TAS3208;
                case "TAS3308":
                    return DeviceType.TAS3308;
                case "TAS3152":
                    return DeviceType.TAS3152;
                case "AIC3254":
                    return DeviceType.AIC3254;
                case "ADC3001":
                    return DeviceType.ADC3001;
                case "ADC3101":
                    return DeviceType.ADC3101;
                case "TSC2117":
                    return DeviceType.TSC2117;
                case "AIC36":
                    return DeviceType.AIC36;
                case "AIC3262":
                    return DeviceType.AIC3262D;
                case "AIC3262A":
                    return DeviceType.AIC3262A;
                case "AIC3262B":
                    return DeviceType.AIC3262B;
                case "AIC3262D":
                    return DeviceType.AIC3262D;
                case "AIC3266A":
                    return DeviceType.AIC3266A;
                case "AIC3263":
                    return DeviceType.AIC3263;
                case "AIC3268":
                    return DeviceType.AIC3268;
                case "AIC3253":
                    return DeviceType.AIC3253;
                case "AIC3256":
                    return DeviceType.AIC3256;
                case "AIC3265A":
                    return DeviceType.AIC3265A;
                case "AIC3285A":
                    return DeviceType.AIC3285A;
                case "DAC31XX":
                    return DeviceType.DAC31XX;
                case "DAC3220":
                    return DeviceType.DAC3220;
                case "PCM5152":
                case "PCM5142":
                case "PCM5120":
                case "PCM51XX":
                case "TAS5766":
                    return DeviceType.PCM51XX;
                case "TAS5705":
                    return DeviceType.TAS5705;
                case "TAS5706":
                    return DeviceType.TAS5706;
                case "TAS5707":
                    return DeviceType.TAS5707;
                case "TAS5708":
                    return DeviceType.TAS5708;
                case "TAS5754":
                    return DeviceType.TAS5754;
                case "PCM3070":
                    return DeviceType.AIC3254;
                // This is the only text that yields None; "TUSB_Unknown" is not a case and throws.
                case "NONE":
                    return DeviceType.None;
                default:
                    // The message shows the input as given, before upper-casing.
                    throw new ArgumentException(string.Format("Unhandled device: {0}", name));
            }
        }

        /// <summary>
        /// Prints the member name for every device that DeviceTypeFromString can return, so parsing
        /// and then printing normalises alternative spellings. None prints in capitals as "NONE",
        /// unlike the "None" from the target and adapter printers, and the members after None
        /// throw.
        /// </summary>
        public static string DeviceTypeToString(DeviceType name)
        {
            switch(name)
            {
                case DeviceType.sCPU:
                    return "sCPU";
                case DeviceType.uDSP01:
                    return "uDSP01";
                case DeviceType.uDSP02:
                    return "uDSP02";
                case DeviceType.uDSP03:
                    return "uDSP03";
                case DeviceType.uDSP04:
                    return "uDSP04";
                case DeviceType.TAS3108:
                    return "TAS3108";
                case DeviceType.TAS3204:
                    return "TAS3204";
                case DeviceType.TAS3208:
                    return "TAS3208";
                case DeviceType.TAS3308:
                    return "TAS3308";
                case DeviceType.TAS3152:
                    return "TAS3152";
                case DeviceType.AIC3254:
                    return "AIC3254";
                case DeviceType.ADC3001:
                    return "ADC3001";
                case DeviceType.ADC3101:
                    return "ADC3101";
                case DeviceType.TSC2117:
                    return "TSC2117";
                case DeviceType.AIC36:
                    return "AIC36";
                case DeviceType.AIC3262A:
                    return "AIC3262A";
                case DeviceType.AIC3262B:
                    return "AIC3262B";
                case DeviceType.AIC3262D:
                    return "AIC3262D";
                case DeviceType.AIC3266A:
                    return "AIC3266A";
                case DeviceType.AIC3263:
                    return "AIC3263";
                case DeviceType.AIC3268:
                    return "AIC3268";
                case DeviceType.AIC3253:
                    return "AIC3253";
                case DeviceType.AIC3256:
                    return "AIC3256";
                case DeviceType.AIC3265A:
                    return "AIC3265A";
                case DeviceType.AIC3285A:
                    return "AIC3285A";
                case DeviceType.DAC31XX:
                    return "DAC31XX";
                case DeviceType.DAC3220:
                    return "DAC3220";
                case DeviceType.PCM51XX:
                    return "PCM51XX";
                case DeviceType.TAS5705:
                    return "TAS5705";
                case DeviceType.TAS5706:
                    return "TAS5706";
                case DeviceType.TAS5707:
                    return "TAS5707";
                case DeviceType.TAS5708:
                    return "TAS5708";
                case DeviceType.TAS5754:
                    return "TAS5754";
                case DeviceType.None:
                    return "NONE";
                default:
                    throw new ArgumentException(string.Format("Unhandled device: {0}", name));
            }
        }

        /// <summary>
        /// The nineteen AIC3xxx-target devices use AIC_TUSB1020B, and the TAS3x0x and TAS570x
        /// devices use TAS_TUSB3210. TAS5754 is the one exception: it alone uses TAS_TUSB1020B,
        /// although GetTargetType groups it with TAS3108. uDSP, sCPU, None and the later members
        /// return None, and no device maps to Aardvark.
        /// </summary>
        public static USBType GetUSBType(DeviceType dev)
        {
            switch (dev)
            {
                case DeviceType.AIC3254:
                case DeviceType.ADC3001:
                case DeviceType.ADC3101:
                case DeviceType.TSC2117:
                case DeviceType.AIC36:
                case DeviceType.AIC3262A:
                case DeviceType.AIC3262B:
                case DeviceType.AIC3262D:
                case DeviceType.AIC3263:
                case DeviceType.AIC3266A:
                case DeviceType.AIC3268:
                case DeviceType.AIC3253:
                case DeviceType.AIC3256:
                case DeviceType.AIC3265A:
                case DeviceType.AIC3285A:
                case DeviceType.DAC31XX:
                case DeviceType.DAC3220:
                case DeviceType.PCM51XX:
                case DeviceType.TAS3152:
                    return USBType.AIC_TUSB1020B;
                case DeviceType.TAS3108:
                case DeviceType.TAS3204:
                case DeviceType.TAS3208:
                case DeviceType.TAS3308:
                case DeviceType.TAS5705:
                case DeviceType.TAS5706:
                case DeviceType.TAS5707:
                case DeviceType.TAS5708:
                    return USBType.TAS_TUSB3210;
                case DeviceType.TAS5754:
                    return USBType.TAS_TUSB1020B;
                default:
                    return USBType.None;
            }
        }

        /// <summary>
        /// Returns 0x30 for seventeen of the AIC3xxx-target devices and 0x68 for all nine TAS3x0x
        /// and TAS570x devices. PCM51XX and TAS3152 get their own values, 0x98 and 0x9e. Any other
        /// device, such as uDSP01 or sCPU, leaves the switch and gets 0xFF, a value no listed
        /// device uses.
        /// </summary>
        public static byte GetDefaultI2CSlaveAddress(DeviceType dev)
        {
            switch (dev)
            {
                case DeviceType.AIC3254:
                case DeviceType.ADC3001:
                case DeviceType.ADC3101:
                case DeviceType.TSC2117:
                case DeviceType.AIC36:
                case DeviceType.AIC3262A:
                case DeviceType.AIC3262B:
                case DeviceType.AIC3262D:
                case DeviceType.AIC3263:
                case DeviceType.AIC3266A:
                case DeviceType.AIC3268:
                case DeviceType.AIC3253:
                case DeviceType.AIC3256:
                case DeviceType.AIC3265A:
                case DeviceType.AIC3285A:
                case DeviceType.DAC31XX:
                case DeviceType.DAC3220:
                    return 0x30;
                case DeviceType.TAS3108:
                case DeviceType.TAS3204:
                case DeviceType.TAS3208:
                case DeviceType.TAS3308:
                case DeviceType.TAS5705:
                case DeviceType.TAS5706:
                case DeviceType.TAS5707:
                case DeviceType.TAS5708:
                case DeviceType.TAS5754:
                    return 0x68;
                case DeviceType.PCM51XX:
                    return 0x98;
                case DeviceType.TAS3152:
                    return 0x9e;
            }
            return 0xFF;
        }

        /// <summary>
        /// Returns true only for the four even values 0x98, 0x9a, 0x9c and 0x9e; an odd neighbour
        /// such as 0x99 gives false. Takes an int, so a byte from GetDefaultI2CSlaveAddress can be
        /// passed directly. PCM51XX's 0x98 and TAS3152's 0x9e return true, while 0x30, 0x68 and
        /// 0xFF return false.
        /// </summary>
        public static bool TargetNeedsIncrementBit(int i2cAddr)
        {
            switch (i2cAddr)
            {
                case 0x98:
                case 0x9a:
                case 0x9c:
                case 0x9e:
                    return true;
            }
            return false;
        }
        #endregion

        #region WaveFileInput/Enums
        /// <summary>
        /// Implicit values 0 to 10 in declaration order; DACModulatorOutput is 10.
        /// </summary>
        public enum WaveFileInputType_miniDSP
        {
            ADCPrimaryInput,
            ADCSecondaryInput,
            ADCPrimaryOutput,
            DACPrimaryInput,
            DACPrimaryOutput,
            DACPrimary2Output,
            DACSecondaryInput,
            DACSecondaryOutput,
            DACTertiaryInput,
            DACTertiaryOutput,
            DACModulatorOutput
        }

        /// <summary>
        /// Sixteen members in four blocks of four (digital in, digital out, analog in, analog out),
        /// numbered 0 to 15, so DigitalOutputPair1 is 4 and AnalogInputPair1 is 8.
        /// </summary>
        public enum WaveFileInputType_DAP
        {
            DigitalInputPair1,
            DigitalInputPair2,
            DigitalInputPair3,
            DigitalInputPair4,
            DigitalOutputPair1,
            DigitalOutputPair2,
            DigitalOutputPair3,
            DigitalOutputPair4,
            AnalogInputPair1,
            AnalogInputPair2,
            AnalogInputPair3,
            AnalogInputPair4,
            AnalogOutputPair1,
            AnalogOutputPair2,
            AnalogOutputPair3,
            AnalogOutputPair4
        }
        #endregion

        /// <summary>
        /// Uses reflection to find the field named by value.ToString(), then returns the first
        /// DescriptionAttribute's text, or the name itself when there is none. None of the enums
        /// declared in this class carry the attribute, so for them the result is the member name.
        /// When several names share a value, ToString may return any of them, so the field looked
        /// up can be an alias rather than the primary.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());

            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0) return attributes[0].Description;
            return value.ToString();
        }

        /// <summary>
        /// Accepts two spellings per processor, ignoring case: "ADC" or "MINIDSP_A" give ADC, and
        /// "DAC" or "MINIDSP_D" give DAC. Dec32 and Mart have no text form here, so "DEC32" throws
        /// ArgumentException like any unknown name.
        /// </summary>
        public static AICTargetProcessor AICTargetProcessorFromString(string name)
        {            
            switch (name.ToUpper())
            {
                case "ADC":
                case "MINIDSP_A":
                    return AICTargetProcessor.ADC;
                case "DAC":
                case "MINIDSP_D":
                    return AICTargetProcessor.DAC;
            }

            throw new ArgumentException(string.Format("Unhandled device: {0}", name));
        }

        /// <summary>
        /// Only the three miniDSP_A codes (0x03, 0x04, 0x09) give ADC, and so do their aliases such
        /// as ADC_PROG, COEF_A and RAM_A. Every other value gives DAC, including ADC_COEFF_PRIMARY
        /// (0x0B), ADC_COEFF_SECONDARY, Dec32, Mart and NONE.
        /// </summary>
        public static AICTargetProcessor AICTargetProcessorFromAICMemorySelect(AICMemorySelect memSelect)
        {
            switch (memSelect)
            {
                case AICMemorySelect.miniDSP_A_Instr:
                case AICMemorySelect.miniDSP_A_Coef:
                case AICMemorySelect.miniDSP_A_Data:
                    return AICTargetProcessor.ADC;
            }
            // default to DAC
            return AICTargetProcessor.DAC;
        }

        /// <summary>
        /// Result of a host-side adapter call (TASPeeker.SetTargetIP).
        /// </summary>
        public enum HostStatus
        {
            /// <summary>
            /// The sole named value; any other status number has no name, so ToString on it gives
            /// the number.
            /// </summary>
            Success = 0
        }

        /// <summary>
        /// Byte-backed with values 0 and 1; Primary and Secondary compare equal to BufferA and
        /// BufferB.
        /// </summary>
        public enum AICCoefBuffer : byte
        {
            BufferA = 0,
            BufferB,

            Primary = BufferA,
            Secondary = BufferB
        }
        /// <summary>
        /// Byte-backed values 0 to 3. The second block aliases them in the same order, so Single is
        /// 0, Dual is 1, CoefA is 2 and CoefB is 3.
        /// </summary>
        public enum AICCoefArea : byte
        {
            Coef = 0,
            Coef0,
            Coef1,
            Coef2,

            Single = Coef,
            Dual = Coef0,
            CoefA = Coef1,
            CoefB = Coef2
        }
        /// <summary>
        /// Explicit byte values 0 to 3, so reordering the members does not change them; ADC_miniDSP
        /// is another name for ADC (0).
        /// </summary>
        public enum AICTargetProcessor : byte
        {
            ADC = 0,
            DAC = 1,
            Dec32 = 2,
            Mart = 3,

            ADC_miniDSP = ADC
        }
        /// <summary>
        /// Each primary member carries an explicit byte code; 0x01, 0x02, 0x05 and 0x06 have no
        /// member, and NONE is 0xFF. The aliases reuse only the six miniDSP codes; for example
        /// DAC_COEFF, COEF_B and miniDSP_D_Coef are all 0x08.
        /// </summary>
        public enum AICMemorySelect : byte
        {
            miniDSP_A_Instr = 0x03,
            miniDSP_A_Coef = 0x04,
            miniDSP_D_Instr = 0x07,
            miniDSP_D_Coef = 0x08,
            miniDSP_A_Data = 0x09,
            miniDSP_D_Data = 0x0A,
            ADC_COEFF_PRIMARY = 0x0B,
            ADC_COEFF_SECONDARY = 0x0C,
            DAC_COEFF_PRIMARY = 0x0D,
            DAC_COEFF_SECONDARY = 0x0E,
            Dec32 = 0x0F,
            Mart = 0x10,
            NONE = 0xFF,

            // The names other parts use for the same memories.
            ADC_PROG = miniDSP_A_Instr,
            ADC_COEFF = miniDSP_A_Coef,
            ADC_REG = miniDSP_A_Data,
            DAC_PROG = miniDSP_D_Instr,
            DAC_COEFF = miniDSP_D_Coef,
            INSTR_A = miniDSP_A_Instr,
            COEF_A = miniDSP_A_Coef,
            RAM_A = miniDSP_A_Data,
            INSTR_B = miniDSP_D_Instr,
            COEF_B = miniDSP_D_Coef,
            RAM_B = miniDSP_D_Data
        }

        /// <summary>
        /// Codes are explicit and not in ascending order (DspFIRData 0x20 comes before DspFIRCoef
        /// 0x10), so declaration order carries no meaning. No two primary members share a code.
        /// Only the six aliases at the end reuse values; for example DspMicroProg is 0x07, like
        /// MicroProg.
        /// </summary>
        public enum TASMemorySelect : byte
        {
            DspCoef = 0x01,
            DspData = 0x02,
            DspDelay = 0x03,
            MicroIData = 0x04,
            MicroXData = 0x05,
            MicroSFR = 0x06,
            MicroProg = 0x07,
            DspProg = 0x08,
            DspHiData = 0x09,
            DspHiCoef = 0x0A,
            DspFIRData = 0x20,
            DspFIRCoef = 0x10,
            DspForegroundCoef = 0x0B,
            DspIRAM = 0x0C,
            AdcFine = 0x30,
            AdcCoaese = 0x31,
            DacFine = 0x32,
            DacCoaese = 0x33,
            AdcOld = 0x34,
            DacOld = 0x35,
            EEPROMCoef = 0x40,
            Param = 0x41,
            UniversalAddress = 0x42,
            UniversalData = 0x43,
            BIQUAD_COEF = 0x44,
            BIQUAD_ADDR = 0x45,

            // The names TASPeeker uses for the same memories.
            DspMicroProg = MicroProg,
            DspMiniDSPCoef = DspCoef,
            DspMicroIX = MicroIData,
            DspMicroDX = MicroXData,
            DspMiniDSPHi = DspHiData,
            DspFIRCoefAdap = DspFIRCoef
        }
        /// <summary>
        /// Low is 0, Hi is 1, and Undetermined takes the next implicit value, 2.
        /// </summary>
        public enum TASArea : byte
        {
            Low = 0,
            Hi = 1,
            Undetermined
        }

        /// <summary>
        /// Three memories at 0 to 2 plus NONE at 0xFF; Instruction, Coefficient and Data are
        /// aliases of Code, X and Y.
        /// </summary>
        public enum uDSPMemorySelect : byte
        {
            Code = 0x00,
            X = 0x01,
            Y = 0x02,
            NONE = 0xFF,

            Instruction = Code,
            Coefficient = X,
            Data = Y
        }

        public enum ComponentInterfaceType
        {
            I2C,
            DirectMemory,
            UDSPDirectMemory,
            None
        }

        /// <summary>
        /// Code is 0, Data is 1 and NONE is 0xFF; Coefficient aliases Code (value 0), not Data.
        /// </summary>
        public enum sCPUMemorySelect : byte
        {
            Code = 0x00,
            Data = 0x01,
            NONE = 0xFF,

            Coefficient = Code
        }

        /// <summary>
        /// Values are positions, not rates: Rate8 is 0, Rate44 is 7, Rate48 is 8 and Custom is 13.
        /// Casting a member to int therefore gives an index into this list rather than a rate
        /// number.
        /// </summary>
        public enum SupportedRates
        {
            Rate8 = 0,
            Rate11,
            Rate12,
            Rate16,
            Rate22,
            Rate24,
            Rate32,
            Rate44,
            Rate48,
            Rate88,
            Rate96,
            Rate176,
            Rate192,
            Custom
        }

        public enum GdeWindowType
        {
            Components,
            Properties,
            DSPSourceCode,
            PanZoom,
            Output,
            Resources,
            DelayMemory,
            CommandWindow
        }

        public enum DrawEvents
        {
            MouseDown,
            MouseMove,
            MouseUp,
            MouseClick,
            MouseWheel,
            Hover,
            PropertyChanged,
            Timer
        }

        /// <summary>
        /// Implicit values 0 to 19 from ViewSelect; ConfigurationConfigs is 19.
        /// </summary>
        public enum GdeToolbarType
        {
            ViewSelect = 0,
            ViewPanZoom,
            ViewGrid,
            ViewZoom,
            ViewMagnification,
            ViewRichText,
            ViewImage,
            ViewWriteState,
            FormatFontFamily,
            FormatFontSize,
            FormatBold,
            FormatItalic,
            FormatUnderline,
            FormatAlignLeft,
            FormatAlignCenter,
            FormatAlignRight,
            FormatFrontColor,
            FormatSubscript,
            FormatSuperscript,
            ConfigurationConfigs
        }

        /// <summary>
        /// The blank lines between menu groups do not restart numbering. FileExit is 11, so
        /// EditUndo continues at 12, ViewComponents is 20, BuildGenerateCode 29, ToolsI2COverview
        /// 34 and HelpAbout 45.
        /// </summary>
        public enum GdeMenuItem
        {
            FileNew = 0,
            FileOpen,
            FileOpenROM,
            FileLoadPropSettings,
            FileClose,
            FileSave,
            FileSaveAs,
            FilePageSetup,
            FilePrintPreview,
            FilePrint,
            FileRecentFiles,
            FileExit,

            EditUndo,
            EditRedo,
            EditSelectAll,
            EditCut,
            EditCopy,
            EditPaste,
            EditDelete,
            EditFindComponent,

            ViewComponents,
            ViewProperty,
            ViewDspSourceCode,
            ViewPanZoom,
            ViewOutput,
            ViewResources,
            ViewDelayMemory,
            ViewRuler,
            ViewControls,

            BuildGenerateCode,
            BuildDownloadCode,
            BuildRun,
            BuildSystemBuild,
            BuildWriteState,

            ToolsI2COverview,
            ToolsI2CCommand,
            ToolsProbePoints,
            ToolsI2CMemory,
            ToolsI2CLogging,
            ToolsConfigurationEditor,
            ToolsOptions,
            ToolsSwitchFramework,

            HelpContents,
            HelpReleaseNotes,
            HelpTipOfDay,
            HelpAbout
        }

        /// <summary>
        /// Four capabilities with implicit values 0 to 3; the trailing comma after
        /// ProbePointSupport adds no member.
        /// </summary>
        public enum TargetCapability
        {
            // Delay Capability
            DelayMemorySupport,

            // Configuration Editor Capability
            ConfigurationSupport,

            // Allow multiple sample rates
            MultipleSampleRateSupport,

            // Allow probe points
            ProbePointSupport,
        }

        #region Default Coefficient Selection
        /// <summary>
        /// Returns a new list of TAS3204, TAS3208, TAS3308 and TAS5754 on every call. TAS3108 is
        /// not included, though it belongs to the same TAS3x0x target.
        /// </summary>
        public static List<DeviceType> Beethoven()
        {
            List<DeviceType> l = new List<DeviceType>();
            l.Add(Enums.DeviceType.TAS3204);
            l.Add(Enums.DeviceType.TAS3208);
            l.Add(Enums.DeviceType.TAS3308);
            l.Add(Enums.DeviceType.TAS5754);
            return l;
        }

        /// <summary>
        /// Rebuilds the Beethoven list for every check and tests membership; for example TAS5754
        /// gives true and TAS3108 gives false.
        /// </summary>
        public static bool IsBeethoven(DeviceType dev)
        {
            bool b = Beethoven().Contains(dev);
            return b;
        }

        /// <summary>
        /// True only for TAS3204; every other device, including the other three Beethoven devices,
        /// returns false.
        /// </summary>
        public static bool DefaultCoefZeroImage(DeviceType dev)
        {
            switch (dev)
            {
                case DeviceType.TAS3204:
                    return true;
            }
            return false;
        }
        #endregion

    }
}
