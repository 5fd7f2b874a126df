/*
 * Draws an input/output dB graph in WPF and lets the user drag a single threshold point on it,
 * while AGLInstance reads a component's properties to set the graph's ranges and build one
 * Instance linked to a grapher that wraps the panel. OnRender takes the control's actual size,
 * draws the frame, legend, grid, tick labels and 1:1 line, and then, if plots exist, the threshold
 * line, the draggable marker and the two segments through it. ConvertToScreen maps values to
 * pixels using the ranges and the size saved by the last render. ConvertFromScreen maps pixels
 * back by interpolating between tick positions recorded during that same render, so hit tests and
 * conversions only give meaningful results after a render. The mouse handlers share the static
 * MovingControlPoint flag and the MovingPoint index, and releasing the mouse writes the new
 * threshold to the plot's Instance and calls its UpdateGraph.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Globalization;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class GraphPanel
    {
        #region Properties

        public string ComponentName { get; set; }
        /// <summary>
        /// Brushes are built once and reused on every render: black fills the background, cyan
        /// draws the curve segments, brown the threshold line and legend, and white the text, grid
        /// and 1:1 line.
        /// </summary>
        readonly System.Windows.Media.Brush blackBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        readonly System.Windows.Media.Brush blueBrush = new SolidColorBrush(System.Windows.Media.Colors.Cyan);
        System.Windows.Media.Brush greyBrush = new SolidColorBrush(System.Windows.Media.Colors.DimGray);
        readonly System.Windows.Media.Brush brownBrush = new SolidColorBrush(System.Windows.Media.Colors.Brown);
        readonly System.Windows.Media.Brush startendBrush = new SolidColorBrush(System.Windows.Media.Colors.Pink);
        readonly System.Windows.Media.Brush whiteBrush = new SolidColorBrush(System.Windows.Media.Colors.White);
        System.Windows.Media.Brush orangeBrush = new SolidColorBrush(System.Windows.Media.Colors.Orange);
        System.Windows.Media.Brush redBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
        public List<ControlPoint> ControlPoints { get; set; }

        /// <summary>
        /// Axis ranges in dB. ResetGraph sets them to -138..0 and AGLInstance replaces them with
        /// the Threshold property's limits. ConvertToScreen divides by each span, so each Max has
        /// to differ from its Min.
        /// </summary>
        public double MinInput { get; set; }
        public double MaxInput { get; set; }
        public double MinThreshold { get; set; }
        public double MaxThreshold { get; set; }
        /// <summary>
        /// Grid spacing in value units. Each render writes it first for the input axis and then for
        /// the output axis, so afterwards it holds the output spacing.
        /// </summary>
        public double PhaseMajorGrid { get; set; }
        private int NumPhaseTicks { get; set; }

        public double MinOutput { get; set; }
        public double MaxOutput { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }

        XAxisTicks xTicks = new XAxisTicks();
        YAxisTicks yTicks = new YAxisTicks();

        /// <summary>
        /// Radius is the pixel distance within which a press grabs the point. Borderwidth is the
        /// empty margin on every side, so the plot runs from 55 to size minus 55 on both axes.
        /// </summary>
        const int Radius = 10;
        const double MajorTickwidth = 2;
        const double Borderwidth = 55;
        const int fontSize = 14;
        /// <summary>
        /// These are the bounds for the tick-count search in CreateGraphBackground. When the search
        /// finds no count, their average is used as the fallback count.
        /// </summary>
        private const int MinPhaseTicks = 5;
        private const int MaxPhaseTicks = 5;

        /// <summary>
        /// Static, so every GraphPanel reads and writes the same drag flag.
        /// </summary>
        public static bool MovingControlPoint;

        public Point ControlMouseDown;
        /// <summary>
        /// Max is the size captured by the last render, and ConvertToScreen scales against it.
        /// MovingPoint indexes Plots for the point being dragged.
        /// </summary>
        public Point Max;
        public int MovingPoint;
        public List<ControlPointPlot> Plots;
        /// <summary>
        /// Plot-area corners are recorded by CreateGraphBackground and used by the bound checks
        /// during a drag.
        /// </summary>
        private Point bottomRight;
        private Point topLeft;

        #endregion

        #region Constructor
        /// <summary>
        /// Class Constructor.
        /// </summary>
        public GraphPanel()
        {
            // ResetGraph clears MainGrid, so markup loading has to come first.
            InitializeComponent();
            ResetGraph();
        }

        /// <summary>
        /// Leaves Plots empty but never null, which OnRender relies on, so only the background is
        /// drawn until plots are added again. Also restores the default -138..0 range on both axes.
        /// </summary>
        public void ResetGraph()
        {
            MainGrid.Children.Clear();
            Plots = new List<ControlPointPlot>();
            MaxThreshold = MaxOutput = MaxInput = 0;
            MinThreshold = MinOutput = MinInput = -138;
        }
        #endregion

        #region Drawing Methods

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);
            Max = new Point(ActualWidth, ActualHeight);
            // NaN fails every comparison, so a NaN size passes this check; the checks below then
            // fall back to 300.
            if ((ActualWidth <= 0) || (ActualHeight <= 0)) return;
            if (Double.IsNaN(Max.X))
            {
                Max.X = 300;
            }
            if (Double.IsNaN(Max.Y))
            {
                Max.Y = 300;
            }
            CreateGraphBackground(dc);
            // DrawPoints reads indexes 0, 1 and 2, so a non-empty list must hold at least three
            // plots.
            if (Plots.Count > 0) DrawPoints(dc, Plots);
        }

        public void CreateGraphBackground(System.Windows.Media.DrawingContext dc)
        {
            // Any exception while drawing is shown in a message box instead of leaving OnRender,
            // and drawing stops at the failing step.
            try
            {
                xTicks = new XAxisTicks();
                yTicks = new YAxisTicks();
                topLeft = new Point(Borderwidth, Borderwidth);
                bottomRight = new Point(Max.X - Borderwidth, Max.Y - Borderwidth);
                #region Some default values
                XAxisLabel = "Input dB";
                YAxisLabel = "Output dB";
                #endregion
                // Rounded height minus the border is the bottom edge of the plot. For example,
                // with height 400 it is 345, and the input labels sit 5 lower, at 350.
                double pgHeightInLogical = (int)Math.Round(Max.Y, MidpointRounding.AwayFromZero) - Borderwidth;

                dc.DrawRectangle(blackBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));
                // Legend in the top-left corner: the brown sample marks the threshold line and the
                // white sample marks the 1:1 line.
                dc.DrawText(new FormattedText("Threshold", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point(40, 20));
                dc.DrawLine(new System.Windows.Media.Pen(brownBrush, 2.0), new Point(10, 25), new Point(30, 25));
                dc.DrawText(new FormattedText("1:1 Ratio", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point(40, 35));
                dc.DrawLine(new System.Windows.Media.Pen(whiteBrush, 2.0), new Point(10, 40), new Point(30, 40));

                int midPoint = (int)(Max.X / 2);
                // The X-axis title starts at the horizontal centre, 28 units above the bottom
                // edge.
                dc.DrawText(new FormattedText(XAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                                         new Typeface(new FontFamily("Segoe UIn"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), fontSize, whiteBrush), new Point(midPoint, Max.Y - 28));
                midPoint = (int)(Max.Y / 2);
                // Under a 270 degree rotation a point (x, y) lands at (y, -x). The title's origin
                // (-midPoint - 28, 0) therefore lands at (0, midPoint + 28) on the left edge, and
                // the text reads bottom to top. With height 400 that origin is (0, 228).
                RotateTransform rot = new RotateTransform();
                rot.Angle = 270;
                dc.PushTransform(rot);
                dc.DrawText(new FormattedText(YAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                     new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                     fontSize,
                     whiteBrush), new Point(-midPoint - 28, 0));
                dc.Pop();
                double InputAxisY = pgHeightInLogical + 5;


                // The search tries tick counts whose interval count (i - 1) divides the span
                // evenly and keeps the first such count.
                double inputSpan = MaxInput - MinInput;
                NumPhaseTicks = -1;
                for (int i = MinPhaseTicks + 1; i < MaxPhaseTicks - 1; i++)
                {
                    if (inputSpan % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = inputSpan / (i - 1);
                        break;
                    }
                }
                if (NumPhaseTicks == -1)
                {
                    // Fallback: (5 + 5) / 2 gives five ticks and four intervals. A span of 138
                    // gives spacing 34.5, so the labels are 0, -34.5, -69, -103.5 and -138.
                    NumPhaseTicks = (MinPhaseTicks + MaxPhaseTicks) / 2;
                    PhaseMajorGrid = inputSpan / (NumPhaseTicks - 1);
                }

                // Vertical grid lines run from MaxInput at the right edge leftward. The first and
                // last lines are 2 wide and inner lines are 1 wide. Each value and its x position
                // are recorded in xTicks for ConvertFromScreen.
                double currentX = MaxInput;
                for (double xIndex = 0; xIndex < NumPhaseTicks; xIndex++)
                {
                    Point start = ConvertToScreen(currentX, MaxOutput);
                    Point end = ConvertToScreen(currentX, MinOutput);
                    double posX = end.X;

                    // Labels are rounded to one decimal and left-aligned at the tick's x, just
                    // below the plot.
                    dc.DrawText(new FormattedText(Math.Round(currentX, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), fontSize, whiteBrush) { TextAlignment = TextAlignment.Left }
                        , new Point((int)posX, InputAxisY));

                    xTicks.Add(new XTickInfo { Threshold = currentX, TickLocation = posX });

                    dc.DrawLine(new System.Windows.Media.Pen(whiteBrush, (xIndex == 0 || xIndex == NumPhaseTicks - 1) ? MajorTickwidth : MajorTickwidth / 2.0), start, end);
                    currentX -= PhaseMajorGrid;
                }
                // ConvertFromScreen walks xTicks in the order this sort leaves it.
                xTicks.Sort();


                double PhaseAxisX = 0;
                double PowerAxisY = 0;


                double outputSpan = MaxOutput - MinOutput;
                NumPhaseTicks = -1;
                for (int i = MinPhaseTicks + 1; i < MaxPhaseTicks - 1; i++)
                {
                    if (outputSpan % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = outputSpan / (i - 1);
                        break;
                    }
                }
                if (NumPhaseTicks == -1)
                {
                    NumPhaseTicks = (MinPhaseTicks + MaxPhaseTicks) / 2;
                    PhaseMajorGrid = outputSpan / (NumPhaseTicks - 1);
                }

                // Horizontal grid lines run from MaxOutput at the top downward. Labels are
                // right-aligned at x 50 and raised 7 units so they sit level with their line.
                double currentY = MaxOutput;
                for (double yIndex = 0; yIndex < NumPhaseTicks; yIndex++)
                {
                    Point start = ConvertToScreen(MaxInput, currentY);
                    Point end = ConvertToScreen(MinInput, currentY);
                    double posY = end.Y;

                    dc.DrawText(new FormattedText(Math.Round(currentY, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), fontSize, whiteBrush) { TextAlignment = TextAlignment.Right }
                        , new Point(50, (int)posY - 7));

                    yTicks.Add(new YTickInfo { Offset = currentY, TickLocation = posY });
                    dc.DrawLine(new System.Windows.Media.Pen(whiteBrush, (yIndex == 0 || yIndex == NumPhaseTicks - 1) ? MajorTickwidth : MajorTickwidth / 2.0), start, end);
                    currentY -= PhaseMajorGrid;
                }
                yTicks.Sort();


                // The 1:1 diagonal runs from the bottom-left to the top-right corner. With equal
                // ranges on both axes it marks where output equals input.
                Point startPlot = ConvertToScreen(MinInput, MinOutput);
                Point endPlot = ConvertToScreen(MaxInput, MaxOutput);

                dc.DrawLine(new System.Windows.Media.Pen(whiteBrush, MajorTickwidth), startPlot, endPlot);
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// An input and output value pair in dB units, converted to pixels by DrawPaths.
        /// </summary>
        public class PointSaturation
        {
            public double Input;
            public double Output;

            public PointSaturation(double input, double output)
            {
                Output = output;
                Input = input;
            }
        }

        /// <summary>
        /// Output for each plot is threshold plus offset; for example, threshold -40 with offset
        /// -10 gives -50. Only the middle plot gets a threshold line and a positioned marker, and
        /// the outer two only anchor the segments.
        /// </summary>
        public void DrawPoints(System.Windows.Media.DrawingContext dc, List<ControlPointPlot> cpps)
        {
            List<PointSaturation> points = new List<PointSaturation>();

            ControlPointPlot plot2 = cpps[0];
            double output = plot2.Threshold + plot2.Offset;
            points.Add(new PointSaturation(plot2.Threshold, output));

            plot2 = cpps[1];
            DrawThreshold(dc, plot2.Threshold);
            DrawControlPoint(plot2.PlotControl, ConvertToScreen(plot2.Threshold, plot2.Threshold + plot2.Offset));
            output = plot2.Threshold + plot2.Offset;
            points.Add(new PointSaturation(plot2.Threshold, output));

            plot2 = cpps[2];
            output = plot2.Threshold + plot2.Offset;
            points.Add(new PointSaturation(plot2.Threshold, output));
            DrawPaths(dc, points);
        }

        public void DrawThreshold(System.Windows.Media.DrawingContext dc, double threshold)
        {
            // Vertical line from the threshold's spot on the 1:1 line down to the bottom of the
            // plot.
            Point start = ConvertToScreen(threshold, threshold);
            Point end = ConvertToScreen(threshold, MinOutput);
            dc.DrawLine(new System.Windows.Media.Pen(brownBrush, MajorTickwidth), start, end);
        }

        /// <summary>
        /// Needs at least three points. It draws from point 0 to point 1 and from point 2 to point
        /// 1, so both segments meet at the threshold point.
        /// </summary>
        public void DrawPaths(System.Windows.Media.DrawingContext dc, List<PointSaturation> points)
        {
            List<Point> points2 = new List<Point>();
            for (int i = 0; i < points.Count; i++)
            {
                Point pt = ConvertToScreen(points[i].Input, points[i].Output);
                points2.Add(pt);
            }
            DrawDRCLines(dc, points2[0], points2[1]);
            DrawDRCLines(dc, points2[2], points2[1]);
        }

        void DrawDRCLines(System.Windows.Media.DrawingContext dc, Point start, Point end)
        {
            dc.DrawLine(new System.Windows.Media.Pen(blueBrush, MajorTickwidth), start, end);
        }


        public void RedrawGraph()
        {
            // A hidden panel is skipped. Otherwise InvalidateVisual schedules a new OnRender.
            if (IsVisible) InvalidateVisual();
        }

        #endregion

        #region Utility methods

        /// <summary>
        /// Converts a point from logical coordinates to physical.
        /// </summary>
        public Point ConvertToScreen(double input, double output)
        {
            //Calculate the Width of the graph background in logical coordinates.
            double LogicalWidth = Max.X - (Borderwidth + Borderwidth);

            //Calculate Total range on the input axis.
            double TotalXRange = MaxInput - MinInput;

            // Values outside the axis range are clamped, so the result always lies within the plot
            // area.
            if (input > MaxInput) { input = MaxInput; }
            if (input < MinInput) { input = MinInput; }

            //Coordinates of a point inside the background
            double A = MaxInput - MinInput - ((input < 0) ? ((MaxInput + Math.Abs(input))) : ((MaxInput - input)));

            // Both branches of A reduce to input minus MinInput, making frag the fraction of the
            // range from the left edge. Example with range -138..0 and width 400: input -69 gives
            // A 69 and frag 0.5, so x = 0.5 * 290 + 55 = 200.
            double frag = A / TotalXRange;
            // The int cast truncates toward zero, so positions are whole pixels.
            int xPoint = (int)((frag * LogicalWidth) + Borderwidth);

            //Calculate the Height of the graph background in logical coordinates.
            double LogicalHeight = Max.Y - (Borderwidth + Borderwidth);

            //Calculate Total range on the output axis.
            double TotalYRange = MaxOutput - MinOutput;

            if (output > MaxOutput) { output = MaxOutput; }
            if (output < MinOutput) { output = MinOutput; }

            //Coordinates of a point inside the background
            double B = (output < 0) ? (MaxOutput + Math.Abs(output)) : (MaxOutput - output);

            // B reduces to MaxOutput minus output, so larger outputs sit higher. In a 400-high
            // panel, output 0 gives y 55 and output -69 gives y 200.
            frag = B / TotalYRange;
            int yPoint = (int)((frag * LogicalHeight) + Borderwidth);

            return new Point(xPoint, yPoint);
        }

        /// <summary>
        /// Threshold receives the input-axis value and Offset the output value minus that
        /// threshold, so X must be resolved before Y. Positions between ticks are interpolated and
        /// rounded to whole numbers. A position matched by no branch leaves the field at 0.
        /// </summary>
        public Coordinate ConvertFromScreen(double x, double y)
        {
            Coordinate coordinate = new Coordinate { X = x, Y = y };

            XTickInfo xTick = xTicks[0];
            // The first and last recorded tick positions map straight to the ends of the range.
            if (x == xTicks[0].TickLocation)
            {
                coordinate.Threshold = MaxOutput;
            }
            else if (x == xTicks[xTicks.Count - 1].TickLocation)
            {
                coordinate.Threshold = MinOutput;
            }
            else
            {
                // xTick trails one entry behind xti. A bracket is found only when the earlier tick
                // lies right of x and the current one left of it, which requires the list to run
                // from larger to smaller screen X.
                foreach (XTickInfo xti in xTicks)
                {
                    if (xti.TickLocation == x)
                    {
                        coordinate.Threshold = xti.Threshold;
                        break;
                    }
                    else if (xTick.TickLocation > x && xti.TickLocation < x)
                    {
                        double spanTick = xTick.TickLocation - xti.TickLocation;
                        double spanPoint = xTick.TickLocation - x;
                        // Example: ticks at 445 (value 0) and 345 (value -34.5) with x 395 give
                        // perc 0.5, and Math.Round(0 - 17.25) gives -17.
                        double perc = spanPoint / spanTick;
                        double spanOffset = Math.Abs(xTick.Threshold - xti.Threshold);
                        coordinate.Threshold = Math.Round(xTick.Threshold - spanOffset * perc);
                        break;
                    }
                    else
                    {
                        xTick = xti;
                    }
                }
            }

            // Same walk for the vertical axis. Here a bracket requires screen Y increasing along
            // the list, from top to bottom.
            YTickInfo yTick = yTicks[0];
            if (y == yTicks[0].TickLocation)
            {
                coordinate.Offset = Math.Round(MaxInput - coordinate.Threshold);
            }
            else if (y == yTicks[yTicks.Count - 1].TickLocation)
            {
                coordinate.Offset = Math.Round(MinInput - coordinate.Threshold);
            }
            else
            {
                foreach (YTickInfo yti in yTicks)
                {
                    if (yti.TickLocation == y)
                    {
                        coordinate.Offset = yti.Offset - coordinate.Threshold;
                        break;
                    }
                    else if (yTick.TickLocation < y && yti.TickLocation > y)
                    {
                        double spanTick = yti.TickLocation - yTick.TickLocation;
                        double spanPoint = yti.TickLocation - y;
                        // Example: ticks at 100 (value 0) and 200 (value -40) with y 150 give perc
                        // 0.5 and an output of -20. With Threshold -30, Offset is Math.Round(10) =
                        // 10.
                        double perc = spanPoint / spanTick;
                        double spanOffset = Math.Abs(yti.Offset - yTick.Offset);
                        coordinate.Offset = Math.Round((spanOffset * perc + yti.Offset) - coordinate.Threshold);
                        break;
                    }
                    else
                    {
                        yTick = yti;
                    }
                }
            }

            return coordinate;
        }
        #endregion

        #region Mouse event handlers


        /// <summary>
        /// The mouse is captured on every press, so moves and the release still arrive outside the
        /// control. A drag starts only when the press lands within Radius of the draggable point.
        /// The point's ToolTip must be a ToolTip holding a TextBlock, or the casts throw.
        /// </summary>
        private void UserControlPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ControlMouseDown = e.GetPosition(this);
            CaptureMouse();
            if (IsControlPoint(ControlMouseDown))
            {
                MovingControlPoint = true;
                SetDraggingControlPoint(ControlMouseDown);
                Coordinate coord = ConvertFromScreen(ControlMouseDown.X, ControlMouseDown.Y);
                ToolTip tip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                TextBlock move = (TextBlock)tip.Content;
                move.Text = String.Format("Threshold: {0}", coord.Threshold);

                tip.IsEnabled = true;
                tip.IsOpen = true;
                tip.PlacementTarget = Plots[MovingPoint].PlotControl;
                tip.Placement = PlacementMode.Relative;

            }

        }
        private void UserControlPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (MovingControlPoint)
            {
                Point mousePosition = e.GetPosition(this);
                // The point is first clamped into the plot rectangle. The lines below then also
                // keep it inside the control, which only changes anything when the recorded
                // corners lie outside the control's current size.
                if (!IsPointInGraph(mousePosition))
                {
                    mousePosition = FixPointToBounds(mousePosition);
                }

                mousePosition.X = (mousePosition.X < 0) ? 0 : mousePosition.X;
                mousePosition.Y = (mousePosition.Y < 0) ? 0 : mousePosition.Y;
                mousePosition.X = mousePosition.X > ActualWidth ? ActualWidth : mousePosition.X;
                mousePosition.Y = mousePosition.Y > ActualHeight ? ActualHeight : mousePosition.Y;

                // Uses the same 5-unit shift as DrawControlPoint, so the marker follows the mouse
                // the same way it was first placed.
                Plots[MovingPoint].PlotControl.Margin = new Thickness(mousePosition.X - 5, mousePosition.Y - 5, 0, 0);

                Coordinate coord = ConvertFromScreen(mousePosition.X, mousePosition.Y);
                ToolTip tip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                TextBlock move = (TextBlock)tip.Content;
                move.Text = String.Format("Threshold: {0}", coord.Threshold);
                Point mouse2 = e.GetPosition(Plots[MovingPoint].PlotControl);
                // The tip is placed at the mouse relative to the marker and lifted by the text's
                // height so it stays above the cursor.
                tip.HorizontalOffset = mouse2.X;
                tip.VerticalOffset = mouse2.Y - move.ActualHeight;

            }
        }

        private void UserControlPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Capture is released on every release, including ones that never started a drag.
            ReleaseMouseCapture();

            if (MovingControlPoint)
            {
                MovingControlPoint = false;
                Point mousePosition = e.GetPosition(this);
                if (!IsPointInGraph(mousePosition))
                {
                    mousePosition = FixPointToBounds(mousePosition);
                }

                ToolTip tip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                tip.IsOpen = false;
                tip.IsEnabled = false;
                // Only Threshold is written back; the dragged offset is not stored. Without an
                // Instance the marker moves but no value is saved.
                if (Plots[MovingPoint].Inst != null)
                {
                    Instance inst = Plots[MovingPoint].Inst;
                    Coordinate coord = ConvertFromScreen(mousePosition.X, mousePosition.Y);
                    inst.Threshold = coord.Threshold;
                    inst.UpdateGraph(true);
                }
            }



        }

        private void UserControlMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving or losing focus ends a drag without writing any value back.
            MovingControlPoint = false;
        }

        private void UserControlLostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            MovingControlPoint = false;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// X and Y are the screen position. Threshold is the input-axis value and Offset is the
        /// output value minus Threshold.
        /// </summary>
        public class Coordinate
        {
            public double X;
            public double Y;
            public double Threshold;
            public double Offset;
        }

        private bool IsPointInGraph(Point pt)
        {
            // The bounds are inclusive and come from the corners recorded by the last render.
            if (pt.X >= topLeft.X && pt.X <= bottomRight.X && pt.Y >= topLeft.Y && pt.Y <= bottomRight.Y)
            {
                return true;
            }
            return false;
        }

        private Point FixPointToBounds(Point pt)
        {
            // Clamps each axis to the plot edges truncated to whole pixels.
            if (pt.X <= (int)topLeft.X) { pt.X = (int)topLeft.X; }
            if (pt.X >= (int)bottomRight.X) { pt.X = (int)bottomRight.X; }
            if (pt.Y <= (int)topLeft.Y) { pt.Y = (int)topLeft.Y; }
            if (pt.Y >= (int)bottomRight.Y) { pt.Y = (int)bottomRight.Y; }

            return pt;
        }

        private bool IsWithinPreviousNextThreshold(Point pt)
        {
            Coordinate coord = ConvertFromScreen(pt.X, pt.Y);

            // A positive offset means the point lies above the 1:1 line, where output exceeds
            // input.
            if (coord.Offset > 0)
                return false;

            return true;
        }

        private Point FixThresholdBounds(Point pt)
        {
            Coordinate coord = ConvertFromScreen(pt.X, pt.Y);
            // Keeps the dragged threshold at least 1 dB away from its neighbours. For example,
            // with MovingPoint 1 and neighbours at -100 and -20 the allowed range is -99..-21.
            // With no neighbour on a side, MinThreshold or MaxThreshold applies instead.
            double min = ((MovingPoint - 1 < 0) ? MinThreshold : Plots[MovingPoint - 1].Threshold + 1);
            double max = (Plots.Count - 1 < MovingPoint + 1) ? (MaxThreshold) : (Plots[MovingPoint + 1].Threshold - 1);
            if (coord.Threshold <= min) { coord.Threshold = min; }
            if (coord.Threshold >= max) { coord.Threshold = max; }

            return ConvertToScreen(coord.Threshold, coord.Threshold + coord.Offset);
        }

        private bool IsControlPoint(Point pt)
        {
            // Plots[1], the current threshold, is the only point that can be dragged.
            if (Plots.Count < 2) return false;
            // A collapsed marker cannot be grabbed. The test is straight-line distance from the
            // point's drawn position and must be strictly under Radius.
            ControlPointPlot plot = Plots[1];
            if (plot.PlotControl.Visibility == System.Windows.Visibility.Collapsed) return false;
            Point point = ConvertToScreen(plot.Threshold, plot.Threshold + plot.Offset);
            double dis = Math.Sqrt(Math.Pow(pt.Y - point.Y, 2) + Math.Pow(pt.X - point.X, 2));
            if (dis < Radius)
                return true;

            return false;
        }
        /// <summary>
        /// Repeats the hit test and sets MovingPoint to 1 only on a hit. Otherwise MovingPoint
        /// keeps its previous value.
        /// </summary>
        private void SetDraggingControlPoint(Point pt)
        {
            ControlPointPlot plot = Plots[1];
            Point point = ConvertToScreen(plot.Threshold, plot.Threshold + plot.Offset);
            double dis = Math.Sqrt(Math.Pow(pt.Y - point.Y, 2) + Math.Pow(pt.X - point.X, 2));
            if (dis < Radius)
                MovingPoint = 1;
        }
        /// <summary>
        /// Places the Canvas through its margin, 5 units up and left of the point, and makes it
        /// visible.
        /// </summary>
        private void DrawControlPoint(Canvas canvast, Point center)
        {
            canvast.Margin = new Thickness(center.X - 5, center.Y - 5, 0, 0);
            canvast.Visibility = System.Windows.Visibility.Visible;
        }
        #endregion
    }

    /// <summary>
    /// Reads a component's properties, sets the panel's axis ranges and builds the Instance list
    /// bound to the graph.
    /// </summary>
    public class AGLInstance
    {
        public Error4Handler Error;
        IPopUp4 aglPopup;

        public ObservableCollection<Instance> Instances { get; set; }
        public String AGLEnable { get; set; }
        public System.Windows.Visibility AGLEnableVisibility { get; set; }
        public AGLGrapher Graph { get; set; }

        public double MinX = -138;
        public double MinY = -138;
        public double MinThreshold = -138;

        /// <summary>
        /// Every property read and parse runs in one try block, so the first missing property or
        /// bad number stops the rest and is reported through Error. In that case Instances may stay
        /// empty.
        /// </summary>
        public AGLInstance(CalteZa.Gde.IPropertyAccess pAccess, string component, GraphPanel gp, IPopUp4 pop, Error4Handler er)
        {
            aglPopup = pop;
            Error = er;
            Instances = new ObservableCollection<Instance>();
            Graph = new AGLGrapher(gp);
            try
            {
                if (pAccess.HasProperty(component, "AGLEnable"))
                {
                    AGLEnableVisibility = System.Windows.Visibility.Visible;
                    // The value is compared in upper case, so any casing of "enabled" counts. Any
                    // other value becomes "Disabled". A missing property gives "NotEnabled" and
                    // hides the control.
                    AGLEnable = (pAccess.GetPropertyValue(component, "AGLEnable").ToUpper() == "ENABLED") ? "Enabled" : "Disabled";
                }
                else
                {
                    AGLEnable = "NotEnabled";
                    AGLEnableVisibility = System.Windows.Visibility.Collapsed;
                }


                if (pAccess.HasProperty(component, "Threshold"))
                {
                    // The Threshold property's limits become both axis ranges of the panel, which
                    // keeps the 1:1 line corner to corner.
                    gp.MaxInput = gp.MaxOutput = MaxThreshold = double.Parse(pAccess.GetPropertyMax(component, "Threshold"));
                    gp.MinInput = gp.MinOutput = MinThreshold = double.Parse(pAccess.GetPropertyMin(component, "Threshold"));
                }


                // Exactly one Instance is built.
                int numControlPoints = 1;

                for (int i = 0; i < numControlPoints; i++)
                {
                    Instance Instance = new Instance();
                    Instance.ComponentName = component;
                    // Attack, Release and Softening keep their raw property strings, while their
                    // limits are parsed to numbers. double.Parse uses the current culture.
                    Instance.Attack = pAccess.GetPropertyValue(component, "Attack");
                    Instance.Release = pAccess.GetPropertyValue(component, "Release");
                    Instance.Softening = pAccess.GetPropertyValue(component, "Softening");
                    Instance.SofteningMin = double.Parse(pAccess.GetPropertyMin(component, "Softening"));
                    Instance.AttackMin = double.Parse(pAccess.GetPropertyMin(component, "Attack"));
                    Instance.ReleaseMin = double.Parse(pAccess.GetPropertyMin(component, "Release"));
                    Instance.SofteningMax = double.Parse(pAccess.GetPropertyMax(component, "Softening"));
                    Instance.AttackMax = double.Parse(pAccess.GetPropertyMax(component, "Attack"));
                    Instance.ReleaseMax = double.Parse(pAccess.GetPropertyMax(component, "Release"));
                    Instance.Threshold = Double.Parse(pAccess.GetPropertyValue(component, "Threshold"));
                    Instance.ThresholdMin = Double.Parse(pAccess.GetPropertyMin(component, "Threshold"));
                    Instance.ThresholdMax = Double.Parse(pAccess.GetPropertyMax(component, "Threshold"));
                    Instance.Graph = Graph;
                    Instance inst = Instance;
                    // The graph is updated before the Instance is added to the collection.
                    inst.UpdateGraph(false);
                    Instances.Add(inst);
                }
            }
            catch (Exception e)
            {
                if (Error != null)
                {
                    // Messages are prefixed with "AGL GUI - ". With no handler attached, the error
                    // is dropped.
                    Error(aglPopup, String.Format("AGL GUI - {0}", e.Message));
                }
            }

        }

        bool isSettingProperty = false;
        bool isSettingOffsetProperty = false;
        public double MaxX;
        public double MaxY;
        public double MaxThreshold;

        /// <summary>
        /// Compares the text, case-sensitively, with each sample-rate enum name and returns the
        /// matching rate value. When nothing matches it returns 44100.
        /// </summary>
        public double GetSampleRate(string sRate)
        {
            foreach (CalteZa.Common.SampleRateSupport.SampleRate r in Enum.GetValues(typeof(CalteZa.Common.SampleRateSupport.SampleRate)))
            {
                if (sRate.Equals(r.ToString()))
                    return Convert.ToDouble(CalteZa.Common.SampleRateSupport.GetRateValue(r));
            }

            return 44100;
        }
    }
}
