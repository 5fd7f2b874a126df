/*
 * Draws a phase-versus-frequency chart for a list of filter plots on a logarithmic frequency axis,
 * lets the user drag each filter's control point and zoom by dragging a box. OnRender rebuilds the
 * background through CreateGraphBackground (X ticks built, laid out and drawn, then the Y grid),
 * draws each filter's curve and a red composite sum, then positions one ellipse canvas per visible
 * filter. ConvertToScreen and ConvertFromScreen map between data and pixels using Max, the current
 * frequency and phase bounds and the YTicks from the last render, so conversions only work after a
 * render. The mouse handlers share the flags CreatingZoomWindow and MovingControlPoint and the
 * fields zoomMouseDown and MovingPoint. ResetGraph must run before NewCanvas and rendering, and
 * NewCanvas is expected once per filter so that Ellipses and Filters share indexes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for PhaseLog.xaml
    /// </summary>
    public partial class PhaseLog : UserControl
    {
        /// <summary>
        /// Read by SampleRate to look up the "CurrentRate" property of ComponentName, so it must be
        /// set before ResetGraph runs.
        /// </summary>
        public IPropertyAccess PropAccess { get; set; }

        #region Component Specific
        public string ComponentName { get; set; }
        /// <summary>
        /// Rebuilt on every render with screen-space centers; the mouse handlers hit-test against
        /// this list, so it reflects the last drawn layout.
        /// </summary>
        public List<ControlPoint> ControlPoints { get; set; }
        #endregion

        #region Outside Editable Variables
        private Brush blackBrush = new SolidColorBrush(Colors.Black);
        private Brush whiteBrush = new SolidColorBrush(Colors.White);
        private Pen redPen = new Pen(new SolidColorBrush(Colors.Red), 3);

        /// <summary>
        /// All three tick collections are replaced at the start of CreateGraphBackground, so they
        /// only hold ticks for the latest render.
        /// </summary>
        private XAxisTicks XTicks = new XAxisTicks();
        private YAxisTicks YTicks = new YAxisTicks();
        private XAxisTicks XLabels = new XAxisTicks();

        private const double MAJOR_TICKWIDTH = 2;
        private const double MINOR_TICKWIDTH = 1;

        /// <summary>
        /// Hit-test radius in pixels for picking a control point; radius + 1 is also half the
        /// 16-pixel ellipse used to center it.
        /// </summary>
        private const int radius = 7;
        /// <summary>
        /// Margin on every side of the plot; the plot area runs from BORDERWIDTH to Max minus
        /// BORDERWIDTH on each axis.
        /// </summary>
        private const double BORDERWIDTH = 55;

        /// <summary>
        /// Returned when the current rate matches no enumerated sample rate.
        /// </summary>
        private const int DEFAULT_RATE = 48000;
        private const int fontSize = 14;

        public int MinFreq { get; set; }
        public int MaxFreq { get; set; }
        public string XAxisLabel { get; set; }
        public string YAxisLabel { get; set; }

        /// <summary>
        /// Corners of the plot area, set in CreateGraphBackground and used by IsPointInGraph and
        /// FixPointToBounds.
        /// </summary>
        private Point TopLeft;
        private Point BottomRight;

        /// <summary>
        /// Static, so the drag and zoom flags are shared by every PhaseLog instance.
        /// </summary>
        public static bool MovingControlPoint = false;
        /// <summary>
        /// Index into Filters and Ellipses of the point being dragged, set by
        /// SetDraggingControlPoint.
        /// </summary>
        public int MovingPoint;

        /// <summary>
        /// Control size captured at the start of each render; every coordinate conversion and
        /// layout step reads it.
        /// </summary>
        public Point Max;

        public static bool CreatingZoomWindow = false;

        public Point zoomMouseDown;

        /// <summary>
        /// TopLevel holds the full unzoomed view; ZoomStack holds each view replaced by a zoom so
        /// ZoomOut can restore them in reverse order.
        /// </summary>
        private Zoom MainZoom;

        public List<FilterPlot> Filters { get; set; }

        private double MinPhase { get; set; }
        private double MaxPhase { get; set; }
        /// <summary>
        /// Degrees between adjacent horizontal grid lines, recomputed on each render from the phase
        /// range.
        /// </summary>
        public double PhaseMajorGrid { get; set; }
        private int NumPhaseTicks { get; set; }

        /// <summary>
        /// Bounds for the number of horizontal grid lines chosen in CreateGraphBackground.
        /// </summary>
        private const int minPhaseTicks = 8;
        private const int maxPhaseTicks = 16;

        /// <summary>
        /// Size of the window set by the last zoom, in decades for xShift and degrees for yShift;
        /// each pan button moves the view by one full window.
        /// </summary>
        private double xShift;
        private double yShift;

        /// <summary>
        /// One canvas per filter holding its ellipse and number, with the same index as Filters.
        /// </summary>
        public List<Canvas> Ellipses;

        private bool showComposite;
        public bool ShowComposite
        {
            get { return showComposite; }
            set
            {
                // Redraws only when the value actually changes, so assigning the same value is
                // free.
                var change = !(showComposite == value);
                showComposite = value;
                if (change)
                {
                    RedrawGraph();
                }
            }
        }
        #endregion

        public PhaseLog()
        {
            InitializeComponent();
            // The backing field starts false, so this assignment counts as a change and calls
            // RedrawGraph, which does nothing until the control is visible.
            ShowComposite = true;
        }

        /// <summary>
        /// Compares the stored rate value with the name of each SampleRate enum member and returns
        /// the numeric rate of the first match, else 48000.
        /// </summary>
        public double SampleRate
        {
            get
            {
                var currentRate = PropAccess.GetPropertyValue(ComponentName, "CurrentRate");
                foreach (SampleRateSupport.SampleRate enumerated in Enum.GetValues(typeof (SampleRateSupport.SampleRate)))
                {
                    if (currentRate.Equals(enumerated.ToString()))
                    {
                        var value = SampleRateSupport.GetRateValue(enumerated);
                        return Convert.ToDouble(value);
                    }
                }
                return DEFAULT_RATE;
            }
        }

        public void ResetGraph()
        {
            // ClearCanvas runs before Ellipses is replaced so that the old canvases are removed
            // from MainGrid rather than orphaned.
            MainZoom = new Zoom();
            Filters = new List<FilterPlot>();
            ClearCanvas();
            Ellipses = new List<Canvas>();
            ControlPoints = new List<ControlPoint>();

            CreatingZoomWindow = false;
            MovingControlPoint = false;

            MaxPhase = 180;
            MinPhase = -180;
            MinFreq = 1;
            // Upper bound is half the sample rate; with the default 48000 this gives 24000.
            MaxFreq = (int)SampleRate / 2;
            // Records the full view; ZoomOut and ShiftZoomX use it as the outer limit.
            MainZoom.TopLevel = new SingleZoom
            {
                MaxFreq = MaxFreq,
                MinFreq = MinFreq,
                MaxY = MaxPhase,
                MinY = MinPhase
            };
        }

        #region Overwritten Methods

        /// <summary>
        /// Object determines how it is to be rendered
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // Stored before the size check so conversions use the latest size even if drawing
            // stops early.
            Max = new Point(ActualWidth, ActualHeight);

            //if the window width or height is dimensionless, we cannot draw the graph
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            //Needed for unit testing
            if (Double.IsNaN(Max.X)) { Max.X = 300; }

            if (Double.IsNaN(Max.Y)) { Max.Y = 300; }

            // Control points are rebuilt from scratch and all ellipses hidden; only those of
            // visible filters are shown again at the end of the render.
            ControlPoints = new List<ControlPoint>();

            if (Ellipses != null)
            {
                foreach (Canvas e in Ellipses) { e.Visibility = Visibility.Hidden; }
            }

            CreateGraphBackground(dc);

            // The composite arrays take their lengths from the first filter, so every filter is
            // assumed to have arrays of the same length.
            var CumulativePlot = new FilterPlot();

            if (Filters != null && Filters.Count > 0)
            {
                CumulativePlot = new FilterPlot()
                {
                    FrequencyValues = new int[Filters[0].FrequencyValues.Length],
                    YAxisValues = new double[Filters[0].YAxisValues.Length],
                    Visible = ShowComposite
                };
            }

            if (Filters != null)
            {
                for (int i = 0; i < Filters.Count; i++)
                {
                    var filter = Filters[i];

                    // The arrays are indexed directly by integer frequency from MinFreq to
                    // MaxFreq, so each must hold at least MaxFreq + 1 entries.
                    var prev = ConvertToScreen(filter.FrequencyValues[MinFreq], filter.YAxisValues[MinFreq], out bool prevValid);
                    CumulativePlot.FrequencyValues[MinFreq] = filter.FrequencyValues[MinFreq];
                    CumulativePlot.YAxisValues[MinFreq] += filter.YAxisValues[MinFreq];

                    var pen = new Pen(new SolidColorBrush(Coloring.GetColor(i)), 3);

                    // Every filter is summed into the composite even when hidden; Visible only
                    // gates drawing its own curve.
                    for (int graphIndex = MinFreq + 1; graphIndex <= MaxFreq; graphIndex++)
                    {
                        if (filter.Visible)
                        {
                            var curr = ConvertToScreen(filter.FrequencyValues[graphIndex], filter.YAxisValues[graphIndex], out bool currentValid);
                            // A segment is drawn when at least one end lies inside the plot, and
                            // ends outside were clamped to the border, so curves leaving the range
                            // run along the edge instead of vanishing; zero-length segments are
                            // skipped.
                            if (prevValid || currentValid)
                            {
                                if (prev != curr)
                                {
                                    dc.DrawLine(pen, prev, curr);
                                }
                            }
                            prev = curr;
                            prevValid = currentValid;
                        }

                        CumulativePlot.FrequencyValues[graphIndex] = filter.FrequencyValues[graphIndex];
                        CumulativePlot.YAxisValues[graphIndex] += filter.YAxisValues[graphIndex];
                    }

                    if (filter.Instance is BiquadInstance)
                    {
                        var instance = filter.Instance as BiquadInstance;
                        // The biquad's Fc and Gain are placed as the point's frequency and y
                        // value.
                        var cp = ConvertToScreen(instance.Fc, instance.Gain, out bool flag);
                        if (filter.Visible)
                        {
                            ControlPoints.Add(new ControlPoint()
                            {
                                Center = new Point(cp.X, cp.Y),
                                Index = i
                            });
                        }
                    }
                    else if (filter.Instance is ScalarInstance)
                    {
                        // The y position comes from the filter's value at MinFreq; x is replaced
                        // by (Max.X - BORDERWIDTH) / 2, e.g. 300 for a width of 655.
                        var cp = ConvertToScreen((int)Max.X / 2, filter.YAxisValues[MinFreq], out bool flag);

                        cp.X = (int)(((int)Max.X - (int)BORDERWIDTH) / 2);

                        if (filter.Visible)
                        {
                            ControlPoints.Add(new ControlPoint()
                            {
                                Center = new Point(cp.X, cp.Y),
                                Index = i
                            });
                        }
                    }
                    else
                    {
                        // Any other instance type aborts the render with an exception; OnRender
                        // has no handler around it.
                        throw new Exception("Control Point cannot be drawn for " + filter.Instance.ComponentName + ", " + filter.Instance.InstanceName);
                    }
                }

                // The composite is drawn after all filters so its red line lies on top.
                if (Filters.Count > 0 && CumulativePlot.Visible)
                {
                    var prev = ConvertToScreen(CumulativePlot.FrequencyValues[MinFreq], CumulativePlot.YAxisValues[MinFreq], out bool prevValid);
                    for (int pointIndex = MinFreq + 1; pointIndex <= MaxFreq; pointIndex++)
                    {
                        var curr = ConvertToScreen(CumulativePlot.FrequencyValues[pointIndex], CumulativePlot.YAxisValues[pointIndex], out bool currentValid);
                        if (prevValid || currentValid)
                        {
                            if (prev != curr)
                            {
                                dc.DrawLine(redPen, prev, curr);
                            }
                        }
                        prevValid = currentValid;
                        prev = curr;
                    }
                }

                // Each point's Index is its filter index, which also selects the matching ellipse.
                foreach (var cp in ControlPoints)
                {
                    DrawControlPoint(cp.Index, cp.Center);
                }
            }
        }

        #endregion

        #region Graph Construction
        /// <summary>
        /// Adds the MinFreq and MaxFreq endpoints (major when an exact power of ten), then every
        /// power of ten up to 10^6 and its multiples 2 to 9 lying strictly between them. For 1 to
        /// 24000 this yields 1 and 24000, majors at 10, 100, 1000 and 10000, and minors 2-9, 20-90,
        /// 200-900, 2000-9000 and 20000: 39 ticks. Contains is given a frequency so values already
        /// present are not added twice. TickLocation -1 is filled in by LayoutXAxis.
        /// </summary>
        public void BuildXAxis()
        {
            XTicks.Add(new XTickInfo()
            {
                Frequency = MinFreq,
                TickType = (Math.Log10(MinFreq) % 1 == 0) ? TickTypeEnum.MajorTick : TickTypeEnum.MinorTick,
                TickLocation = -1
            });
            XTicks.Add(new XTickInfo()
            {
                Frequency = MaxFreq,
                TickType = (Math.Log10(MaxFreq) % 1 == 0) ? TickTypeEnum.MajorTick : TickTypeEnum.MinorTick,
                TickLocation = -1
            });
            for (int exponent = 0; exponent < 7; exponent++)
            {
                int multiple = (int)Math.Pow(10, exponent);
                if (MinFreq < multiple && MaxFreq > multiple && !XTicks.Contains(multiple))
                {
                    XTicks.Add(new XTickInfo()
                    {
                        Frequency = multiple,
                        TickType = TickTypeEnum.MajorTick,
                        TickLocation = -1
                    });
                }
                for (int i = 2; i < 10; i++)
                {
                    int num = multiple * i;
                    if (MinFreq < num && MaxFreq > num && !XTicks.Contains(num))
                    {
                        XTicks.Add(new XTickInfo()
                        {
                            Frequency = multiple * i,
                            TickType = TickTypeEnum.MinorTick,
                            TickLocation = -1
                        });
                    }
                }
            }
            XTicks.Sort();

        }
        /// <summary>
        /// Places each tick at its fraction of the log frequency range across the plot width Max.X
        /// - 2 * BORDERWIDTH. With width 655 and range 1 to 24000, the 100 Hz tick sits at 2 /
        /// 4.380 * 545 + 55, about 303.8 pixels.
        /// </summary>
        public void LayoutXAxis()
        {
            int graphWidth = (int)Max.X - (int)BORDERWIDTH;
            int mainGraphWidth = graphWidth - (int)BORDERWIDTH;

            double minFreqLog = Math.Log10(MinFreq);
            double maxFreqLog = Math.Log10(MaxFreq);
            double cumulativeLength = maxFreqLog - minFreqLog;

            foreach (var XTick in XTicks)
            {
                double freqLog = XTick.LogFreq;

                //% complete
                double percentComplete = (freqLog - minFreqLog) / cumulativeLength;

                //how far along window to draw
                double absoluteX = percentComplete * mainGraphWidth;

                //Absolute X in relation to window
                double result = absoluteX + BORDERWIDTH;

                XTick.TickLocation = result;
            }

            //Determine minor ticks that were not a part of original set
            int increment = (int)Math.Pow(10, (int)Math.Log10(MaxFreq - MinFreq));
            // Only runs for narrow views with fewer than 8 ticks. For 1000 to 1500, step 100
            // yields 1100 to 1400, but 4 plus the 2 existing is under 8 so they are dropped; step
            // 50 then yields 1050 to 1450, 9 new ticks, which are kept and end the loop.
            while (XTicks.Count < 8 && increment > 0)
            {
                List<XTickInfo> temp = new List<XTickInfo>();
                // Next multiple of increment strictly above MinFreq; when MinFreq is already a
                // multiple this is MinFreq + increment.
                int f = increment - (MinFreq % increment) + MinFreq;

                while (f < MaxFreq)
                {
                    //% complete
                    double mlRuningTotal = Math.Log10(f);
                    double mlpercentComplete = (mlRuningTotal - minFreqLog) / cumulativeLength;

                    //how far along window to draw
                    double mlabsoluteX = mlpercentComplete * mainGraphWidth;

                    //Absolute X in relation to window
                    double mlcenter = mlabsoluteX + BORDERWIDTH;
                    if (!XTicks.Contains(f))
                    {
                        temp.Add(new XTickInfo()
                        {
                            Frequency = f,
                            TickType = TickTypeEnum.MinorTick,
                            TickLocation = mlcenter
                        });
                    }
                    f += increment;
                }

                increment /= 2;
                // A batch is kept only when it brings the total to at least 8 or the step has
                // shrunk to zero; smaller batches are discarded and retried with half the step.
                if (temp.Count + XTicks.Count >= 8 || increment == 0)
                {
                    XTicks.AddRange(temp);
                }
            }

            // Every major tick gets a label; with three or fewer majors, every n-th tick is
            // labelled too, where n is a tenth of the tick count but at least 1.
            XLabels.AddRange(XTicks.MajorTicks);

            if (XTicks.MajorTicks.Count <= 3)
            {
                int labelCounter = XTicks.Count / 10;
                if (labelCounter < 1) { labelCounter = 1; }
                for (int i = 0; i < XTicks.Count; i += labelCounter)
                {
                    if (!XLabels.Contains(XTicks[i].Frequency))
                    {
                        XLabels.Add(XTicks[i]);
                    }
                }
            }
            // The first and last entries of XTicks are labelled if not already present.
            if (!XLabels.Contains(XTicks[0].Frequency))
            {
                XLabels.Add(XTicks[0]);
            }
            if (!XLabels.Contains(XTicks[XTicks.Count - 1].Frequency))
            {
                XLabels.Add(XTicks[XTicks.Count - 1]);
            }

            // Sorted so ticks and labels run left to right; DrawXAxis treats the final label
            // specially.
            XTicks.Sort();
            XLabels.Sort();
        }
        /// <summary>
        /// Draws one vertical grid line per tick from the top border to the bottom border, 2 pixels
        /// wide for majors and 1 for minors, then the labels below the plot.
        /// </summary>
        public void DrawXAxis(DrawingContext dc)
        {
            int lowerYLine = (int)Max.Y - (int)BORDERWIDTH;
            foreach (XTickInfo tickinfo in XTicks)
            {
                //Draw tick lines
                dc.DrawLine(new Pen(whiteBrush,
                    tickinfo.TickType == TickTypeEnum.MajorTick ? MAJOR_TICKWIDTH : MINOR_TICKWIDTH),

                    new Point(tickinfo.TickLocation, BORDERWIDTH),

                    new Point(tickinfo.TickLocation, lowerYLine));
            }

            var offset = 2;

            int negOffset = 5;

            // The last label is placed just past the right border instead of at its tick so it
            // stays readable near the edge.
            int x_location = (int)Max.X - (int)BORDERWIDTH + offset;

            double y_location = lowerYLine + negOffset;
            for (int i = 0; i < XLabels.Count; i++)
            {
                var xtickinfo = XLabels[i];
                if (xtickinfo.TickType == TickTypeEnum.MajorTick)
                {
                    // Major labels are drawn as "10" with the exponent in a font 5 points smaller,
                    // placed one font size to the right.
                    var adjacentTickOffset = (i == XLabels.Count - 1) ? x_location : xtickinfo.TickLocation - 5;
                    //Draw tick 10^
                    dc.DrawText(new FormattedText("10",
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Times New Roman"),
                        fontSize,
                        whiteBrush),
                        new Point(adjacentTickOffset, y_location));
                    adjacentTickOffset += fontSize;
                    //superscript after tick
                    dc.DrawText(new FormattedText(Math.Log10(xtickinfo.Frequency).ToString(),
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Times New Roman"),
                        fontSize - 5,
                        whiteBrush),
                        new Point(adjacentTickOffset, y_location));
                }
                else
                {
                    // Integer arithmetic shifts the text left to roughly center it: for "1050" the
                    // shift is 4 * 2 / 3 = 2, times 14 = 28, halved to 14 pixels.
                    var adjacentTickOffset = (i == XLabels.Count - 1) ? x_location : xtickinfo.TickLocation - xtickinfo.Frequency.ToString().Length * 2 / 3 * fontSize / 2;
                    dc.DrawText(new FormattedText(xtickinfo.Frequency.ToString(),
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Times New Roman"),
                        fontSize, whiteBrush), new Point(adjacentTickOffset, y_location));
                }
            }
        }
        /// <summary>
        /// Repaints the black background, both axis titles, the X axis and the horizontal grid; any
        /// exception is shown in a message box instead of propagating to OnRender.
        /// </summary>
        public void CreateGraphBackground(DrawingContext dc)
        {
            try
            {
                XTicks = new XAxisTicks();
                XLabels = new XAxisTicks();
                YTicks = new YAxisTicks();

                TopLeft = new Point(BORDERWIDTH, BORDERWIDTH);
                BottomRight = new Point(
                        Max.X - (int)BORDERWIDTH,
                        Max.Y - (int)BORDERWIDTH);

                XAxisLabel = "Frequency (Hz)";
                YAxisLabel = "Degree";

                dc.DrawRectangle(blackBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));

                #region X Label
                //Draw Horizontal Label
                int centerPoint = (int)Max.X / 2;
                dc.DrawText(
                    new FormattedText(XAxisLabel,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal), fontSize, whiteBrush), new Point(centerPoint, Max.Y - 28));
                #endregion

                #region Y Label
                //Draw Vertical Label
                centerPoint = (int)Max.Y / 2;
                // WPF rotates clockwise for positive angles, so 270 degrees makes the title read
                // upward; the point (-centerPoint - 28, 0) maps to x 0 and y Max.Y / 2 + 28 on
                // screen.
                RotateTransform rotate = new RotateTransform()
                {
                    Angle = 270
                };
                dc.PushTransform(rotate);
                dc.DrawText(
                    new FormattedText(YAxisLabel,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(new FontFamily("Times New Roman"), FontStyles.Normal, FontWeights.Black, FontStretches.Normal), fontSize, whiteBrush), new Point(-centerPoint - 28, 0));
                dc.Pop();
                #endregion

                // Order matters: ticks are built, given pixel positions, then drawn.
                BuildXAxis();
                LayoutXAxis();
                DrawXAxis(dc);

                #region Draw Y Axis, Ticks, and Labels

                int graphWidth = (int)Max.X - (int)BORDERWIDTH * 2;
                int yAxisLength = (int)Max.Y - (int)BORDERWIDTH;
                double dbgraphHeight = yAxisLength - BORDERWIDTH;
                double dbgraphRange = MaxPhase - MinPhase;

                NumPhaseTicks = -1;
                for (int i = minPhaseTicks + 1; i < maxPhaseTicks - 1; i++)
                {
                    if (dbgraphRange % (i - 1) == 0)
                    {
                        NumPhaseTicks = i;
                        PhaseMajorGrid = dbgraphRange / (i - 1);
                        break;
                    }
                }
                // With no exact divisor, e.g. a range of 37.3, 8 lines are used with 7
                // uneven-valued intervals of about 5.33.
                if (NumPhaseTicks == -1)
                {
                    NumPhaseTicks = minPhaseTicks;
                    PhaseMajorGrid = dbgraphRange / (NumPhaseTicks - 1);
                }

                double dBCounter = MaxPhase;

                for (int i = 0; i < NumPhaseTicks; i++)
                {
                    // Lines are evenly spaced from the top border to the bottom border; a height
                    // of 455 leaves 345 pixels, so 9 lines are 43.125 pixels apart.
                    double yplacement = (BORDERWIDTH + (i * (dbgraphHeight / (NumPhaseTicks - 1))));

                    //Draw Gain Values
                    dc.DrawText(new FormattedText(Math.Round(dBCounter, 1).ToString(),
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface("Times New Roman"),
                        fontSize, // Font Size
                        whiteBrush)
                    {
                        TextAlignment = TextAlignment.Right
                    },
                    new Point(BORDERWIDTH - 4, (int)yplacement - 7));
                    // Recorded top to bottom with falling values; ConvertFromScreen treats
                    // YTicks[0] as the top line and the last entry as the bottom line.
                    YTicks.Add(new YTickInfo()
                    {
                        Gain = dBCounter,
                        TickLocation = yplacement
                    });
                    dc.DrawRectangle(whiteBrush, null, new Rect(BORDERWIDTH, yplacement, graphWidth, (int)MAJOR_TICKWIDTH));

                    dBCounter -= PhaseMajorGrid;
                }

                YTicks.Sort();
                #endregion
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
        public void RedrawGraph()
        {
            // Only schedules a render; nothing is drawn while the control is hidden.
            if (IsVisible)
                InvalidateVisual();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Converts both drag corners to data values, orders them into new bounds, pushes the
        /// current view on the zoom stack, applies the new bounds and enables panning. Frequencies
        /// are truncated to integers.
        /// </summary>
        public void SetBounds(Point down_loc, Point up_loc)
        {
            Coordinate minCoords = ConvertFromScreen(down_loc.X, down_loc.Y);
            Coordinate maxCoords = ConvertFromScreen(up_loc.X, up_loc.Y);

            int maxFreqNew = (minCoords.Frequency > maxCoords.Frequency) ? (int)minCoords.Frequency : (int)maxCoords.Frequency;
            int minFreqNew = (minCoords.Frequency < maxCoords.Frequency) ? (int)minCoords.Frequency : (int)maxCoords.Frequency;

            double maxPhaseNew = (minCoords.Gain > maxCoords.Gain) ? minCoords.Gain : maxCoords.Gain;
            double minPhaseNew = (minCoords.Gain < maxCoords.Gain) ? minCoords.Gain : maxCoords.Gain;

            // Rejects zooms spanning 4 Hz or less, or under 2 degrees after rounding, leaving the
            // view unchanged.
            if (minFreqNew + 4 >= maxFreqNew)
            {
                MessageBox.Show("Cannot zoom any further", "Maximum Zoom", MessageBoxButton.OK);
                return;
            }

            if (Math.Abs(Math.Round(maxPhaseNew, 1) - Math.Round(minPhaseNew, 1)) < 2)
            {
                MessageBox.Show("Cannot zoom any further", "Maximum Zoom", MessageBoxButton.OK);
                return;
            }

            MainZoom.ZoomStack.Push(new SingleZoom
            {
                MaxFreq = MaxFreq,
                MinFreq = MinFreq,
                MaxY = MaxPhase,
                MinY = MinPhase
            });

            MaxFreq = maxFreqNew;
            MinFreq = minFreqNew;
            MaxPhase = maxPhaseNew;
            MinPhase = minPhaseNew;

            // A zoom from 100 to 1000 Hz and 0 to 90 degrees sets xShift to 1 decade and yShift to
            // 90.
            xShift = Math.Log10(MaxFreq) - Math.Log10(MinFreq);
            yShift = Math.Abs(MaxPhase - MinPhase);

            EnableShiftButtons();

            RedrawGraph();
        }
        /// <summary>
        /// Maps a frequency and phase to pixels, clamping to the plot border and setting valid to
        /// false when clamped. With Max (655, 455), range 1 to 24000 and -180 to 180, 100 Hz at
        /// phase 0 gives x = 0.4566 * 545 + 55, about 303, and y = 180 / 360 * 345 + 55, about 227.
        /// </summary>
        public Point ConvertToScreen(int freq, double phase, out bool valid)
        {
            valid = true;
            double xPixels = Max.X - BORDERWIDTH - BORDERWIDTH;
            double delta = Math.Log10(MaxFreq) - Math.Log10(MinFreq);
            double deltaPrime = Math.Log10(freq);
            double MLpercentOffset = (deltaPrime - Math.Log10(MinFreq)) / delta;
            int x = (int)(MLpercentOffset * xPixels + BORDERWIDTH);
            if (x > Max.X - BORDERWIDTH)
            {
                valid = false;
                x = (int)(Max.X - BORDERWIDTH);
            }
            if (x < BORDERWIDTH)
            {
                valid = false;
                x = (int)BORDERWIDTH;
            }

            double yPixels = Max.Y - BORDERWIDTH - BORDERWIDTH;
            double yRange = MaxPhase - MinPhase;
            // Both branches equal MaxPhase - phase, the distance down from the top of the range.
            double yPrime = (phase < 0) ? MaxPhase + Math.Abs(phase) : MaxPhase - phase;
            MLpercentOffset = yPrime / yRange;
            int y = (int)(MLpercentOffset * yPixels + BORDERWIDTH);
            if (y > Max.Y - BORDERWIDTH)
            {
                valid = false;
                y = (int)(Max.Y - BORDERWIDTH);
            }
            if (y < BORDERWIDTH)
            {
                valid = false;
                y = (int)BORDERWIDTH;
            }

            return new Point(x, y);
        }
        /// <summary>
        /// Inverts ConvertToScreen. The y value is interpolated between the two grid lines around
        /// y, so it needs YTicks from a completed render; a y outside the lines leaves Gain at its
        /// default. The x value is not clamped, so points outside the plot give frequencies beyond
        /// the current bounds.
        /// </summary>
        public Coordinate ConvertFromScreen(double x, double y)
        {
            Coordinate coords = new Coordinate
            {
                X = x,
                Y = y
            };

            YTickInfo previousYTick = YTicks[0];

            // The edges are matched exactly because the interpolation loop below needs a tick
            // strictly above y and would skip the top edge.
            if (y == YTicks[0].TickLocation)
            {
                coords.Gain = MaxPhase;
            }
            else if (y == YTicks[YTicks.Count - 1].TickLocation)
            {
                coords.Gain = MinPhase;
            }
            else
            {
                foreach (var tick in YTicks)
                {
                    if (previousYTick.TickLocation < y && tick.TickLocation >= y)
                    {
                        double totalTickLength = tick.TickLocation - previousYTick.TickLocation;
                        double pixelsAdjusted = tick.TickLocation - y;
                        double percentOfTickLength = pixelsAdjusted / totalTickLength;
                        double totalGain = Math.Abs(tick.Gain - previousYTick.Gain);
                        coords.Gain = totalGain * percentOfTickLength + tick.Gain;
                        break;
                    }
                    previousYTick = tick;
                }
            }

            double xPixels = Max.X - BORDERWIDTH - BORDERWIDTH;
            double delta = Math.Log10((double)MaxFreq) - Math.Log10((double)MinFreq);
            double percentOffset = (x - BORDERWIDTH) / xPixels;
            double freq = Math.Pow(10, (Math.Log10(MinFreq) + percentOffset * delta));
            coords.Frequency = freq;

            return coords;
        }

        #region MouseEvents
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The mouse is captured for either gesture so moves and the release still arrive if
            // the pointer leaves the control.
            zoomMouseDown = e.GetPosition(this);

            CaptureMouse();

            //User wants to DRAG control point
            if (IsPointInGraph(zoomMouseDown) && IsControlPoint(zoomMouseDown))
            {
                MovingControlPoint = true;
                // SetDraggingControlPoint sets MovingPoint before it is used to index Ellipses and
                // Filters.
                SetDraggingControlPoint(zoomMouseDown);
                Coordinate c = ConvertFromScreen(zoomMouseDown.X, zoomMouseDown.Y);
                ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;

                var biquad = Filters[MovingPoint].Instance as BiquadInstance;
                if (biquad != null)
                {
                    ((TextBlock)tt.Content).Text = string.Format("({0}, {1})", (int)c.Frequency, (int)c.Gain);
                }

                var scalar = Filters[MovingPoint].Instance as ScalarInstance;
                if (scalar != null)
                {
                    ((TextBlock)tt.Content).Text = string.Format("Scale = {0}", Math.Round(Math.Pow(10, c.Gain / 20), 5));
                }
                tt.IsEnabled = true;
                tt.IsOpen = true;
                tt.PlacementTarget = Ellipses[MovingPoint];
                tt.Placement = PlacementMode.Relative;
            }
            //User wants to ZOOM
            else
            {
                //make sure selecting zoom box selecting point in graph
                zoomMouseDown = FixPointToBounds(zoomMouseDown);

                CreatingZoomWindow = true;
                Canvas.SetLeft(selectionBox, zoomMouseDown.X);
                Canvas.SetTop(selectionBox, zoomMouseDown.Y);
                selectionBox.Width = 0;
                selectionBox.Height = 0;
                selectionBox.Visibility = Visibility.Visible;
            }
        }
        private void UserControl_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (CreatingZoomWindow)
            {
                Point currentMouse = e.GetPosition(this);

                // if point not fully in graph, flatten it to the closest
                if (!IsPointInGraph(currentMouse))
                {
                    currentMouse = FixPointToBounds(currentMouse);
                }

                // Left, top, width and height are set from whichever corner is smaller so the box
                // size stays non-negative when dragging up or left.
                if (zoomMouseDown.X < currentMouse.X)
                {
                    Canvas.SetLeft(selectionBox, zoomMouseDown.X);
                    selectionBox.Width = currentMouse.X - zoomMouseDown.X;
                }
                else
                {
                    Canvas.SetLeft(selectionBox, currentMouse.X);
                    selectionBox.Width = zoomMouseDown.X - currentMouse.X;
                }
                if (zoomMouseDown.Y < currentMouse.Y)
                {
                    Canvas.SetTop(selectionBox, zoomMouseDown.Y);
                    selectionBox.Height = currentMouse.Y - zoomMouseDown.Y;
                }
                else
                {
                    Canvas.SetTop(selectionBox, currentMouse.Y);
                    selectionBox.Height = zoomMouseDown.Y - currentMouse.Y;
                }
            }
            else if (MovingControlPoint)
            {
                Point mouse = e.GetPosition(this);

                //correct if out of bounds
                if (!IsPointInGraph(mouse))
                {
                    mouse = FixPointToBounds(mouse);
                }

                mouse.X = (mouse.X < 0) ? 0 : mouse.X;
                mouse.Y = (mouse.Y < 0) ? 0 : mouse.Y;

                mouse.X = (mouse.X > ActualWidth) ? ActualWidth : mouse.X;
                mouse.Y = (mouse.Y > ActualHeight) ? ActualHeight : mouse.Y;

                var biquad = Filters[MovingPoint].Instance as BiquadInstance;
                // Biquad types other than the two equalizers and the two shelves are held on the
                // phase 0 line: the point keeps its frequency and takes the y of value 0.
                if (biquad != null &&
                    !biquad.FilterType.Equals("Equalizer (Q Factor)") &&
                    !biquad.FilterType.Equals("Equalizer (Bandwidth)") &&
                    !biquad.FilterType.Equals("Bass Shelf") &&
                    !biquad.FilterType.Equals("Treble Shelf"))
                {
                    var freq = ConvertFromScreen(mouse.X, mouse.Y).Frequency;
                    var c2 = ConvertToScreen((int)freq, 0, out bool flag);
                    mouse.Y = c2.Y;
                }

                var scalar = Filters[MovingPoint].Instance as ScalarInstance;
                if (scalar != null)
                {
                    // A scalar point stays in the center column and may not go above the value 0
                    // line, so its scale never exceeds 1.
                    mouse.X = (int)(((int)Max.X - (int)BORDERWIDTH) / 2);
                    var freq = ConvertFromScreen(mouse.X, mouse.Y).Frequency;
                    bool flag;
                    int min = (int)ConvertToScreen((int)freq, 0, out flag).Y;
                    if (mouse.Y < min) { mouse.Y = min; }
                }

                // Offsets by 8, half the 16-pixel ellipse, so the ellipse stays centered under the
                // pointer.
                Ellipses[MovingPoint].Margin = new Thickness(mouse.X - 8, mouse.Y - 8, 0, 0);
                if (biquad != null)
                {
                    Coordinate c = ConvertFromScreen(mouse.X, mouse.Y);
                    ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                    ((TextBlock)tt.Content).Text = string.Format("({0}, {1})", (int)c.Frequency, (int)c.Gain);
                    Point p = e.GetPosition(Ellipses[MovingPoint]);
                    tt.HorizontalOffset = p.X;
                    // Places the tooltip at the pointer, one text height above it.
                    tt.VerticalOffset = p.Y - ((TextBlock)tt.Content).ActualHeight;
                }

                if (scalar != null)
                {
                    Coordinate c = ConvertFromScreen(mouse.X, mouse.Y);
                    ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                    ((TextBlock)tt.Content).Text = string.Format("Scale = {0}", Math.Round(Math.Pow(10, c.Gain / 20), 5));
                    Point p = e.GetPosition(Ellipses[MovingPoint]);
                    tt.HorizontalOffset = p.X;
                    tt.VerticalOffset = p.Y - ((TextBlock)tt.Content).ActualHeight;
                }
            }
        }
        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CreatingZoomWindow)
            {
                CreatingZoomWindow = false;
                ReleaseMouseCapture();
                selectionBox.Visibility = Visibility.Hidden;

                Point zoomMouseUp = e.GetPosition(this);

                //Ensure that mouse within graph boundaries
                if (!IsPointInGraph(zoomMouseUp))
                {
                    zoomMouseUp = FixPointToBounds(zoomMouseUp);
                }

                // A click without movement does not zoom.
                if (zoomMouseDown != zoomMouseUp)
                {
                    SetBounds(zoomMouseDown, zoomMouseUp);
                }
            }
            if (MovingControlPoint)
            {
                MovingControlPoint = false;
                ReleaseMouseCapture();

                Point coords = e.GetPosition(this);

                //Ensure that coordinates still fall within the bounds of the graph
                if (!IsPointInGraph(coords)) { coords = FixPointToBounds(coords); }

                ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                tt.IsOpen = false;
                tt.IsEnabled = false;

                if (Filters[MovingPoint].Instance is BiquadInstance)
                {
                    var instance = Filters[MovingPoint].Instance as BiquadInstance;

                    if (!instance.FilterType.Equals("Equalizer (Q Factor)") &&
                        !instance.FilterType.Equals("Equalizer (Bandwidth)") &&
                        !instance.FilterType.Equals("Bass Shelf") &&
                        !instance.FilterType.Equals("Treble Shelf"))
                    {
                        // The release point is snapped the same way as during the drag so the
                        // stored values match where the ellipse was shown.
                        coords.Y = ConvertToScreen((int)ConvertFromScreen(coords.X, coords.Y).Frequency, 0, out bool flag).Y;
                    }

                    var conversion = ConvertFromScreen(coords.X, coords.Y);
                    // Fc is truncated to whole hertz and Gain rounded to 2 places before the
                    // instance recalculates.
                    instance.Fc = (int)conversion.Frequency;
                    instance.Gain = Math.Round(conversion.Gain, 2);

                    instance.UpdateCalculations(true);
                }
                else if (Filters[MovingPoint].Instance is ScalarInstance)
                {
                    var instance = Filters[MovingPoint].Instance as ScalarInstance;
                    coords.X = (int)(((int)Max.X - (int)BORDERWIDTH) / 2);
                    var conversion = ConvertFromScreen(coords.X, coords.Y);
                    // The scale is capped at 1, matching the drag limit at the value 0 line.
                    instance.Scale = Math.Round(Math.Pow(10, conversion.Gain / 20), 5);
                    if (instance.Scale > 1)
                        instance.Scale = 1;
                    instance.UpdateCalculations(true);
                }
            }
        }
        /// <summary>
        /// Clearing both flags makes the move and release handlers ignore the gesture from here on.
        /// </summary>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            CreatingZoomWindow = false;
            MovingControlPoint = false;
        }
        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            CreatingZoomWindow = false;
            MovingControlPoint = false;
        }
        private bool IsPointInGraph(Point pt)
        {
            // Edges count as inside.
            if (pt.X >= TopLeft.X && pt.X <= BottomRight.X &&
                pt.Y >= TopLeft.Y && pt.Y <= BottomRight.Y)
            {
                return true;
            }
            return false;
        }
        private Point FixPointToBounds(Point pt)
        {
            //Flatten to borders of graph
            if (pt.X <= (int)TopLeft.X) { pt.X = (int)TopLeft.X; }
            if (pt.X >= (int)BottomRight.X) { pt.X = (int)BottomRight.X; }
            if (pt.Y <= (int)TopLeft.Y) { pt.Y = (int)TopLeft.Y; }
            if (pt.Y >= (int)BottomRight.Y) { pt.Y = (int)BottomRight.Y; }

            return pt;
        }
        #endregion
        #region Context Button Click Handler

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // user is at default zoom + there are no more zooms in stack
            if (MaxFreq == MainZoom.TopLevel.MaxFreq &&
                      MinFreq == MainZoom.TopLevel.MinFreq &&
                      MaxPhase == MainZoom.TopLevel.MaxY &&
                      MinPhase == MainZoom.TopLevel.MinY)
            {
                DisableShiftButtons();
                return;
            }

            if (MainZoom.ZoomStack.Count > 0)
            {
                // Restores the view saved by the most recent zoom; once the stack is empty the pan
                // buttons are hidden because panning is sized by the deepest zoom.
                var zoom = MainZoom.ZoomStack.Pop();
                {
                    MaxFreq = (int)zoom.MaxFreq;
                    MinFreq = (int)zoom.MinFreq;
                    MaxPhase = zoom.MaxY;
                    MinPhase = zoom.MinY;

                    // this is the deepest zoom, so we don't want them shifting around outside this boundary
                    if (MainZoom.ZoomStack.Count == 0)
                    {
                        DisableShiftButtons();
                    }
                }
            }
                
            else
            // zoom out and don't change zoom window dimensions
            {
                // With no saved views left but a different current view, the full view is restored
                // directly.
                MaxFreq = (int)MainZoom.TopLevel.MaxFreq;
                MinFreq = (int)MainZoom.TopLevel.MinFreq;
                MaxPhase = MainZoom.TopLevel.MaxY;
                MinPhase = MainZoom.TopLevel.MinY;
            }

            RedrawGraph();
        }

        #endregion

        /// <summary>
        /// True when the point lies strictly within radius pixels of any control point center.
        /// </summary>
        private bool IsControlPoint(Point pt)
        {
            foreach (ControlPoint cp in ControlPoints)
            {
                double distance = Math.Sqrt(Math.Pow(pt.Y - cp.Center.Y, 2) + Math.Pow(pt.X - cp.Center.X, 2));
                if (distance < radius)
                {
                    return true;
                }
            }
            return false;
        }
        private void SetDraggingControlPoint(Point pt)
        {
            // The loop does not stop at the first hit, so when points overlap the last matching
            // one in the list is dragged.
            for (int i = 0; i < ControlPoints.Count; i++)
            {
                ControlPoint cp = ControlPoints[i];
                double distance = Math.Sqrt(Math.Pow(pt.Y - cp.Center.Y, 2) + Math.Pow(pt.X - cp.Center.X, 2));
                if (distance < radius)
                {
                    MovingPoint = cp.Index;
                }
            }
        }
        private void DrawControlPoint(int number, Point center)
        {
            Ellipses[number].Visibility = Visibility.Visible;
            // Offsets by radius + 1, which is 8, half the 16-pixel ellipse, so it is centered on
            // the point.
            Ellipses[number].Margin = new Thickness(center.X - radius - 1, center.Y - radius - 1, 0, 0);
        }
        /// <summary>
        /// Builds a hidden canvas with a tooltip, a 16-pixel ellipse and its 1-based number, and
        /// adds it to Ellipses and MainGrid; Ellipses must already exist, as set by ResetGraph.
        /// </summary>
        public void NewCanvas(IInstance inst)
        {
            Canvas cp = new Canvas()
            {
                Visibility = Visibility.Hidden,
                ToolTip = new ToolTip()
                {
                    Content = new TextBlock()
                    {
                        Text = string.Format("Graph {0}", inst.Instance)
                    }
                }
            };
            // OnRender colors filter i with Coloring.GetColor(i), so the ellipse matches its curve
            // when inst.Instance equals the filter index plus 1.
            Color eColor = Coloring.GetColor(inst.Instance - 1);
            var el = new Ellipse()
            {
                Fill = new SolidColorBrush(eColor),
                Height = 16,
                Width = 16,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            cp.Children.Add(el);
            var txtblk = new TextBlock()
            {
                Text = (Ellipses.Count + 1).ToString(),
                Foreground = new SolidColorBrush(Coloring.Invert(eColor)),
                Margin = ((Ellipses.Count + 1) < 10) ? new Thickness(5, 0, 0, 0) : new Thickness(2, 0, 0, 0)
            };
            cp.Children.Add(txtblk);
            Ellipses.Add(cp);
            MainGrid.Children.Add(cp);
        }
        public void ClearCanvas()
        {
            if (Ellipses != null)
            {
                foreach (Canvas cp in Ellipses)
                {
                    MainGrid.Children.Remove(cp);
                }
                Ellipses.Clear();
            }
        }
        /// <summary>
        /// Each pan button moves the view by one full window in its direction.
        /// </summary>
        private void ImgRight_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShiftZoomX(xShift);
        }

        private void imgLeft_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShiftZoomX(-xShift);
        }

        private void imgDown_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShiftZoomY(-yShift);
        }

        private void imgUp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShiftZoomY(yShift);
        }

        /// <summary>
        /// Shifts both bounds by xShift decades. Past the top, MaxFreq is pinned and the window
        /// narrows: 1000-10000 shifted right by 1 with a 24000 limit becomes 10000-24000. Past the
        /// bottom, MinFreq is pinned and MaxFreq set one window above it: 10-100 shifted left with
        /// a limit of 1 becomes 1-10.
        /// </summary>
        public void ShiftZoomX(double xShift)
        {
            var potentialMaxFreq = Math.Pow(10, Math.Log10(MaxFreq) + xShift);
            var potentialMinFreq = Math.Pow(10, Math.Log10(MinFreq) + xShift);

            if (potentialMaxFreq >= MainZoom.TopLevel.MaxFreq)
            {
                MaxFreq = (int)MainZoom.TopLevel.MaxFreq;
                if (potentialMinFreq < MaxFreq)
                {
                    MinFreq = (int)potentialMinFreq;
                }
            }
            else if (potentialMinFreq <= MainZoom.TopLevel.MinFreq)
            {
                MinFreq = (int)MainZoom.TopLevel.MinFreq;
                MaxFreq = (int)Math.Pow(10, Math.Log10(MinFreq) + Math.Abs(xShift));
            }
            else
            {
                MaxFreq = (int)potentialMaxFreq;
                MinFreq = (int)potentialMinFreq;
            }

            RedrawGraph();
        }
        
        /// <summary>
        /// Shifts both bounds by yShift degrees, keeping the window size when it hits the ±180
        /// limits. From 0-90 moving up by 90 it becomes 90-180; from -90-0 moving down (yShift -90)
        /// it becomes -180 to -90.
        /// </summary>
        public void ShiftZoomY(double yShift)
        {
            var potentialMaxPhase = MaxPhase + yShift;
            var potentialMinPhase = MinPhase + yShift;

            if (potentialMaxPhase >= 180)
            {
                potentialMaxPhase = 180;
                potentialMinPhase = potentialMaxPhase - yShift;
            }
            else if (potentialMinPhase <= -180)
            {
                potentialMinPhase = -180;
                potentialMaxPhase = potentialMinPhase - yShift;
            }
            
            MaxPhase = potentialMaxPhase;
            MinPhase = potentialMinPhase;

            RedrawGraph();
        }

        /// <summary>
        /// Hides the four pan buttons.
        /// </summary>
        private void DisableShiftButtons()
        {
            imgUp.Visibility = Visibility.Hidden;
            imgDown.Visibility = Visibility.Hidden;
            imgLeft.Visibility = Visibility.Hidden;
            imgRight.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the four pan buttons after a zoom.
        /// </summary>
        private void EnableShiftButtons()
        {
            imgUp.Visibility = Visibility.Visible;
            imgDown.Visibility = Visibility.Visible;
            imgLeft.Visibility = Visibility.Visible;
            imgRight.Visibility = Visibility.Visible;
        }
        #endregion
    }
}
