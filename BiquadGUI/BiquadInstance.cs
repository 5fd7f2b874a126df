/*
 * Holds the editable settings of one biquad filter instance for a WPF view and turns them into
 * filter coefficients and a response plot. Property setters may clamp values against limits read
 * from the component through propAccess, then raise PropertyChanged. For the settings that shape
 * the response they also start a short DispatcherTimer, whose tick calls UpdateCalculations. That
 * method picks the coefficient calculator for the current filter type, replaces NaN results with
 * an all-pass, scales coefficients for fixed-point targets and hands them to Graph. Changing
 * FilterType or FilterSubType runs SetIsReadOnly, which sets the read-only flag and visibility of
 * each parameter field except Scale.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using static ControlConsole.FilterTypes;
using System.ComponentModel;
using System.Windows.Threading;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Every settable property here compares before storing and raises PropertyChanged only on a
    /// real change, so assigning an unchanged value never schedules a redraw.
    /// </summary>
    public class BiquadInstance : INotifyPropertyChanged, IInstance
    {
        #region Local Data

        /// <summary>
        /// Source of the component's named values (CurrentRate, CoefWidth, CoefDefaultQ,
        /// CoefFormat); the sample rate, coefficient sizes and gain limits are read through it on
        /// each use, not cached.
        /// </summary>
        public IPropertyAccess propAccess { get; set; }
        private string filterType;
        private string filterSubType;
        private int fc;
        private double gain;
        private int bandwidth;
        private double q;
        private double scale;
        private double ripple;
        /// <summary>
        /// Plotting target; when null, UpdateCalculations still computes and scales coefficients
        /// but draws nothing.
        /// </summary>
        public BiquadGrapher Graph;
        /// <summary>
        /// Set by SetIsReadOnly from the filter type: true for the fields a type uses, false for
        /// the rest, with the equalizer's derived field (Q or Bandwidth) left false while still
        /// shown.
        /// </summary>
        private bool filterTypeIsReadOnly;
        private bool subTypeIsReadOnly;
        private bool fcIsReadOnly;
        private bool gainIsReadOnly;
        private bool bandwidthIsReadOnly;
        private bool qIsReadOnly;
        private bool rippleIsReadOnly;
        private bool scaleIsReadOnly;

        /// <summary>
        /// Visibility of each field in the view, also set by SetIsReadOnly; scaleVisibility is the
        /// exception and is only assigned in the constructor.
        /// </summary>
        private Visibility filterTypeVisibility;
        private Visibility subTypeVisibility;
        private Visibility fcVisibility;
        private Visibility gainVisibility;
        private Visibility bandwidthVisibility;
        private Visibility qVisibility;
        private Visibility rippleVisibility;
        private Visibility scaleVisibility;
        private Visibility customFilterVisibility;

        /// <summary>
        /// Passed to Graph.UpdateAndGraph on each recalculation; toggling it is one of the names
        /// that schedules a redraw.
        /// </summary>
        private bool isGraphed;
        /// <summary>
        /// Delays recalculation after a change; created only by the five-argument constructor and
        /// stopped by its own tick, so each Start leads to at most one tick.
        /// </summary>
        private DispatcherTimer redrawTimer;
        /// <summary>
        /// Owning tab; the setters read its IsLoaded to decide whether to clamp, and its
        /// ComponentName to label adjustment messages.
        /// </summary>
        private BiquadTab BQTab;
        private Error4Handler ErrorMessage = null;
        private IPopUp4 bqPopup;
        /// <summary>
        /// Decides in ScaleCoefficients whether the coefficients get fixed-point scaling.
        /// </summary>
        private CalteZa.Common.Enums.TargetType targetType;

        //The hard-coded minimum sample rate... ?
        private const int DEFAULT_RATE = 48000;
        #endregion

        #region Constructors
        /// <summary>
        /// Wires the dependencies, fills the filter type and subtype lists from their enums and
        /// creates the redraw timer in the stopped state. parameters starts as a new
        /// FilterCoefficients and stays that way until the first UpdateCalculations.
        /// </summary>
        public BiquadInstance(IPropertyAccess pAccess, BiquadTab bqtab, IPopUp4 popup, Error4Handler er, CalteZa.Common.Enums.TargetType tt)
        {
            targetType = tt;
            BQTab = bqtab;
            propAccess = pAccess;
            FilterList = GetFilterTypes();
            FilterSubTypeList = GetFilterSubTypes();
            redrawTimer = new DispatcherTimer(
                       DispatcherPriority.Normal);
            // TimeSpan ticks are 100 ns, so 300 * 10000 ticks is 300 ms; several property changes
            // inside that window lead to one recalculation rather than one each.
            redrawTimer.Interval = new System.TimeSpan(300 * 10000);
            redrawTimer.Stop();
            // The tick is raised on the dispatcher of the thread that created the timer, so
            // recalculation and graphing run on that thread.
            redrawTimer.Tick += new System.EventHandler(RedrawTimerTick);
            parameters = new FilterCoefficients();
            // Scale stays writable and shown for every filter type, because SetIsReadOnly never
            // touches these two.
            ScaleIsReadOnly = false;
            ScaleVisibility = Visibility.Visible;
            ErrorMessage = er;
            bqPopup = popup;
        }
        /// <summary>
        /// Creates an instance with no tab, property source, timer or error handler; members that
        /// read propAccess, BQTab or redrawTimer need the other constructor.
        /// </summary>
        public BiquadInstance()
        { }
        #endregion

        #region Public Properties
        public List<string> FilterSubTypeList { get; set; }
        public List<string> FilterList { get; set; }
        public int Memory_size { get; set; }
        /// <summary>
        /// Number of fractional bits; ScaleCoefficients subtracts 2^-Q_size from the whole value to
        /// get the largest fixed-point coefficient.
        /// </summary>
        public int Q_size { get; set; }
        public string ComponentName { get; set; }
        public string InstanceName { get; set; }
        /// <summary>
        /// When set, out-of-range values are clamped and reported even if the tab is loaded; when
        /// clear, clamping depends on BQTab.IsLoaded.
        /// </summary>
        public bool Silent { get; set; }
        public int Instance { get; set; }

        public Color CanvasColor { get; set; }
        /// <summary>
        /// Both brushes are built anew from CanvasColor on each read.
        /// </summary>
        public SolidColorBrush TextColor { get { return new SolidColorBrush(Coloring.Invert(CanvasColor)); } }
        public SolidColorBrush CanvasColorBrush { get { return new SolidColorBrush(CanvasColor); } }
        /// <summary>
        /// Instance numbers of 10 or more get a left margin of 2; lower numbers get 5.
        /// </summary>
        public Thickness TextMargin { get { return Instance >= 10 ? new Thickness(2, 0, 0, 0) : new Thickness(5, 0, 0, 0); } }

        /// <summary>
        /// Looks up the component's current rate on every read. The CurrentRate text must equal the
        /// name of a SampleRateSupport.SampleRate member exactly, since the string comparison is
        /// case-sensitive. GetRateValue then maps that member to a number, and any other text
        /// yields DEFAULT_RATE, 48000.
        /// </summary>
        public double SampleRate
        {
            get
            {
                string st = propAccess.GetPropertyValue(ComponentName, "CurrentRate");
                SampleRateSupport.SampleRate rate;
                //Cycle through all possibilites
                foreach (SampleRateSupport.SampleRate candidate in System.Enum.GetValues(typeof(SampleRateSupport.SampleRate)))
                {
                    //If we have a match, double that!
                    if (st.Equals(candidate.ToString()))
                    {
                        rate = candidate;
                        //Soo many conversions...
                        return Convert.ToDouble(SampleRateSupport.GetRateValue(rate));
                    }
                }
                //Return some arbitrary value... should never get here
                return DEFAULT_RATE;
            }
        }

        /// <summary>
        /// Latest coefficients, replaced by each UpdateCalculations for every type but Custom; for
        /// Custom, whatever was assigned here is checked, left unscaled and graphed as is.
        /// </summary>
        public FilterCoefficients parameters { get; set; }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged and, for the nine names that alter the response curve, starts the
        /// redraw timer. Both steps sit inside the subscriber check, so with no PropertyChanged
        /// subscriber no redraw is scheduled; read-only and visibility names only notify.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {

            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
                //only want to update calculations for properties that indicate a change in the characteristics of the graph.
                if (name.Equals("IsGraphed") || name.Equals("FilterSubType") || name.Equals("FilterType") || name.Equals("Scale") ||
                    name.Equals("Ripple") || name.Equals("Q") || name.Equals("Bandwidth") || name.Equals("Gain") || name.Equals("Fc"))
                    {
                        //don't redraw everything in the same cycle, wait a bit.  this helps with performance, particularly over the network.
                        redrawTimer.Start(); 
                    }
            }               
        }

        /// <summary>
        /// Lets a caller schedule a recalculation without changing any property; the timer tick
        /// does the work 300 ms later.
        /// </summary>
        public void StartUpdateTimer()
        {
            redrawTimer.Start();
        }

        #region Is Read Only and Visibility
        /// <summary>
        /// This flag and the ones below only store a changed value and raise their own name, which
        /// OnPropertyChanged does not count as a redraw trigger.
        /// </summary>
        public bool FilterTypeIsReadOnly
        {
            get { return this.filterTypeIsReadOnly; }
            set
            {

                if (value != this.filterTypeIsReadOnly)
                {
                    this.filterTypeIsReadOnly = value;
                    OnPropertyChanged("FilterTypeIsReadOnly");
                }
            }
        }

        public bool SubTypeIsReadOnly
        {
            get { return this.subTypeIsReadOnly; }
            set
            {
                if (value != this.subTypeIsReadOnly)
                {
                    this.subTypeIsReadOnly = value;
                    OnPropertyChanged("SubTypeIsReadOnly");
                }
            }
        }

        public bool FCIsReadOnly
        {
            get { return this.fcIsReadOnly; }
            set
            {
                if (value != this.fcIsReadOnly)
                {
                    this.fcIsReadOnly = value;
                    OnPropertyChanged("FCIsReadOnly");
                }
            }
        }

        public bool GainIsReadOnly
        {
            get { return this.gainIsReadOnly; }
            set
            {
                if (value != this.gainIsReadOnly)
                {
                    this.gainIsReadOnly = value;
                    OnPropertyChanged("GainIsReadOnly");
                }
            }
        }

        public bool BandwidthIsReadOnly
        {
            get { return this.bandwidthIsReadOnly; }
            set
            {
                if (value != this.bandwidthIsReadOnly)
                {
                    this.bandwidthIsReadOnly = value;
                    OnPropertyChanged("BandwidthIsReadOnly");
                }
            }
        }

        public bool QIsReadOnly
        {
            get { return this.qIsReadOnly; }
            set
            {
                if (value != this.qIsReadOnly)
                {
                    this.qIsReadOnly = value;
                    OnPropertyChanged("QIsReadOnly");
                }
            }
        }

        public bool RippleIsReadOnly
        {
            get { return this.rippleIsReadOnly; }
            set
            {
                if (value != this.rippleIsReadOnly)
                {
                    this.rippleIsReadOnly = value;
                    OnPropertyChanged("RippleIsReadOnly");
                }
            }
        }

        public bool ScaleIsReadOnly
        {
            get { return this.scaleIsReadOnly; }
            set
            {
                if (value != this.scaleIsReadOnly)
                {
                    this.scaleIsReadOnly = value;
                    OnPropertyChanged("ScaleIsReadOnly");
                }
            }
        }

        /////////////////////////////
        public Visibility FilterTypeVisibility
        {
            get
            {
                return this.filterTypeVisibility;
            }
            set
            {
                if (value != this.filterTypeVisibility)
                {
                    this.filterTypeVisibility = value;
                    OnPropertyChanged("FilterTypeVisibility");
                }
            }
        }

        public Visibility SubTypeVisibility
        {
            get
            {
                return this.subTypeVisibility;
            }
            set
            {
                if (value != this.subTypeVisibility)
                {
                    this.subTypeVisibility = value;
                    OnPropertyChanged("SubTypeVisibility");
                }
            }
        }

        public Visibility FCVisibility
        {
            get
            {
                return this.fcVisibility;
            }
            set
            {
                if (value != this.fcVisibility)
                {
                    this.fcVisibility = value;
                    OnPropertyChanged("FCVisibility");
                }
            }
        }

        public Visibility GainVisibility
        {
            get
            {
                return this.gainVisibility;
            }
            set
            {
                if (value != this.gainVisibility)
                {
                    this.gainVisibility = value;
                    OnPropertyChanged("GainVisibility");
                }
            }
        }

        public Visibility BandwidthVisibility
        {
            get
            {
                return this.bandwidthVisibility;
            }
            set
            {
                if (value != this.bandwidthVisibility)
                {
                    this.bandwidthVisibility = value;
                    OnPropertyChanged("BandwidthVisibility");
                }
            }
        }

        public Visibility QVisibility
        {
            get
            {
                return this.qVisibility;
            }
            set
            {
                if (value != this.qVisibility)
                {
                    this.qVisibility = value;
                    OnPropertyChanged("QVisibility");
                }
            }
        }

        public Visibility RippleVisibility
        {
            get
            {
                return this.rippleVisibility;
            }
            set
            {
                if (value != this.rippleVisibility)
                {
                    this.rippleVisibility = value;
                    OnPropertyChanged("RippleVisibility");
                }
            }
        }

        public Visibility ScaleVisibility
        {
            get
            {
                return this.scaleVisibility;
            }
            set
            {
                if (value != this.scaleVisibility)
                {
                    this.scaleVisibility = value;
                    OnPropertyChanged("ScaleVisibility");
                }
            }
        }
        #endregion

        #region Coeff Property

        /// <summary>
        /// Clamps to 0..SampleRate/2 only when Silent is set or the tab is not loaded, reporting
        /// each adjustment. When Silent is false and the tab is loaded, showErrors stays true and
        /// the value is stored unchanged. If reading BQTab.IsLoaded throws, the empty catch leaves
        /// showErrors true.
        /// </summary>
        public int Fc
        {
            get { return this.fc; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (0 > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Fc) adjusted from {1} to 0.", BQTab.ComponentName, value));
                        value = 0;
                    }
                }
                // At 48000 Hz the limit is 24000, so 30000 is stored as 24000; the bound is the
                // truncated rate divided by 2 in integer arithmetic.
                if (value > SampleRate / 2)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Fc) adjusted from {1} to {2}.", BQTab.ComponentName, value, (SampleRate / 2)));
                        value = (int)SampleRate / 2;
                    }
                }
                if (value != this.fc)
                {
                    this.fc = value;
                    OnPropertyChanged("Fc");
                }
            }
        }

        public bool IsGraphed
        {
            get { return this.isGraphed; }
            set
            {
                if (value != this.isGraphed)
                {
                    this.isGraphed = value;
                    OnPropertyChanged("IsGraphed");
                }
            }
        }

        /// <summary>
        /// Limits come from GetMinGain and GetMaxGain, each of which queries propAccess, so one
        /// clamped assignment reads the component properties several times. With a CoefFormat of
        /// "4.20" the accepted range is -36..18.
        /// </summary>
        public double Gain
        {
            get { return this.gain; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (GetMinGain() > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Gain) adjusted from {1} to {2}.", BQTab.ComponentName, value, GetMinGain()));
                        value = GetMinGain();
                    }
                }
                if (value > GetMaxGain())
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Gain) adjusted from {1} to {2}.", BQTab.ComponentName, value, GetMaxGain()));
                        value = GetMaxGain();
                    }
                }
                if (value != this.gain)
                {
                    this.gain = value;
                    OnPropertyChanged("Gain");
                }
            }
        }

        /// <summary>
        /// Same limits and conditions as Fc: 0 up to half the sample rate, 24000 at 48000 Hz.
        /// </summary>
        public int Bandwidth
        {
            get
            { return this.bandwidth; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (0 > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Bandwidth) adjusted from {1} to 0.", BQTab.ComponentName, value));
                        value = 0;
                    }
                }
                if (value > SampleRate / 2)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Bandwidth) adjusted from {1} to {2}.", BQTab.ComponentName, value, (SampleRate / 2)));
                        value = (int)SampleRate / 2;
                    }
                }
                if (value != this.bandwidth)
                {
                    this.bandwidth = value;
                    OnPropertyChanged("Bandwidth");
                }
            }
        }

        /// <summary>
        /// Negative values go to 0, then the floor is Fc divided by half the sample rate, read when
        /// Q is set. With Fc 1000 at 48000 Hz the floor is 1000 / 24000, about 0.042. Because Fc is
        /// int and SampleRate double, the division is in floating point; a later change to Fc does
        /// not re-check Q.
        /// </summary>
        public double Q
        {
            get
            { return this.q; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (0 > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Q) adjusted from {1} to 0.", BQTab.ComponentName, value));
                        value = 0;
                    }
                }
                if (value < (Fc / (SampleRate / 2)))
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Q) adjusted from {1} to {2}.", BQTab.ComponentName, value, Fc / (SampleRate / 2)));
                        value = Fc / (SampleRate / 2);
                    }
                }
                if (value != this.q)
                {
                    this.q = value;
                    OnPropertyChanged("Q");
                }
            }
        }

        /// <summary>
        /// Clamped to 0..10 under the same Silent / IsLoaded conditions as the other settings.
        /// </summary>
        public double Ripple
        {
            get
            { return this.ripple; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (0 > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Ripple) adjusted from {1} to 0.", BQTab.ComponentName, value));
                        value = 0;
                    }
                }
                if (value > 10)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Ripple) adjusted from {1} to {2}.", BQTab.ComponentName, value, 10));
                        value = 10;
                    }
                }
                if (value != this.ripple)
                {
                    this.ripple = value;
                    OnPropertyChanged("Ripple");
                }
            }
        }

        /// <summary>
        /// Clamped to 0..1 under the same conditions. ScaleCoefficients assigns it on fixed-point
        /// targets, and a change starts another redraw cycle.
        /// </summary>
        public double Scale
        {
            get { return this.scale; }
            set
            {
                bool showErrors = true;
                try
                {
                    if (!Silent)
                    { showErrors = BQTab.IsLoaded; }
                }
                catch { }
                if (0 > value)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Scale) adjusted from {1} to 0.", BQTab.ComponentName, value));
                        value = 0;
                    }
                }
                if (value > 1)
                {
                    if (Silent || !showErrors)
                    {
                        OutputErrorMessage(string.Format("{0} : Biquad GUI : Property (Scale) adjusted from {1} to 1.", BQTab.ComponentName, value));
                        value = 1;
                    }
                }
                if (value != this.scale)
                {
                    this.scale = value;
                    OnPropertyChanged("Scale");
                }
            }
        }
        #endregion

        #region Filter Type/Subtype
        /// <summary>
        /// The marker "InitialValue" sets "ButterWorth 1" directly and refreshes the field flags
        /// without raising FilterSubType, so it schedules no redraw. Other values are stored before
        /// SetIsReadOnly runs, because the High Pass and Low Pass branches test FilterSubType to
        /// decide whether Q or Ripple is shown.
        /// </summary>
        public string FilterSubType
        {
            get { return this.filterSubType; }
            set
            {
                if (value != null && value.Equals("InitialValue"))
                {
                    filterSubType = "ButterWorth 1";
                    SetIsReadOnly();
                }
                else
                {
                    if (value != this.filterSubType)
                    {
                        this.filterSubType = value;
                        SetIsReadOnly();
                        OnPropertyChanged("FilterSubType");
                    }
                }

            }
        }

        /// <summary>
        /// Display strings of the ResponseType members in enum order, obtained through StringEnum;
        /// GetResponseType maps such a string back.
        /// </summary>
        public List<string> GetFilterSubTypes()
        {
            //Returns all possible filter subtypes
            return Enum.GetValues(typeof(ResponseType)).Cast<ResponseType>().Select(fe => StringEnum.GetStringValue(fe)).ToList();
        }

        /// <summary>
        /// Same pattern as FilterSubType: "InitialValue" becomes "All Pass" without a change event.
        /// Other values are stored first so SetIsReadOnly switches on the new type.
        /// </summary>
        public string FilterType
        {
            get { return this.filterType; }
            set
            {
                if (value != null && value.Equals("InitialValue"))
                {
                    filterType = "All Pass";
                    SetIsReadOnly();

                }
                else
                {
                    if (value != this.filterType)
                    {
                        this.filterType = value;
                        SetIsReadOnly();
                        OnPropertyChanged("FilterType");
                    }

                }
            }
        }
        /// <summary>
        /// Maps the display text back to FilterEnum by comparing it with each member's StringEnum
        /// value. Null or unmatched text falls back to AllPass, so UpdateCalculations then computes
        /// an all-pass.
        /// </summary>
        public FilterEnum FilterTypeEnum
        {
            get
            {
                if (FilterType != null)
                {
                    foreach (FilterEnum fe in Enum.GetValues(typeof(FilterEnum)))
                    {
                        if (FilterType.Equals(StringEnum.GetStringValue(fe)))
                            return fe;
                    }
                }
                return FilterEnum.AllPass;
            }
        }

        /// <summary>
        /// Display strings of all FilterEnum members; FilterTypeEnum relies on these same strings
        /// to map a selection back to its member.
        /// </summary>
        public List<string> GetFilterTypes()
        {
            //Returns all possible filter types
            return Enum.GetValues(typeof(FilterEnum)).Cast<FilterEnum>().Select(fe => StringEnum.GetStringValue(fe)).ToList();
        }
        #endregion

        #region Calculations
        /// <summary>
        /// Each type case computes its coefficients and then jumps with goto case into the Custom
        /// block that every path shares. That block replaces NaN coefficients with an all-pass and
        /// reports it, sends non-Custom results through ScaleCoefficients and hands the result to
        /// Graph. The sample rate is read once into msr so every step uses the same value.
        /// </summary>
        public void UpdateCalculations(bool ForceRedraw)
        {
            double msr = SampleRate;
            //Just a switch on the filtertype
            switch (FilterTypeEnum)
            {
                //Populate the coefficient here and there according to type.
                case FilterEnum.AllPass:
                    parameters = AllPass.CalculateCoefficients();
                    goto case FilterEnum.Custom;
                case FilterEnum.BandPass:
                    parameters = BandPass.CalculateCoefficients(Fc, Bandwidth, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.BassShelf:
                    parameters = BassShelf.CalculateCoefficients(Fc, Gain, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.Eq_Bandwidth:
                    parameters = Eq_Bandwidth.CalculateCoefficients(Fc, Gain, Bandwidth, msr);
                    // Q is derived after the coefficients, which were computed from Bandwidth: Fc
                    // 1000 and Bandwidth 200 give Q 5. A change to Q schedules one more pass,
                    // which recomputes the same value and raises nothing. A Bandwidth of 0 makes
                    // this double division infinite.
                    Q = (double)Fc / (double)Bandwidth;
                    goto case FilterEnum.Custom;
                case FilterEnum.Eq_QFactor:
                    parameters = EQ_QFactor.CalculateCoefficients(Fc, Gain, Q, msr);
                    // Bandwidth is Fc / Q truncated to an int, with 1 used when that truncates to
                    // 0. Fc 1000 and Q 0.7 give 1428, and Fc 0 gives 1.
                    Bandwidth = ((int)((double)Fc / Q) != 0) ? (int)((double)Fc / Q) : 1;
                    goto case FilterEnum.Custom;
                case FilterEnum.HighPass:
                    // GetResponseType throws when FilterSubType matches no ResponseType string, so
                    // the High Pass and Low Pass cases need a valid subtype.
                    parameters = HighPass.CalculateCoefficients(GetResponseType(FilterSubType), Fc, Ripple, Q, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.LowPass:
                    parameters = LowPass.CalculateCoefficients(GetResponseType(FilterSubType), Fc, Ripple, Q, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.Notch:
                    parameters = Notch.CalculateCoefficients(Fc, Bandwidth, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.PhaseShift:
                    parameters = PhaseShift.CalculateCoefficients(Fc, Bandwidth, msr);
                    goto case FilterEnum.Custom;
                case FilterEnum.TrebleShelf:
                    parameters = TrebleShelf.CalculateCoefficients(Fc, Gain, msr);
                    goto case FilterEnum.Custom;
                // The Custom type arrives here with parameters untouched, so externally assigned
                // coefficients get the same NaN check and graphing.
                case FilterEnum.Custom:
                    //Default to an 'all pass'
                    if (double.IsNaN(parameters.A1) || double.IsNaN(parameters.A2) ||
                        double.IsNaN(parameters.B0) || double.IsNaN(parameters.B1) || double.IsNaN(parameters.B2))
                    {
                        parameters = AllPass.CalculateCoefficients();
                        OutputErrorMessage("Invalid parameters for instance " + Instance + " of component " + ComponentName + ".  Coefficients set to All Pass.");
                    }
                    // All Pass is scaled with isAllPass true, which replaces its values with 1, 0,
                    // 0, 0, 0 before any fixed-point work. A type whose NaN result was just
                    // swapped for an all-pass is scaled with isAllPass false.
                    if (FilterTypeEnum != FilterEnum.Custom)
                    {
                        //Scale the coefficients for target consumption.
                        parameters = ScaleCoefficients(parameters, FilterTypeEnum == FilterEnum.AllPass);
                    }
                    //Send the parameters off to be graphed.
                    if (Graph != null)
                    {
                        //Graph the coefficients.  if parameters haven't changed, this will not replot.  Bottom all pass doesn't have to be changed too often.
                        Graph.UpdateAndGraph(parameters, ComponentName, InstanceName, IsGraphed, msr, ForceRedraw);
                    }
                    break;
                // Reached only for a FilterEnum value with no case above; the message uses the raw
                // filterType text.
                default:
                    throw new Exception("Filter not implemented:  " + filterType);
            }
        }

        /// <summary>
        /// Works on local copies of the five terms and writes them back into coeffs at the end,
        /// returning that same object. On floating-point targets only the all-pass override
        /// applies. On fixed-point targets the B terms are multiplied by Scale, then every term by
        /// the whole value less one step, and finally A1 and B1 are halved.
        /// </summary>
        public FilterCoefficients ScaleCoefficients(FilterCoefficients coeffs, bool isAllPass)
        {
            double newB0 = coeffs.B0;
            double newB1 = coeffs.B1;
            double newB2 = coeffs.B2;
            double newA1 = coeffs.A1;
            double newA2 = coeffs.A2;

            if (isAllPass)
            {
                //Note, all pass must be scaled differently by some unknown reason.
                newB0 = 1;
                newB1 = 0;
                newB2 = 0;
                newA1 = 0;
                newA2 = 0;
            }

            if (targetType == CalteZa.Common.Enums.TargetType.FixedPoint)
            {
                // One step of Q_size fractional bits below the whole value: with a whole value of
                // 2 and Q_size 22 this is 2 - 2^-22.
                double coefficientWholeValue = GetCoefficientWholeValue() - Math.Pow(2, -Q_size);
                //If B0 exceeds the whole value of the coefficient, scale the gain down.
                if (coeffs.B0 > GetCoefficientWholeValue())
                {
                    Scale = Math.Round(GetCoefficientWholeValue() / coeffs.B0, 10);
                }
                else Scale = 1;

                newB0 *= Scale;
                newB1 *= Scale;
                newB2 *= Scale;

                //Scale to the size of the coefficient value, less 1 bit
                newB0 *= (coefficientWholeValue);
                newB1 *= (coefficientWholeValue);
                newB2 *= (coefficientWholeValue);
                newA1 *= (coefficientWholeValue);
                newA2 *= (coefficientWholeValue);

                //REALLY IMPORTANT: Calculations for B0, B1, and B2 are the only ones I understand.  A1's .5 scaling factor probably comes
                //from adding the other two coefficients back into that equation, which is somehow normalized by a division?
                newA1 *= .5;
                // After this, with a whole value of 2 and Q_size 22, an input B1 of 1 with Scale 1
                // ends as (2 - 2^-22) / 2, just under 1.
                newB1 *= .5;
            }

            //Update parameters
            coeffs.A1 = newA1;
            coeffs.A2 = newA2;
            coeffs.B0 = newB0;
            coeffs.B1 = newB1;
            coeffs.B2 = newB2;

            return coeffs;
        }

        public int GetCoefficientSize()
        {
            // Int32.Parse throws if the CoefWidth text is not an integer, which stops
            // UpdateCalculations on fixed-point targets.
            return Int32.Parse(propAccess.GetPropertyValue(ComponentName, "CoefWidth"));
        }

        public int GetCoefficientQValue()
        {
            // Same parsing rule for CoefDefaultQ; the two values together give the integer-bit
            // count.
            return Int32.Parse(propAccess.GetPropertyValue(ComponentName, "CoefDefaultQ"));
        }

        /// <summary>
        /// Integer range as 2^(width - q) / 2: with CoefWidth 24 and CoefDefaultQ 22 this is 4 / 2
        /// = 2.
        /// </summary>
        public int GetCoefficientWholeValue()
        {
            //Size is always even, so divide by two for allowable max gain.
            return (int)Math.Pow(2, GetCoefficientSize() - GetCoefficientQValue()) / 2;
        }
        #endregion

        /// <summary>
        /// Stopping first means the timer fires once per Start. UpdateCalculations runs with
        /// ForceRedraw true, and any property it changes, such as Q, Bandwidth or Scale, can start
        /// the timer again.
        /// </summary>
        void RedrawTimerTick(object sender, System.EventArgs e)
        {
            redrawTimer.Stop(); //So we don't get repeats.
            //Recalculate all numbers assuming we really want to update the instance rather than silently pondering about potentially being interested in it.
            UpdateCalculations(true);
        }

        /// <summary>
        /// Linear search over the ResponseType display strings; null, empty or unknown text throws
        /// with the text in the message.
        /// </summary>
        private ResponseType GetResponseType(string resp)
        {
            foreach (ResponseType photo in System.Enum.GetValues(typeof(ResponseType)))
            {
                if (!string.IsNullOrEmpty(resp) && resp.Equals(StringEnum.GetStringValue(photo)))
                    return photo;
            }
            throw new Exception("Response type " + resp + " not found.");
        }

        #region IsReadOnly

        /// <summary>
        /// Sets each field's flag and visibility from the FilterType text, comparing exact display
        /// strings. Several branches also set Gain to 0 through its setter, which queries the gain
        /// limits and may schedule a redraw; the shelf and equalizer branches keep Gain. A null or
        /// unknown type lands in default, whose settings match All Pass.
        /// </summary>
        private void SetIsReadOnly()
        {
            switch (FilterType)
            {
                case "All Pass":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = false;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Hidden;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Hidden;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                case "Band Pass":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = true;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Visible;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                case "Bass Shelf":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = true;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Visible;
                    BandwidthVisibility = Visibility.Hidden;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                // Only the custom coefficient panel is shown; the numeric fields are hidden and
                // Gain is reset.
                case "Custom":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = false;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Hidden;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Hidden;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Visible;
                    break;
                // Q is shown beside Bandwidth but flagged false; UpdateCalculations derives Q from
                // Fc and Bandwidth for this type.
                case "Equalizer (Bandwidth)":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = true;
                    BandwidthIsReadOnly = true;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Visible;
                    BandwidthVisibility = Visibility.Visible;
                    QVisibility = Visibility.Visible;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                // Mirror of the previous case: Bandwidth is shown with its flag false and is
                // derived from Fc and Q in UpdateCalculations.
                case "Equalizer (Q Factor)":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = true;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = true;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Visible;
                    BandwidthVisibility = Visibility.Visible;
                    QVisibility = Visibility.Visible;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                // The subtype field is shown here. Q appears only for the exact subtype text
                // "Variable Q 2" and Ripple only for "Chebyshev", which is why FilterSubType calls
                // this method after storing its value.
                case "High Pass":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = true;
                    FCIsReadOnly = true;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Visible;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Hidden;
                    if (FilterSubType == "Variable Q 2")
                    {
                        QIsReadOnly = true;
                        QVisibility = Visibility.Visible;
                    }
                    else
                    {
                        QIsReadOnly = false;
                        QVisibility = Visibility.Hidden;
                    }
                    if (FilterSubType == "Chebyshev")
                    {
                        RippleIsReadOnly = true;
                        RippleVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RippleIsReadOnly = false;
                        RippleVisibility = Visibility.Hidden;
                    }
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                // Same layout rules as High Pass, including the subtype tests for Q and Ripple.
                case "Low Pass":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = true;
                    FCIsReadOnly = true;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Visible;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Hidden;
                    if (FilterSubType == "Variable Q 2")
                    {
                        QIsReadOnly = true;
                        QVisibility = Visibility.Visible;
                    }
                    else
                    {
                        QIsReadOnly = false;
                        QVisibility = Visibility.Hidden;
                    }
                    if (FilterSubType == "Chebyshev")
                    {
                        RippleIsReadOnly = true;
                        RippleVisibility = Visibility.Visible;
                    }
                    else
                    {
                        RippleIsReadOnly = false;
                        RippleVisibility = Visibility.Hidden;
                    }
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                case "Notch":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = true;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Visible;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                case "Phase Shift":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = true;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Visible;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                case "Treble Shelf":
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = true;
                    GainIsReadOnly = true;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Visible;
                    GainVisibility = Visibility.Visible;
                    BandwidthVisibility = Visibility.Hidden;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;
                // Any other or null FilterType ends here with the same flags and visibilities as
                // All Pass.
                default:
                    FilterTypeIsReadOnly = true;
                    SubTypeIsReadOnly = false;
                    FCIsReadOnly = false;
                    GainIsReadOnly = false;
                    BandwidthIsReadOnly = false;
                    QIsReadOnly = false;
                    RippleIsReadOnly = false;
                    FilterTypeVisibility = Visibility.Visible;
                    SubTypeVisibility = Visibility.Hidden;
                    FCVisibility = Visibility.Hidden;
                    GainVisibility = Visibility.Hidden;
                    Gain = 0;
                    BandwidthVisibility = Visibility.Hidden;
                    QVisibility = Visibility.Hidden;
                    RippleVisibility = Visibility.Hidden;
                    CustomFilterVisibility = Visibility.Collapsed;
                    break;

            }
        }

        #region Gain calcs

        /// <summary>
        /// Takes the integer part of a CoefFormat such as "4.20", or CoefWidth minus CoefDefaultQ
        /// when that property is absent. From that range it gives 12 + (range - 3) * 6: a range of
        /// 4 gives 18 and 5 gives 24. Ranges below 3 would fall under 12 and are raised to 12. A
        /// format without exactly one dot, or a non-numeric integer part, throws.
        /// </summary>
        public int GetMaxGain()
        {
            int gainRange;
            if (propAccess.HasProperty(ComponentName, "CoefFormat"))
            {
                //All analysis components that use coefficients will have this.
                string format = propAccess.GetPropertyValue(ComponentName, "CoefFormat");
                string[] split = format.Split(new Char[] { '.' });
                if (split.Length != 2)
                {
                    throw new Exception("Coef Format is not in x.y form.");
                }
                gainRange = (Convert.ToInt32(split[0]));
            }
            else
            {
                //Some calculations components might not have this, but it's unlikely.  If we ever get a component without this, we need to calculate it, but there's no way to get it using the component 
                //or the components directive files.
                gainRange = GetCoefficientSize() - GetCoefficientQValue();       
            }


            //Note that as always, I had to do a bit of mathmagic to get what is actually used by the controls.
            //The actual value of the gain before scaling is (int)Math.Pwd(2, GainRange -3) * 6 for the 32-bit and 5 for 16-bit.  Both WILL overflow (don't even know how its happening, really).

            int maxGain = 12 + ((gainRange - 3) * 6);

            if (maxGain < 12) { maxGain = 12; }
       
            return maxGain;
        }

        /// <summary>
        /// Shelving filters can never have a zero gain.
        /// </summary>
        public bool CanBeZero()
        {
            // Upper-casing makes the match case-insensitive, so "Bass Shelf" and "Treble Shelf"
            // return false; a null or empty type returns true.
            if (!string.IsNullOrEmpty(FilterType) && FilterType.ToUpper().Contains("SHELF"))
            {
                return false;
            }
            return true;
        }

        public int GetMinGain()
        {
            // Twice the maximum, negated: a maximum of 18 gives a minimum of -36.
            return -GetMaxGain()*2;  //You pretty much never want negative gain for an analysis stage; it's always means lower output volume.
        }

        #endregion

        #endregion
        public string Error
        {
            get;
            private set;
        }

        /// <summary>
        /// Assigned only by SetIsReadOnly: Visible for the Custom type, Collapsed for every other
        /// branch.
        /// </summary>
        public Visibility CustomFilterVisibility
        {
            get { return this.customFilterVisibility; }
            set
            {
                if (this.customFilterVisibility != value)
                {
                    this.customFilterVisibility = value;
                    OnPropertyChanged("CustomFilterVisibility");
                }
            }
        }

        /// <summary>
        /// Passes the message and popup to the handler given to the constructor; with no handler
        /// the message is dropped.
        /// </summary>
        private void OutputErrorMessage(string message)
        {
            if (ErrorMessage != null)
            {
                ErrorMessage(bqPopup, message);
            }
        }


    }
}
