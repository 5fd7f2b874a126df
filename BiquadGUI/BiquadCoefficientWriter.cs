/*
 * Pushes the state of a list of biquad and scalar filter instances into a component's property
 * store, converting each biquad's five coefficients to fixed-point strings. Run takes instances
 * that are already loaded, recalculates each one and writes it. RunSilent first rebuilds the
 * instances from the stored properties and then writes them back the same way. Both pair one
 * BeginUpdate per written instance with a single EndUpdate after the loop. SetPropertyValues
 * writes the descriptive per-instance properties (enable flag, type, subtype, frequency, gain,
 * bandwidth, Q, ripple), filling the ones a filter type does not use with fixed placeholder
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CalteZa.CCS;

namespace ControlConsole
{
    public class BiquadCoefficientWriter
    {
        /// <summary>
        /// Walks the filters in order and writes each one as it goes, so an exception on one biquad
        /// leaves the earlier instances already written. The samplerate argument is not read here;
        /// each instance's own UpdateCalculations supplies the coefficients.
        /// </summary>
        public static void Run(ObservableCollection<IInstance> filters, double samplerate, CalteZa.Gde.IPropertyAccess propAccess)
        { 
            foreach (IInstance inst in filters)
            {                
                // Recalculation runs before any parameter is read, so the coefficients written
                // below match the instance's current settings; instances that are neither biquad
                // nor scalar are recalculated but not written.
                inst.UpdateCalculations(true);

                BiquadInstance bqInst = inst as BiquadInstance;
                if (bqInst != null)
                {                    
                    // Each biquad opens an update on its own component, but only the single
                    // EndUpdate after the loop closes it.
                    propAccess.BeginUpdate(bqInst.ComponentName);

                    // Every biquad property name is this prefix plus a suffix, so an instance
                    // named "3" writes "Inst3_B0", "Inst3_FilterType" and so on.
                    string strBaseComponentPropertyName = "Inst" + bqInst.InstanceName + "_";

                    // A NaN in any of the five coefficients sends control to the exception below
                    // instead of writing anything for this instance.
                    if (!double.IsNaN(bqInst.parameters.B0) && !double.IsNaN(bqInst.parameters.B1) && !double.IsNaN(bqInst.parameters.B2)
                        && !double.IsNaN(bqInst.parameters.A1) && !double.IsNaN(bqInst.parameters.A2))
                    {
                        // Here the descriptive properties are written only once all five
                        // coefficients are known to be numbers.
                        SetPropertyValues(bqInst, strBaseComponentPropertyName, propAccess);

                        // The fixed-point width and Q are both read from the B0 property and
                        // reused for all five coefficients, so B1, B2, A1 and A2 are formatted
                        // with B0's format.
                        int CoefSize = propAccess.GetQFixedSize(bqInst.ComponentName, strBaseComponentPropertyName + "B0");
                        int CoefQ = propAccess.GetQFixedQValue(bqInst.ComponentName, strBaseComponentPropertyName + "B0");

                        // Each coefficient is converted from double to a fixed-point value of
                        // CoefSize bits with CoefQ fractional bits and then turned into the string
                        // the property store receives.
                        string strB0 = new NewQFixed(bqInst.parameters.B0, CoefSize, CoefQ).ToString();
                        string strB1 = new NewQFixed(bqInst.parameters.B1, CoefSize, CoefQ).ToString();
                        string strB2 = new NewQFixed(bqInst.parameters.B2, CoefSize, CoefQ).ToString();
                        string strA1 = new NewQFixed(bqInst.parameters.A1, CoefSize, CoefQ).ToString();
                        string strA2 = new NewQFixed(bqInst.parameters.A2, CoefSize, CoefQ).ToString();

                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B0", strB0);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B1", strB1);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B2", strB2);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "A1", strA1);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "A2", strA2);

                    }
                    else
                    {
                        // Throwing here stops the loop, so later instances are not written and the
                        // EndUpdate call below is not reached.
                        throw new Exception("Invalid Biquad Parameters");
                    }
                }
                else
                {
                    // Scalar instances write only their gain and graphed flag and skip the
                    // coefficient conversion entirely.
                    ScalarInstance sInst = inst as ScalarInstance;
                    if (sInst != null)
                    {
                        propAccess.BeginUpdate(sInst.ComponentName);
                        // Scalar names have no "Inst" prefix: an instance named "G1" writes
                        // "G1_Gain" and "G1_IsGraphed".
                        propAccess.SetPropertyValue(sInst.ComponentName, string.Format("{0}_Gain", sInst.InstanceName), sInst.Scale.ToString());
                        propAccess.SetPropertyValue(sInst.ComponentName, string.Format("{0}_IsGraphed", sInst.InstanceName), sInst.IsGraphed.ToString());
                    }
                }
            }

            // Reached only when no instance threw, after every instance has been written.
            propAccess.EndUpdate(); 
        }

        /// <summary>
        /// Rebuilds the component's instances from its stored properties without a graph,
        /// recalculates them and writes them back. sampleRate is not read here.
        /// </summary>
        public static void RunSilent(string component, double sampleRate, CalteZa.Gde.IPropertyAccess propAccess, BiquadTab bqtab)
        {
            // A null grapher is passed, and the final argument is true here, whereas
            // BiquadContextView's constructor passes false with a real grapher.
            List<RowInstance> rowInstances = InstanceReader.ReadComponentInfo(component, propAccess, null, bqtab, true);
            ObservableCollection<IInstance> filters = new ObservableCollection<IInstance>();
            foreach (RowInstance rowInst in rowInstances)
            {
                BiquadInstance bqInst = rowInst.Instance as BiquadInstance;
                if (bqInst != null)
                {
                    // Scale is forced to 1 before recalculation, as in BiquadContextView's
                    // constructor.
                    bqInst.Scale = 1; // Scale always = 1
                    // Width and Q come from the component-level "CoefWidth" and "CoefDefaultQ"
                    // properties, looked up by the component argument and not by the instance's
                    // ComponentName.
                    bqInst.Memory_size = GetCoefficientSize(component, propAccess);
                    bqInst.Q_size = GetCoefficientQValue(component, propAccess);

                    // Custom filters have no design parameters to calculate from, so their stored
                    // B0 to A2 values are loaded into parameters before UpdateCalculations runs.
                    if (bqInst.FilterType == "Custom")
                    {
                        BiquadContextView.GetCustomCoefficientValues(bqInst, propAccess); //Get Custom A1,A2 etc...
                    }

                    // Recalculation uses false here, while Run passes true.
                    bqInst.UpdateCalculations(false);
                    filters.Add(bqInst);
                }
                else
                {
                    ScalarInstance sInst = rowInst.Instance as ScalarInstance;
                    if (sInst != null)
                    {
                        sInst.UpdateCalculations(false);
                        filters.Add(sInst);
                    }
                }
           }

            // Second pass: writing starts only after every instance has been rebuilt, so a parse
            // failure while reading leaves the property store untouched.
            foreach (IInstance inst in filters)
            {
                BiquadInstance bqInst = inst as BiquadInstance;
                if (bqInst != null)
                {
                    propAccess.BeginUpdate(bqInst.ComponentName);
                    string strBaseComponentPropertyName = "Inst" + bqInst.InstanceName + "_";

                    // Unlike in Run, the descriptive properties are written before the NaN check,
                    // so a biquad with a NaN coefficient still has them written when the exception
                    // is thrown.
                    SetPropertyValues(bqInst, strBaseComponentPropertyName, propAccess);

                    if (!(double.IsNaN(bqInst.parameters.B0))
                        && !(double.IsNaN(bqInst.parameters.B1))
                        && !(double.IsNaN(bqInst.parameters.B2))
                        && !(double.IsNaN(bqInst.parameters.A1))
                        && !(double.IsNaN(bqInst.parameters.A2)))
                    {
                        // The width and Q are read again from the component-level properties, not
                        // from the B0 property as in Run.
                        int CoefSize = GetCoefficientSize(component, propAccess);
                        int CoefQ = GetCoefficientQValue(component, propAccess);

                        string strB0 = new NewQFixed(bqInst.parameters.B0, CoefSize, CoefQ).ToString();
                        string strB1 = new NewQFixed(bqInst.parameters.B1, CoefSize, CoefQ).ToString();
                        string strB2 = new NewQFixed(bqInst.parameters.B2, CoefSize, CoefQ).ToString();
                        string strA1 = new NewQFixed(bqInst.parameters.A1, CoefSize, CoefQ).ToString();
                        string strA2 = new NewQFixed(bqInst.parameters.A2, CoefSize, CoefQ).ToString();

                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B0", strB0);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B1", strB1);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "B2", strB2);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "A1", strA1);
                        propAccess.SetPropertyValue(bqInst.ComponentName, strBaseComponentPropertyName + "A2", strA2);
                    }
                    else
                    {
                        throw new Exception("Invalid Biquad Parameters");
                    }
                }
                else
                {
                    ScalarInstance sInst = inst as ScalarInstance;
                    if (sInst != null)
                    {
                        propAccess.BeginUpdate(sInst.ComponentName);
                        propAccess.SetPropertyValue(sInst.ComponentName, string.Format("{0}_Gain", sInst.InstanceName), sInst.Scale.ToString());
                        propAccess.SetPropertyValue(sInst.ComponentName, string.Format("{0}_IsGraphed", sInst.InstanceName), sInst.IsGraphed.ToString());
                    }
                }
            }

            propAccess.EndUpdate();
        }

        /// <summary>
        /// Reads the component's "CoefWidth" property as an integer; Int32.Parse throws on a null
        /// or non-integer value.
        /// </summary>
        public static int GetCoefficientSize(string component, CalteZa.Gde.IPropertyAccess pAccess)
        {
            int result;
            result = Int32.Parse(pAccess.GetPropertyValue(component, "CoefWidth"));
            return result;
        }

        /// <summary>
        /// Reads the component's "CoefDefaultQ" property as an integer, with the same parse
        /// behaviour as GetCoefficientSize.
        /// </summary>
        public static int GetCoefficientQValue(string component, CalteZa.Gde.IPropertyAccess pAccess)
        {
            int result;
            result = Int32.Parse(pAccess.GetPropertyValue(component, "CoefDefaultQ"));
            return result;
        }

        

        /// <summary>
        /// Writes the enable flag and type, then six properties chosen by FilterTypeEnum; every
        /// case writes the same six names, so each instance always has a full set whatever its
        /// type.
        /// </summary>
        private static void SetPropertyValues(BiquadInstance bi, string strBaseComponentPropertyName, CalteZa.Gde.IPropertyAccess propAccess)
        {

            // The enable property holds "1" or "0", taken from IsGraphed.
            propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "On", bi.IsGraphed ? "1" : "0");
            
            propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterType", bi.FilterType);
            switch (bi.FilterTypeEnum)
            {
                // All-pass uses none of the design parameters, so all six get fixed placeholder
                // strings.
                case FilterTypes.FilterEnum.AllPass:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", "0.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                // Band-pass writes its real frequency and bandwidth; gain, Q and ripple are
                // placeholders.
                case FilterTypes.FilterEnum.BandPass:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", "0.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", bi.Bandwidth.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                // High-pass and low-pass are the only cases that write the instance's own subtype
                // instead of "ButterWorth 1".
                case FilterTypes.FilterEnum.HighPass:
                case FilterTypes.FilterEnum.LowPass:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", bi.FilterSubType);
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", "0.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", "1000.0");
                        // Q and ripple are written only when the matching visibility value is 0 as
                        // an integer; otherwise "1.0" is stored in their place.
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", (int)bi.QVisibility == 0 ? bi.Q.ToString() : "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", (int)bi.RippleVisibility == 0 ? bi.Ripple.ToString() : "1.0");
                        break;
                    }

                // Both equaliser forms write frequency, gain, bandwidth and Q, so whichever of
                // bandwidth or Q the type does not use is still stored.
                case FilterTypes.FilterEnum.Eq_Bandwidth: case FilterTypes.FilterEnum.Eq_QFactor:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", bi.Gain.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", bi.Bandwidth.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", bi.Q.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                // Notch and phase shift write frequency, bandwidth and Q, with gain fixed at
                // "0.0".
                case FilterTypes.FilterEnum.Notch:
                case FilterTypes.FilterEnum.PhaseShift:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", "0.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", bi.Bandwidth.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", bi.Q.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                // The shelf cases write only frequency and gain; the other properties are
                // placeholders.
                case FilterTypes.FilterEnum.TrebleShelf:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", bi.Gain.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                case FilterTypes.FilterEnum.BassShelf:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", bi.Fc.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", bi.Gain.ToString());
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

                // Reached by Custom, the only FilterEnum member with no case above; its real
                // values live in the coefficient properties written by the callers.
                default:
                    {
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "FilterSubType", "ButterWorth 1");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "CornerFrequency", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Gain", "0.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Bandwidth", "1000.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "Q", "1.0");
                        propAccess.SetPropertyValue(bi.ComponentName, strBaseComponentPropertyName + "PB", "1.0");
                        break;
                    }

            }
        }
    }
}
