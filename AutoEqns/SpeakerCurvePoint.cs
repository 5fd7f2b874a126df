/*
 * Represents one measured frequency and gain pair and converts it to and from a comma-separated
 * line; TryParse reports whether both numbers were found, while Parse returns whatever was parsed.
 */
using System;

namespace AutoEq_ns
{
    public struct SpeakerCurvePoint
    {
        public double Frequency;
        public double Gain;
        public SpeakerCurvePoint(double freq, double gain)  { Frequency = freq; Gain = gain; }
        /// <summary>
        /// Takes the first field that parses as a double as frequency and the next one that parses
        /// as gain, skipping fields that fail; for "Hz,100,-3.5" the result is 100 and -3.5, and
        /// true is returned.
        /// </summary>
        public static bool TryParse(string value, out SpeakerCurvePoint point)
        {
            char[] delimiters = { ',' };
            int success = 0;
            double freq = 0;
            double gain = 0;
            string[] parsed = value.Split(delimiters);
            foreach (string s in parsed)
            {
                switch (success)
                {
                    case 0:
                        if (Double.TryParse(s, out freq))
                            success++;
                        break;
                    case 1:
                        if (Double.TryParse(s, out gain))
                            success++;
                        break;
                    default:
                        break;
                }
                if (success > 1)
                    break;
            }
            // The point is assigned even on failure, holding any value parsed so far and 0 for the
            // rest.
            point = new SpeakerCurvePoint(freq, gain);
            if (success > 1)
                return true;
            
            return false;
        }
        public static SpeakerCurvePoint Parse(string value)
        {
            SpeakerCurvePoint point;
            TryParse(value, out point);
            return point;
        }
        public override string ToString()
        {
            return Frequency + ", " + Gain;
        }
    }
}
