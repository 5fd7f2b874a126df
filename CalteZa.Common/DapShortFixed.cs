namespace CalteZa.Common
{
    using System;
    using System.Xml.Serialization;
    using CalteZa.Utilities;

    /// <summary>
    /// This class encapsulates all of the "DapShortFixed" methods, constructors and properties.
    /// This class extends FixedPoint.
    /// </summary>
    /// <remarks>
    /// This class encapsulates all of the "DapShortFixed" operations and number bit configurations.
    /// The auto generated C parameters and variables are declared using this type since it
    /// allows for strict control over all fractional "int" calculations.
    /// </remarks>
    [Serializable]
    [XmlRoot(ElementName = "shortfp")]
    public class DapShortFixed : FixedPoint
    {
        #region Private static constant members

        /// <summary>
        /// The number of bits to partition the whole number on the left of the
        /// radix point depending on the product type.
        /// </summary>
        private static int numShortWholeBits = BuildConfig.Product == BuildConfig.ProductType.MM ? 5 : 1;

        /// <summary>
        /// The number of bits to partition the fractional number on the right of the
        /// radix point depending on the product type.
        /// </summary>
        private static int numShortFractionBits = 23;

        /// <summary>
        /// The max whole number in the range of 0 to the max number of an DapShortFixed type.
        /// </summary>
        public static int MaxWhole = (1 << (numShortWholeBits - 1)) - 1;

        /// <summary>
        /// The max fractional number in the range of 0 to the max number of an DapShortFixed type.
        /// </summary>
        public static int MaxFraction = (1 << numShortFractionBits) - 1;

        /// <summary>
        /// The min whole number in the range of min number of an DapShortFixed type to 0.
        /// </summary>
        public static int MinWhole = -(1 << (numShortWholeBits - 1));

        /// <summary>
        /// The min fractional number in the range of min number of an DapShortFixed type to 0.
        /// </summary>
        public static int MinFraction = 0;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for <b>DapShortFixed</b>.
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "DapShortFixed" value with "0.0".
        /// </remarks>
        public DapShortFixed()
            : base(numShortWholeBits, numShortFractionBits)
        {
        }

        /// <summary>
        /// Constructor for <b>DapShortFixed</b>.
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "DapShortFixed" value with the specified number.
        /// </remarks>
        /// <param name="fp">The double precision string representation to use as the fixed point number.</param>
        public DapShortFixed(string fp)
            : base(numShortWholeBits, numShortFractionBits, fp)
        {
        }

        /// <summary>
        /// Constructor for <b>DapShortFixed</b> that uses the specified whole and fractional parts.
        /// </summary>
        /// <remarks>
        /// This constructor uses the product specific number of bits for whole values before (to the left of)
        /// the decimal point and 23 bits for fractional values after the decimal point.
        /// </remarks>
        /// <param name="whole">The integer part (left side of the decimal point) of the number.</param>
        /// <param name="fraction">The fractional portion of the number, converted to a <c>int</c>. Must be <c>&lt;(1 &lt;&lt; 23)</c>.</param>
        public DapShortFixed(int whole, int fraction)
            : base(numShortWholeBits, numShortFractionBits, whole, (long)fraction)
        {
        }

        /// <summary>
        /// Constructor for <b>DapShortFixed</b> that uses the <c>int</c> value.
        /// <param name="number">The number to use as the fixed point number.</param>
        /// </summary>
        public DapShortFixed(int number)
            : base(numShortWholeBits, numShortFractionBits, number)
        {
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Checks that the whole part lies in the range of a DapShortFixed type.
        /// </summary>
        protected override void validate_whole()
        {
            // The limit instances built for the message are themselves within range, so this check
            // does not recurse.
            if (this.Whole < MinWhole || this.Whole > MaxWhole)
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new DapShortFixed(MinWhole, MinFraction),
                    new DapShortFixed(MaxWhole, MaxFraction));
                throw new ArgumentException(minmax);
            }
        }

        /// <summary>
        /// Checks that the fraction part lies in the range of a DapShortFixed type.
        /// </summary>
        protected override void validate_fraction()
        {
            if (this.Fraction < MinFraction || this.Fraction > MaxFraction)
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new DapShortFixed(MinWhole, MinFraction),
                    new DapShortFixed(MaxWhole, MaxFraction));
                throw new ArgumentException(minmax);
            }
        }
        #endregion

        #region Public methods and conversions
        /// <summary>
        /// Converts this object to an unsigned <c>uint</c> value.
        /// </summary>
        /// <returns>A <c>uint</c> value which represents this fixed point number.</returns>
        public uint ToUInt()
        {
            // The layouts are 5.23 (MM, 28 bits) and 1.23 (24 bits). The shift is done in 32-bit
            // int, so a negative whole part sets the high bits.
            int val = this.Whole << DapShortFixed.numShortFractionBits;
            val |= this.Get32BitFraction();
            // The mask keeps 28 bits. This matches the MM layout; in the 1.23 layout, bits 24 to
            // 27 of a negative value remain set.
            return (uint)(val & 0xfffffff);
        }

        /// <summary>
        /// Assigns the specified value to this <b>DapShortFixed</b> number.
        /// </summary>
        /// <param name="val">The <c>uint</c> representation of the fixed point number to assign to this fixed point number..</param>
        public void FromUInt(uint val)
        {
            // Fraction is set before the shift consumes its bits. The whole part is taken from the
            // next numShortWholeBits bits and sign-extended, so a pattern with the sign bit set
            // gives a negative whole part.
            this.Fraction = (int)(val & ((1 << DapShortFixed.numShortFractionBits) - 1));
            val >>= DapShortFixed.numShortFractionBits;
            this.Whole = ((int)(val & ((1 << DapShortFixed.numShortWholeBits) - 1)) << (32 - DapShortFixed.numShortWholeBits)) >> (32 - DapShortFixed.numShortWholeBits);
        }
        #endregion

        #region DapShortFixed arithmetic operators
        /// <summary>
        /// Divides the first <c>DapShortFixed</c> number by the second <c>DapShortFixed</c> number.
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
        public static int operator /(DapShortFixed dividend, DapShortFixed divisor)
        {
            if (BuildConfig.Product == BuildConfig.ProductType.MM)
            {
                if (divisor <= new DapShortFixed(0))
                {
                    throw new ArgumentOutOfRangeException("divisior", "Parameter must be greater than zero.");
                }

                bool negative = false;

                // -16.0 is the 5.23 minimum and -1.0 the 1.23 minimum. Neither can be negated, so
                // each is rebuilt as max + 1 below.
                if (dividend < new DapShortFixed(0) && dividend != new DapShortFixed("-16.0"))
                {
                    string tmpDividend = dividend.ToString().Replace("-", string.Empty);
                    dividend = new DapShortFixed(tmpDividend);
                    negative = true;
                }

                int tmpValue1, tmpValue2, result;
                if (dividend == new DapShortFixed("-16.0"))
                {
                    DapShortFixed value1 = new DapShortFixed("15.0");
                    DapShortFixed value2 = new DapShortFixed("1.0");
                    // The raw patterns of the two halves are summed to give the magnitude pattern,
                    // for example (15 << 23) + (1 << 23) = 16 << 23.
                    tmpValue1 = (int)(value1.ToUInt() + value2.ToUInt());
                    tmpValue2 = (int)divisor.ToUInt();
                    result = tmpValue1 / tmpValue2;
                    negative = true;
                }
                else
                {
                    tmpValue1 = (int)dividend.ToUInt();
                    tmpValue2 = (int)divisor.ToUInt();
                    // The raw ratio is truncated toward zero and returned as a plain int count,
                    // not as a fixed-point value.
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
                if (divisor <= new DapShortFixed(0))
                {
                    throw new ArgumentOutOfRangeException("divisior", "Parameter must be greater than zero.");
                }

                bool negative = false;

                if (dividend < new DapShortFixed(0) && dividend != new DapShortFixed("-1.0"))
                {
                    string tmpDividend = dividend.ToString().Replace("-", string.Empty);
                    dividend = new DapShortFixed(tmpDividend);
                    negative = true;
                }

                int tmpValue1, tmpValue2, result;
                if (dividend == new DapShortFixed("-1.0"))
                {
                    // 0.5 + 0.5 builds the magnitude 1.0 (1 << 23), because 1.0 itself is outside
                    // the signed 1.23 range.
                    DapShortFixed value1 = new DapShortFixed("0.5");
                    DapShortFixed value2 = new DapShortFixed("0.5");
                    tmpValue1 = (int)(value1.ToUInt() + value2.ToUInt());
                    tmpValue2 = (int)divisor.ToUInt();
                    result = tmpValue1 / tmpValue2;
                    negative = true;
                }
                else
                {
                    tmpValue1 = (int)dividend.ToUInt();
                    tmpValue2 = (int)divisor.ToUInt();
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
        /// Multiples this instance and the specified 32-bit integer together.
        /// </summary>
        /// <param name="n2">The 32-bit integer to multiply by.</param>
        /// <returns>The result of this instance multiplied by the 32-bit integer.</returns>
        public static DapShortFixed operator *(DapShortFixed d1, int n2)
        {
            if (BuildConfig.Product == BuildConfig.ProductType.MM)
            {
                bool negative = false;

                if (n2 < 0)
                {
                    n2 = -n2;
                    negative = true;
                }
                
                // Convert.ToInt32 of a uint above int.MaxValue throws. The int multiply is
                // unchecked, so a large n2 wraps silently.
                int i1 = Convert.ToInt32(d1.ToUInt());
                int result = Convert.ToInt32(i1 * n2);

                // The int constructor sign-extends from the type's width, so the product is read
                // as a signed pattern.
                DapShortFixed r1 = new DapShortFixed(result);

                // 0x8000000 (2^27) is the raw pattern of -16.0 in 5.23, and 0x800000 (2^23) is
                // that of -1.0 in 1.23. Both are left as is because their negation does not fit.
                if (negative && r1 != new DapShortFixed(0x8000000))
                {
                    r1 = new DapShortFixed(r1 < new DapShortFixed(0) ? r1.ToString().Replace("-", string.Empty) : "-" + r1.ToString());
                }

                return r1;
            }
            else
            {
                bool negative = false;

                if (n2 < 0)
                {
                    n2 = -n2;
                    negative = true;
                }

                int i1 = Convert.ToInt32(d1.ToUInt());
                int result = Convert.ToInt32(i1 * n2);

                DapShortFixed r1 = new DapShortFixed(result);

                if (negative && r1 != new DapShortFixed(0x800000))
                {
                    r1 = new DapShortFixed(r1 < new DapShortFixed(0) ? r1.ToString().Replace("-", string.Empty) : "-" + r1.ToString());
                }

                return r1;
            }
        }
        #endregion
    }
}
