using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Globalization;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for GraphPanel.xaml
    /// </summary>
    public partial class GraphPanel : UserControl
    {
        private Brush blackBrush = new SolidColorBrush(Colors.Black);
        private Brush greyBrush = new SolidColorBrush(Colors.DimGray);
        private Brush whiteBrush = new SolidColorBrush(Colors.White);
        private Brush brownBrush = new SolidColorBrush(Colors.Brown);
        private Brush blueBrush = new SolidColorBrush(Colors.Cyan);
        private Brush orangeBrush = new SolidColorBrush(Colors.Orange);
        private Brush startendBrush = new SolidColorBrush(Colors.Pink);
        private Brush redBrush = new SolidColorBrush(Colors.Red);
        private XAxisTicks xTicks = new XAxisTicks();
        private YAxisTicks yTicks = new YAxisTicks();
        private const int Radius = 10;
        private const double MajorTickwidth = 2;
        private const double Borderwidth = 55;
        private const int fontSize = 14;
        private const int MinPhaseTicks = 5;
        private const int MaxPhaseTicks = 5;
        private Point topLeft;
        private Point bottomRight;
        /// <summary>
        /// This flag is static, so a drag in progress is shared by every GraphPanel instance.
        /// </summary>
        public static bool MovingControlPoint = false;
        public int MovingPoint = 0; // Track the moving Point
        public Point Max; // Sets the max x and y point for the graph
        public Point ControlMouseDown;

        public string ComponentName { get; set; }
        public List<ControlPoint> ControlPoints { get; set; }
        public List<ControlPointPlot> Plots;
        public double MinInput { get; set; }
        public double MaxInput { get; set; }
        public double MinThreshold { get; set; }
        public double MaxThreshold { get; set; }
        public double PhaseMajorGrid { get; set; }
        private int NumPhaseTicks { get; set; }
        public double MinOutput { get; set; }
        public double MaxOutput { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }
        public int SatLevel { get; set; }
        public int NegSatLevel { get; set; }
        private bool IsOverflow { get; set; }

        public class PointSaturation
        {
            public int Saturation;
            public double Input;
            public double Output;
            public PointSaturation(double input, double output, int s)
            {
                Output = output;
                Input = input;
                Saturation = s;
            }
        }

        public GraphPanel()
        {
            InitializeComponent();

            ResetGraph();
        }

        public void ResetGraph()
        {
            // Clearing the children also removes the selectionBox rectangle declared in XAML.
            MainGrid.Children.Clear();
            Plots = new List<ControlPointPlot>();

            // Set default graph size
            MaxThreshold = MaxOutput = MaxInput = 12;
            MinThreshold = MinOutput = MinInput = -124;
            NegSatLevel = -48;
            SatLevel = 48;
        }

        protected override void OnRender(DrawingContext dc) 
        {
            base.OnRender(dc);

            // Max is updated before the size check, so it always holds the current actual size
            // even when nothing is drawn.
            Max = new Point(this.ActualWidth, this.ActualHeight);

            if (this.ActualWidth <= 0 || this.ActualHeight <= 0)
                return;

            if (Double.IsNaN(Max.X))
                Max.X = 300;

            if (Double.IsNaN(Max.Y))
                Max.Y = 300;

            CreateGraphBackground(dc);

            if (Plots.Count > 0)
            {
                DrawPoints(dc, Plots);
            }
                
        }

        public void CreateGraphBackground(DrawingContext dc)
        {
            try
            {    
                xTicks = new XAxisTicks();
                yTicks = new YAxisTicks();
                topLeft = new Point(Borderwidth, Borderwidth);
                bottomRight = new Point(Max.X - Borderwidth, Max.Y - Borderwidth);
                XAxisLabel = "Input dB";
                YAxisLabel = "Output dB";

                // This is the screen Y of the bottom border. The x-axis labels sit 5 px below it.
                double x = (int)Math.Round(Max.Y, MidpointRounding.AwayFromZero) - Borderwidth;

                dc.DrawRectangle(blackBrush, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));

                DrawSaturationArea(dc);

                dc.DrawText(new FormattedText("DRC Curve", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point(40, 5));
                dc.DrawLine(new Pen(blueBrush, 2), new Point(10, 10), new Point(30, 10));
                dc.DrawText(new FormattedText("Threshold", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point(40, 20));
                dc.DrawLine(new Pen(brownBrush, 2), new Point(10, 25), new Point(30, 25));
                dc.DrawText(new FormattedText("1:1 Ration", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point(40, 35));
                dc.DrawLine(new Pen(whiteBrush, 2), new Point(10, 40), new Point(30, 40));

                int tx = (int)Max.X / 2;
                dc.DrawText(new FormattedText(XAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal), fontSize, whiteBrush), new Point(tx, Max.Y - 28));

                tx = (int)Max.Y / 2;
                var rt = new RotateTransform() { Angle = 270 };
                dc.PushTransform(rt);
                // Under the 270 degree rotation, negative X moves down the control. This centres
                // the y-axis label vertically along the left side.
                dc.DrawText(new FormattedText(YAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal), fontSize, whiteBrush), new Point(((-tx) - 28), 0));
                dc.Pop();

   
                double adjy = x + 5; // Adjust the positions of y values

                double diff = MaxInput - MinInput;
                NumPhaseTicks = -1;
                // MinPhaseTicks and MaxPhaseTicks are both 5, so this loop runs while i < 4 and
                // its body never executes. The fallback below therefore always sets the tick
                // count. Raising MaxPhaseTicks turns the search on. It would then look for a count
                // whose gap count (i - 1) divides the range exactly.
                for (int i = MinPhaseTicks; i < MaxPhaseTicks - 1; i++)
                {
                    if (diff % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = diff / (i - 1);
                        break;
                    }
                }

                if (NumPhaseTicks == -1)
                {
                    // Five lines split the range into four gaps. With the default -124..12 range,
                    // diff is 136, so PhaseMajorGrid is 34 and the ticks fall at 12, -22, -56, -90
                    // and -124.
                    NumPhaseTicks = MaxPhaseTicks;
                    PhaseMajorGrid = diff / (NumPhaseTicks - 1);
                }

                double thres = MaxInput;

                // Ticks are placed from MaxInput downward. xTicks is therefore filled with the
                // rightmost screen location first. Only the outer two lines use the thicker major
                // width.
                for (int i = 0; i < NumPhaseTicks; i++)
                {
                    Point top = ConvertToScreen(thres, MaxOutput);
                    Point bottom = ConvertToScreen(thres, MinOutput);

                    double temp = bottom.X;
                    dc.DrawText(new FormattedText(Math.Round(thres, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), fontSize, whiteBrush) { TextAlignment = TextAlignment.Left }, new Point((int)temp, adjy));
                    xTicks.Add(new XTickInfo() { Threshold = thres, TickLocation = temp});

                    dc.DrawLine(new Pen(whiteBrush, (i == 0 || i == NumPhaseTicks - 1) ? MajorTickwidth : 1), top, bottom);

                    thres -= PhaseMajorGrid;
                }

                // ConvertFromScreen walks xTicks expecting TickLocation to fall from entry to
                // entry, with the first entry at MaxInput. Any change to the sort order or to the
                // tick direction has to keep that lookup working.
                xTicks.Sort(); // Sort list of thresholds to verify easier modifications in the future

                diff = MaxOutput - MinOutput;
                NumPhaseTicks = -1;
                // This is the same tick search as for the x axis, with the same constants. The y
                // axis also always ends up with five lines and a gap of range / 4.
                for (int i = MinPhaseTicks; i < MaxPhaseTicks - 1; i++)
                {
                    if (diff % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = diff / (i - 1);
                        break;
                    }
                }

                if (NumPhaseTicks == -1)
                {
                    NumPhaseTicks = MaxPhaseTicks;
                    PhaseMajorGrid = diff / (NumPhaseTicks - 1);
                }

                // Rows start at MaxOutput, the top of the plot, so yTicks begins at the smallest
                // screen Y. The offset lookup in ConvertFromScreen depends on this ascending
                // screen order.
                double offset = MaxOutput;

                for (int i = 0; i < NumPhaseTicks; i++)
                {
                    Point left = ConvertToScreen(MaxInput, offset);
                    Point right = ConvertToScreen(MinInput, offset);
                    double temp = right.Y;
                    dc.DrawText(new FormattedText(Math.Round(offset, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), fontSize, whiteBrush) { TextAlignment = TextAlignment.Right }, new Point(50, (int)(temp - 7)));

                    yTicks.Add(new YTickInfo() { Offset = offset, TickLocation = temp }) ;

                    dc.DrawLine(new Pen(whiteBrush, (i == 0 || i == NumPhaseTicks - 1) ? MajorTickwidth : 1), left, right);
                    offset -= PhaseMajorGrid;
                }

                // yTicks and xTicks are rebuilt only here, during rendering. ConvertFromScreen
                // indexes them, so it needs at least one completed render with a non-zero size.
                yTicks.Sort();

                // Draw 1:1 ratio line
                Point opt1 = ConvertToScreen(MinInput, MinOutput);
                Point opt2 = ConvertToScreen(MaxInput, MaxOutput);
                dc.DrawLine(new Pen(whiteBrush, 2), opt1, opt2);

            }
            catch (Exception e) { MessageBox.Show(e.Message); }
        }

        /// <summary>
        /// Draws the lines and curves of the DRC for each region
        /// </summary>
        /// <param name="dc">Current drawing context</param>
        /// <param name="cpps">List of each ControlPointPlot</param>
        public void DrawPoints(DrawingContext dc, List<ControlPointPlot> cpps)
        {
            int index = 0;
            var points = new List<PointSaturation>();

            foreach (var cpp in cpps)
            {
                // The first plot is drawn as a fixed square and its control is hidden.
                // IsControlPoint skips collapsed controls, so the start point cannot be picked up
                // by a drag.
                if (index == 0) // If starting point
                {
                    cpp.PlotControl.Visibility = Visibility.Collapsed;
                    // Draw start and end square control points
                    var p1 = ConvertToScreen(cpp.Threshold, cpp.Threshold + cpp.Offset);
                    p1.X -= Radius / 2;
                    p1.Y -= Radius / 2;
                    var start = new Rect() { Location = p1, Height = Radius, Width = Radius };
                    dc.DrawRectangle(null, new Pen(startendBrush, MajorTickwidth), start);

                    // Calcualte the saturation value
                    var ptLEnd = cpp.Threshold + cpp.Offset;
                    points.Add(new PointSaturation(cpp.Threshold, ptLEnd, GetValue(cpp.Offset)));
                }
                else // not starting point
                {
                    DrawThreshold(dc, cpp.Threshold);
                    
                    // Draw the preview control point
                    DrawControlPoint(cpp.PlotControl, ConvertToScreen(cpp.Threshold, cpp.Threshold + cpp.Offset));

                    // Calculate the saturation value
                    var ptLEnd = cpp.Threshold + cpp.Offset;
                    points.Add(new PointSaturation(cpp.Threshold, ptLEnd, GetValue(cpp.Offset)));

                    // Only the last region gets a computed end point and an overflow check. A list
                    // with a single plot has no end point.
                    if (index == cpps.Count - 1) // if last point
                    {
                        // Computes end point with the last threshold and offset
                        var end = CalculateEnd(cpp.Threshold, cpp.Offset, cpp.RType == "Compression" ? 1 / cpp.Ratio : cpp.Ratio);
                        var p2 = ConvertToScreen(end.X, end.Y);
                        var ptTexEnd = new PointSaturation(end.X, end.Y, GetValue(end.Y - end.X));
                        points.Add(ptTexEnd);
                        p2.X -= Radius / 2;
                        p2.Y -= Radius / 2;
                        var endRect = new Rect() { Location = p2, Height = Radius, Width = Radius };
                        dc.DrawRectangle(null, new Pen(startendBrush, MajorTickwidth), endRect);

                        // Check overflow and draw red line if necessary
                        CheckOverflow(dc, ptTexEnd);
                    }
                }
                index++;
            }

            DrawPaths(dc, points);
        }

        /// <summary>
        /// Draws a vertical line in Brown to represent the threshold of the region (x-value)
        /// </summary>
        /// <param name="dc">Current drawing context</param>
        /// <param name="threshold">Region threshold</param>
        public void DrawThreshold(DrawingContext dc, double threshold)
        {
            Point opt1 = ConvertToScreen(threshold, MinOutput);
            Point opt2 = ConvertToScreen(threshold, MaxOutput);
            dc.DrawLine(new Pen(brownBrush, 2), opt1, opt2); // Draw region threshold
        }

        /// <summary>
        /// Draws all the line segments that make up the DRC curve, both in color blue for the regions
        /// and orange for saturated points/lines (y-value)
        /// </summary>
        /// <param name="dc">Current drawing context</param>
        /// <param name="points">List of all the points of each region</param>
        public void DrawPaths(DrawingContext dc, List<PointSaturation> points)
        {
            var listLine = new List<Point>(); // Holds points not within the min/max vertical threshold
            var listSat = new List<Point>(); // Holds points within min/max vertical threshold (at saturation level)
            var add = new PointSaturation(0, 0, 0);
            var hold = new PointSaturation(0, 0, 0);

            // Add starting point
            if (points[0].Saturation != 0) // If the starting saturation level is not 0dB, then we are starting at a saturated level
            {
                if (points[0].Saturation == NegSatLevel)
                {
                    // A curve that starts below the negative band begins where offset =
                    // NegSatLevel meets the bottom edge. With the defaults this is input -76 at
                    // output -124.
                    listSat.Add(ConvertToScreen(MinInput - points[0].Saturation, MinOutput));
                }
                else if (points[0].Saturation == SatLevel)
                {
                    listSat.Add(ConvertToScreen(MinInput, MinOutput + points[0].Saturation));
                }
            }
            else // Else we start on a line segment
            {
                listLine.Add(ConvertToScreen(points[0].Input, points[0].Output));
            }
            
            for (int i = 0; i < points.Count - 1; i++)
            {
                var ptTemp = ConvertToScreen(points[i].Input, points[i].Output);
                // Consecutive points in the same band add nothing new to listSat. Unsaturated
                // points are added to listLine unless they match its first entry.
                if (points[i].Saturation == points[i + 1].Saturation) // If both points are in the same saturation category
                {
                    // If the list doesn't contain a point and if the point being added is a line point
                    if ((listLine.Count == 0 || ptTemp != listLine[0]) && points[i].Saturation == 0)
                    {
                        listLine.Add(ptTemp);
                    }
                }
                else if (points[i].Saturation == 0 || points[i + 1].Saturation == 0)
                {
                    if (points[i].Saturation == 0) // Add the last line point
                        listLine.Add(ConvertToScreen(points[i].Input, points[i].Output));

                    var sat = points[i].Saturation == 0 ? points[i + 1].Saturation : points[i].Saturation;
                    add.Input = points[i].Input;
                    add.Output = -points[i].Input + points[i].Output;
                    hold.Input = points[i + 1].Input;
                    hold.Output = -points[i + 1].Input + points[i + 1].Output;
                    listSat.Add(GetValidPoint(add, hold, sat));
                    listLine.Add(listSat[listSat.Count - 1]);
                }
                else
                {
                    // Find intersection line point
                    add.Input = points[i].Input;
                    add.Output = -points[i].Input + points[i].Output;
                    hold.Input = points[i + 1].Input;
                    hold.Output = -points[i + 1].Input + points[i + 1].Output;
                    listSat.Add(GetValidPoint(add, hold, points[i].Saturation));
                    listLine.Add(listSat[listSat.Count - 1]);

                    // Find second intersection line point
                    listSat.Add(GetValidPoint(add, hold, points[i + 1].Saturation));
                    listLine.Add(listSat[listSat.Count - 1]);
                }
            }

            // Add ending point
            if (points[points.Count - 1].Saturation != 0) // If the ending point is in a saturated level, find the intersection point
            {
                if (points[points.Count - 1].Saturation == SatLevel)
                {
                    // A curve that ends above the positive band ends where offset = SatLevel meets
                    // the top edge. With the defaults this is input -36 at output 12.
                    listSat.Add(ConvertToScreen(MaxInput - points[points.Count - 1].Saturation, MaxOutput));
                }
                else if (points[points.Count - 1].Saturation == NegSatLevel)
                {
                    listSat.Add(ConvertToScreen(MaxInput, MaxOutput + points[points.Count - 1].Saturation));
                }
            }
            else // Else it has a line point
            {
                listLine.Add(ConvertToScreen(points[points.Count - 1].Input, points[points.Count - 1].Output));
            }

            // Create all the lines points/points
            for (int i = 0; i < listLine.Count - 1; i++)
            {
                DrawDRCLines(dc, listLine[i], listLine[i + 1]);
            }
            // This loop steps by two and reads i + 1, so listSat must hold an even number of
            // points.
            for (int i = 0; i < listSat.Count; i += 2)
            {
                DrawSaturatedLines(dc, listSat[i], listSat[i + 1]);
            }
        }

        /// <summary>
        /// Draws line segments used to fit the DRC curve
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="start"></param>
        /// <with type="System.Windows.Point">Start point of the line segment</with>
        /// <param name="end"></param>
        /// <with type="System.Windows.Point">End point of the line segment</with>
        private void DrawDRCLines(DrawingContext dc, Point start, Point end)
        {
            // Draw DRC lines
            dc.DrawLine(new Pen(blueBrush, 2), start, end);
        }

        /// <summary>
        /// Draws line segments that have passed the max and min DRC curve thesholds
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="start"></param>
        /// <with type="System.Windows.Point">Start point of the line segment</with>
        /// <param name="end"></param>
        /// <with type="System.Windows.Point">End point of the line segment</with>
        private void DrawSaturatedLines(DrawingContext dc, Point start, Point end)
        {
            dc.DrawEllipse(null, new Pen(orangeBrush, MajorTickwidth), start, Radius, Radius);
            dc.DrawEllipse(null, new Pen(orangeBrush, MajorTickwidth), end, Radius, Radius);
            dc.DrawLine(new Pen(orangeBrush, MajorTickwidth), start, end);
        }

        /// <summary>
        /// Calculates intersection point if line segment has passed saturation thresholds
        /// </summary>
        /// <param name="ptLBeg"></param>
        /// <with type="PointSaturation">Start point of the line segment</with>
        /// <param name="ptLEnd"></param>
        /// <with type="PointSaturation">End point of the line segment</with>
        /// <param name="saturationLevel"></param>
        /// <returns></returns>
        private Point GetValidPoint(PointSaturation ptLBeg, PointSaturation ptLEnd, double saturationLevel)
        {
            double x1 = ptLBeg.Input, y1 = ptLBeg.Output, x2 = ptLEnd.Input, y2 = ptLEnd.Output;

            // Points here are in (input, offset) space, because callers pass Output = output -
            // input. Solving offset = saturationLevel on this line gives the input where the curve
            // enters the saturated band.
            double m = (y2 - y1) / (x2 - x1);

            // Fix slope line
            if (Double.IsInfinity(m))
                m = 0;

            double b = y1 - m * x1;

            // Example: (-40, 40) to (0, 60) has m = 0.5 and b = 60. For level 48, x = (-48 + 60) /
            // -0.5 = -24, and the output is -24 + 48 = 24.
            double x = m == 0 ? 0 : (-saturationLevel + b) / -m;
            // Adding the level back converts the offset into an output level for plotting.
            double y = x + saturationLevel;

            return ConvertToScreen((int)Math.Round(x), (int)Math.Round(y));
        }

        /// <summary>
        /// Checks for out of bounds modification of DRC graph points
        /// </summary>
        /// <param name="y"></param>
        /// <with type="double">y-value (provides indication whether a point has gone through saturation)</with>
        /// <returns></returns>
        private int GetValue(double y)
        {
            // This classifies an offset as saturated low, saturated high or 0 for inside the band.
            // The returned level itself is later used as the band edge, for example -48 or 48.
            if (y < NegSatLevel)
                return NegSatLevel;
            if (y > SatLevel)
                return SatLevel;
            return 0;
        }

        /// <summary>
        /// Draw the light gray area indicated the saturation threshold
        /// </summary>
        /// <param name="dc"></param>
        private void DrawSaturationArea(DrawingContext dc)
        {
            LineSegment[] lineSegs = {  new LineSegment(ConvertToScreen(MinInput, MinOutput + SatLevel), true),
                                        new LineSegment(ConvertToScreen(MinInput, MaxOutput), true)};

            // The top-left triangle is the area where output - input is at least SatLevel. The
            // bottom-right triangle below covers offsets at or beyond -SatLevel, but it is built
            // with SatLevel rather than NegSatLevel. The two triangles mirror each other only
            // while NegSatLevel equals -SatLevel.
            var lines = new PathFigure(ConvertToScreen(MaxInput - SatLevel, MaxOutput), lineSegs, true);
            var geometry = new PathGeometry(new[] { lines });
            dc.DrawGeometry(greyBrush, null, geometry);

            lineSegs = new LineSegment[]{ new LineSegment(ConvertToScreen(MinInput + SatLevel, MinOutput), true),
                                          new LineSegment(ConvertToScreen(MaxInput, MinOutput), true)};

            lines = new PathFigure(ConvertToScreen(MaxInput, MaxOutput - SatLevel), lineSegs, true);
            geometry = new PathGeometry(new[] { lines });
            dc.DrawGeometry(greyBrush, null, geometry);
        }

        /// <summary>
        /// Checks and draws overflow lines in red of graph points to indicate saturation
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="ptTexEnd"></param>
        private void CheckOverflow(DrawingContext dc, PointSaturation ptTexEnd)
        {
            // Overflow is flagged only when the end point was pushed onto the top edge before
            // reaching the right edge. In that case the red line runs along the top edge to the
            // top-right corner.
            if (ptTexEnd.Input != MaxInput && ptTexEnd.Output == MaxOutput)
            {
                IsOverflow = true;
                var p = new Pen(redBrush, 3);
                Point endpthres = ConvertToScreen(MaxInput, MaxOutput);
                Point endptoffset;
                // If the end lies left of the positive band's top-edge crossing, the overflow mark
                // starts at that crossing instead of at the end point.
                if (ptTexEnd.Input < ptTexEnd.Output - SatLevel)
                    endptoffset = ConvertToScreen(ptTexEnd.Output - SatLevel, MaxOutput);
                else
                    endptoffset = ConvertToScreen(ptTexEnd.Input, ptTexEnd.Output);
                dc.DrawLine(p, endptoffset, endpthres);
                p = new Pen(redBrush, MajorTickwidth);
                endpthres.X -= Radius / 2;
                endpthres.Y -= Radius / 2;
                var endRect = new Rect() { Location = endpthres, Height = Radius, Width = Radius };
                dc.DrawRectangle(null, p, endRect);

                // Draw end point overflow circle
                dc.DrawEllipse(null, p, endptoffset, Radius, Radius);
            }
            else
            {
                IsOverflow = false;
            }
        }

        public void RedrawGraph() // Called to redraw the graph when changes have been made
        {
            // A hidden control is not invalidated. OnRender redraws from the current Plots the
            // next time it is shown.
            if (IsVisible == true)
                InvalidateVisual();
        }

        /// <summary>
        /// Converts the threshold and offset into screen points to draw the line
        /// </summary>
        /// <param name="input">Threshold value</param>
        /// <param name="output">Offset value plus Threshold</param>
        /// <returns>Screen point</returns>

        public Point ConvertToScreen(double input, double output)
        {
            // This function calculates the current screen point of a given 
            // threshold/offset point from their db values and transforms 
            // the point back into local coords

            double graphWidth = Max.X - Borderwidth - Borderwidth;
            double graphInputRange = MaxInput - MinInput;

            if (input > MaxInput) { input = MaxInput; }
            if (input < MinInput) { input = MinInput; }

            // Both branches reduce to input - MinInput, the distance from the left edge in dB.
            // With the defaults, -56 dB gives 68 / 136 = 0.5 of the plot width. Input is clamped
            // first, so the fraction stays within 0..1.
            double threshNorm = (MaxInput - MinInput) - ((input < 0) ? (MaxInput + Math.Abs(input)) : (MaxInput - input));

            double xp = threshNorm / graphInputRange;
            // The casts to int snap every plotted point to whole device-independent pixels.
            // Round-tripping through ConvertFromScreen therefore loses sub-pixel precision.
            int x = (int)(xp * graphWidth + Borderwidth);

            // Height calculations
            double graphHeight = Max.Y - Borderwidth - Borderwidth;
            double graphOutputRange = MaxOutput - MinOutput;

            // Make sure that max y is not greater than top of Graph
            if (output > MaxOutput) { output = MaxOutput; }
            if (output < MinOutput) { output = MinOutput; }

            // The negative numbers move it off screen, and the code automatically 
            // fixes  points that are off screen
            double offN = ((output < 0) ? (MaxOutput + Math.Abs(output)) : (MaxOutput - output));

            xp = offN / graphOutputRange;
            int y = (int)(xp * graphHeight + Borderwidth);

            return new Point(x, y);
        }

        /// <summary>
        /// Called from the DragSizer property, it converts the local/screen coordinate point 
        /// to a Threshold and Offset
        /// </summary>
        /// <param name="x">x value</param>
        /// <param name="y">y value</param>
        /// <returns>Coordinate structure</returns>
        public Coordinate ConvertFromScreen(double x, double y)
        {
            // This function does the opposite of the ConvertToScreen function
            // above. It is used to calculate the Threshold and Offset from
            // the X and Y

            // Calculate the threshold value
            Coordinate cd = new Coordinate() { X = x, Y = y };
            
            // An exact hit on the first tick, the MaxInput line, returns MaxOutput as the
            // threshold. An exact hit on the last tick returns MinOutput. These values match the
            // input limits only while input and output share the same range, as the ResetGraph
            // defaults do.
            XTickInfo prev = xTicks[0];
            if (x == xTicks[0].TickLocation)
                cd.Threshold = MaxOutput;
            else if (x == xTicks[xTicks.Count - 1].TickLocation)
                cd.Threshold = MinOutput;
            else // x > min && x < max
            {
                // When x lies outside every tick pair, nothing matches and Threshold keeps the
                // default value of Coordinate.
                foreach (XTickInfo t in xTicks)
                {
                    if (t.TickLocation == x) // Equal
                    {
                        cd.Threshold = t.Threshold;
                        break;
                    }
                    else if (prev.TickLocation > x && t.TickLocation < x) // Find approximate value
                    {
                        double diff = prev.TickLocation - t.TickLocation;
                        double oDiff = prev.TickLocation - x;
                        double rat = oDiff / diff;
                        double tdiff = Math.Abs(prev.Threshold - t.Threshold);
                        cd.Threshold = Math.Round(prev.Threshold - (tdiff * rat));
                        break;
                    }
                    prev = t;
                }
            }

            // Calcualtes the offset value
            YTickInfo prevY = yTicks[0];
            if (y == yTicks[0].TickLocation)
                cd.Offset = Math.Round(MaxInput - cd.Threshold);
            else if (y == yTicks[yTicks.Count - 1].TickLocation)
                cd.Offset = Math.Round(MinInput - cd.Threshold);
            else
            {
                foreach (YTickInfo t in yTicks)
                {
                    if (t.TickLocation == y) // exact 
                    {
                        cd.Offset = t.Offset - cd.Threshold;
                        break;
                    }
                    else if (prevY.TickLocation < y && t.TickLocation > y) // Find approximate value
                    {
                        double diff = t.TickLocation - prevY.TickLocation;
                        double oDiff = t.TickLocation - y;
                        double rat = oDiff / diff;
                        double tdiff = Math.Abs(t.Offset - prevY.Offset);
                        cd.Offset = Math.Round((tdiff * rat) + t.Offset - cd.Threshold);
                        break;
                    }
                    prevY = t;
                }
            }

            return cd;
        }

        #region User Control Events

        private void UserControlPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Check whether or not the point the user clicked on is a ControlPoint

            ControlMouseDown = e.GetPosition(this);
            // The mouse is captured on every press, so moves and the release still arrive when the
            // pointer leaves the control. The release handler always releases the capture.
            CaptureMouse();
            if (IsControlPoint(ControlMouseDown))
            {
                MovingControlPoint = true;
                // This runs after IsControlPoint succeeds, so MovingPoint refers to a control
                // within Radius of the press.
                SetDraggingControlPoint(ControlMouseDown);

                // Enable and Position Preview Control Point
                Coordinate coor = ConvertFromScreen(ControlMouseDown.X, ControlMouseDown.Y);
                var toolTip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                ((TextBlock)toolTip.Content).Text = String.Format("Threshold: {0} Offset: {1}", coor.Threshold, coor.Offset);
                toolTip.IsEnabled = true;
                toolTip.IsOpen = true;
                toolTip.PlacementTarget = Plots[MovingPoint].PlotControl;
                toolTip.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            }
        }

        private void UserControlPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Drag the ControlPoint while the left mouse button is held down
            if (MovingControlPoint)
            {
                // Get the position of the mouse within the window
                Point position = e.GetPosition(this);

                // Keep the Point in the bounds of the graph
                if (IsPointInGraph(position) == false)
                    position = FixPointToBounds(position);

                // Keep Point in beyond the previous and next threshold
                if (!IsWithinPreviousNextThreshold(position))
                    position = FixThresholdBounds(position);

                // Center the rect around the mouse position
                position.X = position.X < 0 ? 0 : position.X;
                position.Y = position.Y < 0 ? 0 : position.Y;
                position.X = position.X > ActualWidth ? ActualWidth : position.X;
                position.Y = position.Y > ActualHeight ? ActualHeight : position.Y;

                // Radius / 2 is integer division, which gives 5. The preview canvas is offset so
                // that it is centred on the cursor.
                Plots[MovingPoint].PlotControl.Margin = new Thickness(position.X - Radius / 2, position.Y - Radius / 2, 0, 0);
                Coordinate coor = ConvertFromScreen(position.X, position.Y);
                var toolTip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                ((TextBlock)toolTip.Content).Text = String.Format("Threshold: {0} Offset: {1}", coor.Threshold, coor.Offset);
                var temp = e.GetPosition(Plots[MovingPoint].PlotControl);
                toolTip.HorizontalOffset = temp.X;
                // The tooltip is raised by its own text height, so it sits above the cursor and
                // does not cover it.
                toolTip.VerticalOffset = temp.Y - ((TextBlock)toolTip.Content).ActualHeight;
            }
        }

        private void UserControlPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
            if (MovingControlPoint)
            {
                MovingControlPoint = false;

                Point position = e.GetPosition(this);

                // Keep the Point in the bounds of the graph
                if (IsPointInGraph(position) == false)
                    position = FixPointToBounds(position);

                // Keep Point in beyond the previous and next threshold
                if (!IsWithinPreviousNextThreshold(position)) // If it's out of bounds on x-axis, map to out of bound threshold point
                    position = FixThresholdBounds(position);

                // Disable Preview toolTip
                var toolTip = (ToolTip)Plots[MovingPoint].PlotControl.ToolTip;
                toolTip.IsOpen = false;
                toolTip.IsEnabled = false;

                // The region's values are written and its graph update is triggered only on
                // release. During a drag, only the preview control and its tooltip move.
                if (Plots[MovingPoint].RegionInstance != null)
                {
                    var rg = Plots[MovingPoint].RegionInstance;
                    Coordinate coor = ConvertFromScreen(position.X, position.Y);
                    rg.Threshold = coor.Threshold;
                    rg.Offset = coor.Offset;
                    rg.UpdateGraph(true);
                }
            }
        }

        private void UserControlMouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void UserControlLostFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Control Point

        /// <summary>
        /// Checks to see if the point is in the interior area of the graph
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        /// <returns>True if point is interior of the graph</returns>
        private bool IsPointInGraph(Point pt)
        {
            if (pt.X >= topLeft.X && pt.X <= bottomRight.X && pt.Y >= topLeft.Y && pt.Y <= bottomRight.Y)
                return true;
            return false;
        }

        /// <summary>
        /// Fixes the input point to be in bounds of the interior area of the graph
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        /// <returns>Ajusted fixed point</returns>
        private Point FixPointToBounds(Point pt)
        {
            // Fix point to out of bounds of graph
            if (pt.X <= (int)topLeft.X)
                pt.X = (int)topLeft.X;
            if (pt.X >= (int)bottomRight.X)
                pt.X = (int)bottomRight.X;
            if (pt.Y <= (int)topLeft.Y)
                pt.Y = (int)topLeft.Y;
            if (pt.Y >= (int)bottomRight.Y)
                pt.Y = (int)bottomRight.Y;

            return pt;
        }

        /// <summary>
        /// Checks to see if the input point is beyond the previous and next region threshold points
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        /// <returns>True if point is beyond the thresholds of neighboring regions</returns>
        private bool IsWithinPreviousNextThreshold(Point pt)
        {
            // Check beyond previous and next Threshold points
            var cd = ConvertFromScreen(pt.X, pt.Y);
            // Neighbouring thresholds are shrunk by 1 dB on each side. Thresholds therefore stay
            // strictly ordered and at least 1 dB apart. The outer regions are bounded by
            // MinThreshold and MaxThreshold.
            double prevThres = MovingPoint - 1 < 0 ? MinThreshold : Plots[MovingPoint - 1].Threshold + 1;
            double nextThres = MovingPoint + 1 > Plots.Count - 1 ? MaxThreshold : Plots[MovingPoint + 1].Threshold - 1;

            if (cd.Threshold >= prevThres && cd.Threshold <= nextThres)
                return true;
            return false;
        }

        /// <summary>
        /// Fixes the input point to be beyond the previous and next region threshold points
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        /// <returns>Adjusted fixed point</returns>
        private Point FixThresholdBounds(Point pt)
        {
            var cd = ConvertFromScreen(pt.X, pt.Y);
            double prevThres = MovingPoint - 1 < 0 ? MinThreshold : Plots[MovingPoint - 1].Threshold + 1;
            double nextThres = MovingPoint + 1 > Plots.Count - 1 ? MaxThreshold : Plots[MovingPoint + 1].Threshold - 1;
            if (cd.Threshold <= prevThres)
                cd.Threshold = prevThres;
            if (cd.Threshold >= nextThres)
                cd.Threshold = nextThres;
            // Only the threshold is clamped. The offset from the dragged position is kept, so the
            // point moves horizontally onto the limit.
            return ConvertToScreen(cd.Threshold, cd.Threshold + cd.Offset);
        }

        /// <summary>
        /// Checks to see if there is a control point beneath the mouse cursor position
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        /// <returns>True if there's a control point</returns>
        private bool IsControlPoint(Point pt)
        {
            foreach (var cpp in Plots)
            {
                if (cpp.PlotControl.Visibility != Visibility.Collapsed)
                {
                    Point cpPoint = ConvertToScreen(cpp.Threshold, cpp.Threshold + cpp.Offset);
                    double dist = Math.Sqrt(Math.Pow(pt.Y - cpPoint.Y, 2) + Math.Pow(pt.X - cpPoint.X, 2));
                    if (dist < Radius)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps track of which control point is being draggged
        /// </summary>
        /// <param name="pt">Mouse position point</param>
        private void SetDraggingControlPoint(Point pt)
        {
            for (int n = 0; n < Plots.Count; n++)
            {
                ControlPointPlot cpp = Plots[n];
                Point cpPoint = ConvertToScreen(cpp.Threshold, cpp.Threshold + cpp.Offset);
                double dist = Math.Sqrt(Math.Pow(pt.Y - cpPoint.Y, 2) + Math.Pow(pt.X - cpPoint.X, 2));
                // There is no break, so when control points overlap, the last matching one in
                // Plots is the one that gets dragged.
                if (dist < Radius)
                    MovingPoint = n;
            }
        }

        /// <summary>
        /// Draws the control point
        /// </summary>
        /// <param name="canvas">Canvas where the preview control point is located at</param>
        /// <param name="center">Center of the control point</param>
        private void DrawControlPoint(Canvas canvas, Point center)
        {
            // Move the control point on screen
            canvas.Margin = new Thickness(center.X - Radius / 2, center.Y - Radius / 2, 0, 0);
            canvas.Visibility = Visibility.Visible;
        }

        #endregion

        #region Extra Calculations

        /// <summary>
        /// Checks for consistency of the DRC sounds and outermost limits of the
        /// DRC graph (top right corner of the graph)
        /// </summary>
        /// <param name="thres2">Region threshold value</param>
        /// <param name="offset2">Region offset value</param>
        /// <param name="dSlopeRight">Region slope</param>
        /// <returns>Adjusted end point of the graph</returns>
        private Point CalculateEnd(double thres2, double offset2, double dSlopeRight)
        {
            // This function computes the endpoint given a slope.
            // Since we want a correct DRC curve, the endpoint slope must
            // end in the graph limits.

            // One will usually be off-bounds, we have to see which one it is
            // and adjust accordingly.

            Point end = new Point();
            Point middle = new Point();

            // Set up the points
            end.X = MaxInput;
            end.Y = MaxOutput;

            middle.X = (int)Math.Round(thres2);
            middle.Y = (int)Math.Round(thres2 + offset2);

            // Compute y-intercept
            double oxyint = middle.Y - (dSlopeRight * middle.X);

            end.Y = (int)Math.Round((dSlopeRight * end.X) + oxyint);
            // If the line leaves the plot through the bottom or the top before reaching MaxInput,
            // the end point is moved to where the line crosses that edge (MinOutput or MaxOutput).
            // A zero slope is never adjusted here, because its end.Y stays at the intercept.
            if (end.Y < MinOutput) // If y-point is out of bound in beginning
            {
                end.X = (int)Math.Round((MinOutput - oxyint) / dSlopeRight);
                end.Y = MinOutput;
            }
            if (end.Y > MaxOutput) // If y-point is out of bound at the end
            {
                end.X = (int)Math.Round((MaxOutput - oxyint) / dSlopeRight);
                end.Y = MaxOutput;
            }

            return end;
        }

        #endregion
    }
}
