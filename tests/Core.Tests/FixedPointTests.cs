/*
 * Checks the fixed-point word types against text: QFixed with an explicit total width and fraction
 * width, the fixed DapShortFixed and DapLongFixed formats, and the split of a fraction into two
 * double strings. Each test parses text to a word and reads a word back as text, and it checks
 * that out-of-range or malformed text throws ArgumentException.
 */
using System;
using CalteZa.Common;
using NUnit.Framework;

namespace Core.Tests
{
    public class FixedPointTests
    {
        // Q1.23 register words: text -> word -> text.
        [TestCase("0.5", 0x400000, "0.5")]
        [TestCase("-0.5", 0xC00000, "-0.5")]
        [TestCase("-1.0", 0x800000, "-1.0")]
        [TestCase(".25", 0x200000, "0.25")]
        [TestCase("0.1", 0x0CCCCD, "0.10000002384185791015625")]
        public void QFixedTextToWordAndBack(string text, int word, string back)
        {
            // The 0xFFFFFF mask keeps only the low 24 bits of ToLong, so -0.5 compares as its
            // register word 0xC00000 whatever ToLong puts above bit 23.
            Assert.AreEqual(word, new QFixed(text, 24, 23).ToLong() & 0xFFFFFF);
            // 0.1 rounds to 0x0CCCCD, so reading the word back gives the exact binary fraction
            // 838861 / 2^23 in full decimal digits, not 0.1.
            Assert.AreEqual(back, new QFixed((long)word, 24, 23).ToString());
        }

        [Test]
        public void DapFixedTextToWordAndBack()
        {
            // 0.5 * 2^23 = 0x400000, so the short form is a 24-bit word with 23 fraction bits;
            // 0xA00000 has the sign bit set and reads as 0xA00000 - 2^24 = -0x600000, which is
            // -0.75.
            Assert.AreEqual(0x400000u, new DapShortFixed("0.5").ToUInt());
            Assert.AreEqual("-0.75", new DapShortFixed(0xA00000).ToString());
            // 1.5 * 2^29 = 0x30000000, and 0x98000000 - 2^32 = -0x68000000 = -3.25 * 2^29, so the
            // long form is a 32-bit word with 29 fraction bits.
            Assert.AreEqual(0x30000000L, new DapLongFixed("1.5").ToLong());
            Assert.AreEqual("-3.25", new DapLongFixed((long)0x98000000).ToString());
        }

        [Test]
        public void NegativeWordsKeepTheirSignAndWidth()
        {
            // -0.5 is -2^28, returned as the unsigned 32-bit pattern 0xF0000000 rather than as a
            // negative long.
            Assert.AreEqual(0xF0000000L, new DapLongFixed("-0.5").ToLong());
            DapShortFixed word = new DapShortFixed();
            word.FromUInt(0xC00000);
            Assert.AreEqual("-0.5", word.ToString());
            Assert.AreEqual("0.5", (new DapShortFixed("-0.5") * -1).ToString());
            // With 33 bits and 32 fraction bits, the same -0.5 comes back as the negative long
            // -2^31.
            Assert.AreEqual(-0x80000000L, new QFixed("-0.5", 33, 32).ToLong());
            Assert.IsFalse(new QFixed("0.5", 24, 23).Equals(null));
        }

        [TestCase("1.0")]
        [TestCase("-1.5")]
        [TestCase("abc")]
        public void QFixedOutOfRangeThrows(string text)
        {
            // 1.0 is just above the largest Q1.23 value, 1 - 2^-23.
            Assert.Throws<ArgumentException>(() => new QFixed(text, 24, 23));
        }

        [Test]
        public void DapFixedOutOfRangeThrows()
        {
            Assert.Throws<ArgumentException>(() => new DapShortFixed("1.0"));
            // 3 signed integer bits above 29 fraction bits cannot hold 4.0 or -4.5.
            Assert.Throws<ArgumentException>(() => new DapLongFixed("4.0"));
            Assert.Throws<ArgumentException>(() => new DapLongFixed("-4.5"));
        }

        [Test]
        public void DoublePrecisionSplitsAndRejoins()
        {
            string high, low;
            // The value is 0.5 + 2^-16. High and low both come back as "0.5", so the low half
            // carries 2^-16 scaled up by 2^15, and rejoining with the same 30 restores the value
            // exactly.
            DoublePrecisionSupport.ConvertToTwoDoubles("0.5000152587890625", 30, out high, out low);
            Assert.AreEqual(new[] { "0.5", "0.5" }, new[] { high, low });
            Assert.AreEqual(0.5000152587890625, DoublePrecisionSupport.ConvertToDoublePrecision(high, low, 30));
            Assert.Throws<ArgumentException>(() => DoublePrecisionSupport.ConvertToTwoDoubles("1.5", 30, out high, out low));
        }
    }
}
