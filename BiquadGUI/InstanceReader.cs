using System;
using System.Collections.Generic;
using System.Globalization;
using CalteZa.Gde;
using ControlConsole;

namespace CalteZa.CCS
{
    /// <summary>
    /// One row of the biquad grid: a BiquadInstance or a ScalarInstance.
    /// </summary>
    public class RowInstance
    {
        public IInstance Instance { get; set; }
    }

    /// <summary>
    /// Builds the rows of a component from its properties. The component holds "Instances" rows,
    /// numbered from 1 as the biquad controller reads them: row i is a biquad when it has
    /// "Inst{i}_FilterType" (with _FilterSubType, _CornerFrequency, _Gain, _Bandwidth, _Q, _PB, _On),
    /// and a scalar named "Inst{i}" when it has only "Inst{i}_Gain" (with "Inst{i}_IsGraphed").
    /// A graph component holds instead the blocks of its route in "ComponentList", e.g.
    /// "BQ1,Chan1.Ch4_Gain": a biquad component gives its rows, "Component.Name_Gain" a scalar row.
    /// </summary>
    public static class InstanceReader
    {
        public static List<RowInstance> ReadComponentInfo(string component, IPropertyAccess pAccess, BiquadGrapher grapher, BiquadTab bqtab, bool silent)
        {
            List<RowInstance> rows = new List<RowInstance>();
            string value;
            if (pAccess.TryGetPropertyValue(component, "ComponentList", out value))
            {
                foreach (string entry in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] names = entry.Split('.', '_');
                    if (names.Length == 1)
                        rows.AddRange(ReadComponentInfo(entry, pAccess, grapher, bqtab, silent));
                    else
                        rows.Add(ReadScalar(names[0], names[1], rows.Count + 1, pAccess, grapher, silent));
                }
                for (int k = 0; k < rows.Count; k++)
                    rows[k].Instance.CanvasColor = Coloring.GetColor(k);
                return rows;
            }
            if (!pAccess.TryGetPropertyValue(component, "Instances", out value))
                return rows;

            int instances = Int32.Parse(value);
            for (int i = 1; i <= instances; i++)
            {
                string prefix = "Inst" + i + "_";
                if (pAccess.HasProperty(component, prefix + "FilterType"))
                {
                    BiquadInstance bq = new BiquadInstance(pAccess, bqtab, bqtab.bqPopup, bqtab.Error, bqtab.targettype)
                    {
                        ComponentName = component,
                        InstanceName = i.ToString(),
                        Instance = i,
                        Silent = silent,
                        Graph = grapher,
                        CanvasColor = Coloring.GetColor(i - 1)
                    };
                    // The sentinel sets the defaults without a notification; the stored values
                    // follow, Fc before Q because Q's lower bound depends on Fc.
                    bq.FilterType = "InitialValue";
                    bq.FilterSubType = "InitialValue";
                    bq.FilterType = pAccess.GetPropertyValue(component, prefix + "FilterType");
                    if (pAccess.TryGetPropertyValue(component, prefix + "FilterSubType", out value))
                        bq.FilterSubType = value;
                    if (pAccess.TryGetPropertyValue(component, prefix + "CornerFrequency", out value))
                        bq.Fc = (int)Convert.ToSingle(value);
                    if (pAccess.TryGetPropertyValue(component, prefix + "Gain", out value))
                        bq.Gain = Convert.ToDouble(value, CultureInfo.CurrentCulture);
                    if (pAccess.TryGetPropertyValue(component, prefix + "Bandwidth", out value))
                        bq.Bandwidth = (int)Convert.ToSingle(value);
                    if (pAccess.TryGetPropertyValue(component, prefix + "Q", out value))
                        bq.Q = Convert.ToDouble(value);
                    if (pAccess.TryGetPropertyValue(component, prefix + "PB", out value))
                        bq.Ripple = Convert.ToDouble(value);
                    bq.IsGraphed = !pAccess.TryGetPropertyValue(component, prefix + "On", out value) || value == "1";
                    if (grapher != null)
                    {
                        grapher.Add(bq, component, bq.InstanceName);
                    }
                    rows.Add(new RowInstance() { Instance = bq });
                }
                else if (pAccess.HasProperty(component, prefix + "Gain"))
                {
                    rows.Add(ReadScalar(component, "Inst" + i, i, pAccess, grapher, silent));
                }
            }
            return rows;
        }

        private static RowInstance ReadScalar(string component, string name, int i, IPropertyAccess pAccess, BiquadGrapher grapher, bool silent)
        {
            string value;
            ScalarInstance sc = new ScalarInstance(pAccess)
            {
                ComponentName = component,
                InstanceName = name,
                Instance = i,
                Silent = silent,
                Graph = grapher,
                CanvasColor = Coloring.GetColor(i - 1)
            };
            sc.Scale = Convert.ToDouble(pAccess.GetPropertyValue(component, name + "_Gain"));
            sc.IsGraphed = !pAccess.TryGetPropertyValue(component, name + "_IsGraphed", out value) || Convert.ToBoolean(value);
            if (grapher != null)
            {
                grapher.Add(sc, component, name);
            }
            return new RowInstance() { Instance = sc };
        }
    }
}
