/*
 * Declares what a filter instance exposes: names, a silent flag, an index, a canvas colour, its
 * biquad coefficients and a recalculation call.
 */
using System.Windows.Media;

namespace ControlConsole
{
    public interface IInstance
    {
        string ComponentName { get; set; }
        string InstanceName { get; set; }
        bool Silent { get; set; }
        int Instance { get; set; }
        Color CanvasColor { get; set; }
        FilterCoefficients parameters { get; set; }

        void UpdateCalculations(bool ForceRedraw);
    }
}
