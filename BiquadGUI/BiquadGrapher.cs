/*
 * Computes and plots the frequency and phase response of biquad filters on two log graphs. Filters
 * are registered in GraphInfo under a "component_instance" key via Add, and Update replaces their
 * coefficients in place. Graph samples the response at every whole hertz from 0 to half the sample
 * rate, then stores the arrays on the matching FilterPlot of each graph. GetGain and GetPhase read
 * SampleRate, which Graph sets before sampling, so calling them directly uses the rate from the
 * last Graph call.
 */
using System.Numerics;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using static CalteZa.Common.Enums;

namespace ControlConsole
{
    public static class ExtensionMethods
    {
        private static Action EmptyDelegate = delegate() { };
        /// <summary>
        /// Invoking an empty delegate synchronously at Render priority returns only after the
        /// dispatcher has worked through queued items of higher priority, such as layout, so the
        /// element reflects pending changes.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }
    }

    public class BiquadGrapher
    {
        #region Private Fields

        private GraphLog frequencyLog;
        private PhaseLog phaseLog;
        /// <summary>
        /// Imaginary unit, used to build e^(-jω) from cosine and sine.
        /// </summary>
        private readonly Complex i = new Complex(0, 1);
        /// <summary>
        /// Set at construction; for TAS3108, GetGain and GetPhase double the A1 and B1
        /// coefficients.
        /// </summary>
        private TargetType targetType;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Keyed by CreateName, so every entry with an empty component or instance name shares the
        /// key "null".
        /// </summary>
        public Dictionary<string, BiquadGraphInfo> GraphInfo { get; set; }

        public double SampleRate { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public BiquadGrapher(GraphLog frequency, PhaseLog phase, TargetType tt)
        {
            this.targetType = tt;
            frequencyLog = frequency;
            phaseLog = phase;
            GraphInfo = new Dictionary<string, BiquadGraphInfo>();
        }

        #endregion Public Constructors

        #region Public Methods

        public void Add(IInstance inst, string comp, string inst_name)
        {
            Add(new BiquadGraphInfo()
            {
                ComponentName = comp,
                InstanceName = inst_name,
                Filter = inst
            });
        }

        /// <summary>
        /// A duplicate key throws rather than overwriting, so a second Add with the same component
        /// and instance names fails.
        /// </summary>
        public void Add(BiquadGraphInfo info)
        {
            if (!GraphInfo.ContainsKey(CreateName(info)))
                GraphInfo.Add(CreateName(info), info);
            else
                throw new Exception("Filter " + CreateName(info) + " already exists.");
        }

        public void UpdateAndGraph(FilterCoefficients coeffs, string comp, string inst, bool isGraphed, double sample_rate, bool ForceRedraw)
        {
            BiquadGraphInfo info = Update(coeffs, comp, isGraphed, inst);
            Graph(info, sample_rate, ForceRedraw);
        }

        /// <summary>
        /// Looks up the entry by the key built from comp and inst, then replaces its coefficients
        /// and graphed flag in place. It returns the stored entry, not the temporary one built
        /// here, and an unknown key throws.
        /// </summary>
        public BiquadGraphInfo Update(FilterCoefficients coeffs, string comp, bool isGraphed, string inst)
        {
            BiquadGraphInfo info = new BiquadGraphInfo()
            {
                ComponentName = comp,
                InstanceName = inst,
                IsGraphed = isGraphed
            };

            if (GraphInfo.ContainsKey(CreateName(info)))
            {
                GraphInfo[CreateName(info)].Filter.parameters = coeffs;
                GraphInfo[CreateName(info)].IsGraphed = isGraphed;
            }
            else
                throw new Exception("Filter " + CreateName(info) + " does not exist.");

            return GraphInfo[CreateName(info)];
        }

        public void Graph(BiquadGraphInfo bgi, double rate, bool ForceRedraw)
        {
            this.SampleRate = rate;

            BiquadTab.SetBusyState();

            if (bgi != null)
            {
                int x = 0;
                // One slot per whole hertz from 0 to half the rate, so the array index equals the
                // frequency. At 48000 Hz this is 24001 slots; with a fractional rate such as
                // 44100.5 the last slot stays zero because the loop stops at 22050.
                int[] freq = new int[(int)Math.Ceiling(rate / 2) + 1];
                double[] gain = new double[(int)Math.Ceiling(rate / 2) + 1];
                double[] phase = new double[(int)Math.Ceiling(rate / 2) + 1];

                // The point labelled 0 Hz takes the response computed at 1 Hz.
                freq[x] = 0;
                phase[x] = GetPhase(bgi.Filter.parameters, 1);
                gain[x++] = GetGain(bgi.Filter.parameters, 1);

                for (int freq_temp = 1; freq_temp <= rate / 2; freq_temp++)
                {
                    freq[x] = freq_temp;
                    phase[x] = GetPhase(bgi.Filter.parameters, freq_temp);
                    gain[x++] = GetGain(bgi.Filter.parameters, freq_temp);
                }

                // For a notch, the sample at exactly Fc is forced to 0° and -10000 dB so the plot
                // shows the full null; this relies on the index-equals-hertz layout above.
                if (bgi.Filter is BiquadInstance)
                {
                    BiquadInstance bInst = bgi.Filter as BiquadInstance;
                    if (bInst.FilterTypeEnum == FilterTypes.FilterEnum.Notch)
                    {
                        phase[bInst.Fc] = 0;
                        gain[bInst.Fc] = -10000;
                    }
                }

                String name = CreateName(bgi);
                
                bool found = false;
                // Reuses an existing plot with the same name, so repeated calls update it rather
                // than adding a duplicate; the phase graph below follows the same pattern and
                // shares the freq array.
                foreach (FilterPlot fp in frequencyLog.Filters)
                {
                    if (fp.Name.Equals(name))
                    {
                        fp.Instance = bgi.Filter;
                        fp.FrequencyValues = freq;
                        fp.YAxisValues = gain;
                        fp.Visible = bgi.IsGraphed;
                        found = true;
                        break;
                    }
                }

                if (!found)
                    frequencyLog.Filters.Add(new FilterPlot()
                    {
                        Name = name,
                        Instance = bgi.Filter,
                        FrequencyValues = freq,
                        YAxisValues = gain,
                        Visible = bgi.IsGraphed
                    });

                frequencyLog.NewCanvas(bgi.Filter);

                found = false;
                foreach (FilterPlot fp in phaseLog.Filters)
                {
                    if (fp.Name.Equals(name))
                    {
                        fp.Instance = bgi.Filter;
                        fp.FrequencyValues = freq;
                        fp.YAxisValues = phase;
                        fp.Visible = bgi.IsGraphed;
                        found = true;
                        break;
                    }
                }

                if (!found)
                    phaseLog.Filters.Add(new FilterPlot()
                    {
                        Name = name,
                        Instance = bgi.Filter,
                        FrequencyValues = freq,
                        YAxisValues = phase,
                        Visible = bgi.IsGraphed
                    });

                phaseLog.NewCanvas(bgi.Filter);
            }

            // The redraw happens even when bgi is null, so Graph(null, rate, true) only sets the
            // rate and redraws.
            if (ForceRedraw)
                RedrawGraph();
        }

        public void RedrawGraph()
        {
            frequencyLog.RedrawGraph();
            phaseLog.RedrawGraph();
        }

        /// <summary>
        /// Evaluates H = (B0 + B1·z + B2·z²) / (1 − A1·z − A2·z²) with z = e^(−j2πf/rate) and
        /// returns 20·log10|H| in dB. The default coefficients (B0 = 1, all others 0) give |H| = 1,
        /// which is 0 dB.
        /// </summary>
        public double GetGain(FilterCoefficients parameters, double frequency)
        {
            double a1 = parameters.A1;
            double b1 = parameters.B1;

            if (targetType == TargetType.TAS3108)
            {
                a1 *= 2;
                b1 *= 2;
            }

            double rate = this.SampleRate;

            Complex z = Math.Cos(2 * Math.PI * frequency / rate) - i * (Math.Sin(2 * Math.PI * frequency / rate));
            Complex z2 = Math.Cos(4 * Math.PI * frequency / rate) - i * (Math.Sin(4 * Math.PI * frequency / rate));

            Complex result = (parameters.B0 + (b1 * z) + (parameters.B2 * z2)) / (1 - (a1 * z) - (parameters.A2 * z2));

            double magnitude = 0;

            // A zero magnitude would give negative infinity, so it is reported as 0 dB; a NaN
            // result is also reported as 0 dB.
            if (result.Magnitude != 0)
            {
                magnitude = 20 * Math.Log10(result.Magnitude);
                if (Double.IsNaN(magnitude))
                    magnitude = 0.0;
            }

            return magnitude;
        }

        /// <summary>
        /// Evaluates the same transfer function as GetGain and returns its angle converted from
        /// radians to degrees, between −180 and 180; a NaN result becomes 0.
        /// </summary>
        public double GetPhase(FilterCoefficients parameters, double frequency)
        {
            double a1 = parameters.A1;
            double b1 = parameters.B1;

            if (targetType == TargetType.TAS3108)
            {
                a1 *= 2;
                b1 *= 2;
            }

            double rate = this.SampleRate;

            Complex z = Math.Cos(2 * Math.PI * frequency / rate) - i * (Math.Sin(2 * Math.PI * frequency / rate));
            Complex z2 = Math.Cos(4 * Math.PI * frequency / rate) - i * (Math.Sin(4 * Math.PI * frequency / rate));

            Complex result = (parameters.B0 + b1 * z + parameters.B2 * z2) / (1 - a1 * z - parameters.A2 * z2);

            double phase = 180 * result.Phase / Math.PI;

            if (Double.IsNaN(phase))
                phase = 0.0;

            return phase;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Builds the dictionary and plot key; for example, component "EQ" and instance "2" give
        /// "EQ_2".
        /// </summary>
        public string CreateName(BiquadGraphInfo info)
        {
            if (String.IsNullOrEmpty(info.ComponentName) || String.IsNullOrEmpty(info.InstanceName))
                return "null";

            return info.ComponentName + "_" + info.InstanceName;
        }

        #endregion Private Methods
    }
}
