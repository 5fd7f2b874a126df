/*
 * Holds a named component's four control parameters and their inclusive min/max bounds for data
 * binding, and raises PropertyChanged from each parameter setter so bound views refresh.
 * Validation runs through the IDataErrorInfo indexer, which a binding queries by property name and
 * which returns an error message or null. An in-range Threshold also forces a redraw through the
 * Graph field, so Graph must be assigned before Threshold is validated.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

namespace ControlConsole
{
    public enum TickTypeEnum
    {
        MajorTick,
        MinorTick,
    }

    public class Instance : INotifyPropertyChanged, IDataErrorInfo 
    {
        protected void OnPropertyChanged (string name)
        {
            // Copying the event to a local first means a handler removed by another thread between
            // the null check and the call can't cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler (this, new PropertyChangedEventArgs (name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string componentName;
        public string ComponentName
        {
            get { return componentName; }
            set
            {
                this.componentName = value;
                OnPropertyChanged ("ComponentName");
            }
        }
 //Control parameter values
        private double threshold;
        /// <summary>
        /// Unlike the other three parameters this one is a double, so the indexer only checks its
        /// range and never parses text.
        /// </summary>
        public double Threshold
        {
            get { return threshold; }
            set
            {
                this.threshold = value;
                OnPropertyChanged ("Threshold");
            }
        }

        private string softening;
        /// <summary>
        /// Kept as a string so empty or non-numeric input still reaches the indexer and gets its
        /// own message instead of failing conversion.
        /// </summary>
        public string Softening
        {
            get { return softening; }
            set
            {
                this.softening = value;
                OnPropertyChanged ("Softening");
            }
        }

        private string attack;
        public string Attack
        {
            get { return attack; }
            set
            {
                this.attack = value;
                OnPropertyChanged ("Attack");
            }
        }

        private string release;
        public string Release
        {
            get { return release; }
            set
            {
                this.release = value;
                OnPropertyChanged ("Release");
            }
        }

//control Parameter min/max values
        public double ThresholdMin { get; set; }
        /// <summary>
        /// These bounds raise no change notification and default to zero, so until they are set
        /// every nonzero value is reported out of range.
        /// </summary>
        public double SofteningMin { get; set; }
        public double AttackMin { get; set; }
        public double ReleaseMin { get; set; }
        public double ThresholdMax { get; set; }
        public double SofteningMax { get; set; }
        public double AttackMax { get; set; }
        public double ReleaseMax { get; set; }

/// <summary>
/// UpdateGraph dereferences this without a null check.
/// </summary>
public AGLGrapher Graph;

        public void UpdateGraph (bool forceRedraw)
        {
            this.Graph.UpdateAndGraph(this, forceRedraw);
        }

        /// <summary>
        /// Names other than the four parameters fall through to null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "Threshold")
                {
                    // With min -60 and max 0, a Threshold of -70 returns "Threshold dB: -70 not in
                    // range: -60 to 0."; -20 triggers a forced redraw and then falls through to
                    // return null.
                    if ((Threshold > ThresholdMax) || (Threshold < ThresholdMin))
                        return (string.Format ("{0} dB: {1} not in range: {2} to {3}.", columnName, Threshold, ThresholdMin, ThresholdMax));
                    else
                        UpdateGraph (true);
                }
                if (columnName == "Softening")
                {
                    double SofteningValue;
                    if ((!string.IsNullOrEmpty(Softening)))
                    {
                        // TryParse uses the current culture, so the accepted decimal separator
                        // depends on the machine's settings.
                        if (!(double.TryParse (Softening, out SofteningValue)))
                            return (string.Format ("{0} is not a valid number.", columnName));
                        else if ((SofteningValue > SofteningMax) || (SofteningValue < SofteningMin))
                            return (string.Format ("{0} milliseconds: {1} not in range: {2} to {3}.", columnName, SofteningValue, SofteningMin, SofteningMax));
                    }
                    else
                        return (string.Format ("Value must be entered for {0}.", columnName));
                }
                if (columnName == "Attack")
                {
                    double AttackValue;
                    if ((!string.IsNullOrEmpty(Attack)))
                    {
                        if (!(double.TryParse (Attack, out AttackValue)))
                            return (string.Format ("{0} is not a valid number.", columnName));
                        else if ((AttackValue > AttackMax) || (AttackValue < AttackMin))
                            return (string.Format ("{0} V/milliseconds: {1} not in range: {2} to {3}.", columnName, AttackValue, AttackMin, AttackMax));
                    }
                    else
                        return (string.Format ("Value must be entered for {0}.", columnName));
                }
                if (columnName == "Release")
                {
                    double ReleaseValue;
                    if ((!string.IsNullOrEmpty(Release)))
                    {
                        if (!(double.TryParse (Release, out ReleaseValue)))
                            return (string.Format ("{0} is not a valid number.", columnName));
                        else if ((ReleaseValue > ReleaseMax) || (ReleaseValue < ReleaseMin))
                            return (string.Format ("{0} V/milliseconds: {1} not in range: {2} to {3}.", columnName, ReleaseValue, ReleaseMin, ReleaseMax));
                    }
                    else
                        return (string.Format ("Value must be entered for {0}.", columnName));
                }
                return null;
            }
        }

        /// <summary>
        /// Not assigned anywhere in this class, so the object-level error is whatever callers set.
        /// </summary>
        public string Error { get; set; }
    }
}
