/*
 * Builds a second-order all-pass section with the same γ and β as the notch, but the numerator is
 * the denominator reversed. Magnitude therefore stays 1, and only the phase shifts around fc.
 */
using System;

namespace ControlConsole
{
    public class PhaseShift
    {

        public static FilterCoefficients CalculateCoefficients(double fc, double bandwidth, double samplerate)
        {
            FilterCoefficients _parameters = new FilterCoefficients();
            
            double tan = Math.Tan(Math.PI * bandwidth / samplerate);
            double gamma = (1 - tan) / (1 + tan);
            double beta = -1 * Math.Cos(2 * Math.PI * fc / samplerate);

            _parameters.B0 = gamma;
            _parameters.B1 = (beta * (1 + gamma));
            _parameters.B2 = 1;
            _parameters.A1 = -(_parameters.B1);
            _parameters.A2 = -gamma;

            return _parameters;
        }
    }
}
