/*
 * Builds the DRC settings model from one component's properties and keeps its piecewise level
 * curve joined up as regions are edited. The constructor reads axis limits, saturation levels,
 * per-instance attack, decay and energy settings, and per-region threshold, offset and ratio. It
 * pushes the limits into both graph controls and subscribes every region's change event to
 * RegPropertyOffsetRatioChange. That handler checks threshold and offset edits, then re-derives
 * neighbouring ratios. A ratio edit instead moves the next region's offset or the first region's
 * start point. The two isSetting flags stop these programmatic writes from being handled as new
 * edits.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using CalteZa.Gde;
using CalteZa.Common;
namespace ControlConsole
{
    public class DRCInstance 
    {
        /// <summary>
        /// Passed back to Error as the first argument whenever loading fails.
        /// </summary>
        private IPopUp4 drcPopup;
        /// <summary>
        /// Invoked only from the constructor's catch block; when null, loading errors are dropped
        /// silently.
        /// </summary>
        public Error4Handler Error;
        /// <summary>
        /// While isSettingProperty is true, RegPropertyOffsetRatioChange returns null at once; it
        /// is raised during region loading and while region 0's start point is rewritten.
        /// isSettingOffsetProperty is raised while a ratio edit writes the next region's offset, so
        /// UpdatePrevCurrentSlopes stops before it changes the region that caused the edit.
        /// </summary>
        private bool isSettingProperty, isSettingOffsetProperty;
        public ObservableCollection<Instance> Instances { get; set; }
        public ObservableCollection<Region> Regions { get; set; }
        public string DRCEnable { get; set; }
        public Visibility DRCEnableVisibility { get; set; }
        public DRCGrapher Graph { get; set; }
        /// <summary>
        /// Input (X) and output (Y) axis limits; these defaults are kept only when the component
        /// lacks the matching property.
        /// </summary>
        public double MaxX = 12, MinX = -124, MaxY = 12, MinY = -124;
        public int MaxSaturation = 48, MinSaturation = -48;
        /// <summary>
        /// The constructor first overwrites these with MinX/MaxX, so the threshold range follows
        /// the input range unless MinThreshold/MaxThreshold properties exist.
        /// </summary>
        public double MaxThreshold = 12, MinThreshold = -124;

        public DRCInstance(IPropertyAccess pAccess, string component,
            GraphPanel gp, GainLossGraph glg, IPopUp4 pop, Error4Handler er)
        {
            drcPopup = pop;
            Error = er;

            Instances = new ObservableCollection<Instance>();
            Regions = new ObservableCollection<Region>();
            Graph = new DRCGrapher(gp, glg);

            try
            {
                // DRCEnable takes one of three values: "Enabled" or "Disabled" from the property's
                // value, ignoring case, or "NotEnabled" with the control collapsed when the
                // property is absent.
                if (pAccess.HasProperty(component, "DRCEnable"))
                {
                    DRCEnableVisibility = Visibility.Visible;
                    DRCEnable = pAccess.GetPropertyValue(component, "DRCEnable").ToUpper() == "ENABLED" ? "Enabled" : "Disabled";
                }
                else
                {
                    DRCEnable = "NotEnabled";
                    DRCEnableVisibility = Visibility.Collapsed;
                }
                // Each limit follows one pattern: optionally override the default, then copy the
                // result into both graphs. A value that cannot be parsed jumps to the catch block,
                // so later limits keep their defaults and no instances or regions are built.
                if (pAccess.HasProperty(component, "MaxX"))
                    MaxX = Double.Parse(pAccess.GetPropertyValue(component, "MaxX"));
                gp.MaxInput = MaxX;
                glg.MaxInput = MaxX;
                MaxThreshold = MaxX;
                if (pAccess.HasProperty(component, "MinX"))
                    MinX = Double.Parse(pAccess.GetPropertyValue(component, "MinX"));
                gp.MinInput = MinX;
                glg.MinInput = MinX;
                MinThreshold = MinX;
                if (pAccess.HasProperty(component, "MaxY"))
                    MaxY = Double.Parse(pAccess.GetPropertyValue(component, "MaxY"));
                gp.MaxOutput = MaxY;
                glg.MaxOutput = MaxY;
                if (pAccess.HasProperty(component, "MinY"))
                    MinY = Double.Parse(pAccess.GetPropertyValue(component, "MinY"));
                gp.MinOutput = MinY;
                glg.MinOutput = MinY;
                if (pAccess.HasProperty(component, "MaxThreshold"))
                    MaxThreshold = Double.Parse(pAccess.GetPropertyValue(component, "MaxThreshold"));
                gp.MaxThreshold = MaxThreshold;
                if (pAccess.HasProperty(component, "MinThreshold"))
                    MinThreshold = Double.Parse(pAccess.GetPropertyValue(component, "MinThreshold"));
                gp.MinThreshold = MinThreshold;
                if (pAccess.HasProperty(component, "SatLevel"))
                    MaxSaturation = Int32.Parse(pAccess.GetPropertyValue(component, "SatLevel"));
                // The saturation levels also serve as the gain/loss graph's gain axis range.
                glg.MaxGain = MaxSaturation;
                gp.SatLevel = MaxSaturation;
                glg.SatLevel = MaxSaturation;
                if (pAccess.HasProperty(component, "NegSatLevel"))
                    MinSaturation = Int32.Parse(pAccess.GetPropertyValue(component, "NegSatLevel"));
                glg.MinGain = MinSaturation;
                gp.NegSatLevel = MinSaturation;
                glg.NegSatLevel = MinSaturation;

                // The count is required. Loop index i selects the Attack{i}, Decay{i} and
                // Energy{i} properties together with their min/max bounds.
                string sInstances = pAccess.GetPropertyValue(component, "Instances");
                int instances = Int32.Parse(sInstances);
                for (int i = 0; i < instances; i++)
                {

                    Instance tempInstance = new Instance()
                    {

                        InstanceName = i.ToString(),
                        Fs = this.GetSampleRate(pAccess.GetPropertyValue(component, "CurrentRate")),
                        Attack = pAccess.GetPropertyValue(component, String.Format("Attack{0}", i)),
                        Decay = pAccess.GetPropertyValue(component, String.Format("Decay{0}", i)),
                        Energy = pAccess.GetPropertyValue(component, String.Format("Energy{0}", i)),

                        EnergyMin = Double.Parse(pAccess.GetPropertyMin(component, String.Format("Energy{0}", i))),
                        AttackMin = Double.Parse(pAccess.GetPropertyMin(component, String.Format("Attack{0}", i))),
                        DecayMin = Double.Parse(pAccess.GetPropertyMin(component, String.Format("Decay{0}", i))),

                        EnergyMax = Double.Parse(pAccess.GetPropertyMax(component, String.Format("Energy{0}", i))),
                        AttackMax = Double.Parse(pAccess.GetPropertyMax(component, String.Format("Attack{0}", i))),
                        DecayMax = Double.Parse(pAccess.GetPropertyMax(component, String.Format("Decay{0}", i)))
                    };

                    this.Instances.Add(tempInstance);
                }

                //Get Regions
                isSettingProperty = true;
                // The region count reuses the same string variable.
                sInstances = pAccess.GetPropertyValue(component, "Regions");
                int regions = Int32.Parse(sInstances);
                // Index i becomes Region.Instance, and the change handler uses that value to index
                // Regions. Regions must therefore stay in this order, with no gaps.
                for (int i = 0; i < regions; i++)
                {
                    double thres;
                    bool readOnly_T = false, enabled_T = true;
                    // For each of the four per-region settings, a missing property yields a fixed
                    // default that is shown read-only and disabled. For the threshold, that
                    // default is MinX.
                    if (pAccess.HasProperty(component, String.Format("Threshold{0}", i)))
                    {
                        thres = Double.Parse(pAccess.GetPropertyValue(component, String.Format("Threshold{0}", i)));
                        readOnly_T = false;
                        enabled_T = true;
                    }
                    else
                    {
                        thres = MinX;
                        readOnly_T = true;
                        enabled_T = false;
                    }

                    double offset;
                    bool readOnly_O = false, enabled_O = true;
                    if (pAccess.HasProperty(component, String.Format("Offset{0}", i)))
                    {
                        offset = Double.Parse(pAccess.GetPropertyValue(component, String.Format("Offset{0}", i)));
                        readOnly_O = false;
                        enabled_O = true;
                    }
                    else
                    {
                        // The default offset is 1.
                        offset = 1;
                        readOnly_O = true;
                        enabled_O = false;
                    }

                    int slopeType;
                    bool readOnly_ST = false, enabled_ST = true;
                    if (pAccess.HasProperty(component, String.Format("RatioType{0}", i)))
                    {
                        slopeType = Int32.Parse(pAccess.GetPropertyValue(component, String.Format("RatioType{0}", i)));
                        readOnly_ST = false;
                        enabled_ST = true;
                    }
                    else
                    {
                        // A ratio type of 0 means "Compression"; any other parsed value becomes
                        // "Expansion" in the initializer below.
                        slopeType = 0;
                        readOnly_ST = true;
                        enabled_ST = false;
                    }

                    double slope;
                    bool readOnly_S = false, enabled_S = true;
                    if (pAccess.HasProperty(component, String.Format("Ratio{0}", i)))
                    {
                        slope = Double.Parse(pAccess.GetPropertyValue(component, String.Format("Ratio{0}", i)));
                        readOnly_S = false;
                        enabled_S = true;
                    }
                    else
                    {
                        slope = 1;
                        readOnly_S = true;
                        enabled_S = false;
                    }

                    Region tempRegion = new Region()
                    {
                        RegionName = String.Format("Region{0}", i),
                        Instance = i,
                        Threshold = thres,
                        ThresholdReadOnly = readOnly_T,
                        ThresholdEnabled = enabled_T,
                        Offset = offset,
                        OffsetReadOnly = readOnly_O,
                        OffsetEnabled = enabled_O,
                        SlopeTypeReadOnly = readOnly_ST,
                        SlopeTypeEnabled = enabled_ST,
                        SlopeReadOnly = readOnly_S,
                        SlopeEnabled = enabled_S,
                        Ratio = slope,
                        RType = slopeType == 0 ? "Compression" : "Expansion",
                        Graph = this.Graph
                    };
                    // The handler is attached before UpdateGraph runs. Because isSettingProperty
                    // is still true, any notification raised during loading is ignored.
                    tempRegion.PropertyOffsetRatioChange += RegPropertyOffsetRatioChange;
                    tempRegion.UpdateGraph(false);
                    this.Regions.Add(tempRegion);
                }
                isSettingProperty = false;
            }
            catch (Exception ex)
            {
                // The message is the exception text with a "DRC GUI - " prefix. Instances and
                // Regions keep whatever was added before the failure.
                if (Error != null)
                    Error(drcPopup, String.Format("DRC GUI - {0}", ex.Message));
            }
        }

        #region Property Change Validation
        /// <summary>
        /// Reacts to an edit of one region's ratio, offset or threshold. It returns an error
        /// message when an edit is rejected and null when it is accepted; unknown property names
        /// are accepted without action.
        /// </summary>
        private string RegPropertyOffsetRatioChange(object sender, RegionPropertyChangeEventArgs data)
        {
            string error = null;
            if (isSettingProperty)
                return error;

            // data.Instance is used directly as a position in Regions.
            Region currentRegion = this.Regions[data.Instance];
            Region nextRegion;
            switch (data.PropertyName.ToUpper())
            {
                case "RATIO":
                    if (this.GetNextRegion(currentRegion.Instance, out nextRegion))
                    {
                        // When region 0's offset is locked, a ratio change moves region 0's start
                        // point along a line through the next region's point. Otherwise the ratio
                        // fixes where the next region begins.
                        if (currentRegion.Instance == 0 && !currentRegion.OffsetEnabled)
                        {
                            // Compression stores the ratio as its inverse slope, so a ratio of 2
                            // gives a slope of 0.5; expansion uses the ratio as the slope itself.
                            double x = nextRegion.Threshold, y = nextRegion.Offset, dSlope;
                            if (currentRegion.RType.ToUpper() == "COMPRESSION")
                                dSlope = 1 / currentRegion.Ratio;
                            else
                                dSlope = currentRegion.Ratio;
                            Point start = CalculateStart(x, y, dSlope);
                            isSettingProperty = true;
                            currentRegion.Offset = start.Y - start.X;
                            currentRegion.Threshold = start.X;
                            isSettingProperty = false;
                        }
                        else
                        {
                            // Here the segment is extended to the next threshold, and the next
                            // region's offset is set so its point lies on that segment.
                            isSettingOffsetProperty = true;
                            nextRegion.Offset = CalculateNextOffset(currentRegion.Threshold,
                                currentRegion.RType.ToUpper() == "COMPRESSION" ? (1 / currentRegion.Ratio) : currentRegion.Ratio,
                                    currentRegion.Offset, nextRegion.Threshold);
                            isSettingOffsetProperty = false;
                        }
                    }
                    break;
                case "OFFSET":
                    // Offset and threshold edits are first checked. Only an accepted edit
                    // re-derives the ratios on either side of the point that moved.
                    error = ValidateOffset(currentRegion);
                    if (String.IsNullOrEmpty(error))
                        UpdatePrevCurrentSlopes(currentRegion);
                    else
                        return error;
                    break;
                case "THRESHOLD":
                    error = ValidateThreshold(currentRegion);
                    if (String.IsNullOrEmpty(error))
                        UpdatePrevCurrentSlopes(currentRegion);
                    else
                        return error;
                    break;
            }
            return null;
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure is returned. The threshold must lie
        /// strictly between its neighbours' thresholds. It must also lie inside MinX..MaxX, give an
        /// output (threshold + offset) inside MinY..MaxY, and lie inside
        /// MinThreshold..MaxThreshold. Example: with neighbours at -60 and -40, a value of -60 is
        /// rejected.
        /// </summary>
        private string ValidateThreshold(Region reg)
        {
            double dThres = reg.Threshold;
            Region nextRegion;
            if (GetNextRegion(reg.Instance, out nextRegion))
            {
                if (dThres >= nextRegion.Threshold)
                    return String.Format("Region{0}'s threshold cannot be equal or greater than Region{1}'s threshold.", reg.Instance, reg.Instance + 1);
            }
            Region prevRegion;
            if (GetPreviousRegion(reg.Instance, out prevRegion))
            {
                if (prevRegion.Threshold >= dThres)
                    return String.Format("Region{0}'s threshold cannot be equal or lesser than Region{1}'s threshold.", reg.Instance, reg.Instance - 1);
            }
            if (dThres > MaxX || dThres < MinX)
                return String.Format("Threshold is out of range. {0} not in range: {1} to {2}.", dThres, MinX, MaxX);
            double dThresholdPlusOffset = dThres + reg.Offset;
            if (dThresholdPlusOffset > MaxY || dThresholdPlusOffset < MinY)
                return String.Format("Threshold + Offset is out of range. {0} not in range: {1} to {2}.", dThresholdPlusOffset, MinY, MaxY);

            double dDialogThreshold = dThres;
            if (dDialogThreshold > MaxThreshold || dDialogThreshold < MinThreshold)
                return String.Format("Threshold is out of range. {0} not in range: {1} to {2}.", dDialogThreshold, MinThreshold, MaxThreshold);
            
            return null;
        }

        /// <summary>
        /// Only the output point is limited; the offset itself has no separate range.
        /// </summary>
        private string ValidateOffset(Region reg)
        {
            double dThresholdPlusOffset = reg.Threshold + reg.Offset;
            if (dThresholdPlusOffset > MaxY || dThresholdPlusOffset < MinY)
                return String.Format("Threshold + Offset is out of range. {0} not in range: {1} to {2}.", dThresholdPlusOffset, MinY, MaxY);
            return null;
        }

        /// <summary>
        /// Once reg's point has moved, reg's own ratio is recomputed toward the next region's
        /// point, but only when one of its offset or threshold is editable. The previous region is
        /// then adjusted so its segment still ends at reg's point.
        /// </summary>
        private void UpdatePrevCurrentSlopes(Region reg)
        {
            Region nextRegion, prevRegion;
            if(reg.OffsetEnabled || reg.ThresholdEnabled)
                if (GetNextRegion(reg.Instance, out nextRegion))
                    reg.Ratio = CalculateCurrentRatio(reg.Threshold, reg.Offset, nextRegion.Threshold, nextRegion.Offset,
                        reg.RType.ToUpper() == "EXPANSION");

            // When the move came from a ratio edit on the previous region, that ratio is the
            // source of truth, so the previous region is left alone.
            if (isSettingOffsetProperty)
                return;

            if (GetPreviousRegion(reg.Instance, out prevRegion))
            {
                // A locked-offset region 0 keeps its ratio, and its start point moves instead. Any
                // other previous region keeps its point and gets a new ratio.
                if (prevRegion.Instance == 0 && !prevRegion.OffsetEnabled)
                {
                    Point start = CalculateStart(reg.Threshold, reg.Offset, prevRegion.RType.ToUpper() == "COMPRESSION" ?
                        (1 / prevRegion.Ratio) : prevRegion.Ratio);
                    isSettingProperty = true;
                    prevRegion.Offset = start.Y - start.X;
                    prevRegion.Threshold = start.X;
                    isSettingProperty = false;
                }
                else
                {
                    prevRegion.Ratio = CalculateCurrentRatio(prevRegion.Threshold, prevRegion.Offset, reg.Threshold, reg.Offset,
                        prevRegion.RType.ToUpper() == "EXPANSION");
                }
            }
        }

        /// <summary>
        /// Derives the slope between the two points (threshold, threshold + offset), then inverts
        /// it for compression. Example: (-60,-60) to (-40,-50) gives a slope of 10/20 = 0.5,
        /// returned as 2 for compression and 0.5 for expansion.
        /// </summary>
        private double CalculateCurrentRatio(double curThreshold, double curOffset, double nextThreshold, double nextOffset, bool isCurExpansion)
        {
            double dSlope = (nextThreshold + nextOffset - (curThreshold + curOffset)) / (nextThreshold - curThreshold);
            dSlope = isCurExpansion ? dSlope : 1/dSlope;

            // A flat segment under compression (1/0), or two equal thresholds, produces infinity,
            // which is reported as 0.
            if (Double.IsInfinity(dSlope))
                dSlope = 0;
            return dSlope;
        }

        /// <summary>
        /// Finds where the current segment reaches nextThreshold, then subtracts nextThreshold to
        /// give the offset. Example: curThreshold -60, curOffset 0, ratio 0.5, nextThreshold -40
        /// gives 0.5*20 - 60 + 40 = -10.
        /// </summary>
        private double CalculateNextOffset(double curThreshold, double curRatio, double curOffset, double nextThreshold)
        {
            return (curRatio * (nextThreshold - curThreshold)) + curThreshold + curOffset- nextThreshold; 
        }

        /// <summary>
        /// Projects a line of slope dSlopeLeft back from the rounded point (thres1, thres1 +
        /// offset1) to x = MinX. If the output there leaves MinY..MaxY, the result is clamped to
        /// that bound and x is solved for it. Example with defaults: from (-40,-50) with slope 0.5,
        /// c = -30, giving (-124,-92). With slope 2, c = 30, and y = -218 is clamped, giving
        /// (-77,-124).
        /// </summary>
        private Point CalculateStart(double thres1, double offset1, double dSlopeLeft)
        {
            Point p0, p1;
            p0 = new Point();
            p1 = new Point();
            // The initial p0.Y is replaced below by the line's value at MinX.
            p0.X = MinX;
            p0.Y = MaxY;
            // Coordinates are rounded to whole numbers, so the start point and the offset derived
            // from it are always integral.
            p1.X = (int)Math.Round(thres1);
            p1.Y = (int)Math.Round(thres1 + offset1);

            double c = p1.Y - (dSlopeLeft * p1.X);
            p0.Y = (int)Math.Round(dSlopeLeft * p0.X + c);

            if (p0.Y < MinY)
            {
                p0.X = (int)Math.Round((MinY - c) / dSlopeLeft);
                p0.Y = MinY;
            }
            if (p0.Y > MaxY)
            {
                p0.X = (int)Math.Round((MaxY - c) / dSlopeLeft);
                p0.Y = MaxY;
            }
            return p0;
        }

        /// <summary>
        /// Neighbours are located by position in Regions; the last region has no next region.
        /// </summary>
        private bool GetNextRegion(int instance, out Region reg)
        {
            if (instance + 1 < this.Regions.Count)
            {
                reg = this.Regions[instance + 1];
                return true;
            }
            reg = null;
            return false;
        }

        /// <summary>
        /// Region 0 has no previous region.
        /// </summary>
        private bool GetPreviousRegion(int instance, out Region reg)
        {
            if (instance - 1 >= 0)
            {
                reg = this.Regions[instance - 1];
                return true;
            }
            reg = null;
            return false;
        }

        #endregion

        /// <summary>
        /// Matches the rate name exactly against the names in the SampleRate enum and returns that
        /// rate's numeric value. An unmatched name falls back to 44100.
        /// </summary>
        public Double GetSampleRate(String sRate)
        {
            foreach (SampleRateSupport.SampleRate s in Enum.GetValues(typeof(SampleRateSupport.SampleRate)))
                if (sRate.Equals(s.ToString()))
                    return Convert.ToDouble(SampleRateSupport.GetRateValue(s));

            return 44100;
        }

    }

    /// <summary>
    /// Carries the name of the edited property and the position of the region it belongs to.
    /// RegPropertyOffsetRatioChange uses that position to index Regions.
    /// </summary>
    public class RegionPropertyChangeEventArgs : EventArgs
    {
        public string PropertyName { get; internal set; }
        public int Instance { get; internal set; }
        public bool IsOffSetEnabled { get; internal set; }

        public RegionPropertyChangeEventArgs(string propertyName, int instance, bool isEnabled)
        {
            this.PropertyName = propertyName;
            this.Instance = instance;
            this.IsOffSetEnabled = isEnabled;
        }
    }
}
