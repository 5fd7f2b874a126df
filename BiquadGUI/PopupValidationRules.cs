/*
 * WPF binding validation rules for scale, ripple and Q fields. Each rule parses the input as a
 * double and accepts it only if it is above Min and at or below Max; otherwise it returns a
 * message naming the field. Min and Max default to 0 and to 1, 10 or 12 respectively, and can be
 * set where the rule is declared.
 */
using System;
using System.Windows.Controls;

namespace ControlConsole
{
	public class ScaleValidation : ValidationRule
	{
        private double min = 0;
        private double max = 1;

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

		/// <summary>
		/// The lower bound is exclusive and the upper inclusive: with the defaults, 0 fails, 0.001
		/// and 1 pass, and 1.5 fails. Parsing uses the current culture's number format.
		/// </summary>
		public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
		{
			Double temp;
            if (!Double.TryParse(value.ToString(), out temp))
                return new ValidationResult(false, "'" + value + "' is not a valid number.");

            if (temp <= min)
                return new ValidationResult(false, "Scale cannot be less than " + min + ".");

            if (temp > max)
                return new ValidationResult(false, "Scale cannot be greater than " + max + ".");

            return new ValidationResult(true, null);
        }
    }

    public class RippleValidation : ValidationRule
    {
        private double min = 0;
        private double max = 10;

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

        /// <summary>
        /// Same checks as ScaleValidation, with a default range of above 0 up to 10.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            Double temp;
            if (!Double.TryParse(value.ToString(), out temp))
                return new ValidationResult(false, "'" + value + "' is not a valid number.");

            if (temp <= min)
                return new ValidationResult(false, "Ripple cannot be less than " + min + ".");

            if (temp > max)
                return new ValidationResult(false, "Ripple cannot be greater than " + max + ".");

            return new ValidationResult(true, null);
        }
    }

    public class QValidation : ValidationRule
    {
        private double min = 0;
        private double max = 12;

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

        /// <summary>
        /// Same checks, with a default range of above 0 up to 12; for example, 12 passes and 12.5
        /// fails.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            Double temp;
            if (!Double.TryParse(value.ToString(), out temp))
                return new ValidationResult(false, "'" + value + "' is not a valid number.");

            if (temp <= min)
                return new ValidationResult(false, "Q cannot be less than " + min + ".");

            if (temp > max)
                return new ValidationResult(false, "Q cannot be greater than " + max + ".");

            return new ValidationResult(true, null);
        }
    }
}
