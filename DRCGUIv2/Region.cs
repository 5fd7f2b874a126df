using static ControlConsole.DRCEnums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControlConsole
{
    /// <summary>
    /// View model for one gain region. Validation runs in the IDataErrorInfo indexer. The indexer
    /// also records per-property error flags and redraws the transfer curve when a value passes.
    /// </summary>
    public class Region : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        // INotifyPropertyChanged.
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Region name.
        /// </summary>
        private string regionName;
        public string RegionName
        {
            get { return regionName; }
            set { regionName = value; OnPropertyChanged("RegionName"); }
        }

        /// <summary>
        /// The instance number that this region belongs to.
        /// </summary>
        public int Instance { get; set; }

        /// <summary>
        /// The region's threshold property.
        /// </summary>
        private double threshold;
        public double Threshold
        {
            get { return threshold; }
            set {
                threshold = value;
                OnPropertyChanged("Threshold");
                // The neighbour check for Offset also depends on Threshold. When Offset is in
                // error it is raised again, so the binding queries the indexer and the error is
                // kept or cleared.
                if (offseterror)
                {
                    OnPropertyChanged("Offset");
                }
            }
        }

        /// <summary>
        /// Control the Threshold textbox read only status.
        /// </summary>
        private bool thresholdReadOnly;
        public bool ThresholdReadOnly
        {
            get { return thresholdReadOnly; }
            set { thresholdReadOnly = value; OnPropertyChanged("ThresholdReadOnly"); }
        }

        /// <summary>
        /// Control the Threshold checkbox checked status.
        /// </summary>
        private bool thresholdEnabled;
        public bool ThresholdEnabled
        {
            get { return thresholdEnabled; }
            set { thresholdEnabled = value; OnPropertyChanged("ThresholdEnabled"); }
        }

        /// <summary>
        /// The region's offset property.
        /// </summary>
        private double offset;
        public double Offset
        {
            get { return offset; }
            set {
                // An unchanged value raises nothing, so the neighbour check and the redraw are not
                // repeated.
                if (offset != value)
                {
                    offset = value;
                    OnPropertyChanged("Offset");
                    // This mirrors the Threshold setter: a Threshold error may clear once Offset
                    // changes.
                    if (thresholderror)
                    {
                        OnPropertyChanged("Threshold");
                    }
                }
            }
        }

        /// <summary>
        /// Control the Offset textbox read only status.
        /// </summary>
        private bool offsetReadOnly;
        public bool OffsetReadOnly
        {
            get { return offsetReadOnly; }
            set { offsetReadOnly = value; OnPropertyChanged("OffsetReadOnly"); }
        }

        /// <summary>
        /// Control the Offset checkbox checked status.
        /// </summary>
        private bool offsetEnabled;
        public bool OffsetEnabled
        {
            get { return offsetEnabled; }
            set { offsetEnabled = value; OnPropertyChanged("OffsetEnabled"); }
        }

        /// <summary>
        /// Control the Slop Type combobox read only status.
        /// </summary>
        private bool slopeTypeReadOnly;
        public bool SlopeTypeReadOnly
        {
            get { return slopeTypeReadOnly; }
            set { slopeTypeReadOnly = value; OnPropertyChanged("SlopeTypeReadOnly"); }
        }

        /// <summary>
        /// Control the Slop Type checkbox checked status.
        /// </summary>
        private bool slopeTypeEnabled;
        public bool SlopeTypeEnabled
        {
            get { return slopeTypeEnabled; }
            set { slopeTypeEnabled = value; OnPropertyChanged("SlopeTypeEnabled"); }
        }

        /// <summary>
        /// Control the Slop textbox read only status.
        /// </summary>
        private bool slopeReadOnly;
        public bool SlopeReadOnly
        {
            get { return slopeReadOnly; }
            set { slopeReadOnly = value; OnPropertyChanged("SlopeReadOnly"); }
        }

        /// <summary>
        /// Control the Slop checkbox checked status.
        /// </summary>
        private bool slopeEnabled;
        public bool SlopeEnabled
        {
            get { return slopeEnabled; }
            set { slopeEnabled = value; OnPropertyChanged("SlopeEnabled"); }
        }

        /// <summary>
        /// The compression slope or expansion ratio property is composite so the ratio is inversed when compression is used.
        /// </summary>
        private string rType;
        public string RType
        {
            get { return rType; }
            set {
                // RType decides whether Ratio is inverted in the slope check, so Ratio is raised
                // as well to have it validated again. The RType notification itself also runs the
                // neighbour check and a redraw in OnPropertyChanged.
                rType = value;
                OnPropertyChanged("RType");
                OnPropertyChanged("Ratio");
            }
        }

        /// <summary>
        /// This region a corresponding DRC Operation list.
        /// </summary>
        public List<string> RegionList { get; set; }

        public DRCGrapher Graph;

        #region Threshold Slope Error Validation

        /// <summary>
        /// These flags are set only as a side effect of the indexer, so they reflect only values a
        /// binding has validated. While any of them is true, UpdateGraph draws nothing.
        /// </summary>
        private bool thresholderror = false;
        private bool offseterror = false;
        private bool slopeerror = false;

        /// <summary>
        /// The range applies to the slope after any inversion. -4 is accepted, but the upper bound
        /// is just below 4, so 4 itself is rejected.
        /// </summary>
        private const double SlopeMin = -4d;
        private const double SlopeMax = 3.999999523162842;

        #endregion

        #region Composite In & Out Ratio

        private double ratio;
        public double Ratio
        {
            get { return ratio; }
            set {
                if (ratio != value)
                {
                    ratio = value;
                    OnPropertyChanged("Ratio");
                }
            }
        }
        #endregion

        #region Constructors

        public Region()
        {
            //DRC is an enum for all the possible operations between the input and output.
            RegionList = GetRegionList();
        }

        private List<string> GetRegionList()
        {
            // One string per RegionType member, in the order Enum.GetValues returns, which is
            // ascending by underlying value.
            return Enum.GetValues(typeof(RegionType)).Cast<RegionType>().Select(fe => StringEnum.GetStringValue(fe)).ToList();
        }

        #endregion

        #region UpdateGraph
        public void UpdateGraph(bool forceRedraw)
        {
            // Graph must be assigned before this runs with all three flags clear.
            if (!(thresholderror || offseterror || slopeerror))
            {
                Graph.UpdateAndGraph(this, forceRedraw);
            }
        }

        #endregion

        #region IDataInfo implementation

        /// <summary>
        /// Validates the property named by columnName and returns the error message, or null when it is valid.
        /// </summary>
        /// <param name="columnName">the name of the property to validate</param>
        public string this[string columnName]
        {
            // We actually only require validation on the Ratio, Offset and Threshold properties, so any other validation request
            // should just return null.
            get
            {
                string result = null;

                if (columnName == "Ratio")
                {
                    // RType must be set before Ratio is validated. The compare is
                    // case-insensitive, and any other RType uses Ratio as the slope directly. With
                    // compression, Ratio 2 gives slope 0.5 and passes. Ratio 0.25 gives 4 and is
                    // rejected. Ratio 0 gives infinity and is rejected.
                    var ratioInputOutput = RType.ToUpper() == "COMPRESSION" ? 1/Ratio : Ratio;

                    if ((ratioInputOutput < SlopeMin) ||
                        (ratioInputOutput > SlopeMax))
                    {
                        result = string.Format("Slope = {0} It should be between {1} and {2}", ratioInputOutput, SlopeMin, SlopeMax);
                    }
                }

                if ((columnName == "Ratio") || (columnName == "Offset") || (columnName == "Threshold"))
                {
                    // The neighbour check runs only when the local slope range check passed, so a
                    // slope error is never replaced by the handler's message.
                    if (string.IsNullOrEmpty(result))
                    {
                      result = OnPropertyChange(this, new RegionPropertyChangeEventArgs(columnName, this.Instance, OffsetEnabled));
                    }
                }

                // Only the flag for the queried property is updated. The other flags keep their
                // last result.
                if (columnName == "Threshold")
                {
                    thresholderror = !string.IsNullOrEmpty(result);
                }

                if (columnName == "Offset")
                {
                    offseterror = !string.IsNullOrEmpty(result);
                }

                if (columnName == "Ratio")
                {
                    slopeerror = !string.IsNullOrEmpty(result);
                }

                // A query for any other property name also ends here with no error and redraws the
                // graph when no flag is set.
                if (!string.IsNullOrEmpty(result))
                {
                    result = string.Format("{0}: {1}", RegionName, result);
                }
                else
                {
                    UpdateGraph(true);
                }

                return (result);
            }
        }

        /// <summary>
        /// IDataError implementation property.
        /// </summary>
        public string Error { get; set; }
        #endregion

        #region On Property Changed Events

        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                // The neighbour check and the redraw for an RType change run only while a
                // PropertyChanged handler is attached. The error text returned here is not used.
                if (name == "RType") {
                    OnPropertyChange(this, new RegionPropertyChangeEventArgs("Ratio", this.Instance, OffsetEnabled));
                    UpdateGraph(true);
                }
            }
        }

        // RegionPropertyChangeHandler delegate applies to ALL regions.
        public delegate string RegionPropertyChangeHandler(object sender, RegionPropertyChangeEventArgs data);

        // Adding event implementation.
        public event RegionPropertyChangeHandler PropertyOffsetRatioChange;

        protected string OnPropertyChange(object sender, RegionPropertyChangeEventArgs data)
        {
            if (PropertyOffsetRatioChange != null)
            {
                // With several subscribers, only the last one's return value is kept, as with any
                // multicast delegate.
                return PropertyOffsetRatioChange(this, data);
            }
            //In case of no subscribers return no error.
            return null;
        }
        #endregion
    }
}
