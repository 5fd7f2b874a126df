/*
 * Copies an AGL instance's settings onto one named component through the property access
 * interface, with every write placed between a BeginUpdate and EndUpdate pair.
 */
namespace ControlConsole
{
    public class AGLPropertyWriter
    {

        /// <summary>
        /// This method writes the AGL instance settings to the component properties.
        /// </summary>
        /// <returns>None</returns>
        public static void Run(AGLInstance agl, string componentName, CalteZa.Gde.IPropertyAccess propAccess)
        {
            propAccess.BeginUpdate(componentName);

            // Every instance writes the same four property names on the same component, so later
            // instances' values are written after earlier ones.
            foreach (Instance inst in agl.Instances)
            {
                SetInstancePropertyValues(inst, componentName, propAccess);
            }

            // The "NotEnabled" value is skipped, leaving the AGLEnable property unwritten.
            if (agl.AGLEnable != "NotEnabled")
                propAccess.SetPropertyValue(componentName, "AGLEnable", agl.AGLEnable);
            

            propAccess.EndUpdate();
        }

        private static void SetInstancePropertyValues(Instance inst, string componentName, CalteZa.Gde.IPropertyAccess propAccess)
        {

            propAccess.SetPropertyValue(componentName, "Attack", inst.Attack);
            propAccess.SetPropertyValue(componentName, "Release", inst.Release);
            propAccess.SetPropertyValue(componentName, "Softening", inst.Softening);
            // Threshold is passed as its string form, while the other three values are passed as
            // they are.
            propAccess.SetPropertyValue(componentName, "Threshold", inst.Threshold.ToString());
        }
    }
}
