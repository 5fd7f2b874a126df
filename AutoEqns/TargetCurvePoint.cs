/*
 * Holds one whole-number frequency and gain pair of the target curve and converts it to and from a
 * line of text.
 */
using System;
using System.Windows.Forms;

namespace AutoEq_ns
{
    public struct TargetCurvePoint
    {
        public int Frequency;
        public int Gain;
        public TargetCurvePoint(int freq, int gain) {  Frequency = freq; Gain = gain; }
        /// <summary>
        /// Splits on commas and spaces, so "200, -3" gives the fields "200", "" and "-3"; the empty
        /// field fails to parse and is skipped, yielding 200 and -3. Decimal text such as "3.5"
        /// never parses, and missing numbers stay 0 with no failure reported.
        /// </summary>
        public static TargetCurvePoint Parse(string value)
        {
            char[] delimiters = { ',', ' ' };
            int success = 0;
            int freq = 0;
            int gain = 0;
            string[] parsed = value.Split(delimiters);
            foreach (string s in parsed)
            {
                switch (success)
                {
                    case 0:
                        if (Int32.TryParse(s, out freq))
                            success++;
                        break;
                    case 1:
                        if (Int32.TryParse(s, out gain))
                            success++;
                        break;
                    default:
                        break;
                }
                if (success > 1)
                    break;
            }
            return new TargetCurvePoint(freq, gain);
        }
        public override string ToString()
        {
            return Frequency + ", " + Gain;
        }
   }
}
