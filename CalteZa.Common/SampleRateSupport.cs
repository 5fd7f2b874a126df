/*
 * Converts between the SampleRate enum, its rate in samples per second, its member-name string and
 * its display text. GetRateValue and GetRateFromLong undo each other, as do GetStringFromRate and
 * GetRateFromString, so a rate saved as a name or a number reads back as the same member. RateAll
 * and any input that matches no case make these four converters throw NotImplementedException.
 * GetEnumDescription works on any enum and reads the Description attribute that gives each rate
 * its display text.
 */
namespace CalteZa.Common
{
    public class SampleRateSupport
    {
        public enum SampleRate
        {
            /// <summary>
            /// RateAll has no Description and no case in any converter, so GetRateValue or
            /// GetStringFromRate throw when given it.
            /// </summary>
            RateAll = 0,
            [System.ComponentModel.Description("8kHz")] Rate8        = 1,
            [System.ComponentModel.Description("11.025kHz")]  Rate11 = 2,
            [System.ComponentModel.Description("16kHz")] Rate16      = 3,
            [System.ComponentModel.Description("22.050kHz")]  Rate22 = 4,
            [System.ComponentModel.Description("24kHz")] Rate24      = 5,
            [System.ComponentModel.Description("32kHz")] Rate32      = 6,
            [System.ComponentModel.Description("44.1kHz")]  Rate44       = 7,
            [System.ComponentModel.Description("48kHz")] Rate48      = 8, 
            [System.ComponentModel.Description("88.2kHz")]  Rate88       = 9,
            [System.ComponentModel.Description("96kHz")] Rate96      = 10,
            [System.ComponentModel.Description("176.4kHz")]  Rate176     = 11,
            [System.ComponentModel.Description("192kHz")] Rate192     = 12
        }

        /// <summary>
        /// Returns the rate in hertz; for example, Rate44 gives 44100 and Rate176 gives 176400.
        /// </summary>
        public static int GetRateValue(SampleRate rate)
        {
            switch (rate)
            {
                case SampleRate.Rate8:   return 8000;
                case SampleRate.Rate11:  return 11025;
                case SampleRate.Rate16:  return 16000;
                case SampleRate.Rate22:  return 22050;
                case SampleRate.Rate24:  return 24000;
                case SampleRate.Rate32:  return 32000;
                case SampleRate.Rate44:  return 44100;
                case SampleRate.Rate48:  return 48000;
                case SampleRate.Rate88:  return 88200;
                case SampleRate.Rate96:  return 96000;
                case SampleRate.Rate176: return 176400;
                case SampleRate.Rate192: return 192000;
            }

            // Reached for RateAll, or for any integer cast to SampleRate outside 1 to 12.
            throw new System.NotImplementedException("Invalid sample rate.");
        }

        /// <summary>
        /// Each result equals the member's own name, so GetRateFromString turns "Rate22" back into
        /// Rate22.
        /// </summary>
        public static string GetStringFromRate(SampleRate rate)
        {
            switch (rate)
            {
                case SampleRate.Rate8: return "Rate8";
                case SampleRate.Rate11: return "Rate11";
                case SampleRate.Rate16: return "Rate16";
                case SampleRate.Rate22: return "Rate22";
                case SampleRate.Rate24: return "Rate24";
                case SampleRate.Rate32: return "Rate32";
                case SampleRate.Rate44: return "Rate44";
                case SampleRate.Rate48: return "Rate48";
                case SampleRate.Rate88: return "Rate88";
                case SampleRate.Rate96: return "Rate96";
                case SampleRate.Rate176: return "Rate176";
                case SampleRate.Rate192: return "Rate192";
            }

            throw new System.NotImplementedException("Invalid sample rate.");
        }

        public static SampleRate GetRateFromString(string rateString)
        {
            // Matching is exact and case-sensitive: "rate8", " Rate8" or null match no case and
            // reach the throw.
            switch (rateString)
            {
                case "Rate8": return SampleRate.Rate8;
                case "Rate11": return SampleRate.Rate11;
                case "Rate16": return SampleRate.Rate16;
                case "Rate22": return SampleRate.Rate22;
                case "Rate24": return SampleRate.Rate24;
                case "Rate32": return SampleRate.Rate32;
                case "Rate44": return SampleRate.Rate44;
                case "Rate48": return SampleRate.Rate48;
                case "Rate88": return SampleRate.Rate88;
                case "Rate96": return SampleRate.Rate96;
                case "Rate176": return SampleRate.Rate176;
                case "Rate192": return SampleRate.Rate192;
            }

            throw new System.NotImplementedException("Invalid sample rate string.");
        }

        /// <summary>
        /// Only exact rates match: 44000 throws rather than rounding to Rate44, while 192000 gives
        /// Rate192.
        /// </summary>
        public static SampleRate GetRateFromLong(long rate)
        {
            switch (rate)
            {
                case 8000: return SampleRate.Rate8;
                case 11025: return SampleRate.Rate11;
                case 16000: return SampleRate.Rate16;
                case 22050: return SampleRate.Rate22;
                case 24000: return SampleRate.Rate24;
                case 32000: return SampleRate.Rate32;
                case 44100: return SampleRate.Rate44;
                case 48000: return SampleRate.Rate48;
                case 88200: return SampleRate.Rate88;
                case 96000: return SampleRate.Rate96;
                case 176400: return SampleRate.Rate176;
                case 192000: return SampleRate.Rate192;
            }

            throw new System.NotImplementedException("Invalid sample rate value given.");
        }

        public static string GetEnumDescription(System.Enum value)
        {
            // Finds the enum's field by the name that ToString gives, so the attribute is read
            // from that named member.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());

            System.ComponentModel.DescriptionAttribute[] attributes =
                (System.ComponentModel.DescriptionAttribute[])fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            // The first DescriptionAttribute is used; for example, Rate44 gives "44.1kHz" and
            // Rate22 gives "22.050kHz".
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                // Members without a Description fall back to their name; for example, RateAll
                // gives "RateAll".
                return value.ToString();
            }
        }
    }
}
