/*
 * Turns a low-pass response type, cutoff, ripple, Q and sample rate into one biquad section, using
 * the bilinear transform with the cutoff prewarped. Each second-order case builds the analog
 * polynomial s² + (Wc/Q)s + Wc², maps it with the constant tmp and divides every coefficient by
 * the z⁰ term of the resulting denominator.
 */
using System;

namespace ControlConsole
{
    public class LowPass
    {
        /// <summary>
        /// Types the switch does not handle, and Chebyshev with zero ripple, return the
        /// pass-through set: B0 = 1 and all others 0.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(FilterTypes.ResponseType type, double fc, double ripple, double qFactor, double samplerate)
        {
            //Create/Return structure.
            FilterCoefficients _parameters = new FilterCoefficients();
            double tmp;
            double Fs = samplerate;

            double Wc = 2 * Math.PI * fc;
            double B0 = 1;
            double B1 = 0;
            double B2 = 0;
            double A1 = 0;
            double A2 = 0;

            //Select statement for the low pass filter types
            switch (type)
            {
                case FilterTypes.ResponseType.Butterworth1:
                    // tmp = Wc / tan(π·fc/Fs) is the prewarped bilinear constant that puts the
                    // digital cutoff exactly on fc; for fc = 1000 and Fs = 48000 it is about
                    // 95,870, close to 2·Fs.
                    tmp = Wc / Math.Tan(Math.PI * fc / Fs);
                    B0 = Wc / (tmp + Wc);
                    B1 = Wc / (tmp + Wc);
                    B2 = 0;
                    // A1 and A2 hold negated denominator terms: transforming Wc/(s+Wc) gives the
                    // denominator (tmp+Wc) + (Wc−tmp)z⁻¹, and A1 is minus the ratio of those two
                    // terms.
                    A1 = (tmp - Wc) / (tmp + Wc);
                    A2 = 0;
                    break;

                case FilterTypes.ResponseType.Butterworth2:
                    // A Q of 0.707, about 1/√2, gives the maximally flat second-order response.
                    double Qbw2 = 0.707;
                    double q1bw2 = Wc / Qbw2;
                    double q2bw2 = Math.Pow(Wc, 2);
                    tmp = (2 * Math.PI * fc) / Math.Tan(Math.PI * fc / Fs);
                    // denom is the z⁰ coefficient, tmp² + (Wc/Q)·tmp + Wc², so the leading
                    // denominator term becomes 1.
                    double denombw2 = Math.Pow(tmp, 2) + q2bw2 + q1bw2 * tmp;
                    B0 = Math.Pow(Wc, 2) / denombw2;
                    B1 = 2 * Math.Pow(Wc, 2) / denombw2;
                    B2 = Math.Pow(Wc, 2) / denombw2;
                    A1 = (2 * Math.Pow(tmp, 2) - 2 * q2bw2) / denombw2;
                    A2 = (q1bw2 * tmp - Math.Pow(tmp, 2) - q2bw2) / denombw2;
                    break;

                // Uses the same formulas as Butterworth2 but takes Q from qFactor, which must be
                // nonzero because Wc is divided by it.
                case FilterTypes.ResponseType.VariableQ2:
                    double qerVar = qFactor;
                    double q1Var = Wc / qerVar;
                    double q2Var = Math.Pow(Wc, 2);
                    tmp = Wc / Math.Tan(Math.PI * fc / Fs);
                    double denomVar = Math.Pow(tmp, 2) + q2Var + q1Var * tmp;
                    B0 = Math.Pow(Wc, 2) / denomVar;
                    B1 = 2 * Math.Pow(Wc, 2) / denomVar;
                    B2 = Math.Pow(Wc, 2) / denomVar;
                    A1 = (2 * Math.Pow(tmp, 2) - 2 * q2Var) / denomVar;
                    A2 = (q1Var * tmp - Math.Pow(tmp, 2) - q2Var) / denomVar;
                    break;

                case FilterTypes.ResponseType.Bessel2:
                    double qbes2 = 0.58;
                    double qerbes2 = qbes2;
                    double q1bes2 = Wc / qerbes2;
                    double q2bes2 = Math.Pow(Wc, 2);
                    tmp = (2 * Math.PI * fc) / Math.Tan(Math.PI * fc / Fs);
                    double denombes2 = Math.Pow(tmp, 2) + q2bes2 + q1bes2 * tmp;
                    B0 = Math.Pow(Wc, 2) / denombes2;
                    B1 = 2 * Math.Pow(Wc, 2) / denombes2;
                    B2 = Math.Pow(Wc, 2) / denombes2;
                    A1 = (2 * Math.Pow(tmp, 2) - 2 * q2bes2) / denombes2;
                    A2 = (q1bes2 * tmp - Math.Pow(tmp, 2) - q2bes2) / denombes2;
                    break;

                case FilterTypes.ResponseType.Linkwitz2:
                    // Wc/Q = 2·Wc means Q = 0.5: the polynomial is (s + Wc)², two equal real
                    // poles.
                    double q1Link2 = 2 * Wc;
                    double q2Link2 = Math.Pow(Wc, 2);
                    tmp = Wc / Math.Tan(Math.PI * fc / Fs);
                    double denomLink2 = Math.Pow(tmp, 2) + q2Link2 + q1Link2 * tmp;
                    B0 = Math.Pow(Wc, 2) / denomLink2;
                    B1 = 2 * Math.Pow(Wc, 2) / denomLink2;
                    B2 = Math.Pow(Wc, 2) / denomLink2;
                    A1 = (2 * Math.Pow(tmp, 2) - 2 * Math.Pow(Wc, 2)) / denomLink2;
                    A2 = (q1Link2 * tmp - Math.Pow(tmp, 2) - Math.Pow(Wc, 2)) / denomLink2;
                    break;

                case FilterTypes.ResponseType.Chebyshev:
                    {
                        // Ripple is read in dB as a magnitude; ε² = 10^(r/10) − 1, so 1 dB gives ε
                        // ≈ 0.509.
                        double ripChev = Math.Abs(ripple);
                        double epsilomChev = Math.Pow(10, (ripChev / 10)) - 1;
                        double epsilonChev = Math.Sqrt(epsilomChev);
                        double v0Chev = 1 / epsilonChev;
                        // kChev is asinh(1/ε)/2, the pole spread for order 2; for 1 dB,
                        // asinh(1.965) ≈ 1.428 and kChev ≈ 0.714.
                        double kChev = Math.Log((v0Chev) + Math.Sqrt(Math.Pow(v0Chev, 2.0) + 1.0)) / 2;
                        // The poles are sinh(k)·cos θ + j·cosh(k)·sin θ for θ = 3π/4 and 5π/4;
                        // their real parts sum to −√2·sinh(k), which makes q1Chev positive.
                        double poleSumChev = Math.Sinh(kChev) * (Math.Cos(3 * Math.PI / 4) + Math.Cos(5 * Math.PI / 4));
                        // This is σ² + ω², the product of the two conjugate poles; for 1 dB it is
                        // 0.301 + 0.801 ≈ 1.102.
                        double tmpChev = (Math.Sinh(kChev) * Math.Cos(3 * Math.PI / 4) * Math.Sinh(kChev) * Math.Cos(5 * Math.PI / 4) - Math.Cosh(kChev) * Math.Sin(3 * Math.PI / 4) * Math.Cosh(kChev) * Math.Sin(5 * Math.PI / 4));
                        double gainChev = tmpChev;
                        // With positive ripple the numerator is scaled by 1/√(1+ε²), so DC sits at
                        // −ripple dB (≈0.891 for 1 dB) and the peaks reach 0 dB; otherwise DC gain
                        // is 1.
                        if (ripple > 0) { gainChev = (tmpChev) / Math.Sqrt((1 + Math.Pow(epsilonChev, 2))); }
                        double lpcConstChev = (gainChev * Math.Pow(Wc, 2));
                        double q1Chev = -Wc * poleSumChev;
                        double q2Chev = ((tmpChev) * (Math.Pow(Wc, 2)));
                        // Zero ripple makes ε zero and 1/ε infinite, so these formulas are skipped
                        // and the section passes the signal unchanged.
                        if (ripChev != 0)
                        {
                            tmp = Wc / Math.Tan(Math.PI * fc / Fs);
                            double denomChev = 1 * Math.Pow(tmp, 2) + q2Chev + q1Chev * tmp;
                            B0 = lpcConstChev / denomChev;
                            B1 = 2 * lpcConstChev / denomChev;
                            B2 = lpcConstChev / denomChev;
                            A1 = (2 * Math.Pow(tmp, 2) - 2 * q2Chev) / denomChev;
                            A2 = (q1Chev * tmp - Math.Pow(tmp, 2) - q2Chev) / denomChev;
                        }
                        else
                        {
                            B0 = 1;
                            B1 = 0;
                            B2 = 0;
                            A1 = 0;
                            A2 = 0;
                        }
                    }
                    break;
            }

            _parameters.B0 = B0;
            _parameters.B1 = B1;
            _parameters.B2 = B2;
            _parameters.A1 = A1;
            _parameters.A2 = A2;

            return _parameters;
        }
    }
}
