/*
 * Turns a double into its exact decimal text. It splits the IEEE 754 bits into sign, exponent and
 * mantissa, then multiplies them out with BigInteger, so no step rounds.
 */
using System;
using System.Globalization;
using System.Numerics;

namespace CalteZa.Common
{
    /// <summary>
    /// Writes a double as its exact decimal expansion, in invariant digits and never with an
    /// exponent, so that the fixed-point parsers can read it back without rounding.
    /// </summary>
    public static class DoubleConverter
    {
        public static string ToExactString(double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                return d.ToString(CultureInfo.InvariantCulture);
            }
            long bits = BitConverter.DoubleToInt64Bits(d);
            bool negative = bits < 0;
            int exponent = (int)((bits >> 52) & 0x7FF);
            long mantissa = bits & 0xFFFFFFFFFFFFFL;
            // A biased exponent of 0 marks a subnormal, which has no implicit leading 1 bit and
            // uses the same scale as exponent 1.
            if (exponent == 0)
            {
                exponent++;
            }
            else
            {
                mantissa |= 1L << 52;
            }
            // 1075 is the bias 1023 plus the 52 mantissa bits, so the value is mantissa times 2 to
            // the power exponent.
            exponent -= 1075;
            // Zero and negative zero both end here as "0".
            if (mantissa == 0)
            {
                return "0";
            }
            // Dropping trailing zero bits keeps the decimal places minimal. For 0.5, mantissa 2^52
            // with exponent -53 becomes 1 with -1, and 1*5 is "5".
            while ((mantissa & 1) == 0)
            {
                mantissa >>= 1;
                exponent++;
            }
            string digits;
            if (exponent >= 0)
            {
                digits = (new BigInteger(mantissa) << exponent).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // m / 2^n = m * 5^n / 10^n
                string scaled = (new BigInteger(mantissa) * BigInteger.Pow(5, -exponent)).ToString(CultureInfo.InvariantCulture);
                int decimals = -exponent;
                if (scaled.Length <= decimals)
                {
                    // Pads so that at least one digit precedes the point: "5" with one decimal
                    // becomes "05", giving "0.5".
                    scaled = new string('0', decimals - scaled.Length + 1) + scaled;
                }
                digits = scaled.Substring(0, scaled.Length - decimals) + "." + scaled.Substring(scaled.Length - decimals);
            }
            return negative ? "-" + digits : digits;
        }
    }
}
