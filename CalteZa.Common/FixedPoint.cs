namespace CalteZa.Common
{
    using System;
    using System.Globalization;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Text;

    /// <summary>
    /// This is the shared base class for both "short" and "long" fixed point
    /// numbers used throughout autocode.
    /// </summary>
    /// <remarks>
    /// This class encapsulates all the common methods, constructors and properties
    /// for the fixed point numbers. The class has been marked as abstract so that
    /// the programmer is required to extend it to be used.
    /// </remarks>
    [Serializable]
    [XmlInclude(typeof(DapLongFixed))]
    [XmlInclude(typeof(DapShortFixed))]
    [XmlInclude(typeof(QFixed))]
    public abstract class FixedPoint
    {
        #region Private per-object data

        /// <summary>
        /// The whole portion of the fixed point number.
        /// </summary>
        protected int whole;

        /// <summary>
        /// The fractional portion of the number.
        /// </summary>
        /// <remarks>
        /// Use "long" to get as close to 32 bits as C is able to get.
        /// By default in C sizeof(int) == 4.
        /// </remarks>
        protected long fraction;

        /// <summary>
        /// The number of whole number bits in this fixed point number.
        /// </summary>
        protected readonly int wholeBits;

        /// <summary>
        /// The number of fraction bits in this fixed point number.
        /// </summary>
        protected readonly int fractionalBits;

        /// <summary>
        /// The minimum value the whole part may hold
        /// </summary>
        protected readonly int minWhole;

        /// <summary>
        /// The maximum value the whole part may hold
        /// </summary>
        protected readonly int maxWhole;

        /// <summary>
        /// The minimum value the fraction part may hold
        /// </summary>
        protected readonly long minFraction;

        /// <summary>
        /// The maximum value the fraction part may hold
        /// </summary>
        protected readonly long maxFraction;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for <b>FixedPoint</b>.
        /// </summary>
        /// <remarks>
        /// This constructor initializes a new value with "0.0".
        /// </remarks>
        protected FixedPoint()
        {
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that uses the specified number of whole bits and decimal bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <remarks>
        /// This constructor initializes a new value with "0.0".
        /// </remarks>
        protected FixedPoint(int wholeBits, int fractionBits)
        {
            // Every instance fixes its bit widths here; the width and range fields are readonly,
            // so a value never changes format after construction.
            this.wholeBits = wholeBits;
            this.fractionalBits = fractionBits;

            // Two's-complement range of the whole part. With 3 whole bits this gives -4 to 3, with
            // 25 bits -16777216 to 16777215.
            this.minWhole = -(1 << (wholeBits - 1));
            this.maxWhole = (1 << (wholeBits - 1)) - 1;

            this.minFraction = 0;
            // The shift is done in 64 bits so that fractions of 31 or more bits do not overflow;
            // with 23 fraction bits the largest fraction is 8388607.
            this.maxFraction = (1L << fractionBits) - 1L;
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that converts the specified fixed point string into
        /// a fixed point number of the specified bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="fp">The fixed point string to parse into the fixed point number.</param>
        protected FixedPoint(int wholeBits, int fractionBits, string fp)
            : this(wholeBits, fractionBits)
        {
            // A comma is treated as a decimal point, so "1,5" and "1.5" parse the same way. The
            // text is not split on thousands separators.
            string converted = fp.Replace(',', '.');
            string[] parts = converted.Split(new[] { '.' });

            // An empty whole part, as in ".25", is read as 0, and a bare "-", as in "-.25",
            // becomes "-0". The sign must stay in the text because the check further down reads
            // it.
            if (parts[0].Length == 0)
            {
                parts[0] = "0";
            }
            else if (parts[0] == "-")
            {
                parts[0] = "-0";
            }

            int tryNumber;
            // Int32.TryParse uses the current culture. A sign is accepted but a decimal point is
            // not, which is why the text has already been split.
            if (Int32.TryParse(parts[0], out tryNumber))
            {
                this.whole = tryNumber;
            }
            else
            {
                // Input with no digits, or with a whole part beyond the int range, ends here.
                // Later parts after a second '.' are ignored.
                throw new ArgumentException("The number could not be parsed as a double.");
            }

            if (parts.Length > 1)
            {
                // The digits after the point are joined to the current culture's separator so that
                // Double.TryParse reads them as a value between 0 and 1 under any culture. For
                // example "25" becomes ".25" (or ",25").
                string decimalSep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                string tryFraction = decimalSep + parts[1];

                double tryDoubleFraction;
                if (Double.TryParse(tryFraction, out tryDoubleFraction))
                {
                    this.fraction = DecimalToFraction(tryDoubleFraction, this.fractionalBits);
                }
                else
                {
                    throw new ArgumentException("The number could not be parsed as a double.");
                }
            }

            // The text stores a sign-magnitude value, while the fields hold two's complement. For
            // negative input the whole part drops by one and the fraction becomes its complement.
            // With 23 bits, "-1.25" becomes whole -2 plus fraction 0.75 (6291456). parts[0] is
            // never empty here, because empty input was replaced above.
            if (fraction != 0 && parts[0][0] == '-')
            {
                this.whole--;
                this.fraction = (-this.fraction) & ((1L << fractionBits) - 1L);
            }

            // The range check runs only after the sign adjustment, because lowering the whole part
            // can push it below the minimum; for example "-4.5" with 3 whole bits fails.
            Validate();
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that converts the specified float into
        /// a fixed point number of the specified bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="value">The value to parse into the fixed point number.</param>
        protected FixedPoint(int wholeBits, int fractionBits, float value)
            : this(wholeBits, fractionBits)
        {
            // The cast truncates toward zero, so -1.25f gives -1. The remainder then comes out at
            // -0.25 and is lifted into [0, 1) just below.
            this.whole = (int)value;

            double f = (double)value - (double)whole;

            if (f < 0)
            {
                f++;
            }

            // The fraction is computed from the positive remainder (0.75 for -1.25). The whole
            // part is lowered only when that fraction is nonzero, so exact negative integers keep
            // their whole part unchanged.
            long fraction = DecimalToFraction(f, this.fractionalBits);

            // Special case: Subtract 1 from the whole when the value is negative and the f is non-zero.
            if (value < 0 && fraction != 0)
            {
                this.whole--;
            }

            this.fraction = fraction;

            Validate();
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that uses the specified number of whole bits, number of
        /// decimal bits, whole part and decimal part.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="whole">The integer part (left side of the decimal point) of the number.</param>
        /// <param name="fraction">The fractional portion of the number, converted to a <c>long</c>. Must be <c>&lt;(1 &lt;&lt; fractionBits)</c>.</param>
        protected FixedPoint(int wholeBits, int fractionBits, int whole, long fraction)
            : this(wholeBits, fractionBits)
        {
            this.whole = whole;
            // This goes through the property so that a fraction too wide for fractionBits is
            // rejected before Validate runs.
            this.Fraction = fraction;
            Validate();
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that converts the specified int into
        /// a fixed point number of the specified bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="number">The number to use as the fixed point number.</param>
        protected FixedPoint(int wholeBits, int fractionBits, int number)
            : this(wholeBits, fractionBits, (long)number)
        {
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that converts the specified long into
        /// a fixed point number of the specified bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="number">The number to use as the fixed point number.</param>
        protected FixedPoint(int wholeBits, int fractionBits, long number)
            : this(wholeBits, fractionBits)
        {
            // The low totalBits of number are taken as a two's-complement pattern: shifting left
            // and then arithmetically right copies its top bit upward. With 3+29 bits, 0xFFFFFFFF
            // becomes -1, which FromULong turns into whole -1 and a full fraction.
            int totalBits = wholeBits + fractionBits;
            int bitsToShift = 64 - totalBits;

            // When totalBits is 64 the shift count is 0 and the number passes through unchanged.
            // When totalBits is 0 it is 64, and C# masks that to 0.
            ulong newValue = (ulong)((number << bitsToShift) >> bitsToShift);
            this.FromULong(newValue);

            Validate();
        }

        /// <summary>
        /// Constructor for <b>FixedPoint</b> that converts the specified long into
        /// a fixed point number of the specified bits.
        /// </summary>
        /// <param name="wholeBits">The number of bits to use for the whole part of this fixed point number.</param>
        /// <param name="fractionBits">The number of bits to use the fractional part of this fixed point number.</param>
        /// <param name="number">The number to use as the fixed point number.</param>
        protected FixedPoint(int wholeBits, int fractionBits, ulong number)
            : this(wholeBits, fractionBits)
        {
            // The bits are taken as they stand, with no sign extension, so a pattern with its top
            // bit set yields a large whole part, which Validate then rejects.
            this.FromULong(number);
            Validate();
        }

        #endregion

        #region Public properties

        /// <summary>
        /// The whole portion of the fixed point number.
        /// </summary>
        [XmlElement("whole")]
        public int Whole
        {
            get
            {
                return this.whole;
            }
            set
            {
                // This checks only against 2^wholeBits, which is wider than the signed range. The
                // derived validate_whole enforces the actual limits.
                if (value >= (Math.Pow(2d, wholeBits)))
                {
                    throw new ArgumentException("Not enough bits to represent this whole number: " + value);
                }

                this.whole = value;
                validate_whole();
            }
        }

        /// <summary>
        /// The fractional portion of the fixed point number.
        /// </summary>
        /// <remarks>
        /// Use a 64-bit type so that we can go all the way up to 32 bits.
        /// </remarks>
        [XmlElement("fraction")]
        public long Fraction
        {
            get
            {
                return this.fraction;
            }
            set
            {
                // The upper bound is compared as a double, so it works even for fraction widths
                // near 63. A negative value passes this check and is left to validate_fraction.
                if (value >= Math.Pow(2d, fractionalBits))
                {
                    throw new ArgumentException("Not enough bits to represent this fraction: " + value);
                }

                this.fraction = value;
                validate_fraction();
            }
        }

        /// <summary>
        /// The number of whole number bits in this fixed point number.
        /// </summary>
        [XmlIgnore]
        public int NumWholeBits
        {
            get
            {
                return this.wholeBits;
            }
        }

        /// <summary>
        /// The number of fraction bits in this fixed point number.
        /// </summary>
        [XmlIgnore]
        public int NumFractionBits
        {
            get
            {
                return this.fractionalBits;
            }
        }
        #endregion

        #region Public methods and conversions

        /// <summary>
        /// Converts this object to an unsigned long value ("C/Traditional long").
        /// Currently, it assumes that the converting type is 
        /// always the "long" 64-bit format.
        /// </summary>
        /// <returns>A <c>ulong</c> value which represents this fixed point number.</returns>
        /// <remarks>
        /// If invoked on a value that is not 64-bits (the "long" format),
        /// this method requires the bits to be manually shifted for
        /// conversion to a native type.
        /// </remarks>
        public ulong ToULong()
        {
            // The whole part is sign-extended to 64 bits before the shift. A negative whole
            // therefore sets every bit above the fraction, and callers that want a narrower word
            // must mask the result.
            ulong intermediate = (ulong)this.whole << this.fractionalBits;
            ulong result = intermediate | (ulong)this.fraction;
            return result;
        }

        /// <summary>
        /// Converts this object to a uint value.
        /// Currently, it assumes that the converting type is 
        /// always the "int" 32-bit format.
        /// </summary>
        /// <returns>The <c>uint</c> representation of this <b>FixedPoint</b> number.</returns>
        public uint ToUInt()
        {
            // The shift is done in 32 bits, so it is only meaningful when wholeBits + fractionBits
            // fits in 32; the fraction contributes its low 32 bits only.
            int value = ((this.whole << this.fractionalBits) | (Get32BitFraction()));
            uint uresult = (uint)value;
            return uresult;
        }

        /// <summary>
        /// Converts this object to a double value. All radix point bits of inprecision are based
        /// on full precision (the entire double is used), but as such any bits beyond what makes
        //  the double accurate to the bit is inaccurate. The precision of a double is 15-16 decimal digits.
        /// Currently, it assumes that the converting type is 
        /// always the "long" 64-bit format.
        /// </summary>
        /// <returns>The converted double.</returns>
        public static double ToExactDouble(QFixed qf)
        {
            // The value passes through its decimal text so that the conversion to double rounds
            // once, from the exact decimal expansion. The result is then printed back, and a
            // mismatch is reported only as a diagnostic, never thrown.
            string decString = qf.ToString();
            double result = Convert.ToDouble(decString);
            // Double digits of precision. 
            // 15-16 decimal digits (E(+/-)300) for a double.
            string verify = DoubleConverter.ToExactString(result);
            // A zero fraction is left out of the check because ToString prints "x.0" for it, which
            // is not expected to match the exact-string form.
            if (!decString.Equals(verify) && qf.Fraction != 0)
            {
                SDS_Debug.Print("Error in coverting string to double -- possible loss of precision -- \"" + decString + "\" != \"" + verify + "\"");
            }

            return result;
        }

        /// <summary>
        /// Returns the decimal string representation of this fixed point number.
        /// </summary>
        /// <returns>The decimal string representation of this number.</returns>
        public override string ToString()
        {
            // Print the fraction.
            double d = FractionToDecimal();
            // A zero fraction is printed as whole + separator + "0", for example "3.0". Callers
            // such as the string constructor split on '.', so this shape is relied upon.
            if (d == 0)
            {
                return Whole.ToString(CultureInfo.InvariantCulture) + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "0";
            }

            // Whole is already floored, so for negatives this adds a positive fraction, for
            // example -2 + 0.75 = -1.25.
            double val = Whole + d;
            // Because you won't get it above the whole number you wanted,
            // remove a little from the locally created fixed point, for
            // the "toString" representation only.
            if ((int)val > Whole)
            {
                // Double.Epsilon is the smallest denormal, so subtracting it leaves any ordinary
                // value unchanged. The branch only guards a sum that lands on the next integer.
                val -= Double.Epsilon;
            }

            string stringDouble = DoubleConverter.ToExactString(val);
            // Double digits of precision. 
            // 15-16 decimal digits (E(+/-)300) for a double.
            return stringDouble;
        }

        /// <summary>
        /// Toggles a lower 32bit portion of the 64bit fraction to a signed value 
        /// </summary>
        public int Get32BitFraction()
        {
            long minPreg;
            // The fraction is masked to its low 32 bits and read back as an int, so a fraction
            // whose bit 31 is set comes out negative. For example 0x80000000 becomes int.MinValue.
            minPreg = this.Fraction & ((long)UInt32.MaxValue);
            byte[] temp = BitConverter.GetBytes(minPreg);
            int res = BitConverter.ToInt32(temp, 0);
            return res;
        }

        /// <summary>
        /// Assigns the specified value to this <b>FixedPoint</b> number.
        /// Currently, it assumes that the assigning type is always the "long" 64-bit format.
        /// </summary>
        /// <param name="val">The 64-bit representation of the fixed point number to assign to this fixed point number..</param>
        /// <remarks>
        /// If used on a value that is not 64-bits (the "long" format),
        /// this method requires the bits to be manually shifted for
        /// conversion to a native type.
        /// </remarks>
        public void FromULong(ulong val)
        {
            // The whole part is taken from the bits above the fraction. For a sign-extended ulong
            // the cast keeps the low 32 bits, and it is negative when the value is. The fraction
            // is always the low fractionalBits bits and never negative.
            this.whole = (int)(val >> this.fractionalBits);
            this.fraction = (long)val & ((1L << this.fractionalBits) - 1L);
        }
        #endregion

        #region Comparison methods and operators

        /// <summary>
        /// Returns this object's hash code.
        /// </summary>
        /// <returns>The computed hash code.</returns>
        public override int GetHashCode()
        {
            // A value whose whole part equals its fraction hashes to 0. Equal values have equal
            // parts, so they always hash alike.
            return this.Whole.GetHashCode() ^ this.Fraction.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <c>Object</c> is equal to the current <b>FixedPoint</b>.
        /// </summary>
        /// <param name="obj">The <c>Object</c> to compare with the current <b>FixedPoint</b>.</param>
        /// <returns><see langword="true"/> if the specified object is equal to the current <b>FixedPoint</b>; otherwise <see langword="false"/>.</returns>
        public override bool Equals(object obj)
        {
            // obj is cast with "as", so anything that is not a FixedPoint becomes null, and
            // such an object is never equal. Values of different subclasses or widths compare by
            // whole and fraction alone.
            FixedPoint other = obj as FixedPoint;
            return !ReferenceEquals(other, null) && (this == other);
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is less than the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is less than the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator <(FixedPoint fp1, FixedPoint fp2)
        {
            return (Comparison(fp1, fp2) < 0) ? true : false;
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is greater than the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is greater than the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator >(FixedPoint fp1, FixedPoint fp2)
        {
            return (Comparison(fp1, fp2) > 0) ? true : false;
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is equal to the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is equal the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator ==(FixedPoint fp1, FixedPoint fp2)
        {
            return (Comparison(fp1, fp2) == 0) ? true : false;
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is not equal to the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is not equal the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator !=(FixedPoint fp1, FixedPoint fp2)
        {
            return (!(Comparison(fp1, fp2) == 0));
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is less than or equal to the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is less than or equal the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator <=(FixedPoint fp1, FixedPoint fp2)
        {
            return (Comparison(fp1, fp2) <= 0) ? true : false;
        }

        /// <summary>
        /// Determines whether the first specified fixed point number is greater than or equal to the second
        /// specified fixed point number.
        /// </summary>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns><c>TRUE</c> if the first operand is greater than or equal the second operand, <c>FALSE</c> if not.</returns>
        public static bool operator >=(FixedPoint fp1, FixedPoint fp2)
        {
            return (Comparison(fp1, fp2) >= 0) ? true : false;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Called when the value for Whole is set, giving derived classes
        /// a chance check that the new value for Whole is valid.
        /// </summary>
        protected virtual void validate_whole()
        {
        }

        /// <summary>
        /// Called when the value for Fraction is set, giving derived classes
        /// a chance check that the new value for Fraction is valid.
        /// </summary>
        protected virtual void validate_fraction()
        {
        }

        /// <summary>
        /// A "wrapper" method for validate_whole() and validate_fraction().
        /// </summary>
        private void Validate()
        {
            // Whole is checked before fraction, so when both are out of range the whole-range
            // error is the one reported.
            validate_whole();
            validate_fraction();
        }

        /// <summary>
        /// Computes a decimal fraction value by converting each set bit to a number greater than 0 and less than 1.
        /// Given n and a set bit from 1 to n, the number the bit represents is calculated by 1 / ( 2 ^ bit).
        /// The result of 1 / ( 2 ^ bit) for each bit is added together and the final value is returned.
        /// </summary>
        /// <returns>The decimal fraction value containing all logic bits.</returns>
        private double FractionToDecimal()
        {
            double d = 0;
            // Bits are read from the most significant fraction bit down. Bit k below the point
            // adds 2^-k; for example 0b11 with 2 bits gives 0.5 + 0.25 = 0.75. Fractions wider
            // than 52 bits lose precision in the sum.
            long maskBit = 1L << (fractionalBits - 1); // Most significant fraction bit

            for (int arrayIndex = 1; arrayIndex <= fractionalBits; arrayIndex++)
            {
                if ((maskBit & Fraction) != 0)
                {
                    d += 1 / Math.Pow(2, arrayIndex);
                }

                maskBit >>= 1;
            }

            return d;
        }

        /// <summary>
        /// Converts a double precision value to fixed point. The single fraction is the value, in decimal, to round.
        /// t = 2 ^ (<i>numBits</i>). (d * t) computes the last digit of precision. If this value is odd and numBits is not 0,
        /// then round "up" by adding one. Note that the last bits of precision must be added to the value before it is
        /// returned
        /// </summary>
        /// <param name="value">The decimal to convert to fixed point.</param>
        /// <param name="numBits">The precision to use for double to fixed point conversion</param>
        /// <returns>The fixed point equivalent.</returns>
        private static long DecimalToFraction(double value, int numBits)
        {
            // This scales value from [0, 1) into [0, 2^numBits).
            long t = 1L << numBits;         //Note --  needs to be 1L or the mask is only 6 bits
            long result = (long)(value * t);
            // Bit 0 of r is the first bit dropped by the truncation. When it is set the result
            // rounds up (round half up), except at t - 1, so that the fraction never reaches
            // 2^numBits and carries into the whole part. For example 0.7 with 2 bits gives 2.8 →
            // 2, r = 5 (odd) → 3.
            long r = (long)(value * (1L << (numBits + 1)));
            if ((r & 1) != 0 && result != (t - 1))
            {
                result++;              // round odd numbers up
            }
            return result;
        }        

        #endregion

        #region Private static helper methods
        /// <summary>
        /// Performs a comparison of two fixed point numbers (<i>fp1</i> and <i>fp2</i>).
        /// </summary>
        /// <remarks>
        /// The comparison is done by first comparing the whole part of each number. If the whole
        /// parts are not equal, then return <c>TRUE</c> if the first operand's whole is less than
        /// the second operand's whole, <c>FALSE</c> if the first operand's whole is greater than
        /// the second operand's whole. If the whole parts are equal, then the fractional parts are
        /// compared. If they are not equal, then return <c>TRUE</c> if the first operand's fraction
        /// is less than the second operand's fraction, <c>FALSE</c> if the first operand's fraction
        /// is greater than the second operand's fraction, otherwise return 0.
        /// </remarks>
        /// <param name="fp1">The left hand side operand.</param>
        /// <param name="fp2">The right hand side operand.</param>
        /// <returns>
        /// 0 if they are equal.
        /// -1 if they are not equal, and fp1 is less than fp2.
        /// 1 if they are not equal, and fp1 is greater than fp2.
        /// </returns>
        private static int Comparison(FixedPoint fp1, FixedPoint fp2)
        {
            // Because the fraction is always a non-negative offset above a floored whole part,
            // comparing whole parts first and fractions second gives the numeric order for
            // negative values as well. Neither argument may be null.
            if (fp1.Whole < fp2.Whole)
            {
                return -1;
            }

            if (fp1.Whole == fp2.Whole)
            {
                if (fp1.Fraction < fp2.Fraction)
                {
                    return -1;
                }
                else
                {
                    if (fp1.Fraction == fp2.Fraction)
                    {
                        return 0;
                    }
                    if (fp1.Fraction > fp2.Fraction)
                    {
                        return 1;
                    }
                }
            }
            else if (fp1.Whole > fp2.Whole)
            {
                return 1;
            }
            // This point is reached only if a comparison is unordered, which cannot happen with
            // int and long.
            return 0;
        }
        #endregion
    }
}
