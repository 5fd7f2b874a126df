using System;

namespace CalteZa.Common
{
    // A collection of helper methods for double precision values which are stored in the
    // upper 4 bits and lower 30 bits of a 32 bit value.
    // 
    // The decimal point is located after bit 28, by convention (and for convenience)
    // The low word has its sign bit discarded by shifting it over.  For correct calculations,
    // whether to lose this bit should be determined in advance by summing the number of bits
    // as low as the binary point.
    //
    // More computational precision exists than is guaranteed by this representation.
    // This allows the high word to hold larger values, and is usually more precise than the ADC can be.
    public class DoublePrecisionSupport
    {
        // This method takes a double precision number split into 2 strings O(cha) and returns
        // a nice component string.
        // qvalue The Q value of the high part, but also the Q value of the low part + 1.
        // For example, if you want the high, low pair split 15, 16 then the high Q is 15,
        // the total number of bits is 32 and the low Q is 16 so you would pass in 15.
        // We are using 15 instead of 16 because the first bit of the "low part" is thrown away.
        // high = Q = 16 = qvalue + 1
        // low Q = qvalue = 15
        // size = 16
        // This method takes a signed 15 Q15 and an unsigned 16 Q16 number and returns
        // a double with the correct precision.
        public static double ConvertToDoublePrecision(string high, string low, int qvalue)
        {
            // Half of qvalue becomes the Q of each half. qvalue must be even:
            // ConvertToDoublePrecision throws otherwise, after both halves are parsed.
            int bits = qvalue / 2;      // high = Q = maxSize / 2 = 16 = qvalue + 1, low Q = maxsize/2 = qvalue = 15

            //Q qValue Convert the high to the correct precision                            High bit is a free (ture) signed bit
            QFixed a = new QFixed(high, bits + 1, bits);      
            double expA = QFixed.ToExactDouble(a);

            //Q qValue Convert the low to the correct precision                             The highest bit is lost
            QFixed qfLow = new QFixed(low, bits + 1, bits);
            // The low half's whole (sign) bit is dropped, because only the high half carries the
            // sign.
            qfLow.Whole = 0;   
            double expLow = QFixed.ToExactDouble(qfLow);

            // The rejoin scales low by 2^-(qvalue/2) and adds it to high. For qvalue 30, a low of
            // 0.5 adds 0.5 / 2^15.
            double result = ConvertToDoublePrecision(expA, expLow, qvalue);
            return result;
        }

        // This method takes 2 double prec numbers and rejoins them into 1 double,
        // taking the radix point and size into account.
        // 'high' the high part of the double precision number
        // 'low' the low part of the double precision number
        // 'bits' the total size of the double precision in bits
        private static double ConvertToDoublePrecision(double high, double low, int bits)
        {
            if (bits % 2 != 0)
            {
                throw new Exception("Size of fraction must be divisible by 2.");
            }

            // The loop divides by 2 a total of bits/2 times, for example 15 times for bits 30.
            int shiftBits = (bits / 2) + 1;

            double rightHalf = low;
            for (int i = 0; i < shiftBits - 1; ++i)
            {
                rightHalf /= 2.0;
            }

            double newValue = high;
            newValue += rightHalf;

            return newValue;
        }

        // This method takes a double (that will be q/qvalue) and converts it to 2 strings
        // with the specified q value.
        // This method takes a double precision number and breaks it into 2 strings
        // 'value' The double precision number
        // 'qvalue' The q value of the high part, but also q value of the low part + 1
        // 'high' The high part of the number
        // 'low' The low part of the number
        // For example, if you want the high, low pair split 15, 16 then the high q is 15,
        // the total number of bits is 32 and the low q is 16 so you would pass in 15.
        // We are using 15 instead of 16 because the first bit of the "low part" is thrown away.
        // high = Q = 16 = qvalue + 1
        // low Q = qvalue = 15
        // size = 16
        public static void ConvertToTwoDoubles(string value, int qvalue, out string high, out string low)
        {
            // The value must fit a 1-bit whole part, so it must lie in [-1, 1); otherwise
            // validation throws.
            QFixed q = new QFixed(value, qvalue + 1, qvalue);
            ConvertToTwoValues(q, out high, out low);
        }

        // This method takes a double precision number in fixed point form and breaks it into two strings
        // 'valueIn' The double precision number
        // 'high' The high part of the number
        // 'low' The low part of the number
        // For example, if you want the high, low pair split 15, 16 then the high q is 15,
        // the total number of bits is 32 and the low q is 16 so you would pass in 15.
        // We are using 15 instead of 16 because the first bit of the "low part" is thrown away.
        // high = Q = 16 = qvalue + 1
        // low Q = qvalue = 15
        // size = 16
        public static void ConvertToTwoValues(QFixed value, out string high, out string low)
        {
            // without this conversion the value may be something like "9.999999999..." and
            // the fraction will be broken incorrectly.
            QFixed.ToExactDouble(value);

            if (value.QValue % 2 != 0)
            {
                throw new Exception("Size of fraction must be divisible by 2.");
            }

            int bits = value.QValue / 2;

            // Only a single whole bit (sign) is supported, so size must be qValue + 1.
            int wholeSize = value.Size - value.QValue;
            if (wholeSize != 1)
            {
                // this case should currently not happen,
                // because we lose one bit of the value after this function exits
                // because we select just the lower 30 bits (information loss)
                throw new NotImplementedException("Only 1-bit whole values are currently implemented");
            }

            long mask = 0;

            // mask out the low order bits of the fraction, leaving the rest (mask != upper)
            for (int i = 0; i < bits; ++i)
            {
                mask |= (1L << i);
            }

            // The low bits/2 fraction bits form the low half; the next bits/2 bits are shifted
            // down to form the high half. Both halves carry the original whole part.
            long fractionLowPortion = mask & value.Fraction;

            // set a "the top bit in our mask is 1, that's all"
            mask = 0;
            for (int i = bits; i < value.QValue; ++i)
            {
                mask |= (1L << i);
            }

            long fractionHighPortion = mask & value.Fraction;
            fractionHighPortion >>= bits;

            int w;
            {
                int whole = value.Whole;
                w = whole;
            }
            QFixed v = new QFixed(w, fractionLowPortion, bits + 1, bits);
            low = v.ToString();

            {
                int whole = value.Whole;
                w = whole;
            }
            QFixed qf = new QFixed(w, fractionHighPortion, bits + 1, bits);
            high = qf.ToString();

            // Rebuilding the value from the two strings and parsing it again raises an exception
            // if the split lost range. The value itself is discarded.
            double result = DoublePrecisionSupport.ConvertToDoublePrecision(high, low, value.QValue);
            new QFixed(DoubleConverter.ToExactString(result), value.Size, value.QValue);
        }
    }
}
