using System.Windows.Controls;

namespace ControlConsole
{
    // This class keeps track of a region's control point to display onto the graph.
    public class ControlPointPlot
    {
        public string RegionName { get; set; }
        public Region RegionInstance { get; set; }
        public double Threshold { get; set; }
        public double Offset { get; set; }
        public string RType { get; set; }
        public double Ratio { get; set; }
        /// <summary>
        /// Created hidden by DRCGrapher.NewCanvas; the graph's redraw decides position and
        /// visibility.
        /// </summary>
        public Canvas PlotControl { get; set; }
    }
}
