namespace CalteZa.Common
{
    using System;
    using System.CodeDom;
    using System.Xml.Serialization;

    /// <summary>
    /// This class encapsulates all of the "QFixed" methods, constructors and properties.
    /// This class extends FixedPoint.
    /// </summary>
    /// <remarks>
    /// This class encapsulates all of the "QFixed" operations and number bit configurations.
    /// The auto generated C parameters and variables are declared using this type since it
    /// allows for strict control over all fractional "QFixed" calculations.
    /// </remarks>
    [Serializable]
    [XmlRoot(ElementName = "qfixed")]
    public class QFixed : FixedPoint
    {
        #region Private static constant members
        /// <summary>
        /// The number of bits in a Q1.31 structure by default.
        /// </summary>
        private const int defaultQFixedWholeBits = 1;

        /// <summary>
        /// The number of bits in a Q1.31 structure by default.
        /// </summary>
        private const int defaultQFixedFractionBits = 31;
        #endregion

        #region Private per-object data
        /// <summary>
        /// Whether the default size was used.
        /// </summary>
        private bool usedDefaultSize;

        /// <summary>
        /// The total number of bits in the Q value.
        /// </summary>
        private int size;

        /// <summary>
        /// The q value to decimal conversions.
        /// </summary>
        private int qValue;
        #endregion
        #region Constructors
        /// <summary>
        /// Constructor for <b>QFixed</b> that uses the default 
        /// number of whole bits (1) and fraction bits (31).
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "QFixed" value with the specified zero Q value.
        /// </remarks>
        public QFixed()
            : base(defaultQFixedWholeBits, defaultQFixedFractionBits)
        {
            // A default-sized QFixed is Q1.31: 32 bits, with range -1 to 1 - 2^-31.
            this.size = defaultQFixedWholeBits + defaultQFixedFractionBits;
            this.qValue = defaultQFixedFractionBits;
            this.UsedDefaultSize = true;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that uses the default 
        /// number of whole bits (1) and fraction bits (31).
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "QFixed" value with the specified initial decimal value.
        /// </remarks>
        /// <param name="fp">The decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(string fp)
            : base(defaultQFixedWholeBits, defaultQFixedFractionBits, fp)
        {
            this.size = defaultQFixedWholeBits + defaultQFixedFractionBits;
            this.qValue = defaultQFixedFractionBits;
            this.UsedDefaultSize = true;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that uses the default 
        /// number of whole bits (1) and fraction bits (31).
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "QFixed" value with the specified initial <c>long</c> value.
        /// </remarks>
        /// <param name="number">The initial <c>long</c> value of the <b>QFixed</b> to create.</param>
        public QFixed(long number)
            : base(defaultQFixedWholeBits, defaultQFixedFractionBits, number)
        {
            this.size = defaultQFixedWholeBits + defaultQFixedFractionBits;
            this.qValue = defaultQFixedFractionBits;
            this.UsedDefaultSize = true;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that uses the default 
        /// number of whole bits (1) and fraction bits (31).
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "QFixed" value with the specified initial <c>ulong</c> value.
        /// </remarks>
        /// <param name="number">The initial <b>ulong</b> value of the <b>QFixed</b> to create.</param>
        public QFixed(ulong number)
            : base(defaultQFixedWholeBits, defaultQFixedFractionBits, number)
        {
            this.size = defaultQFixedWholeBits + defaultQFixedFractionBits;
            this.qValue = defaultQFixedFractionBits;
            this.UsedDefaultSize = true;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new
        /// zeroed <b>QFixed</b> using the specified size and Q value.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (size - qValue)
        /// and the number of fractional bits (qValue).
        /// </remarks>
        /// <param name="sz">The initial total size of the <b>QFixed</b> to create.</param>
        /// <param name="qVal">The initial Q value of the <b>QFixed</b> to create.</param>
        public QFixed(int sz, int qVal)
            : base(sz - qVal, qVal)
        {
            this.Size = sz;
            this.QValue = qVal;
            this.UsedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that uses a float. 
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new "QFixed" value with 1 whole bit and 31 fraction bits.
        /// </remarks>
        /// <param name="value">The value of the <b>QFixed</b> to create.</param>
        public QFixed(float value)
            : base(defaultQFixedWholeBits, defaultQFixedFractionBits, value)
        {
            // The float constructor always uses Q1.31, but it marks the size as not default.
            this.size = defaultQFixedWholeBits + defaultQFixedFractionBits;
            this.qValue = defaultQFixedFractionBits;
            this.usedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new <b>QFixed</b>
        /// number with the specified part of the whole part and fractional part.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (1)
        /// and the number of fractional bits (size - 1 - qValue).
        /// </remarks>
        /// <param name="whole">The initial whole number value of the <b>QFixed</b> to create.</param>
        /// <param name="fraction">The initial fractional number value of the <b>QFixed</b> to create.</param>
        /// <param name="sz">The initial size of the <b>QFixed</b> to create.</param>
        /// <param name="qVal">The initial number of bits to represent a Q decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(int whole, long fraction, int sz, int qVal)
            : base(sz - qVal, qVal, whole, fraction)
        {
            this.size = sz;
            this.qValue = qVal;

            this.UsedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new <b>QFixed</b>
        /// number with the specified qValue and size.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (1)
        /// and the number of fractional bits (size - 1 - qValue).
        /// </remarks>
        /// <param name="qfixed">The initial 32 bit Q <b>QFixed</b> to create.</param>
        /// <param name="size">The initial size to use (up to 32 bits).</param>
        /// <param name="qVal">The initial number of bits to represent a Q decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(int qfixed, int size, int qVal)
            : base(size - qVal, qVal, qfixed)
        {
            this.size = size;
            this.qValue = qVal;

            this.UsedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new <b>QFixed</b>
        /// number with the specified qValue and size.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (1)
        /// and the number of fractional bits (size - 1 - qValue).
        /// </remarks>
        /// <param name="fp">The initial fp <b>QFixed</b> to create.</param>
        /// <param name="sz">The initial size of the <b>QFixed</b> to create.</param>
        /// <param name="qVal">The initial number of bits to represent a Q decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(string fp, int sz, int qVal)
            : base(sz - qVal, qVal, fp)
        {
            this.size = sz;
            this.qValue = qVal;

            this.UsedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new <b>QFixed</b>
        /// to the specified number with the specified size and qValue.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (1)
        /// and the number of fractional bits (size - 1 - qValue).
        /// </remarks>
        /// <param name="number">The initial <c>long</c> value of the <b>QFixed</b> to create.</param>
        /// <param name="sz">The initial size of the <b>QFixed</b> to create.</param>
        /// <param name="qVal">The initial number of bits to represent a Q decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(long number, int sz, int qVal)
            : base(sz - qVal, qVal, number)
        {
            this.Size = sz;
            this.QValue = qVal;

            this.UsedDefaultSize = false;
        }

        /// <summary>
        /// Constructor for <b>QFixed</b> that initializes a new <b>QFixed</b>
        /// to the specified number with the specified size and qValue.
        /// </summary>
        /// <remarks>
        /// This constructor initializes the number of whole bits (1)
        /// and the number of fractional bits (size - 1 - qValue).
        /// </remarks>
        /// <param name="number">The initial <c>ulong</c> value of the <b>QFixed</b> to create.</param>
        /// <param name="sz">The initial size of the <b>QFixed</b> to create.</param>
        /// <param name="qVal">The initial number of bits to represent a Q decimal value of the <b>QFixed</b> to create.</param>
        public QFixed(ulong number, int sz, int qVal)
            : base(sz - qVal, qVal, number)
        {
            this.Size = sz;
            this.QValue = qVal;

            this.UsedDefaultSize = false;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// The size of the Q value.
        /// </summary>
        /// <value>
        /// The total number of bits in the Q value.
        /// </value>
        [XmlIgnore]
        public int Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// The Q value to decimal and decimal to Q conversions.
        /// </summary>
        /// <value>
        /// The bit length to use for decimals in this Q number of bits.
        /// </value>
        [XmlIgnore]
        public int QValue
        {
            get
            {
                return this.qValue;
            }

            set
            {
                this.qValue = value;
            }
        }

        /// <summary>
        /// The max whole number in the range of 0 to the max number of a QFixed type.
        /// </summary>
        [XmlIgnore]
        public int MaxWhole
        {
            get
            {
                return (1 << (this.NumWholeBits - 1)) - 1;
            }
        }

        /// <summary>
        /// The max fractional number in the range of 0 to the max number of a QFixed type.
        /// </summary>
        [XmlIgnore]
        public long MaxFraction
        {
            get
            {
                return (1L << this.NumFractionBits) - 1;
            }
        }

        /// <summary>
        /// The min whole number in the range of min number of a QFixed type to 0.
        /// </summary>
        [XmlIgnore]
        public int MinWhole
        {
            get
            {
                return -(1 << (this.NumWholeBits - 1));
            }
        }

        /// <summary>
        /// The min fractional number in the range of min number of a QFixed type to 0.
        /// </summary>
        [XmlIgnore]
        public int MinFraction
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The number of fraction bits used by default when the
        /// <see cref="QFixed"/> constructors are not used.
        /// </summary>
        public static int DefaultQFixedFractionBits
        {
            get
            {
                return defaultQFixedFractionBits;
            }
        }

        /// <summary>
        /// The number of whole bits used by default when the
        /// <see cref="QFixed"/> constructors are not used.
        /// </summary>
        public static int DefaultQFixedWholeBits
        {
            get
            {
                return defaultQFixedWholeBits;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the
        /// default constructor for <see cref="QFixed"/>
        /// was used.
        /// </summary>
        /// <value>
        ///   true if the default constructor was used; otherwise, false.
        /// </value>
        public bool UsedDefaultSize
        {
            get
            {
                return this.usedDefaultSize;
            }

            set
            {
                this.usedDefaultSize = value;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the value for Whole is set, giving derived classes
        /// a chance check that the new value for Whole is valid.
        /// </summary>
        protected override void validate_whole()
        {
            int valid_whole = this.whole;
            if (valid_whole < this.minWhole)
            {
                // constraint violation
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new QFixed(this.MinWhole, this.MinFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits),
                    new QFixed(this.MaxWhole, this.MaxFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits));
                // The field is clamped to the minimum before throwing, so a caller that catches
                // the exception keeps a saturated value.
                this.whole = this.minWhole;
                throw new ArgumentException(minmax);
            }

            if (valid_whole > this.maxWhole)
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new QFixed(this.MinWhole, this.MinFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits),
                    new QFixed(this.MaxWhole, this.MaxFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits));
                // The upper clamp goes through the Whole setter, which runs validate_whole again.
                // It uses the maximum, so that run passes.
                this.Whole = this.maxWhole;
                throw new ArgumentException(minmax);
            }
        }

        /// <summary>
        /// Called when the value for Fraction is set, giving derived classes
        /// a chance check that the new value for Fraction is valid.
        /// </summary>
        protected override void validate_fraction()
        {
            // The fraction is compared as a uint, so it wraps for fractions of 32 or more bits.
            uint valid_fraction = (uint)this.fraction;
            if ((valid_fraction < (uint)this.minFraction) || (valid_fraction > (uint)this.maxFraction))
            {
                string minmax = string.Format("Value not in the correct format. " +
                    "Expecting number in the range {0} to {1}.",
                    new QFixed(this.MinWhole, this.MinFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits),
                    new QFixed(this.MaxWhole, this.MaxFraction, this.NumWholeBits + this.NumFractionBits, this.NumFractionBits));
                throw new ArgumentException(minmax);
            }
        }

        /// <summary>
        /// Wrapper method for validate_whole and validate_fraction
        /// </summary>
        public void Validate()
        {
            validate_whole();
            validate_fraction();
        }
        #endregion
        #region Public methods and conversions
        /// <summary>
        /// Converts this object to a long value ("C/Traditional long").
        /// </summary>
        /// <returns>A <c>long</c> value which represents this fixed point number.</returns>
        public long ToLong()
        {
            // The whole part is widened to a long before it is shifted.
            return ((long)this.whole << this.qValue) + this.fraction;
        }

        /// <summary>
        /// Converts this object to a 32 bit signed type. Converting unsigned or larger sized Q values 
        /// will throw a compile error.
        /// </summary>
        /// <returns>A native type long containing this value.</returns>
        public int ToInt32()
        {
            return (int)this.ToLong();
        }
        #endregion
        #region QFixed arithmetic operators
        /// <summary>
        /// Divides the first <b>QFixed</b> number by the second <b>QFixed</b> number.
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
        public static long operator /(QFixed dividend, QFixed divisor)
        {
            if (dividend.NumWholeBits != divisor.NumWholeBits || dividend.NumFractionBits != divisor.NumFractionBits)
            {
                throw new ArgumentException("Dividend and divisor must be the same size");
            }

            // Zero is built with the divisor's size from the int constructor (raw pattern 0).
            if (divisor <= new QFixed(0, divisor.Size, divisor.QValue))
            {
                throw new ArgumentOutOfRangeException("divisor", "Parameter must be greater than zero.");
            }

            bool negative = false;

            // The minimum is excluded from the text negation because its magnitude does not fit in
            // the same width.
            if (dividend < new QFixed(0, dividend.Size, dividend.QValue)
                && dividend != new QFixed(dividend.MinWhole, 0, dividend.Size, dividend.QValue))
            {
                string tmpDividend = dividend.ToString().Replace("-", string.Empty);
                dividend = new QFixed(tmpDividend, dividend.Size, dividend.QValue);
                negative = true;
            }

            long tmpValue1, tmpValue2, result;

            // The int constructor takes a raw pattern, so MinWhole here is read as bits and not as
            // a whole part. The special branch is entered only when those bits match.
            if (dividend == new QFixed(dividend.MinWhole, dividend.Size, dividend.QValue))
            {
                QFixed value1 = new QFixed(Math.Abs(dividend.MinWhole) - 1, dividend.Size, dividend.QValue);
                QFixed value2 = new QFixed("1.0", dividend.Size, dividend.QValue);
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

        /// <summary>
        /// Multiples this instance and the specified 64-bit integer together.
        /// </summary>
        /// <param name="n2">The 64-bit integer to multiply by.</param>
        /// <returns>The result of this instance multiplied by the 64-bit integer.</returns>
        public static QFixed operator * (QFixed d1, long n2)
        {
            bool negative = false;

            if (n2 < 0)
            {
                n2 = -n2;
                negative = true;
            }

            ulong d11 = d1.ToULong();
            ulong result = d11 * Convert.ToUInt64(n2);

            // The product is first read in a format one bit wider, so that the minimum's magnitude
            // fits before it is negated.
            QFixed r1 = new QFixed(result, d1.Size + 1, d1.QValue);
            long hugeNeg = 1L << (d1.Size - 1);
            if (negative && r1 != new QFixed(hugeNeg, d1.Size, d1.qValue))
            {
                r1 = new QFixed(r1 < new QFixed(0, r1.Size, r1.QValue) ? r1.ToString().Replace("-", string.Empty) : "-" + r1.ToString(), r1.Size, r1.QValue);
            }

            // The result is returned in d1's own size through its raw long pattern, which is
            // sign-extended by the long constructor.
            return new QFixed(r1.ToLong(), d1.Size, d1.qValue);
        }
        #endregion
    }
}
