namespace ControlConsole
{
    using System;
    using System.Windows.Controls;
    using System.Globalization;

    /// <summary>
    /// Accepts whole numbers strictly above Min and at most Max; with the defaults 0 and 12, values
    /// 1 to 12 pass and 0 fails.
    /// </summary>
    public class BandwidthValidation : ValidationRule
    {
        int min;
        int max = 12;

        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int bw;

            if (!int.TryParse(value.ToString(), out bw))
                return new ValidationResult(false, "'" + value.ToString() + "' is not a whole number.");

            if (bw <= this.min)
                return new ValidationResult(false, "Bandwidth cannot be less than " + this.min + ".");

            if (bw > this.max)
                return new ValidationResult(false, "Bandwidth cannot be greater than " + this.max + ".");

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// Same rule as the bandwidth check: strictly above Min and at most Max, so with defaults 1 to
    /// 12 pass.
    /// </summary>
    public class FcValidation : ValidationRule
    {
        int min;
        int max = 12;

        public int Max
        {
            get { return max; }
            set { max = value; }
        }

        public int Min
        {
            get { return min; }
            set { min = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int newfc;

            if (!int.TryParse(value.ToString(), out newfc))
                return new ValidationResult(false, "'" + value.ToString() + "' is not a whole number.");

            if (newfc <= this.min)
                return new ValidationResult(false, "Fc cannot be less than " + this.min + ".");

            if (newfc > this.max)
                return new ValidationResult(false, "Fc cannot be greater than " + this.max + ".");

            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// Limits are inclusive at both ends, so with the defaults -12 and 12 both pass.
    /// </summary>
    public class GainValidation : ValidationRule
    {
        double min = -12;
        double max = 12;
        bool zeroallowed = true;

        public double Max
        {
            get { return max; }
            set { max = value; }
        }

        public double Min
        {
            get { return min; }
            set { min = value; }
        }

        public bool ZeroAllowed
        {
            get { return zeroallowed; }
            set { zeroallowed = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double gaindB;

            if (!double.TryParse(value.ToString(), out gaindB))
                return new ValidationResult(false, "'" + value.ToString() + "' is not a valid number.");

            // Zero is tested before the range, so when ZeroAllowed is false a 0 fails with this
            // message even though it lies inside the range.
            if (this.ZeroAllowed == false && gaindB == 0)
                return new ValidationResult(false, "Gain (dB) cannot be zero.");

            if (gaindB < this.min)
                return new ValidationResult(false, "Gain (dB) cannot be less than " + this.min + ".");

            if (gaindB > this.max)
                return new ValidationResult(false, "Gain (dB) cannot be greater than " + this.max + ".");
                       
            return new ValidationResult(true, null);
        }
    }

    /// <summary>
    /// Holds a number as sign plus magnitude: whole is the integer part and frac counts steps of
    /// dec_step = 2^-fract_bits, so the magnitude is whole + frac * dec_step.
    /// </summary>
    public class NewQFixed
    {
        private const int POSITIVE = 0;
        private const int NEGATIVE = 1;

        /// <summary>
        /// Stays at its default of 0 (POSITIVE) unless init sees a negative input.
        /// </summary>
        private int sign;
        private int whole;
        private int frac;
        private int whole_bits;
        private int fract_bits;
        private double dec_step;

        public NewQFixed(string val, int size, int qval)
        {
            init(val, size, qval);
        }

        public NewQFixed(double val, int size, int qval)
        {
            // The double goes through its exact decimal string, so both constructors share one
            // parsing path.
            init(CalteZa.Common.DoubleConverter.ToExactString(val), size, qval);
        }

        /// <summary>
        /// size is the total bit count and qval the fraction bits, so size 4 with qval 2 gives 2
        /// whole and 2 fraction bits. Only a whole magnitude above 2^whole_bits throws; with 2
        /// whole bits, 5 throws. The fraction is rounded to the nearest step: 0.3 with 2 fraction
        /// bits gives round(1.2) = 1, stored as 0.25.
        /// </summary>
        private void init(string val, int size, int qval)
        {
            //set sizes
            whole_bits = size - qval;
            fract_bits = qval;

            //convert input into a normal double
            double valFP = Convert.ToDouble(val);

            //set the whole numbers
            double whole = Math.Truncate(valFP);

            //set the fraction
            double frac = valFP - whole;

            //set the sign
            if (valFP < 0)
            {
                // Decided from valFP, not the truncated whole, so -0.25 is marked negative even
                // though its whole part is 0.
                sign = NEGATIVE;
            }

            //strip off sign before we do checks
            whole = Math.Abs(whole);

            //check for whole number overflow
            //overflow causes an exception
            if (whole > Math.Pow(2, whole_bits))
            {
                //whole number overflow
                throw new Exception("whole number overflow");
            }

            //strip off sign
            frac = Math.Abs(frac);

            //now that we have the whole and fractioanl split we can convert them to integer
            this.whole = Convert.ToInt32(whole);

            //the fraction is a little harder because we have to shift it to the correct number
            //of bits and then convert it back to integer
            dec_step = 1 / (Math.Pow(2, fract_bits));

            //convert fraction to integer representation
            this.frac = Convert.ToInt32(Math.Round(frac / dec_step));
        }

        public double ToDouble()
        {
            //we will do the conversion simply and then round the integer representation down
            //to the smallest fractionl step

            double _temp = whole;

            // With 2 fraction bits, whole 1 and frac 2 give 1 + 2 * 0.25 = 1.5, or -1.5 when
            // negative.
            _temp = _temp + (frac * dec_step);

            //handle our sign
            if (sign == NEGATIVE)
            {
                _temp = _temp * (-1);
            }

            return _temp;
        }

        public Int64 ToRawInt()
        {
            // The fraction fills the low fract_bits bits: 1.5 with 2 fraction bits becomes (1 <<
            // 2) + 2 = 6.
            long _temp = ((long)whole << fract_bits) + frac;

            if (sign == NEGATIVE)
            {
                // Two's complement at a width of whole_bits + fract_bits + 1 bits, where the mask
                // is all ones. For -1.5 with 2 + 2 bits: mask 31, 6 ^ 31 = 25, plus 1 gives 26,
                // which reads as -6 in 5 bits. The result is returned as that positive long, not
                // sign-extended.
                _temp = (_temp ^ Convert.ToInt64(Math.Pow(2, whole_bits + fract_bits + 1) - 1)) + 1;
            }

            return _temp;
        }

        public override string ToString()
        {
            double _temp = ToDouble();

            // Built from the stored parts, so it shows the value after rounding to a fraction
            // step, not the original input.
            string final = CalteZa.Common.DoubleConverter.ToExactString(_temp);

            return final;
        }
    }
}
