/*
 * Provides the graph-side types for the AGL display. AGLGrapher keeps three control-point plots on
 * a GraphPanel in step with an Instance's thresholds, then asks the panel to redraw. The first
 * UpdateAndGraph call creates plots for the minimum, current and maximum thresholds, each with its
 * own collapsed canvas added to the panel's grid. Later calls only move the current and maximum
 * points and refresh their tool tips. The remaining classes carry plot, axis-tick and coordinate
 * data.
 */
using System;
using System.Collections.Generic;

namespace ControlConsole
{
    #region Classes
    public class AGLGrapher
    {
        public double SampleRate {get ; set;}

        private GraphPanel graphPanel;

        public AGLGrapher(GraphPanel gPanel)
        {
                graphPanel = gPanel;
        }

        public void UpdateAndGraph(Instance inst, bool forceRedraw)
        {
            // Create new plots if they don't exist yet
            if (graphPanel.Plots.Count == 0)
            {
                // Creation order fixes the indexes used below: 0 is the minimum, 1 the current
                // threshold and 2 the maximum.
                graphPanel.Plots.Add(new ControlPointPlot() { Threshold = inst.ThresholdMin, Offset = 0, Inst = inst, PlotControl = NewCanvas(inst.ThresholdMin) });
                graphPanel.Plots.Add(new ControlPointPlot() { Threshold = inst.Threshold, Offset = 0, Inst = inst, PlotControl = NewCanvas(inst.Threshold) });
                // The maximum point starts with its offset equal to the current threshold, while
                // the other two start at zero.
                graphPanel.Plots.Add(new ControlPointPlot() { Threshold = inst.ThresholdMax, Offset = inst.Threshold, Inst = inst, PlotControl = NewCanvas(inst.ThresholdMax) });
            }
            else
            {
                // Plot 2 keeps its Threshold and gets only a new offset and tool tip, and plot 0
                // is left as created.
                graphPanel.Plots[2].Offset = inst.Threshold;
                UpdateCanvasToolTip(graphPanel.Plots[2].PlotControl, inst.ThresholdMax);
                graphPanel.Plots[1].Threshold = inst.Threshold;
                UpdateCanvasToolTip(graphPanel.Plots[1].PlotControl, inst.Threshold);
            }

                graphPanel.RedrawGraph();
            
        }

        public System.Windows.Controls.Canvas NewCanvas(double threshold)
        {
            // The canvas starts collapsed, and nothing in this method makes it visible.
            System.Windows.Controls.Canvas plotCanvas = new System.Windows.Controls.Canvas() { Visibility = System.Windows.Visibility.Collapsed, ToolTip = new System.Windows.Controls.ToolTip { Content = new System.Windows.Controls.TextBlock { Text = String.Format("Threshold: {0}", threshold) } } };
            System.Windows.Shapes.Ellipse point = new System.Windows.Shapes.Ellipse() { Fill = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Cyan), Height = 10, Width = 10, VerticalAlignment = System.Windows.VerticalAlignment.Top, HorizontalAlignment = System.Windows.HorizontalAlignment.Left };
            plotCanvas.Children.Add(point);
            // Each call adds a new child to the panel's grid.
            graphPanel.MainGrid.Children.Add(plotCanvas);
            return plotCanvas;
        }

        public void UpdateCanvasToolTip(System.Windows.Controls.Canvas c, double threshold)
        {
            // Replaces the whole tool tip rather than editing its text.
            c.ToolTip = new System.Windows.Controls.ToolTip { Content = new System.Windows.Controls.TextBlock { Text = String.Format("Threshold: {0}", threshold) } };
        }
    }


    public class ControlPointPlot
    {
        public double Threshold { get; set; }
        public double Offset { get; set; }
        public System.Windows.Controls.Canvas PlotControl { get; set; }
        public Instance Inst { get; set; }
    }

    public class XTickInfo : IComparable<XTickInfo>
    {
        public double Threshold { get; set; }
        public double TickLocation { get; set; }
        public int CompareTo(XTickInfo obj)
        {
            // Compares obj against this, so sorting orders ticks by descending threshold; for
            // example, 5 sorts before 2.
            return obj.Threshold.CompareTo(this.Threshold);
        }
    }

    public class XAxisTicks : List<XTickInfo>
    {
    }

    public class YTickInfo : IComparable<YTickInfo>
    {
        public double Offset { get; set; }
        public double TickLocation { get; set; }
        public int CompareTo(YTickInfo obj)
        {
            // Reversed like XTickInfo, so sorting gives descending offsets.
            return obj.Offset.CompareTo(this.Offset);
        }
    }

    public class YAxisTicks : List<YTickInfo>
    {
    }

    public class Coordinate
    {
        public double Offset { get; set; }
        public double Threshold { get; set; }
        public double X { get; set; }
        public double Y { get; set; }

        /// <summary>
        /// Matches on X and Y only, ignoring Offset and Threshold; a null argument throws a
        /// NullReferenceException.
        /// </summary>
        public bool Equals(Coordinate c)
        {
            if (c.X == this.X && c.Y == this.Y)
                return true;
            return false;
        }
    }

    public class ControlPoint
    {
        public System.Drawing.Point Center { get; set; }
        public int Index { get; set; }
    }
    #endregion

}
