/*
 * Draws a dynamic range gain curve as a WPF control, with input dB across the plot and gain dB
 * down it. OnRender paints a black grid and legend, then, if Plots has entries, turns each plot's
 * threshold and offset into a gain point, extends the last segment to the edge of the output range
 * and passes the list to DrawPaths. Every screen position goes through ConvertToScreen, which
 * clamps values to the Min/Max ranges and maps them inside a 55 pixel border around the size
 * cached in Max. Gains beyond SatLevel or NegSatLevel are drawn as orange runs at that level, and
 * the rest form one cyan polyline. ResetGraph runs in the constructor so that Plots is not null at
 * the first render.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Diagnostics;
using ControlConsole;
using Syncfusion.Windows.Shared;

namespace ControlConsole
{
    public partial class GainLossGraph : UserControl
    {
        #region defines

        public string ComponentName { get; set; }
        public List<ControlPoint> ControlPoints { get; set; }
        public double MinInput { get; set; }
        public double MaxInput { get; set; }
        public double PhaseMajorGrid { get; set; }
        private int NumPhaseTicks { get; set; }
        /// <summary>
        /// Vertical range of the plot: MaxGain maps to the top border and MinGain to the bottom.
        /// </summary>
        public int MinGain { get; set; }
        public int MaxGain { get; set; }
        public double MinOutput { get; set; }
        public double MaxOutput { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }
        /// <summary>
        /// Gains above SatLevel or below NegSatLevel are flagged as saturated by GetValue.
        /// </summary>
        public int SatLevel { get; set; }
        public int NegSatLevel { get; set; }
        private Brush blackBrush = new SolidColorBrush(Colors.Black);
        private Brush whiteBrush = new SolidColorBrush(Colors.White);
        private Brush brownBrush = new SolidColorBrush(Colors.Brown);
        private Brush blueBrush = new SolidColorBrush(Colors.Cyan);
        private Brush orangeBrush = new SolidColorBrush(Colors.Orange);
        /// <summary>
        /// Also used as the pen width for the gain curve, the saturated runs and the outer grid
        /// lines.
        /// </summary>
        private const double MajorTickwidth = 2.0;
        /// <summary>
        /// Pixel margin kept on all four sides by ConvertToScreen, which leaves room for tick
        /// labels.
        /// </summary>
        private const double Borderwidth = 55;

        const int fontSize = 14;

        /// <summary>
        /// The tick search below starts at MinPhaseTicks + 1, and MaxPhaseTicks is the fallback
        /// count.
        /// </summary>
        private const int MinPhaseTicks = 5;
        private const int MaxPhaseTicks = 5;
        XAxisTicks xTicks = new XAxisTicks();
        YAxisTicks yTicks = new YAxisTicks();

        /// <summary>
        /// Static, so this one flag is shared by every GainLossGraph instance.
        /// </summary>
        public static bool MovingControlPoint = false;
        public int MovingPoint = 0;
        /// <summary>
        /// Render size, refreshed in OnRender before any drawing, because ConvertToScreen reads it.
        /// </summary>
        public Point Max = new Point();
        public Point ControlMouseDown = new Point();
        public List<ControlPointPlot> Plots;

        #endregion

        public GainLossGraph()
        {
            InitializeComponent();
            ResetGraph();
        }

        /// <summary>
        /// Sets the default ranges and creates an empty Plots list, which OnRender needs to be
        /// non-null.
        /// </summary>
        public void ResetGraph()
        {
            Plots = new List<ControlPointPlot>();
            MaxOutput = MaxInput = 12;
            MinOutput = MinInput = -124;
            MaxGain = SatLevel = 48;
            MinGain = NegSatLevel = -48;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            Max.X = ActualWidth;
            Max.Y = ActualHeight;

            // Skips drawing while the control has no layout size. NaN fails this test, so it falls
            // to the 300 pixel defaults below.
            if (ActualWidth <= 0 || ActualHeight <= 0)
                return;

            if (double.IsNaN(Max.X))
                Max.X = 300;

            if (double.IsNaN(Max.Y))
                Max.Y = 300;

            CreateGraphBackground(dc);

            if (Plots.Count > 0)
                DrawPoints(dc, Plots);
        }

        /// <summary>
        /// Expects at least one plot; OnRender only calls this when Plots.Count is greater than 0.
        /// </summary>
        private void DrawPoints(DrawingContext dc, List<ControlPointPlot> cpps)
        {
            List<PointSaturation> pointSats = new List<PointSaturation>();
            int i = 0;
            foreach (ControlPointPlot cpp in cpps)
            {
                // The constructor takes (input, gain, saturation), so the threshold becomes the
                // input and the offset becomes the gain.
                pointSats.Add(new PointSaturation(cpp.Threshold, cpp.Offset, GetValue(cpp.Offset)));

                // The first plot gets no brown marker. It only anchors the curve at its left end.
                if (i != 0)
                    DrawThreshold(dc, cpp.Threshold);
                i++;
            }

            // Compression uses 1/Ratio as the output slope above the last threshold, and any other
            // type uses Ratio. For example, threshold -20, offset 0 and compression ratio 2 give
            // slope 0.5, and the end is (12, -4).
            Point rightEnd = CalculateEnd(cpps[cpps.Count - 1].Threshold, cpps[cpps.Count - 1].Offset, cpps[cpps.Count - 1].RType == "Compression" ? 1 / cpps[cpps.Count - 1].Ratio : cpps[cpps.Count - 1].Ratio);
            {
                // Converts the end from input/output space to gain as output minus input. For
                // example, (12, -4) becomes gain -16 at input 12.
                PointSaturation p = new PointSaturation(rightEnd.X, rightEnd.Y - rightEnd.X, GetValue(-rightEnd.X + rightEnd.Y));
                pointSats.Add(p);
                DrawPaths(dc, pointSats);
            }
        }

        /// <summary>
        /// Extends the line of slope dSlopeRight through the rounded point (thres2, thres2 +
        /// offset2) to MaxInput, in output dB. If the output falls outside MinOutput..MaxOutput, it
        /// solves for the input where the line hits that bound. For example, threshold -20, offset
        /// 0 and slope 2 give c = 20, output 44 at input 12, which is clamped to (-4, 12).
        /// </summary>
        private Point CalculateEnd(double thres2, double offset2, double dSlopeRight)
        {
            Point newEnd = new Point();
            Point pt2 = new Point();

            newEnd.X = MaxInput;
            newEnd.Y = MaxOutput;

            pt2.X = (int)Math.Round(thres2);
            pt2.Y = (int)Math.Round(thres2 + offset2);

            double c = pt2.Y - (dSlopeRight * pt2.X);

            newEnd.Y = (int)Math.Round(dSlopeRight * newEnd.X + c);

            if (newEnd.Y < MinOutput)
            {
                newEnd.X = (int)Math.Round((MinOutput - c) / (dSlopeRight));
                newEnd.Y = MinOutput;
            }

            if (newEnd.Y > MaxOutput)
            {
                newEnd.X = (int)Math.Round((MaxOutput - c) / (dSlopeRight));
                newEnd.Y = MaxOutput;
            }

            return newEnd;
        }


        /// <summary>
        /// Brown vertical marker spanning the full gain range at the threshold's input position.
        /// </summary>
        private void DrawThreshold(DrawingContext dc, double threshold)
        {
            Point pt1 = ConvertToScreen(MinGain, threshold);
            Point pt2 = ConvertToScreen(MaxGain, threshold);
            dc.DrawLine(new Pen(brownBrush, 2), pt1, pt2); 
        }

        /// <summary>
        /// One curve vertex: Input and Gain in dB, plus Saturation, which is 0 when the gain is in
        /// range and otherwise the exceeded saturation level.
        /// </summary>
        public class PointSaturation
        {
            public int Saturation;
            public double Input;
            public double Gain;

            public PointSaturation(double input, double gain, int s)
            {
                Gain = gain;
                Input = input;
                Saturation = s;
            }
        }

        /// <summary>
        /// Splits the vertices into two lists. gains is drawn as one connected cyan polyline.
        /// saturation holds entry and exit points drawn pairwise as orange lines at the saturation
        /// level. Where a segment crosses a level, the crossing point is added to both lists so the
        /// two colors join.
        /// </summary>
        private void DrawPaths(DrawingContext dc, List<PointSaturation> points)
        {
            PointSaturation ptLBeg = new PointSaturation(0,0,0);
            PointSaturation ptLEnd = new PointSaturation(0, 0, 0);
            Pen gainPen = new Pen(blueBrush, MajorTickwidth);
            List<Point> saturation = new List<Point>();
            List<Point> gains = new List<Point>();


            // The first vertex is carried to the left edge (MinInput) at its gain or at its
            // saturation level.
            if (points[0].Saturation != 0)
                saturation.Add(ConvertToScreen(points[0].Saturation, MinInput));
            else
                gains.Add(ConvertToScreen(points[0].Gain, MinInput));

            for (int i = 0; i < points.Count - 1; i++)
            {
                Point pt = ConvertToScreen(points[i].Gain, points[i].Input);

                if (points[i].Saturation == points[i + 1].Saturation)
                {
                    // Unsaturated runs add each vertex, except one equal to the first gain point
                    // already placed at the left edge.
                    if ((gains.Count == 0 || pt != gains[0]) && points[i].Saturation == 0)
                        gains.Add(pt);
                }
                else if (points[i].Saturation == 0 || points[i + 1].Saturation == 0)
                {
                    if(points[i].Saturation == 0)
                        gains.Add(ConvertToScreen(points[i].Gain, points[i].Input));

                    // Whichever end is saturated gives the level at which the segment is cut.
                    double sl = points[i].Saturation == 0 ? (double)points[i + 1].Saturation : (double)points[i].Saturation;
                    ptLBeg.Input = points[i].Input;
                    ptLBeg.Gain = points[i].Gain;
                    ptLEnd.Input = points[i + 1].Input;
                    ptLEnd.Gain = points[i + 1].Gain;

                    saturation.Add(GetValidPoint(ptLBeg, ptLEnd, sl));
                    gains.Add(saturation[saturation.Count - 1]);
                }
                else
                {
                    ptLBeg.Input = points[i].Input;
                    ptLBeg.Gain = points[i].Gain;
                    ptLEnd.Input = points[i + 1].Input;
                    ptLEnd.Gain = points[i + 1].Gain;

                    saturation.Add(GetValidPoint(ptLBeg, ptLEnd, (double)points[i].Saturation));
                    gains.Add(saturation[saturation.Count - 1]);

                    saturation.Add(GetValidPoint(ptLBeg, ptLEnd, (double)points[i + 1].Saturation));
                    gains.Add(saturation[saturation.Count - 1]);
                }
            }

            // The final vertex only enters the paths at the right edge (MaxInput), at its own gain
            // or saturation level.
            if (points[points.Count - 1].Saturation != 0)
                saturation.Add(ConvertToScreen(points[points.Count - 1].Saturation, MaxInput));
            else
                gains.Add(ConvertToScreen(points[points.Count - 1].Gain, MaxInput));

            for (int i = 0; i < gains.Count - 1; i++)
            {
                dc.DrawLine(gainPen, gains[i], gains[i + 1]);
            }

            // Steps by two because saturation points come as start and end pairs of one orange
            // run.
            for (int i = 0; i < saturation.Count; i += 2)
            {
                DrawSaturatedLines(dc, saturation[i], saturation[i + 1]);
            }
        }

        /// <summary>
        /// Rounded gain at input x on the straight line through start and end.
        /// </summary>
        private int GetY(PointSaturation start, PointSaturation end, int x)
        {
            double y1 = start.Gain;
            double y2 = end.Gain;
            double x1 = start.Input;
            double x2 = end.Input;

            double m = (y2 - y1) / (x2 - x1);
            double b = -(m * start.Input - start.Gain);
            double y = m * x + b;

            return (int)Math.Round(y);
        }


        private void DrawSaturatedLines(DrawingContext dc, Point start, Point end)
        {
            dc.DrawLine(new Pen(orangeBrush, MajorTickwidth), start, end);
        }

        /// <summary>
        /// Finds the input where the gain line through the two vertices reaches saturationLevel,
        /// and returns it as a screen point at that level. For example, (-40, 0) to (-20, 60) with
        /// level 48 gives m = 3, c = 120 and input -24. A vertical segment (infinite slope) sets m
        /// to 0, which places the point at input 0.
        /// </summary>
        private Point GetValidPoint(PointSaturation ptLBeg, PointSaturation ptLEnd, double saturationLevel)
        {
            double x1 = ptLBeg.Input;
            double y1 = ptLBeg.Gain;
            double x2 = ptLEnd.Input;
            double y2 = ptLEnd.Gain;
            double m = (y2 - y1) / (x2 - x1);
            if (Double.IsInfinity(m))
                m = 0;

            double c = y1 - m * x1;
            double newX = m == 0 ? 0 : (-saturationLevel + c) / (-m);

            return ConvertToScreen((int)saturationLevel, (int)Math.Round(newX));
           
        }

        /// <summary>
        /// Returns 0 for in-range gains, so DrawPaths reads any non-zero Saturation as the level
        /// that was crossed.
        /// </summary>
        private int GetValue(double y)
        {
            if (y < NegSatLevel)
                return NegSatLevel;
            else if (y > SatLevel)
                return SatLevel;
            else
                return 0;

        }

        private void CreateGraphBackground(DrawingContext dc)
        {
            // Any exception while drawing the grid is shown in a message box instead of ending the
            // render.
            try
            {
                xTicks = new XAxisTicks();
                yTicks = new YAxisTicks();

                // Overwrites any labels set from outside on every render.
                XAxisLabel = "Input dB";
                YAxisLabel = "Gain dB";

                double bottomLabel = (int)Math.Round(Max.Y, MidpointRounding.AwayFromZero) - Borderwidth;

                dc.DrawRectangle(blackBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));

                // Legend: each label sits beside a short sample line, cyan for the gain curve,
                // brown for the threshold markers and white for the 0 dB line.
                dc.DrawText(new FormattedText("DRC Gain", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = System.Windows.TextAlignment.Left }, new Point(5 * 8, 5));

                dc.DrawLine(new Pen(blueBrush, MajorTickwidth), new Point(1 * 10, 10), new Point(3 * 10, 10));
                dc.DrawText(new FormattedText("Threshold Markers", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = System.Windows.TextAlignment.Left }, new Point(5 * 8, 20));

                dc.DrawLine(new Pen(brownBrush, MajorTickwidth), new Point(1 * 10, 25), new Point(3 * 10, 25));
                dc.DrawText(new FormattedText("0 dB Gain", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Times New Roman"), 10, whiteBrush) { TextAlignment = System.Windows.TextAlignment.Left }, new Point(5 * 8, 35));

                dc.DrawLine(new Pen(whiteBrush, 2), new Point(1 * 10, 40), new Point(3 * 10, 40));

                int centerPoint = (int)(Max.X / 2);
                dc.DrawText(new FormattedText(XAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                     new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal),
                     fontSize, whiteBrush), new Point(centerPoint, Max.Y - 2 * fontSize));



                centerPoint = (int)(Max.Y / 2);

                // A 270 degree rotation maps (x, y) to (y, -x). The label at (-centerPoint - 28,
                // 0) therefore starts at the left edge, 28 pixels below mid-height, and reads
                // upward.
                RotateTransform rotateTransform1 = new RotateTransform();
                rotateTransform1.Angle = 270;

                dc.PushTransform(rotateTransform1);
                dc.DrawText(new FormattedText(YAxisLabel, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal),
                    fontSize, whiteBrush), new Point(-centerPoint - fontSize * 2, 0));

                // Removes the rotation so that the later drawing is not rotated.
                dc.Pop();

                double minxTicksav = bottomLabel + 5;

                double diff = MaxInput - MinInput;
                // NumPhaseTicks and PhaseMajorGrid are reused by the gain pass below, so after a
                // render they hold the gain-axis values.
                NumPhaseTicks = -1;
                // With the current constants the condition 6 < 4 is false, so the fallback sets 5
                // ticks spaced diff / 4. The default -124..12 range gives 34 dB steps: 12, -22,
                // -56, -90, -124.
                for (int i = MinPhaseTicks + 1; i < 4; i++)
                    if (diff % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = diff / (i - 1);
                        break;
                    }

                if (NumPhaseTicks == -1)
                {
                    NumPhaseTicks = MaxPhaseTicks;
                    PhaseMajorGrid = diff / (NumPhaseTicks - 1);
                }



                double xcon = MaxInput;
                // Vertical grid lines from MaxInput leftward, with their labels below the plot.
                // The outermost lines use the thicker width.
                for (double i = 0; i < NumPhaseTicks; i++)
                {
                    Point pt1 = ConvertToScreen(MaxGain, xcon);
                    Point pt2 = ConvertToScreen(MinGain, xcon);

                    double d = pt2.X;

                    dc.DrawText(new FormattedText(Math.Round(xcon, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                      new Typeface("Times New Roman"), fontSize, whiteBrush) { TextAlignment = System.Windows.TextAlignment.Left }, new Point((int)d, minxTicksav));
                    XTickInfo tickinfo = new XTickInfo();
                    tickinfo.Threshold = xcon;
                    tickinfo.TickLocation = d;
                    xTicks.Add(tickinfo);

                    dc.DrawLine(new Pen(whiteBrush, (i == 0 || i == NumPhaseTicks - 1) ? MajorTickwidth : 1), pt1, pt2);
                    xcon -= PhaseMajorGrid;
                }
                // XTickInfo compares in reverse, so the ticks end up in descending threshold
                // order.
                xTicks.Sort();

                // The same spacing search for the gain axis. The default -48..48 range gives 24 dB
                // steps, from 48 down to -48.
                diff = MaxGain - MinGain;
                NumPhaseTicks = -1;
                for (int i = MinPhaseTicks + 1; i < 4; i++)
                    if (diff % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = diff / (i - 1);
                        break;
                    }

                if (NumPhaseTicks == -1)
                {
                    NumPhaseTicks = MaxPhaseTicks;
                    PhaseMajorGrid = diff / (NumPhaseTicks - 1);
                }
                xcon = MaxGain;
                for (double i = 0; i < NumPhaseTicks; i++)
                {
                    Point pt1 = ConvertToScreen(xcon, MaxInput);
                    Point pt2 = ConvertToScreen(xcon, MinInput);

                    double d = pt2.Y;

                    // Right-aligned to x = 50, just inside the border, and raised half a font
                    // height to center on the line.
                    dc.DrawText(new FormattedText(Math.Round(xcon, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                      new Typeface("Times New Roman"), fontSize, whiteBrush) { TextAlignment = System.Windows.TextAlignment.Right }, new Point(50, ((int)d) - fontSize / 2));
                    YTickInfo tickinfo = new YTickInfo();
                    tickinfo.Offset = xcon;
                    tickinfo.TickLocation = d;
                    yTicks.Add(tickinfo);

                    dc.DrawLine(new Pen(whiteBrush, (i == 0 || i == NumPhaseTicks - 1) ? MajorTickwidth : 1), pt1, pt2);
                    xcon -= PhaseMajorGrid;
                }
                yTicks.Sort();

                // White 0 dB gain line across the whole input range.
                Point pms = ConvertToScreen(0, MinInput);
                Point pme = ConvertToScreen(0, MaxInput);

                dc.DrawLine(new Pen(whiteBrush, MajorTickwidth), pms, pme);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void RedrawGraph()
        {
            // Nothing is invalidated while hidden, so changes show at the next render.
            if (IsVisible)
                InvalidateVisual();
        }


        /// <summary>
        /// Clamps both values to their ranges, then maps them linearly. Input goes from MinInput at
        /// the left border to MaxInput at the right; gain goes from MaxGain at the top to MinGain
        /// at the bottom. Both input branches reduce to input - MinInput. For example, at width 400
        /// input -56 gives 68/136 = 0.5 of 290 pixels, plus 55, which is x 200.
        /// </summary>
        public Point ConvertToScreen(double gain, double input)
        {
            double GraphWidth = Max.X - Borderwidth - Borderwidth;
            Debug.WriteLine("Convert to Screen - " + input + "," + gain);
            double max = MaxInput - MinInput;

            if (input > MaxInput)
                input = MaxInput;

            if (input < MinInput)
                input = MinInput;

            double y = max - (input < 0 ? MaxInput + Math.Abs(input) : MaxInput - input);
            Debug.WriteLine(max + " " + y);
            double x = y / max;
            int screenValueW = (int)(x * GraphWidth + Borderwidth);

            double GraphHeight = Max.Y - Borderwidth - Borderwidth;
            double maxGain = MaxGain - MinGain;

            if (gain > MaxGain)
                gain = MaxGain;

            if (gain < MinGain)
                gain = MinGain;

            double yGain = gain < 0 ? MaxGain + Math.Abs(gain) : MaxGain - gain;

            x = yGain / maxGain;
            int screenValueH = (int)(x * GraphHeight + Borderwidth);


            return new Point(screenValueW, screenValueH);
        }
    }

    public class XTickInfo : IComparable<XTickInfo>
    {
        public double Threshold { get; set; }
        public double TickLocation { get; set; }

        public int CompareTo(XTickInfo obj)
        {
            // Compares the other object to this one, so Sort orders the list from highest to
            // lowest threshold.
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
            // Reversed like XTickInfo, so the largest gain offset sorts first.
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
        /// Compares only X and Y and ignores Offset and Threshold. It overloads rather than
        /// overrides object.Equals, so default equality comparers do not call it.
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
        /// <summary>
        /// Uses the integer System.Drawing point type, not the WPF Point used for drawing.
        /// </summary>
        public System.Drawing.Point Center { get; set; }

        public int Index { get; set; }
    }
}
