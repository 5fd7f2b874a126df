using System;
using System.Windows.Controls;
using CalteZa.Gde;
using System.Windows;


namespace ControlConsole
{
    public class DRCPropertyWriter
    {
        //this function will write the data in a given DRCInstance to the property page.
        public static void Run(DRCInstance drc, string componentName, CalteZa.Gde.IPropertyAccess propAccess)
        {
            // Every write is bracketed by BeginUpdate/EndUpdate so the host sees one batch of
            // changes.
            propAccess.BeginUpdate(componentName);
            foreach (Region r in drc.Regions)
            {
                SetRegionPropertyValues(r, componentName, propAccess);
            }

            foreach (Instance i in drc.Instances)
            {
                SetInstancePropertyValues(i, componentName, propAccess);
            }

            // Changing the DRCEnable property must be handled last, because it affects
            // the visibility of other properties.
            if (drc.DRCEnable != "NotEnabled")
            {
                propAccess.SetPropertyValue(componentName, "DRCEnable", drc.DRCEnable);
            }

            propAccess.EndUpdate();
        }

        //this function will set the property page values for a given instance of a region.
        private static void SetRegionPropertyValues(Region reg, string componentName, CalteZa.Gde.IPropertyAccess propAccess)
        {
            // Property names are the field name plus the region's Instance, e.g. "Threshold" + 2
            // gives "Threshold2".
            propAccess.SetPropertyValue(componentName, String.Format("Threshold{0}", reg.Instance), reg.Threshold.ToString());
            propAccess.SetPropertyValue(componentName, String.Format("Offset{0}", reg.Instance), reg.Offset.ToString());
            propAccess.SetPropertyValue(componentName, String.Format("Ratio{0}", reg.Instance), reg.Ratio.ToString());
            // Any RType other than exactly "Compression" is written as "1" (expansion).
            propAccess.SetPropertyValue(componentName, String.Format("RatioType{0}", reg.Instance), (reg.RType == "Compression") ? "0" : "1");
        }


        //this function will set the property page values for a given instance.
        private static void SetInstancePropertyValues(Instance inst, string componentName, CalteZa.Gde.IPropertyAccess propAccess)
        {
            // Timing properties are keyed by InstanceName, e.g. "Attack" + "A" gives "AttackA".
            propAccess.SetPropertyValue(componentName, String.Format("Attack{0}", inst.InstanceName), inst.Attack);
            propAccess.SetPropertyValue(componentName, String.Format("Decay{0}", inst.InstanceName), inst.Decay);
            propAccess.SetPropertyValue(componentName, String.Format("Energy{0}", inst.InstanceName), inst.Energy);
        }
    }
}
