using System;
using CalteZa.Common;
using ControlConsole;
using NUnit.Framework;

namespace Biquad.Tests
{
    /// <summary>
    /// On Apply, BiquadCoefficientWriter stores each coefficient as the text of
    /// NewQFixed(value, CoefWidth, CoefDefaultQ); the biquad controller (063) reads that text back
    /// with QFixed and writes its low CoefWidth bits to the device.
    /// </summary>
    public class ScalingTests
    {
        [TestCase(0.75, 32, 30)]
        [TestCase(-1.9, 32, 30)]
        [TestCase(-0.3, 24, 22)]
        public void StoredTextReachesTheDeviceAsTheRoundedWord(double value, int width, int q)
        {
            string stored = new NewQFixed(value, width, q).ToString();
            uint mask = (uint)(Math.Pow(2, width) - 1);
            uint word = new QFixed(stored, width, q).ToUInt() & mask;

            long expected = (long)Math.Round(value * Math.Pow(2, q));
            Assert.That(word, Is.EqualTo((uint)(expected & mask)));
            Assert.That(new NewQFixed(value, width, q).ToDouble(), Is.EqualTo(expected / Math.Pow(2, q)));
            Assert.That(new NewQFixed(value, width, q).ToRawInt() & mask, Is.EqualTo(expected & mask));
        }

        [Test]
        public void WholeOverflowThrows()
        {
            Assert.That(() => new NewQFixed(5.0, 32, 30), Throws.Exception.With.Message.EqualTo("whole number overflow"));
        }
    }
}
