/*
 * Keeps the plot lists of the GraphPanel and the GainLossGraph in step with a region's settings.
 * For each region it finds the plot with the same RegionName in each list and copies the region's
 * values into it; when there is no match it adds a plot with a new marker canvas. RedrawGraph runs
 * only when forceRedraw is set, so several regions can be updated before a single redraw.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System;

namespace ControlConsole
{
    // This class handles plotting points onto the graph.
    public class DRCGrapher
    {
        private GraphPanel graphPanel;
        private GainLossGraph gainLostGraph;
        public double SampleRate { get; set; }

        public DRCGrapher (GraphPanel gPanel, GainLossGraph glGraph)
        {
            this.graphPanel = gPanel;
            this.gainLostGraph = glGraph;
        }

        public void UpdateAndGraph(Region reg, bool forceRedraw)
        {
            // Only the search of the panel list sets found. The gain graph therefore gets a new
            // plot exactly when the panel did, even if the gain graph's own search finds nothing.
            bool found = false;
            // Update the corresponding plot that contains the region's control point's coordinate.
            foreach (ControlPointPlot plot in graphPanel.Plots)
            {
                if (plot.RegionName.Equals(reg.RegionName))
                {
                    plot.RegionName = reg.RegionName;
                    plot.RegionInstance = reg;
                    plot.Threshold = reg.Threshold;
                    plot.Offset = reg.Offset;
                    plot.RType = reg.RType;
                    plot.Ratio = reg.Ratio;
                    found = true;
                    break;
                }
            }
            // If no update was executed, add a new plot with the settings from the region.
            if (!found)
            {
                graphPanel.Plots.Add(new ControlPointPlot() { RegionName = reg.RegionName, RegionInstance = reg, Threshold = reg.Threshold, Offset = reg.Offset, RType = reg.RType, Ratio = reg.Ratio, PlotControl = NewCanvas(reg.Threshold, reg.Offset) });
            }

            // Update the corresponding plot that contains the region's gain value.
            foreach (ControlPointPlot plot in gainLostGraph.Plots)
            {
                if (plot.RegionName.Equals(reg.RegionName))
                {
                    plot.RegionName = reg.RegionName;
                    plot.RegionInstance = reg;
                    plot.Threshold = reg.Threshold;
                    plot.Offset = reg.Offset;
                    plot.RType = reg.RType;
                    plot.Ratio = reg.Ratio;
                    // Rewrites the tooltip text set in NewCanvas so it shows the new values. The
                    // casts rely on that tooltip holding a TextBlock.
                    ToolTip tipe = (ToolTip)plot.PlotControl.ToolTip;
                    ((TextBlock)tipe.Content).Text = String.Format("Threshold: {0} Offset: {1}", plot.Threshold, plot.Offset);
                    break;
                }
            }
            if (!found)
            {
                // Each list gets its own canvas, so one region has two marker canvases.
                gainLostGraph.Plots.Add(new ControlPointPlot() { RegionName = reg.RegionName, RegionInstance = reg, Threshold = reg.Threshold, Offset = reg.Offset, RType = reg.RType, Ratio = reg.Ratio, PlotControl = NewCanvas(reg.Threshold, reg.Offset) });
            }

            if (forceRedraw)
            {
                graphPanel.RedrawGraph();
                gainLostGraph.RedrawGraph();
            }
        }

        /// <summary>
        /// Builds a hidden canvas holding a 10 by 10 cyan ellipse, with a tooltip fixed at the
        /// values passed in. For example, threshold -20 and offset 0 give "Threshold: -20 Offset:
        /// 0".
        /// </summary>
        public Canvas NewCanvas(double threshold, double offset)
        {
            Canvas plotCanvas = new Canvas()
            {
                Visibility = Visibility.Hidden,
                ToolTip = new ToolTip()
                {
                    Content = new TextBlock()
                    {
                        Text = String.Format("Threshold: {0} Offset: {1}", threshold, offset)
                    }
                }

            };

            Ellipse ellipse = new Ellipse()
            {
                Fill = new SolidColorBrush(Colors.Cyan),
                Height = 10,
                Width = 10,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            plotCanvas.Children.Add(ellipse);
            // Every canvas goes into the panel's MainGrid, including the one made for the gain
            // graph.
            graphPanel.MainGrid.Children.Add(plotCanvas);
            return plotCanvas;
        }
    }
}
