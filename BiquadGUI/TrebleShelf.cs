/*
 * Computes a second-order high-shelf biquad from a boost or cut in dB, a corner frequency and a
 * sample rate. The linear gain fixes a reference level V0 and shape factors D and DL, and fc is
 * mapped to Omc. Closed-form expressions then give each coefficient over a common denominator.
 */
using System;

namespace ControlConsole
{
    public class TrebleShelf
    {
        public static FilterCoefficients CalculateCoefficients(double fc, double gain, double samplerate)
        {
            /////Shelving Filter Support for PEQ/XEQ/////
            //http://www.aes.org/e-lib/browse.cfm?elib=6326 - See equation 38.
            //Updated to be driven by the actual gain.
            double gainTreb = Math.Pow(10, (gain / 20));
            double sqr2Treb = Math.Sqrt(2);
            // EPS is 1/√2, the damping term used in both numerator and denominator.
            double EPSTreb = sqr2Treb / 2;

            //Set the updated gain level based on actual gain and not the level arrived at by the SQRT.
            gain = 20 * Math.Log10(gainTreb);
            double V0Treb;
            // Within ±6 dB, V0 is √G, the geometric midpoint; beyond that it is G moved 3 dB
            // toward unity, so 12 dB gives G ≈ 3.98 and V0 ≈ 2.82.
            if (gain > -6 && gain < 6) { V0Treb = Math.Sqrt(gainTreb); }
            else if (gainTreb > 1) { V0Treb = gainTreb / sqr2Treb; }
            else { V0Treb = gainTreb * sqr2Treb; }

            // G equals V0 only at 0 dB (G = 1); the tiny divisor then gives D = 0, and the
            // coefficients reduce to B = (1, 2, 1), A = (−2, −1), a flat unity response.
            double divideTreb = gainTreb == V0Treb ? Double.Epsilon : Math.Pow(gainTreb, 2) - Math.Pow(V0Treb, 2);
            double DTreb = Math.Pow((Math.Pow(V0Treb, 2) - 1) / divideTreb, 1.0 / 4);
            double DLTreb = Math.Sqrt(gainTreb) * DTreb;

            // Omc is 0 when fc = Fs/4 and negative below that.
            double OmcTreb = Math.Tan(Math.PI * ((fc / samplerate) - 0.25));
            double OmcSqTreb = Math.Pow(OmcTreb, 2);
            double DsqTreb = Math.Pow(DLTreb, 2);
            double DTsqTreb = Math.Pow(DTreb, 2);
            double denomTreb = 1 + DTsqTreb + 2 * EPSTreb * DTreb - 2 * EPSTreb * DTreb * OmcSqTreb + DTsqTreb * OmcSqTreb - 2 * DTsqTreb * OmcTreb + OmcSqTreb + 2 * OmcTreb;


            return new FilterCoefficients()
            {
                B0 = (DsqTreb * OmcSqTreb + 2 * EPSTreb * DLTreb - 2 * DsqTreb * OmcTreb + 1 - 2 * EPSTreb * DLTreb * OmcSqTreb + OmcSqTreb + DsqTreb + 2 * OmcTreb) / denomTreb,
                B1 = (2 - 2 * DsqTreb * OmcSqTreb + 4 * DsqTreb * OmcTreb + 4 * OmcTreb - 2 * DsqTreb + 2 * OmcSqTreb) / denomTreb,
                B2 = (1 + 2 * EPSTreb * DLTreb * OmcSqTreb - 2 * EPSTreb * DLTreb + 2 * OmcTreb + OmcSqTreb + DsqTreb - 2 * DsqTreb * OmcTreb + DsqTreb * OmcSqTreb) / denomTreb,
                A1 = -(2 - 2 * DTsqTreb * OmcSqTreb + 4 * DTsqTreb * OmcTreb + 2 * OmcSqTreb - 2 * DTsqTreb + 4 * OmcTreb) / denomTreb,
                A2 = -((1 - 2 * DTsqTreb * OmcTreb + 2 * OmcTreb + DTsqTreb - 2 * EPSTreb * DTreb + OmcSqTreb + DTsqTreb * OmcSqTreb + 2 * EPSTreb * DTreb * OmcSqTreb) / denomTreb),
            };

        }
    }
}
