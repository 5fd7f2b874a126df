/*
 * Builds the list of filter instances shown for one component, together with the grapher that
 * draws their response. The constructor reads the component's row instances, forces biquad scale
 * to 1, sets each biquad's coefficient width and Q from its component's properties, loads stored
 * coefficients for custom filters and recalculates every instance. GetCustomCoefficientValues is
 * shared with BiquadCoefficientWriter.RunSilent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalteZa.CCS;
using CalteZa.Common;
using static CalteZa.Common.Enums;
using static CalteZa.Common.SampleRateSupport;
using CalteZa.Gde;

namespace ControlConsole
{
    public class BiquadContextView
    {
        public ObservableCollection<IInstance> Filters { get; set; }

        public BiquadGrapher Graph { get; set; }
        /// <summary>
        /// The grapher is created first because it is handed to the instance reader; non-biquad,
        /// non-scalar rows are dropped from Filters.
        /// </summary>
        public BiquadContextView(GraphLog frequency, PhaseLog phase, string component,
            IPropertyAccess pAccess, BiquadTab bqtab, TargetType tt)
        {
            Graph = new BiquadGrapher(frequency, phase, tt);
            List<RowInstance> rowInstances = InstanceReader.ReadComponentInfo(component, pAccess, Graph, bqtab, false);
            
            Filters = new ObservableCollection<IInstance>();
            foreach (RowInstance rowInst in rowInstances)
            {
                BiquadInstance bqInst = rowInst.Instance as BiquadInstance;
                if (bqInst != null)
                {
                    bqInst.Scale = 1; // Scale always = 1
                    Filters.Add(bqInst);
                    // Width and Q are looked up by the instance's own ComponentName, not by the
                    // component argument.
                    bqInst.Memory_size = GetCoefficientSize(bqInst.ComponentName, pAccess);
                    bqInst.Q_size = GetCoefficientQValue(bqInst.ComponentName, pAccess);

                    if (bqInst.FilterType == "Custom")
                    {
                        GetCustomCoefficientValues(bqInst, pAccess); //Get Custom A1,A2 etc...
                    }

                    // Custom coefficients must already be loaded at this point, since
                    // recalculation runs on the instance's current parameters.
                    bqInst.UpdateCalculations(false);
                }
                else
                {
                    ScalarInstance sInst = rowInst.Instance as ScalarInstance;
                    if (sInst != null)
                    {
                        Filters.Add(sInst);
                        sInst.UpdateCalculations(false);
                    }
                }
            }
        }

        public int GetCoefficientSize(string component, CalteZa.Gde.IPropertyAccess pAccess)
        {
            int result;
            result = Int32.Parse(pAccess.GetPropertyValue(component, "CoefWidth"));
            return result;
        }

        public int GetCoefficientQValue(string component, CalteZa.Gde.IPropertyAccess pAccess)
        {
            int result;
            result = Int32.Parse(pAccess.GetPropertyValue(component, "CoefDefaultQ"));
            return result;
        }

        public ObservableCollection<IInstance> GetFilters()
        {
            return Filters;
        }

        /// <summary>
        /// Overwrites the five coefficients with the stored "Inst{name}_B0" to "Inst{name}_A2"
        /// values; Double.Parse throws on a null or unparseable value, leaving any coefficients
        /// already assigned in place.
        /// </summary>
        public static void GetCustomCoefficientValues(BiquadInstance bi, IPropertyAccess pAccess)
        {
            bi.parameters.B0 = Double.Parse(pAccess.GetPropertyValue(bi.ComponentName, string.Format("Inst{0}_B0", bi.InstanceName)));
            bi.parameters.B1 = Double.Parse(pAccess.GetPropertyValue(bi.ComponentName, string.Format("Inst{0}_B1", bi.InstanceName)));
            bi.parameters.B2 = Double.Parse(pAccess.GetPropertyValue(bi.ComponentName, string.Format("Inst{0}_B2", bi.InstanceName)));
            bi.parameters.A1 = Double.Parse(pAccess.GetPropertyValue(bi.ComponentName, string.Format("Inst{0}_A1", bi.InstanceName)));
            bi.parameters.A2 = Double.Parse(pAccess.GetPropertyValue(bi.ComponentName, string.Format("Inst{0}_A2", bi.InstanceName)));
        }
    }
}
