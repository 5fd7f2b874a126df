/*
 * Checks each ControlConsole filter design at Fs = 48 kHz and Fc = 1 kHz. It evaluates the
 * section's response at a few frequencies and compares the gain in dB and phase in degrees with
 * the values the filter type should reach. H gives the complex response, and Db and Degrees read
 * it. Every test builds coefficients with a CalculateCoefficients call and asserts only on those
 * readings.
 */
using System;
using System.Numerics;
using ControlConsole;
using NUnit.Framework;
using static ControlConsole.FilterTypes;

namespace Biquad.Tests
{
    /// <summary>
    /// Each filter class designs a section whose response, under the transfer function the popup
    /// plots (BiquadGrapher: H = (B0 + B1 z^-1 + B2 z^-2) / (1 - A1 z^-1 - A2 z^-2)), has the gain and
    /// phase its type promises at Fc. BiquadGrapher holds the WPF graphs, so the test evaluates H
    /// itself.
    /// </summary>
    public class FilterTests
    {
        private const double Fs = 48000;
        private const double Fc = 1000;

        private static Complex H(FilterCoefficients p, double f)
        {
            // z is e^(-j2πf/Fs), the z^-1 of the summary, so z*z is z^-2; at f = 12 kHz, a quarter
            // of Fs, z = -j.
            Complex z = Complex.Exp(new Complex(0, -2 * Math.PI * f / Fs));
            return (p.B0 + p.B1 * z + p.B2 * z * z) / (1 - p.A1 * z - p.A2 * z * z);
        }

        private static double Db(FilterCoefficients p, double f)
        {
            // A magnitude of 0.5 gives -6.02 dB, and a magnitude of √½ gives -3.01 dB.
            return 20 * Math.Log10(H(p, f).Magnitude);
        }

        private static double Degrees(FilterCoefficients p, double f)
        {
            // Complex.Phase is in radians from -π to π, so the result lies between -180 and 180
            // degrees.
            return H(p, f).Phase * 180 / Math.PI;
        }

        /// <summary>
        /// -3.01 dB is half power and -6.02 dB is half amplitude; +6.02 equals 20·log10 2, matching
        /// the 2 passed to both designs. A first-order low pass sits at -45° at Fc and a
        /// second-order one at -90°; the high pass has the opposite sign.
        /// </summary>
        [TestCase(ResponseType.Butterworth1, -3.01, -45)]
        [TestCase(ResponseType.Butterworth2, -3.01, -90)]
        [TestCase(ResponseType.VariableQ2, 6.02, -90)]
        [TestCase(ResponseType.Bessel2, -4.73, -90)]
        [TestCase(ResponseType.Linkwitz2, -6.02, -90)]
        public void PassFiltersAtFc(ResponseType type, double db, double lowPassDegrees)
        {
            FilterCoefficients lp = LowPass.CalculateCoefficients(type, Fc, 0, 2, Fs);
            FilterCoefficients hp = HighPass.CalculateCoefficients(type, Fc, 0, 2, Fs);

            Assert.That(Db(lp, Fc), Is.EqualTo(db).Within(0.02));
            Assert.That(Db(hp, Fc), Is.EqualTo(db).Within(0.02));
            Assert.That(Degrees(lp, Fc), Is.EqualTo(lowPassDegrees).Within(0.1));
            Assert.That(Degrees(hp, Fc), Is.EqualTo(-lowPassDegrees).Within(0.1));
            // DC and Nyquist are measured 1 Hz inside the band edges.
            Assert.That(Db(lp, 1), Is.EqualTo(0).Within(0.01), "low pass passes DC");
            Assert.That(Db(hp, Fs / 2 - 1), Is.EqualTo(0).Within(0.01), "high pass passes Nyquist");
        }

        [Test]
        public void ChebyshevEndsItsRippleBandAtFc()
        {
            // With a ripple of 1 dB, the response is expected at -1 dB both at Fc and near DC.
            FilterCoefficients lp = LowPass.CalculateCoefficients(ResponseType.Chebyshev, Fc, 1, 0, Fs);
            FilterCoefficients hp = HighPass.CalculateCoefficients(ResponseType.Chebyshev, Fc, 1, 0, Fs);

            Assert.That(Db(lp, Fc), Is.EqualTo(-1).Within(0.02));
            Assert.That(Db(hp, Fc), Is.EqualTo(-1).Within(0.02));
            Assert.That(Db(lp, 1), Is.EqualTo(-1).Within(0.02), "a positive ripple puts DC at the ripple's floor");
        }

        [TestCase(6)]
        [TestCase(-6)]
        public void EqualizersPeakAtFcWithTheirGain(double gain)
        {
            // The same gain is built once from Q 2 and once from a 500 Hz bandwidth; both must
            // reach it exactly at Fc with zero phase.
            FilterCoefficients q = EQ_QFactor.CalculateCoefficients(Fc, gain, 2, Fs);
            FilterCoefficients bw = Eq_Bandwidth.CalculateCoefficients(Fc, gain, 500, Fs);

            Assert.That(Db(q, Fc), Is.EqualTo(gain).Within(0.01));
            Assert.That(Db(bw, Fc), Is.EqualTo(gain).Within(0.01));
            Assert.That(Degrees(q, Fc), Is.EqualTo(0).Within(0.01));
            Assert.That(Db(q, 20), Is.EqualTo(0).Within(0.1), "flat far from Fc");
        }

        /// <summary>
        /// At Fc a 12 dB shelf is expected 3 dB short of its gain, at 9, while a 3 dB shelf sits at
        /// half its gain, 1.5; the sign follows the gain.
        /// </summary>
        [TestCase(12, 9)]
        [TestCase(-12, -9)]
        [TestCase(3, 1.5)]
        public void ShelvesReachTheirGainAtTheirEnd(double gain, double atFc)
        {
            FilterCoefficients bass = BassShelf.CalculateCoefficients(Fc, gain, Fs);
            FilterCoefficients treble = TrebleShelf.CalculateCoefficients(Fc, gain, Fs);

            Assert.That(Db(bass, 1), Is.EqualTo(gain).Within(0.05));
            Assert.That(Db(bass, Fs / 2 - 1), Is.EqualTo(0).Within(0.05));
            Assert.That(Db(treble, Fs / 2 - 1), Is.EqualTo(gain).Within(0.05));
            Assert.That(Db(treble, 1), Is.EqualTo(0).Within(0.05));
            Assert.That(Db(bass, Fc), Is.EqualTo(atFc).Within(0.05));
            Assert.That(Db(treble, Fc), Is.EqualTo(atFc).Within(0.05));
        }

        [Test]
        public void NotchBandPassAndPhaseShiftAtFc()
        {
            // All three designs share 200 as their second argument.
            FilterCoefficients notch = Notch.CalculateCoefficients(Fc, 200, Fs);
            FilterCoefficients band = BandPass.CalculateCoefficients(Fc, 200, Fs);
            FilterCoefficients shift = PhaseShift.CalculateCoefficients(Fc, 200, Fs);

            Assert.That(H(notch, Fc).Magnitude, Is.LessThan(1e-9));
            Assert.That(Db(notch, 100), Is.EqualTo(0).Within(0.1));
            Assert.That(Db(band, Fc), Is.EqualTo(0).Within(0.05));
            Assert.That(Db(band, 100), Is.LessThan(-15));
            // The phase shift keeps unit gain, within 1e-9, at every frequency tested.
            Assert.That(Db(shift, Fc), Is.EqualTo(0).Within(1e-9));
            Assert.That(Db(shift, 5000), Is.EqualTo(0).Within(1e-9));
            // The absolute value is used because a phase of 180° can come out of Complex.Phase as
            // either +180 or -180.
            Assert.That(Math.Abs(Degrees(shift, Fc)), Is.EqualTo(180).Within(0.01));
        }

        [Test]
        public void AllPassAndCustomPassTheirSectionThrough()
        {
            // All pass is the identity section, so H = 1 at every frequency.
            FilterCoefficients all = AllPass.CalculateCoefficients();
            FilterCoefficients custom = new FilterCoefficients() { B0 = 0.5, B1 = 0.25, B2 = 0.125, A1 = 0.1, A2 = -0.2 };

            Assert.That(new[] { all.B0, all.B1, all.B2, all.A1, all.A2 }, Is.EqualTo(new[] { 1.0, 0, 0, 0, 0 }));
            // Custom hands back the very instance it was given, not a copy.
            Assert.That(Custom.CalculateCoefficients(custom), Is.SameAs(custom));
        }
    }
}
