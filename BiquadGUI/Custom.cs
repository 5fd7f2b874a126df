/*
 * Holds the five-coefficient container for a biquad section and one static calculator per filter
 * type that fills it from design values such as corner frequency, gain, bandwidth, Q and sample
 * rate. Each calculator returns a fresh FilterCoefficients, except Custom, which hands back the
 * one it receives. FilterTypes supplies the filter-type and response-type enums, whose Description
 * strings are the display and stored names, plus a helper that reads those strings. Across the
 * calculators A1 and A2 are stored with the signs that make a 0 dB equaliser or shelf come out
 * with matching numerator and denominator terms.
 */
using System;
using System.Xml.Serialization;

namespace ControlConsole
{
    /// <summary>
    /// XmlRoot and the XmlElement names give the serialised form a "FilterCoefficients" root with
    /// lower-case "a1", "a2", "b0", "b1" and "b2" children.
    /// </summary>
    [Serializable]
    [XmlRoot("FilterCoefficients")]
    public class FilterCoefficients
    {
        /// <summary>
        /// Defaults describe a pass-through section: B0 = 1 and every other coefficient 0.
        /// </summary>
        public FilterCoefficients()
        {
            A1 = 0;
            A2 = 0;
            B0 = 1;
            B1 = 0;
            B2 = 0;
        }

        [XmlElement("a1")]
        public double A1 { get; set; }
        [XmlElement("a2")]
        public double A2 { get; set; }
        [XmlElement("b0")]
        public double B0 { get; set; }
        [XmlElement("b1")]
        public double B1 { get; set; }
        [XmlElement("b2")]
        public double B2 { get; set; }
    }

    public class AllPass
    {
        /// <summary>
        /// Returns the same pass-through coefficients as the default constructor, regardless of any
        /// design value.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients()
        {

            FilterCoefficients fc = new FilterCoefficients()
            {
                B0 = 1,
                B1 = 0,
                B2 = 0,
                A1 = 0,
                A2 = 0,
            };

            return fc;
        }
    }

    public class BandPass
    {
        /// <summary>
        /// Designs from a centre frequency and bandwidth in the same unit as samplerate; B1 is
        /// always 0, and B2 is always -B0.
        /// </summary>
        public static FilterCoefficients  CalculateCoefficients(double fc, double bandwidth, double samplerate)
        {
            // The band edges are fc ± bandwidth/2: fc = 1000 and bandwidth = 200 give a lower edge
            // of 900 and an upper edge of 1100.
            double RdLowerEdge = (2.0 * fc - bandwidth) / 2.0;
            double RdUpperEdge = 2.0 * fc - RdLowerEdge;
            double RdCalOmega2 = 2.0 * Math.PI * RdUpperEdge / samplerate;
            double RdCalOmega1 = 2.0 * Math.PI * RdLowerEdge / samplerate;
            // The centre angle is the geometric mean of the two edge angles, not their arithmetic
            // mean.
            double RdCentreOmega = Math.Sqrt(RdCalOmega1 * RdCalOmega2);
            double RdBWTanPi = Math.Tan(RdCentreOmega / 2);
            double RdCtanBw = (1.0 / Math.Tan((RdCalOmega2 - RdCalOmega1) / 2.0) * RdBWTanPi);
            double RdCosBw = ((Math.Cos((RdCalOmega1 + RdCalOmega2) / 2.0)) / (Math.Cos((RdCalOmega1 - RdCalOmega2) / 2.0)));
            double RdCoef1 = (-1.0 * 2.0 * RdCosBw * RdCtanBw / (RdCtanBw + 1.0));
            double RdCoef2 = (RdCtanBw - 1.0) / (RdCtanBw + 1.0);
            // All five coefficients are divided by this one normaliser.
            double RdCoefNorm = RdCoef2 + 1.0 + RdBWTanPi * (1.0 - RdCoef2);

            FilterCoefficients fco = new FilterCoefficients()
            {
                B0 = RdBWTanPi * (1.0 - RdCoef2) / RdCoefNorm,
                B1 = 0,
                B2 = RdBWTanPi * (RdCoef2 - 1.0) / RdCoefNorm,
                A1 = -2.0 * RdCoef1 / RdCoefNorm,
                A2 = (-RdBWTanPi*(RdCoef2-1)-(1.0+RdCoef2))/RdCoefNorm,
            };

            return fco;
        }
    }

    public class BassShelf
    {
        /// <summary>
        /// gain is in dB; the result depends on whether gain falls inside or outside ±6 dB.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(double fc, double gain, double samplerate)
        {
            double RdA;
            double RdG = Math.Pow(10, gain / 20);
            double RdSqrt2 = Math.Sqrt(2);
            double RdAlpha = RdSqrt2 / 2.0;

            // Inside ±6 dB RdA is sqrt(RdG), so gain 3 gives RdG ≈ 1.413 and RdA ≈ 1.189; outside
            // it RdG is divided (boost) or multiplied (cut) by √2, so gain 12 gives RdG ≈ 3.981
            // and RdA ≈ 2.815.
            if (gain > -6 && gain < 6)
            {
                RdA = Math.Sqrt(RdG);
            }
            else
            {
                if (RdG > 1)
                {
                    RdA = RdG / RdSqrt2;
                }
                else
                {
                    RdA = RdG * RdSqrt2;
                }
            }

            // RdG equals RdA only at 0 dB, where both are 1; Double.Epsilon then stands in for the
            // zero difference, the numerator below is 0, RdOmega and RdBeta become 0, and the
            // coefficients reduce to B = (1, -2, 1), A1 = 2, A2 = -1.
            double Rdtemp = RdG == RdA ? Double.Epsilon : Math.Pow(RdG, 2) - Math.Pow(RdA, 2);
            double RdOmega = Math.Pow((Math.Pow(RdA, 2) - 1) / Rdtemp, 0.25);
            double RdBeta = (Math.Sqrt(RdG) * RdOmega);
            // The tangent argument is shifted by a quarter turn, so fc = samplerate/4 gives Rdtan
            // = 0.
            double Rdtan = Math.Tan(Math.PI * ((fc / samplerate) - 0.25));
            double RdTanPi_2 = Math.Pow(Rdtan, 2);
            double RdBeta_2 = Math.Pow(RdBeta, 2);
            double RdOmega_2 = Math.Pow(RdOmega, 2);
            double RdCoefNorm = 2 * RdAlpha * RdOmega + 1 - 2 * RdAlpha * RdOmega * RdTanPi_2
                 + RdOmega_2 * RdTanPi_2 + 2 * RdOmega_2 * Rdtan + RdTanPi_2 + RdOmega_2 - 2 * Rdtan;

            FilterCoefficients fco = new FilterCoefficients()
            {
                B0 = (1 + RdBeta_2 * RdTanPi_2 + RdTanPi_2 + 2 * RdBeta_2 * Rdtan + RdBeta_2 + 2 * RdAlpha * RdBeta - 2 * RdAlpha * RdBeta * RdTanPi_2 - 2 * Rdtan)
                    / RdCoefNorm,
                B1 = (-2 + 4 * Rdtan + 4 * RdBeta_2 * Rdtan + 2 * RdBeta_2 * RdTanPi_2 + 2 * RdBeta_2 - 2 * RdTanPi_2) / RdCoefNorm,
                B2 = (1 + 2 * RdAlpha * RdBeta * RdTanPi_2 - 2 * Rdtan + RdBeta_2 - 2 * RdAlpha * RdBeta + 2 * RdBeta_2 * Rdtan + RdTanPi_2 + RdBeta_2 * RdTanPi_2) / RdCoefNorm,
                A1 = (2 - 2 * RdOmega_2 * RdTanPi_2 - 4 * RdOmega_2 * Rdtan + 2 * RdTanPi_2 - 2 * RdOmega_2 - 4 * Rdtan) / RdCoefNorm,
                A2 = (-RdOmega_2 * RdTanPi_2 + 2 * Rdtan - 1 - 2 * RdOmega_2 * Rdtan + 2 * RdAlpha * RdOmega - RdTanPi_2 - 2 * RdAlpha * RdOmega * RdTanPi_2 - RdOmega_2) / RdCoefNorm,
            };


            return fco;
        }
    }

    public class Custom
    {
        /// <summary>
        /// Returns the very object it was given, not a copy, so changing the result changes the
        /// caller's coefficients.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(FilterCoefficients coeffs)
        {
            FilterCoefficients fc = coeffs;

            return fc;

        }
    }

    public class Eq_Bandwidth
    {
        /// <summary>
        /// gain is in dB, bandwidth and fc share samplerate's unit; cuts and boosts take different
        /// RdLambda_cn formulas.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(double fc, double gain, double bandwidth, double samplerate)
        {
            FilterCoefficients fco = new FilterCoefficients();

            double RdNormalizedGain = (double)Math.Pow(10, gain / 20);
            double RdLambda_cn;
            // For a cut (gain below 0 dB) the linear gain replaces the 1 in both halves of the
            // ratio; for 0 dB and above the ratio uses 1.
            if (RdNormalizedGain < 1.0)
            {
                RdLambda_cn = ((Math.Tan(Math.PI * bandwidth / samplerate) - RdNormalizedGain) /
                (Math.Tan(Math.PI * bandwidth / samplerate) + RdNormalizedGain));
            }
            else
            {
                //gain >= 0
                RdLambda_cn = ((Math.Tan(Math.PI * bandwidth / samplerate) - 1) /
                    (Math.Tan(Math.PI * bandwidth / samplerate) + 1));
            }

            double RdPhi_cn;
            // RdPhi_cn is minus the cosine of the centre angle: fc = samplerate/4 gives 0.
            RdPhi_cn = -Math.Cos(2 * Math.PI * fc / samplerate);
            double RdLambda_one;
            RdLambda_one = 1.0 + (1.0 + RdLambda_cn) * (RdNormalizedGain - 1) / 2;
            double RdLambda_two;
            RdLambda_two = RdPhi_cn * (1.0 - RdLambda_cn);
            double RdLambda_three;
            RdLambda_three = -RdLambda_cn - (1.0 + RdLambda_cn) * (RdNormalizedGain - 1)
                / 2.0;

            double Coef_B0, Coef_B1, Coef_B2, Coef_A1, Coef_A2;

            // At 0 dB RdNormalizedGain is 1, which makes B0 = 1, A1 = -B1 and A2 = -B2.
            Coef_B0 = RdLambda_one;
            Coef_B1 = RdLambda_two;
            Coef_B2 = RdLambda_three;
            Coef_A1 = -RdLambda_two;
            Coef_A2 = RdLambda_cn;

            fco.B0 = Coef_B0;
            fco.B1 = Coef_B1;
            fco.B2 = Coef_B2;
            fco.A1 = Coef_A1;
            fco.A2 = Coef_A2;

            return fco;
        }
    }

    public class EQ_QFactor
    {
        /// <summary>
        /// Designs a peaking equaliser from fc, gain in dB and qFactor, with the bandwidth derived
        /// as fc/qFactor.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(double fc, double gain, double qFactor, double samplerate)
        {
            FilterCoefficients fco = new FilterCoefficients();

            double RdK = Math.Pow(10, gain / 20);

            double RdOmega = Math.Tan((Math.PI * fc) / samplerate);

            // For example, fc = 1000 and qFactor = 2 give a bandwidth of 500.
            double RdBw = (double)(fc / qFactor);

            double RdOta = (1 + Math.Pow(RdOmega, 2)) * Math.Tan(Math.PI * RdBw / samplerate);

            double RdTempMu;
            // Within ±3 dB RdTempMu is RdOta unchanged; outside that range RdOta is scaled by a
            // factor from the gain and the gain moved 3 dB toward zero.
            if (gain >= -3 && gain <= 3)
            {
                RdTempMu = RdOta;
            }
            else
            {
                double Ome;

                if (gain > 3)
                {
                    Ome = (Math.Pow(10, (gain - 3) / 20));
                }
                else
                {
                    Ome = (Math.Pow(10, (gain + 3) / 20));
                }

                // gain 6 gives Ome ≈ 1.413 and a factor of about sqrt(0.995/1.986) ≈ 0.708; gain
                // -6 gives Ome ≈ 0.708 and about sqrt(0.499/0.250) ≈ 1.413.
                RdTempMu = (RdOta) * Math.Sqrt((Math.Pow((Ome), 2) - 1) / (Math.Pow(RdK, 2) - Math.Pow(Ome, 2)));
            }

            double RdRho_One = 1 + RdTempMu + Math.Pow(RdOmega, 2);
            double RdRho_Two = 1 + (RdK * RdTempMu) + Math.Pow(RdOmega, 2);
            double RdRho_Three = (2 * (Math.Pow(RdOmega, 2) - 1));
            double RdRho_Four = (1 - (RdK * RdTempMu) + Math.Pow(RdOmega, 2));
            double RdRho_Five = 1 - RdTempMu + Math.Pow(RdOmega, 2);

            // Everything is divided by RdRho_One so that B0 carries the gain term; at 0 dB RdK is
            // 1, which makes B0 = 1, A1 = -B1 and A2 = -B2.
            double Rd_HNum0_b0 = RdRho_Two / RdRho_One;
            double Rd_HNum1_b1 = (RdRho_Three) / RdRho_One;
            double Rd_HNum2_b2 = RdRho_Four / RdRho_One;
            double Rd_HDen1_a1 = -(RdRho_Three) / RdRho_One;
            double Rd_HDen2_a2 = -RdRho_Five / RdRho_One;

            fco.B0 = Rd_HNum0_b0;
            fco.B1 = Rd_HNum1_b1;
            fco.B2 = Rd_HNum2_b2;
            fco.A1 = Rd_HDen1_a1;
            fco.A2 = Rd_HDen2_a2;

            return fco;

        }
    }

    public class FilterTypes
    {
        public FilterTypes()
        {

        }

        public static class StringEnum
        {
            /// <summary>
            /// Returns the first Description attribute on an enum member, or null when it has none;
            /// value must be a named member, because GetField returns null otherwise and the
            /// attribute lookup fails.
            /// </summary>
            public static string GetStringValue(Enum value)
            {
                string output = null;
                Type type = value.GetType();

                System.Reflection.FieldInfo fi = type.GetField(value.ToString());
                System.ComponentModel.DescriptionAttribute[] attrs =
                   fi.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute),
                                           false) as System.ComponentModel.DescriptionAttribute[];
                if (attrs != null && attrs.Length > 0)
                {
                    output = attrs[0].Description;
                }
                return output;
            }
        }

        /// <summary>
        /// These Description strings are the type names; "Custom" is the text that
        /// BiquadContextView and RunSilent compare FilterType against.
        /// </summary>
        public enum FilterEnum
        {
            [System.ComponentModel.Description("All Pass")]
            AllPass,
            [System.ComponentModel.Description("Band Pass")]
            BandPass,
            [System.ComponentModel.Description("Bass Shelf")]
            BassShelf,
            [System.ComponentModel.Description("Custom")]
            Custom,
            [System.ComponentModel.Description("Equalizer (Bandwidth)")]
            Eq_Bandwidth,
            [System.ComponentModel.Description("Equalizer (Q Factor)")]
            Eq_QFactor,
            [System.ComponentModel.Description("High Pass")]
            HighPass,
            [System.ComponentModel.Description("Low Pass")]
            LowPass,
            [System.ComponentModel.Description("Notch")]
            Notch,
            [System.ComponentModel.Description("Phase Shift")]
            PhaseShift,
            [System.ComponentModel.Description("Treble Shelf")]
            TrebleShelf
        }
        
        /// <summary>
        /// "ButterWorth 1" here is the same text that SetPropertyValues writes as the subtype for
        /// every filter type except high-pass and low-pass.
        /// </summary>
        public enum ResponseType
        {
            [System.ComponentModel.Description("ButterWorth 1")]
            Butterworth1,
            [System.ComponentModel.Description("ButterWorth 2")]
            Butterworth2,
            [System.ComponentModel.Description("Bessel 2")]
            Bessel2,
            [System.ComponentModel.Description("Linkwitz Riley 2")]
            Linkwitz2,
            [System.ComponentModel.Description("Variable Q 2")]
            VariableQ2,
            [System.ComponentModel.Description("Chebyshev")]
            Chebyshev
        }
    }

    public class HighPass
    {
        /// <summary>
        /// fc and samplerate share a unit; ripple is used only by Chebyshev and qFactor only by
        /// VariableQ2.
        /// </summary>
        public static FilterCoefficients CalculateCoefficients(FilterTypes.ResponseType type, double fc, double ripple, double qFactor, double samplerate)
        {
            FilterCoefficients fco = new FilterCoefficients();
            
            double RdOmegaC1, RdRho, RdNum;
            double Coef_B0, Coef_B1, Coef_B2, Coef_A1, Coef_A2;
            double RdOmegaC = 2 * Math.PI * fc;

            // These pass-through values are what a ResponseType outside the six named members
            // returns, since the switch has no default.
            Coef_B0 = 1;
            Coef_B1 = 0;
            Coef_B2 = 0;
            Coef_A1 = 0;
            Coef_A2 = 0;

            #region Coefficient Calculation
            switch (type)
            {
                case FilterTypes.ResponseType.Butterworth1:
                    {
                        // RdOmegaC1 is 2πfc/tan(πfc/samplerate); at fc = samplerate/4 the tangent
                        // is 1, so RdOmegaC1 equals RdOmegaC, giving B0 = 0.5, B1 = -0.5 and A1 =
                        // 0.
                        RdOmegaC1 = (double)(RdOmegaC) / (Math.Tan(Math.PI * fc / samplerate));

                        Coef_B0 = RdOmegaC1 / (RdOmegaC1 + RdOmegaC);
                        Coef_B1 = -(RdOmegaC1) / (RdOmegaC1 + RdOmegaC);
                        Coef_B2 = 0;
                        Coef_A1 = (RdOmegaC1 - RdOmegaC) / (RdOmegaC1 + RdOmegaC);
                        Coef_A2 = 0;

                        break;
                    }

                case FilterTypes.ResponseType.Butterworth2:
                    {
                        // Same formula as VariableQ2 with qFactor fixed at 0.707; at fc =
                        // samplerate/4 RdRho is about 3.414·RdOmegaC², giving B0 ≈ 0.293, A1 = 0
                        // and A2 ≈ -0.171.
                        double RdOmegaQ = (double)(RdOmegaC / 0.707);
                        double RdOmegaSqr = Math.Pow(RdOmegaC, 2);
                        RdOmegaC1 = (double)(2 * Math.PI * fc / Math.Tan(Math.PI * fc / samplerate));
                        RdRho = Math.Pow(RdOmegaC1, 2) + RdOmegaSqr + RdOmegaQ * RdOmegaC1;
                        RdNum = Math.Pow(RdOmegaC1, 2);

                        Coef_B0 = RdNum / RdRho;
                        Coef_B1 = -(2 * Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_B2 = (Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_A1 = (2 * Math.Pow(RdOmegaC1, 2) - 2 * RdOmegaSqr) / RdRho;
                        Coef_A2 = ((RdOmegaQ * RdOmegaC1) - (RdNum) - RdOmegaSqr) / RdRho;
                        break;
                    }
                case FilterTypes.ResponseType.VariableQ2:
                    {
                        // Only this second-order case takes its damping from the caller's qFactor.
                        double RdOmegaQ = (double)RdOmegaC / qFactor;
                        double RdOmegaSqr = Math.Pow(RdOmegaC, 2);
                        RdOmegaC1 = (double)(2 * Math.PI * fc / Math.Tan(Math.PI * fc / samplerate));
                        RdRho = Math.Pow(RdOmegaC1, 2) + RdOmegaSqr + RdOmegaQ * RdOmegaC1;
                        RdNum = Math.Pow(RdOmegaC1, 2);

                        Coef_B0 = RdNum / RdRho;
                        Coef_B1 = -(2 * Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_B2 = (Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_A1 = (2 * Math.Pow((RdOmegaC1), 2) - 2 * RdOmegaSqr) / RdRho;
                        Coef_A2 = ((RdOmegaQ * RdOmegaC1) - (RdNum) - RdOmegaSqr) / RdRho;
                        break;
                    }

                case FilterTypes.ResponseType.Bessel2:
                    {
                        // Same formula as VariableQ2 with qFactor fixed at 0.58.
                        double RdOmegaQ = (double)RdOmegaC / 0.58;
                        double RdOmegaSqr = Math.Pow(RdOmegaC, 2);
                        RdOmegaC1 = (double)(2 * Math.PI * fc / Math.Tan(Math.PI * fc / samplerate));
                        RdRho = Math.Pow(RdOmegaC1, 2) + RdOmegaSqr + RdOmegaC1 * RdOmegaQ;
                        RdNum = Math.Pow(RdOmegaC1, 2);

                        Coef_B0 = Math.Pow(RdOmegaC1, 2) / RdRho;
                        Coef_B1 = -(2 * Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_B2 = Math.Pow(RdOmegaC1, 2) / RdRho;
                        Coef_A1 = (2 * Math.Pow(RdOmegaC1, 2) - 2 * RdOmegaSqr) / RdRho;
                        Coef_A2 = ((RdOmegaQ * RdOmegaC1) - (RdNum) - RdOmegaSqr) / RdRho;
                        break;
                    }
                case FilterTypes.ResponseType.Linkwitz2:
                    {
                        // Multiplying by 2 is the same as VariableQ2 with qFactor 0.5.
                        double RdOmegaQ = RdOmegaC * 2;
                        double RdOmegaSqr = Math.Pow(RdOmegaC, 2);
                        RdOmegaC1 = RdOmegaC / Math.Tan(Math.PI * fc / samplerate);
                        double RdOmega1Sqr = Math.Pow(RdOmegaC1, 2);
                        RdRho = RdOmega1Sqr + RdOmegaSqr + RdOmegaC1 * RdOmegaQ;

                        Coef_B0 = (Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_B1 = -(2 * Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_B2 = (Math.Pow(RdOmegaC1, 2)) / RdRho;
                        Coef_A1 = (2 * Math.Pow(RdOmegaC1, 2) - 2 * RdOmegaSqr) / RdRho;
                        Coef_A2 = (RdOmegaQ * RdOmegaC1 - RdOmega1Sqr - RdOmegaSqr) / RdRho;
                        break;
                    }
                case FilterTypes.ResponseType.Chebyshev:
                    {
                        // Only the size of the ripple shapes the poles: ripple 1 dB gives
                        // RdEpsilon = sqrt(10^0.1 − 1) ≈ 0.509, and RdChakpi is half the inverse
                        // hyperbolic sine of 1/RdEpsilon.
                        double RdRippleABS = Math.Abs(ripple);
                        double RdEpsilon = Math.Sqrt(Math.Pow(10, RdRippleABS / 10.0) - 1);
                        double RdAkpi = 1 / RdEpsilon;

                        double RdChakpi = (Math.Log(RdAkpi + Math.Sqrt(Math.Pow(RdAkpi, 2) + 1))) / 2;
                        double RdShakpi = Math.Sinh(RdChakpi);
                        double RdCoshakpi = Math.Cosh(RdChakpi);
                        double RdSinrakpi_1 = Math.Sin((3.0 * Math.PI) / 4.0);
                        double RdSinrakpi_2 = Math.Sin((5.0 * Math.PI) / 4.0);
                        double RdCosraki_1 = Math.Cos((3.0 * Math.PI) / 4.0);
                        double RdCosraki_2 = Math.Cos((5.0 * Math.PI) / 4.0);
                        double RdTemp1;
                        double RdTemp2;
                        // Both cosines are -√2/2 and the sines are +√2/2 and -√2/2, so RdTemp3 =
                        // -√2·sinh and RdTemp4 = (sinh² + cosh²)/2, which is always positive.
                        double RdTemp3 = RdShakpi * (RdCosraki_1) + RdShakpi * (RdCosraki_2);
                        double RdTemp4 = (RdShakpi * (RdCosraki_1) * RdShakpi * RdCosraki_2 - RdCoshakpi * (RdSinrakpi_1) * RdCoshakpi * RdSinrakpi_2);
                        double RdTemp5 = RdTemp4;
                        // Only a positive ripple scales the gain: ripple 1 gives RdTemp2 =
                        // 1/sqrt(1 + RdEpsilon²) ≈ 0.891, while ripple -1 leaves RdTemp2 at 1.
                        if (ripple > 0.0)
                        {
                            double RdTemp_6 = 1 + Math.Pow(RdEpsilon, 2);
                            double RdTemp_7 = Math.Sqrt(RdTemp_6);
                            RdTemp5 = (RdTemp4 / RdTemp_7);
                        }

                        RdTemp2 = RdTemp5 / RdTemp4;
                        RdTemp1 = -(RdOmegaC * RdTemp3) / RdTemp4;
                        double RdOSqr = ((Math.Pow(RdOmegaC, 2)) / (RdTemp4));

                        // At zero ripple RdEpsilon is 0 and the values above are not finite, so
                        // they are discarded and the pass-through coefficients are returned.
                        if (RdRippleABS != 0)
                        {
                            RdOmegaC1 = (double)(2 * Math.PI * fc / Math.Tan(Math.PI * fc / samplerate));
                            RdRho = Math.Pow(RdOmegaC1, 2) + RdOSqr + RdTemp1 * RdOmegaC1;
                            RdNum = Math.Pow(RdOmegaC1, 2);

                            Coef_B0 = ((RdTemp2) * (Math.Pow(RdOmegaC1, 2))) / (RdRho);
                            Coef_B1 = -(2 * (RdTemp2) * (Math.Pow(RdOmegaC1, 2))) / (RdRho);
                            Coef_B2 = ((RdTemp2) * (Math.Pow(RdOmegaC1, 2))) / (RdRho);
                            Coef_A1 = (2 * Math.Pow((RdOmegaC1), 2) - 2 * RdOSqr) / (RdRho);
                            Coef_A2 = ((RdTemp1 * RdOmegaC1) - RdNum - RdOSqr) / (RdRho);
                        }
                        else
                        {
                            Coef_B0 = 1;
                            Coef_B1 = 0;
                            Coef_B2 = 0;
                            Coef_A1 = 0;
                            Coef_A2 = 0;
                        }
                        break;
                    }
            }
            #endregion
            
            fco.B0 = Coef_B0;
            fco.B1 = Coef_B1;
            fco.B2 = Coef_B2;
            fco.A1 = Coef_A1;
            fco.A2 = Coef_A2;

            return fco;
        }
    }

    
}
