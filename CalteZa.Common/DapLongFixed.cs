namespace CalteZa.Common
{
    using System;
    using System.Xml.Serialization;
    using CalteZa.Utilities;

    /// <summary>
    /// This class encapsulates all of the "DapLongFixed" methods, constructors and properties.
    /// This class extends FixedPoint.
    /// </summary>
    /// <remarks>
    /// This class encapsulates all of the "DapLongFixed" operations and number bit configurations.
    /// The auto generated C parameters and variables are declared using this type since it
    /// allows for strict control over all fractional "long" calculations.
    /// </remarks>
    [Serializable]
    [XmlRoot(ElementName = "longfp")]
    public class DapLongFixed : FixedPoint
    {
        #region Private static constant members

        /// <summary>
        /// The number of bits to partition the whole number on the left of the
        /// radix point depending on the product type.
        /// </summary>
        private static int numLongWholeBits = BuildConfig.Product == BuildConfig.ProductType.MM ? 25 : 3;

        /// <summary>
        /// The number of bits to partition the fractional number on the right of the
        /// radix point depending on the product type.
        /// </summary>
        private static int numLongFractionBits = BuildConfig.Product == BuildConfig.ProductType.MM ? 23 : 29;

        /// <summary>
        /// The max whole number in the range of 0 to the max number of an DapLongFixed type.
        /// </summary>
        public static int MaxWhole = (1 << (numLongWholeBits - 1)) - 1;

        /// <summary>
        /// The max fractional number in the range of 0 to the max number of an DapLongFixed type.
        /// </summary>
        public static int MaxFraction = (1 << numLongFractionBits) - 1;

        /// <summary>
        /// The min whole number in the range of min number of an DapLongFixed type to 0.
        /// </summary>
        public static int MinWhole = -(1 << (numLongWholeBits - 1));

        /// <summary>
        /// The min fractional number in the range of min number of an DapLongFixed type to 0.
        /// </summary>
        public static int MinFraction = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for <b>DapLongFixed</b>.
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "DapLongFixed" value with "0.0".
        /// </remarks>
        public DapLongFixed()
            : base(numLongWholeBits, numLongFractionBits)
        {
        }

        /// <summary>
        /// Constructor for <b>DapLongFixed</b>.
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "DapLongFixed" value with the specified number.
        /// </remarks>
        /// <param name="fp">The double precision string representation to use as the fixed point number.</param>
        public DapLongFixed(string fp)
            : base(numLongWholeBits, numLongFractionBits, fp)
        {
        }

        /// <summary>
        /// Constructor for <b>DapLongFixed</b> that uses the specified whole and fractional parts.
        /// </summary>
        /// <remarks>
        /// This constructor uses the product specific number of bits for whole values before (to the left of)
        /// the decimal point and for fractional values after the decimal point.
        /// </remarks>
        /// <param name="whole">The integer part (left side of the decimal point) of the number.</param>
        /// <param name="fraction">The fractional portion of the number, converted to a <c>int</c>. Must be <c>&lt;(1 &lt;&lt; numLongFractionBits)</c>.</param>
        public DapLongFixed(int whole, int fraction)
            : base(numLongWholeBits, numLongFractionBits, whole, (long)fraction)
        {
        }

        /// <summary>
        /// Constructor for <b>DapLongFixed</b> that uses the <c>long</c> value.
        /// <param name="number">The number to use as the fixed point number.</param>
        /// </summary>
        public DapLongFixed(long number)
            : base(numLongWholeBits, numLongFractionBits, number)
        {
        }

        /// <summary>
        /// Constructor for <b>DapLongFixed</b> that uses the <c>ulong</c> value.
        /// <param name="number">The number to use as the fixed point number.</param>
        /// </summary>
        public DapLongFixed(ulong number)
            : base(numLongWholeBits, numLongFractionBits, number)
        {
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Checks that the whole part lies in the range of a DapLongFixed type.
        /// </summary>
        protected override void validate_whole()
        {
            // The message formats the limits as new DapLongFixed instances. Those pass this same
            // check, so building the message does not recurse.
            if (this.Whole < MinWhole || this.Whole > MaxWhole)
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new DapLongFixed(MinWhole, MinFraction),
                    new DapLongFixed(MaxWhole, MaxFraction));
                throw new ArgumentException(minmax);
            }
        }

        /// <summary>
        /// Checks that the fraction part lies in the range of a DapLongFixed type.
        /// </summary>
        protected override void validate_fraction()
        {
            if (this.Fraction < MinFraction || this.Fraction > MaxFraction)
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new DapLongFixed(MinWhole, MinFraction),
                    new DapLongFixed(MaxWhole, MaxFraction));
                throw new ArgumentException(minmax);
            }
        }
        #endregion

        #region Public methods and conversions
        /// <summary>
        /// Converts this object to a long value ("C/Traditional long").
        /// </summary>
        /// <returns>A <c>long</c> value which represents this fixed point number.</returns>
        public long ToLong()
        {
            // A negative whole part sign-extends. The final mask keeps the layout's total bits, so
            // the result is the raw pattern in the low bits with zeros above.
            long val = this.Whole;
            val <<= DapLongFixed.numLongFractionBits;
            // The fraction is cast to uint before the OR, so only its low 32 bits can be set. That
            // is enough for the 23- and 29-bit fraction widths.
            val |= (uint)this.Fraction;
            return val & ((1L << (numLongWholeBits + numLongFractionBits)) - 1);
        }
        #endregion

        #region DapLongFixed arithmetic operators
        /// <summary>
        /// Divides the first number by the second number.
        /// </summary>
        /// <param name="dividend">The value to divide (left side of the division symbol).</param>
        /// <param name="divisor">The value to divide by (right side of the division symbol).</param>
        /// <returns>The result of divisor / divisor.</returns>
        /// <remarks>
        /// This method handles whether or not the dividend is negative. If it is, it flips
        /// the sign and performs the division operation, and then flips the sign back to
        /// negative and returns the value. If the dividend is not negative, it performs
        /// the division operation as required.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">Parameter was less than or equal to zero.</exception>
        public static long operator /(DapLongFixed dividend, DapLongFixed divisor)
        {
            // The MM layout is 25.23 (min -16777216) and the other layout is 3.29 (min -4). Each
            // branch special-cases its own minimum, because the minimum's absolute value is not
            // representable.
            if (BuildConfig.Product == BuildConfig.ProductType.MM)
            {
                // The divisor must be strictly positive; only the dividend's sign is handled.
                if (divisor <= new DapLongFixed(0))
                {
                    throw new ArgumentOutOfRangeException("divisior", "Parameter must be greater than zero.");
                }

                bool negative = false;

                if (dividend < new DapLongFixed(0) && dividend != new DapLongFixed("-16777216.0"))
                {
                    // The negation is done on the decimal text: the minus sign is stripped and the
                    // string is parsed again to get the magnitude.
                    string tmpDividend = dividend.ToString().Replace("-", string.Empty);
                    dividend = new DapLongFixed(tmpDividend);
                    negative = true;
                }

                long tmpValue1, tmpValue2, result;
                // The magnitude of the minimum is built as max whole plus 1.0, using raw ULong
                // patterns that are added outside the type's range. For MM this is (16777215 + 1)
                // << 23.
                if (dividend == new DapLongFixed("-16777216.0"))
                {
                    DapLongFixed value1 = new DapLongFixed("16777215.0");
                    DapLongFixed value2 = new DapLongFixed("1.0");
                    tmpValue1 = (long)(value1.ToULong() + value2.ToULong());
                    tmpValue2 = (long)divisor.ToULong();
                    result = tmpValue1 / tmpValue2;
                    negative = true;
                }
                else
                {
                    tmpValue1 = (long)dividend.ToULong();
                    tmpValue2 = (long)divisor.ToULong();
                    // Both operands carry the same fraction scale, so the quotient of the raw
                    // patterns is an integer ratio, truncated toward zero. It is not a fixed-point
                    // value; for example 3.0 / 2.0 gives 1.
                    result = tmpValue1 / tmpValue2;
                }

                if (negative)
                {
                    return -result;
                }

                return result;
            }
            else
            {
                if (divisor <= new DapLongFixed(0))
                {
                    throw new ArgumentOutOfRangeException("divisor", "Parameter must be greater than zero.");
                }

                bool negative = false;

                if (dividend < new DapLongFixed(0) && dividend != new DapLongFixed("-4.0"))
                {
                    string tmpDividend = dividend.ToString().Replace("-", string.Empty);
                    dividend = new DapLongFixed(tmpDividend);
                    negative = true;
                }

                long tmpValue1, tmpValue2, result;
                if (dividend == new DapLongFixed("-4.0"))
                {
                    DapLongFixed value1 = new DapLongFixed("3.0");
                    DapLongFixed value2 = new DapLongFixed("1.0");
                    tmpValue1 = (long)(value1.ToULong() + value2.ToULong());
                    tmpValue2 = (long)divisor.ToULong();
                    result = tmpValue1 / tmpValue2;
                    negative = true;
                }
                else
                {
                    tmpValue1 = (long)dividend.ToULong();
                    tmpValue2 = (long)divisor.ToULong();
                    result = tmpValue1 / tmpValue2;
                }

                if (negative)
                {
                    return -result;
                }

                return result;
            }
        }

        /// <summary>
        /// Multiples this instance and the specified 64-bit integer together.
        /// </summary>
        /// <param name="n2">The 64-bit integer to multiply by.</param>
        /// <returns>The result of this instance multiplied by the 64-bit integer.</returns>
        public static DapLongFixed operator *(DapLongFixed d1, long n2)
        {
            if (BuildConfig.Product == BuildConfig.ProductType.MM)
            {
                bool negative = false;

                if (n2 < 0)
                {
                    n2 = -n2;
                    negative = true;
                }

                // For a negative d1 the sign-extended ULong is a large value, and Convert.ToInt64
                // of it throws OverflowException. The pattern is taken as an unsigned magnitude
                // times |n2|.
                long i1 = Convert.ToInt64(d1.ToULong());
                long result = Convert.ToInt64(i1 * n2);

                // The product is reinterpreted as a 48-bit two's-complement pattern, 25 + 23, so
                // bits above that are discarded.
                DapLongFixed result1 = new DapLongFixed(result);

                // The text-negation step is skipped when the product wraps to the minimum, 2^47,
                // which cannot be negated. It stays as the minimum.
                if (negative && result1 != new DapLongFixed(140737488355328))
                {
                    result1 = new DapLongFixed("-" + result1.ToString());
                }

                return result1;
            }
            else
            {
                bool negative = false;

                if (n2 < 0)
                {
                    n2 = -n2;
                    negative = true;
                }

                // In the 3.29 layout the product is passed as an unsigned pattern, so only a
                // result whose upper bits are zero is accepted by validation.
                ulong d11 = d1.ToULong();
                ulong result = d11 * Convert.ToUInt64(n2);

                DapLongFixed r1 = new DapLongFixed(result);

                // 2^31 is the raw pattern of -4.0 in 3.29; it is left as is rather than negated
                // through text.
                if (negative && r1 != new DapLongFixed(2147483648L))
                {
                    r1 = new DapLongFixed(r1 < new DapLongFixed(0) ? r1.ToString().Replace("-", string.Empty) : "-" + r1);
                }

                return r1;
            }
        }
        #endregion
    }
}
