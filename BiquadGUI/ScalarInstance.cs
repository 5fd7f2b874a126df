/*
 * Keeps one scalar row's scale and graph flag. Each change raises PropertyChanged and, when a
 * listener exists, starts a 300 ms timer; its tick stops the timer and calls UpdateCalculations.
 * UpdateCalculations turns Scale into a coefficient set and hands it to
 * BiquadGrapher.UpdateAndGraph along with the component's sample rate. StartUpdateTimer asks for
 * the same delayed redraw directly. ComponentName and propAccess must be set before a redraw,
 * since SampleRate reads CurrentRate through them.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Threading;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// A gain-only row of a biquad or graph component: its linear Scale (0..1) is stored as
    /// "&lt;InstanceName&gt;_Gain" and its graph flag as "&lt;InstanceName&gt;_IsGraphed". It is graphed as
    /// a section whose only coefficient is B0 = Scale.
    /// </summary>
    public class ScalarInstance : INotifyPropertyChanged, IInstance
    {
        private const int DEFAULT_RATE = 48000;
        /// <summary>
        /// Scale starts at unity and the graph flag off; both setters stay quiet when the value
        /// does not change.
        /// </summary>
        private double scale = 1;
        private bool isGraphed;
        private DispatcherTimer redrawTimer;

        public ScalarInstance(IPropertyAccess pAccess)
        {
            propAccess = pAccess;
            parameters = new FilterCoefficients();
            // Same 300 ms delay as BiquadInstance, so a burst of edits redraws once.
            redrawTimer = new DispatcherTimer(DispatcherPriority.Normal);
            // TimeSpan counts 100 ns ticks, so 300 * 10000 ticks is 300 ms.
            redrawTimer.Interval = new TimeSpan(300 * 10000);
            redrawTimer.Stop();
            redrawTimer.Tick += RedrawTimerTick;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IPropertyAccess propAccess { get; set; }
        /// <summary>
        /// May stay null, in which case UpdateCalculations only rebuilds parameters.
        /// </summary>
        public BiquadGrapher Graph;
        public string ComponentName { get; set; }
        public string InstanceName { get; set; }
        public bool Silent { get; set; }
        public int Instance { get; set; }
        public Color CanvasColor { get; set; }
        public FilterCoefficients parameters { get; set; }

        public double Scale
        {
            get { return scale; }
            set
            {
                if (value != scale)
                {
                    scale = value;
                    OnPropertyChanged("Scale");
                }
            }
        }

        public bool IsGraphed
        {
            get { return isGraphed; }
            set
            {
                if (value != isGraphed)
                {
                    isGraphed = value;
                    OnPropertyChanged("IsGraphed");
                }
            }
        }

        /// <summary>
        /// The component's CurrentRate matched against the SampleRate enum names, 48000 when none
        /// matches.
        /// </summary>
        public double SampleRate
        {
            get
            {
                // Read on every access, so a rate change shows at the next redraw.
                string st = propAccess.GetPropertyValue(ComponentName, "CurrentRate");
                foreach (SampleRateSupport.SampleRate candidate in Enum.GetValues(typeof(SampleRateSupport.SampleRate)))
                {
                    if (st.Equals(candidate.ToString()))
                    {
                        return Convert.ToDouble(SampleRateSupport.GetRateValue(candidate));
                    }
                }
                return DEFAULT_RATE;
            }
        }

        public void StartUpdateTimer()
        {
            redrawTimer.Start();
        }

        public void UpdateCalculations(bool ForceRedraw)
        {
            // With only B0 set, the response is flat at 20 log10(Scale) dB: 0.5 plots at about
            // -6.02 dB.
            parameters = new FilterCoefficients() { B0 = Scale, B1 = 0, B2 = 0, A1 = 0, A2 = 0 };
            if (Graph != null)
            {
                Graph.UpdateAndGraph(parameters, ComponentName, InstanceName, IsGraphed, SampleRate, ForceRedraw);
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
                // With no subscriber, a change schedules no redraw.
                redrawTimer.Start();
            }
        }

        private void RedrawTimerTick(object sender, EventArgs e)
        {
            // Stopped first so the timer fires once per burst of edits.
            redrawTimer.Stop();
            UpdateCalculations(true);
        }
    }
}
