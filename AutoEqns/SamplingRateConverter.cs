/*
 * Translates between sample-rate names, values of SupportedRates and rates in hertz. The string
 * lookup uses a table built once in the static constructor, while the other two methods map enum
 * to hertz and hertz to enum with switch statements. An unknown name yields 0, but an unlisted
 * enum value falls back to 44100 Hz and an unlisted hertz value falls back to Rate44.
 */
using System;
using System.Collections.Generic;
using static CalteZa.Common.Enums;

namespace AutoEq_ns
{
    public static class SamplingRateConverter
    {
        #region Variable declaration
        /// <summary>
        /// Keyed by SupportedRates member names, with the rate in hertz as value; filled once by
        /// the static constructor and only read afterwards.
        /// </summary>
        private static readonly Dictionary<string, int> enumsSamplingRateList;  
        #endregion Variable declaration

        #region ctor
        static SamplingRateConverter()
        {
            enumsSamplingRateList = new Dictionary<string, int>
            {
                { "Rate8", 8000 }, { "Rate11", 11025}, { "Rate12", 12000}, {"Rate16", 16000},
				{ "Rate22", 22050}, { "Rate24", 24000 }, {"Rate32", 32000}, { "Rate44", 44100},
				{ "Rate48", 48000}, { "Rate88", 88200}, { "Rate96", 96000}, { "Rate176", 176400},
				{ "Rate192", 192000}
			};
        }
        #endregion ctor

        #region Converter Methods
        /// <summary>
        /// Converts the name of the member from CalteZa.Common.Enums.SupportedRates to its 32-bit signed integer equivalent.
        /// </summary>
        /// <param name="enumSamplingRate">
        /// Name of the member of CalteZa.Common.Enums.SupportedRates e.g. "Rate44" etc.
        /// </param>
        /// <returns>32-bit signed integer equivalent to the name of the member of CalteZa.Common.Enums.SupportedRates</returns>
        public static int ToInt32(string enumSamplingRate)
        {
            int value;
            // TryGetValue leaves value at 0 when the name is absent, so an unknown name such as
            // "Rate45" returns 0 rather than throwing; a null name throws ArgumentNullException.
            enumsSamplingRateList.TryGetValue(enumSamplingRate, out value);
            return value;
        }
        /// <summary>
        /// Converts the CalteZa.Common.Enums.SupportedRates value to its 32-bit signed integer equivalent
        /// </summary>
        /// <param name="value">CalteZa.Common.Enums.SupportedRates value</param>
        /// <returns>32-bit signed interger equivalent to the member's value</returns>
        public static int ToInt32(SupportedRates value)
        {
            // Unlike the string overload, any value not listed here falls back to 44100 instead of
            // 0.
            switch (value)
            {
                case SupportedRates.Rate8: return 8000;
                case SupportedRates.Rate11: return 11025;
                case SupportedRates.Rate16: return 16000;
                case SupportedRates.Rate22: return 22050;
                case SupportedRates.Rate24: return 24000;
                case SupportedRates.Rate32: return 32000;
                case SupportedRates.Rate44: return 44100;
                case SupportedRates.Rate48: return 48000;
                case SupportedRates.Rate88: return 88200;
                case SupportedRates.Rate96: return 96000;
                case SupportedRates.Rate176: return 176400;
                case SupportedRates.Rate192: return 192000;
                default: return 44100;
            }
        }
        public static SupportedRates ToEnumsSamplingRate(int value)
        {
            // Only exact hertz values match; anything else, for example 44000, maps to Rate44, so
            // converting such a rate back with ToInt32 gives 44100.
            switch (value)
            {
                case 8000: return SupportedRates.Rate8;
                case 11025: return SupportedRates.Rate11;
                case 16000: return SupportedRates.Rate16;
                case 22050: return SupportedRates.Rate22;
                case 24000: return SupportedRates.Rate24;
                case 32000: return SupportedRates.Rate32;
                case 44100: return SupportedRates.Rate44;
                case 48000: return SupportedRates.Rate48;
                case 88200: return SupportedRates.Rate88;
                case 96000: return SupportedRates.Rate96;
                case 176400: return SupportedRates.Rate176;
                case 192000: return SupportedRates.Rate192;
                default: return SupportedRates.Rate44;
            }
        }
        #endregion Converter Methods
    }
}
