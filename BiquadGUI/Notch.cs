/*
 * Computes a second-order notch at fc, with a width set by bandwidth, from γ = (1 −
 * tan(π·BW/Fs))/(1 + tan(π·BW/Fs)) and β = −cos(2π·fc/Fs).
 */
using System;

namespace ControlConsole
{
    public class Notch
    {

        public static FilterCoefficients CalculateCoefficients(double fc, double bandwidth, double samplerate)
        {
            FilterCoefficients _parameters = new FilterCoefficients();

            double tan = Math.Tan(Math.PI * bandwidth / samplerate);
            double gamma = (1 - tan) / (1 + tan);
            double beta = -1 * Math.Cos(2 * Math.PI * fc / samplerate);

            // The numerator (1+γ)/2·(1 + 2β z⁻¹ + z⁻²) puts both zeros on the unit circle at fc.
            _parameters.B0 = ((1 + gamma) / 2);
            _parameters.B1 = (beta * (1 + gamma));
            _parameters.B2 = ((1 + gamma) / 2);
            _parameters.A1 = -_parameters.B1;
            _parameters.A2 = -gamma;

            return _parameters;
        }
    }
}
