using System;

namespace AutoEq_ns
{
    public static class Util
    {
        /// <summary>
        /// Converts the canonical Decimal Numeral System to base-16 hexadecimal string.
        /// </summary>
        /// <param name="decValue">The decimal string to be converted to hexcadecimal.</param>
        /// <returns>Hexadecimal string</returns>
        public static string ConvertDecToHexString(string decValue)
        {
            return Convert.ToString( Convert.ToInt32(decValue), 16);
        }

        /// <summary>
        /// Converts the hexdecimal string to a decimal string
        /// </summary>
        /// <param name="hexValue">The hexadecimal string to be converted to decimal.</param>
        /// <returns>Decimal string</returns>
        public static string ConvertHexToDecString(string hexValue)
        {
            return Convert.ToInt32(hexValue, 16).ToString();
        }
    }
}
