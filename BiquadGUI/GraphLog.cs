/*
 * Renders the plot in OnRender from each FilterPlot's YAxisValues, an array indexed by whole
 * hertz. It maps between pixels and (frequency, gain) through ConvertToScreen and
 * ConvertFromScreen, which both depend on Max (the size captured at the last render) and on the
 * current view bounds. ResetGraph has to run before filters and handles are added, since it
 * creates the lists and the top-level zoom. A left press either grabs a handle or starts a zoom
 * box; the release writes Fc and Gain, or Scale, back to the instance, or pushes a new view.
 * Ellipses, Filters and ControlPoint.Index share one index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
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
    /// Magnitude plot of the biquad popup, the counterpart of PhaseLog: log frequency axis from
    /// MinFreq to MaxFreq, dB axis, one curve per filter plus the red composite (the sum of the dB
    /// curves, i.e. the cascade), a handle per filter that is dragged to set Fc and gain (or a
    /// scalar's scale), a drag box to zoom in and the context menu to zoom out.
    /// </summary>
    public partial class GraphLog : UserControl
    {
        /// <summary>
        /// SampleRate reads CurrentRate through these two, and ResetGraph reads SampleRate, so both
        /// must be set before the first reset.
        /// </summary>
        public IPropertyAccess PropAccess { get; set; }
        public string ComponentName { get; set; }
        public List<ControlPoint> ControlPoints { get; set; }
        public List<FilterPlot> Filters { get; set; }
        /// <summary>
        /// Handle canvases hosted in MainGrid: ResetGraph creates the list, NewCanvas fills it and
        /// ClearCanvas empties it.
        /// </summary>
        public List<Canvas> Ellipses;

        /// <summary>
        /// Whole-hertz bounds of the current view; they are also the index range OnRender and
        /// DrawCurve read from YAxisValues, so each curve needs at least MaxFreq + 1 entries.
        /// </summary>
        public int MinFreq { get; set; }
        public int MaxFreq { get; set; }
        private double MinGain { get; set; }
        private double MaxGain { get; set; }

        private const int DEFAULT_RATE = 48000;
        private const int radius = 7;
        /// <summary>
        /// Margin in pixels on every side of the plot area, where the axis labels sit.
        /// </summary>
        private const double BORDERWIDTH = 55;
        private const int fontSize = 14;
        // Default view: -36..+24 dB holds the gain range the grid allows by default (-24..12).
        private const double TOP_GAIN = 24;
        private const double BOTTOM_GAIN = -36;
        private const double GAIN_GRID = 6;

        private Brush blackBrush = new SolidColorBrush(Colors.Black);
        private Brush whiteBrush = new SolidColorBrush(Colors.White);
        private Pen redPen = new Pen(new SolidColorBrush(Colors.Red), 3);

        /// <summary>
        /// Static, so a drag or zoom box in progress is seen by every GraphLog instance.
        /// </summary>
        public static bool MovingControlPoint = false;
        public static bool CreatingZoomWindow = false;
        /// <summary>
        /// Index into Filters and Ellipses of the dragged handle, or -1 when the press hit none.
        /// </summary>
        public int MovingPoint;
        /// <summary>
        /// Control size at the last render; conversions done before the first render work on a
        /// zero-sized plot.
        /// </summary>
        public Point Max;
        public Point zoomMouseDown;
        /// <summary>
        /// TopLevel holds the full view, and ZoomStack the views to return to on zoom out.
        /// </summary>
        private Zoom MainZoom;
        /// <summary>
        /// View spans recorded by SetBounds, in decades and dB, used as the pan step of the arrow
        /// images.
        /// </summary>
        private double xShift;
        private double yShift;

        private bool showComposite;
        public bool ShowComposite
        {
            get { return showComposite; }
            set
            {
                // Redraws only on a real change; the constructor's true counts as one because the
                // field starts false.
                var change = showComposite != value;
                showComposite = value;
                if (change)
                {
                    RedrawGraph();
                }
            }
        }

        public GraphLog()
        {
            InitializeComponent();
            ShowComposite = true;
        }

        public double SampleRate
        {
            get
            {
                // The stored rate is matched by name against the enum, and any unmatched text
                // yields 48000.
                var currentRate = PropAccess.GetPropertyValue(ComponentName, "CurrentRate");
                foreach (SampleRateSupport.SampleRate enumerated in Enum.GetValues(typeof(SampleRateSupport.SampleRate)))
                {
                    if (currentRate.Equals(enumerated.ToString()))
                    {
                        return Convert.ToDouble(SampleRateSupport.GetRateValue(enumerated));
                    }
                }
                return DEFAULT_RATE;
            }
        }

        public void ResetGraph()
        {
            // ClearCanvas runs before Ellipses is replaced so the old handles leave MainGrid.
            MainZoom = new Zoom();
            Filters = new List<FilterPlot>();
            ClearCanvas();
            Ellipses = new List<Canvas>();
            ControlPoints = new List<ControlPoint>();
            CreatingZoomWindow = false;
            MovingControlPoint = false;

            MaxGain = TOP_GAIN;
            MinGain = BOTTOM_GAIN;
            // The full view starts at 1 Hz, since the logarithmic axis cannot show 0, and ends at
            // half the sample rate: 48000 gives 1..24000 Hz.
            MinFreq = 1;
            MaxFreq = (int)SampleRate / 2;
            MainZoom.TopLevel = new SingleZoom { MaxFreq = MaxFreq, MinFreq = MinFreq, MaxY = MaxGain, MinY = MinGain };
        }

        public void RedrawGraph()
        {
            // When hidden nothing is queued; the next render once visible uses the current state.
            if (IsVisible)
                InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Max is refreshed first so every conversion below uses the current size.
            Max = new Point(ActualWidth, ActualHeight);
            if (ActualWidth <= 0 || ActualHeight <= 0)
            {
                return;
            }

            // The handle list is rebuilt on each render, and the mouse hit test uses the list of
            // the last render.
            ControlPoints = new List<ControlPoint>();
            if (Ellipses != null)
            {
                // All handles are hidden here; only those of visible filters are shown again at
                // the end.
                foreach (Canvas e in Ellipses) { e.Visibility = Visibility.Hidden; }
            }

            DrawBackground(dc);
            if (Filters == null || Filters.Count == 0)
            {
                return;
            }

            // The composite adds every filter's dB curve, hidden ones included, as PhaseLog does.
            double[] composite = new double[Filters[0].YAxisValues.Length];
            // The composite array is sized from the first filter, and only frequencies inside the
            // view are summed, so entries outside it stay 0 and are never drawn.
            for (int i = 0; i < Filters.Count; i++)
            {
                FilterPlot filter = Filters[i];
                for (int f = MinFreq; f <= MaxFreq; f++)
                {
                    composite[f] += filter.YAxisValues[f];
                }
                if (!filter.Visible)
                {
                    continue;
                }

                // The curve color follows the filter's position in Filters.
                DrawCurve(dc, new Pen(new SolidColorBrush(Coloring.GetColor(i)), 3), filter.YAxisValues);

                bool valid;
                Point cp;
                var biquad = filter.Instance as BiquadInstance;
                if (biquad != null)
                {
                    // A handle outside the view is clamped to the border and is still added.
                    cp = ConvertToScreen(biquad.Fc, biquad.Gain, out valid);
                }
                else if (filter.Instance is ScalarInstance)
                {
                    // A scalar's handle sits mid-plot at its gain, and moves only vertically.
                    cp = ConvertToScreen(MinFreq, filter.YAxisValues[MinFreq], out valid);
                    // The X is (width - border) / 2 in whole pixels: a 655-pixel-wide control
                    // gives (655 - 55) / 2 = 300.
                    cp.X = (int)(((int)Max.X - (int)BORDERWIDTH) / 2);
                }
                else
                {
                    // Any other instance type aborts the whole render.
                    throw new Exception("Control Point cannot be drawn for " + filter.Instance.ComponentName + ", " + filter.Instance.InstanceName);
                }
                ControlPoints.Add(new ControlPoint() { Center = cp, Index = i });
            }

            if (ShowComposite)
            {
                // Drawn after the single curves so it lies on top of them.
                DrawCurve(dc, redPen, composite);
            }

            foreach (var cp in ControlPoints)
            {
                // The offset of radius + 1 = 8 centers the 16-pixel ellipse on the point; the
                // mouse move handler uses the same 8.
                Ellipses[cp.Index].Visibility = Visibility.Visible;
                Ellipses[cp.Index].Margin = new Thickness(cp.Center.X - radius - 1, cp.Center.Y - radius - 1, 0, 0);
            }
        }

        private void DrawCurve(DrawingContext dc, Pen pen, double[] gains)
        {
            // Takes one sample per whole hertz. A segment is drawn when either end lies inside the
            // view, so a curve leaving the plot runs along the border. Equal consecutive points
            // are skipped; they are common at high frequencies, where many hertz share one pixel.
            var prev = ConvertToScreen(MinFreq, gains[MinFreq], out bool prevValid);
            for (int f = MinFreq + 1; f <= MaxFreq; f++)
            {
                var curr = ConvertToScreen(f, gains[f], out bool currValid);
                if ((prevValid || currValid) && prev != curr)
                {
                    dc.DrawLine(pen, prev, curr);
                }
                prev = curr;
                prevValid = currValid;
            }
        }

        private FormattedText Text(string s, double size)
        {
            return new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Times New Roman"), size, whiteBrush);
        }

        /// <summary>
        /// Black plot with axis labels, a line at every decade (thick) and at 2..9 times it (thin,
        /// labelled when the view spans no more than a decade or so), and a dB line every 6 dB (or
        /// a tenth of the range when zoomed in further).
        /// </summary>
        private void DrawBackground(DrawingContext dc)
        {
            double bottom = Max.Y - BORDERWIDTH;
            double right = Max.X - BORDERWIDTH;
            dc.DrawRectangle(blackBrush, null, new Rect(0, 0, ActualWidth, ActualHeight));
            dc.DrawText(Text("Frequency (Hz)", fontSize), new Point(Max.X / 2, Max.Y - 28));
            // A 270-degree rotation maps a point (x, y) of the rotated frame to (y, -x) on screen,
            // so (-H/2 - 28, 0) puts the text at the left edge, 28 pixels below mid-height,
            // reading upward.
            dc.PushTransform(new RotateTransform(270));
            dc.DrawText(Text("Gain (dB)", fontSize), new Point(-Max.Y / 2 - 28, 0));
            dc.Pop();

            // True when the view spans at most 1.5 decades: 100..3000 Hz (about 1.48) labels every
            // line, while the full 1..24000 Hz (about 4.38) labels only the decades.
            bool fewDecades = Math.Log10(MaxFreq) - Math.Log10(MinFreq) <= 1.5;
            // Exponents 0..6 offer lines from 1 Hz to 9 MHz; those outside the view are skipped.
            for (int exponent = 0; exponent < 7; exponent++)
            {
                int decade = (int)Math.Pow(10, exponent);
                for (int i = 1; i < 10; i++)
                {
                    int f = decade * i;
                    if (f < MinFreq || f > MaxFreq)
                        continue;
                    double x = ConvertToScreen(f, MaxGain, out bool valid).X;
                    dc.DrawLine(new Pen(whiteBrush, i == 1 ? 2 : 1), new Point(x, BORDERWIDTH), new Point(x, bottom));
                    if (i == 1 || fewDecades)
                    {
                        // Thousands get a k suffix: 2000 becomes "2k" and 20000 becomes "20k".
                        string label = f >= 1000 ? (f / 1000.0).ToString(CultureInfo.CurrentCulture) + "k" : f.ToString();
                        // Shifts the label left by about half its width: "20k" moves 3 * 14 / 4 =
                        // 10 pixels in integer arithmetic.
                        dc.DrawText(Text(label, fontSize), new Point(x - label.Length * fontSize / 4, bottom + 5));
                    }
                }
            }

            double range = MaxGain - MinGain;
            // Ranges over 72 dB use a tenth of the range, ranges over 6 dB use 6 dB, and smaller
            // ones a sixth: the default 60 dB gets 6 dB steps, and a 3 dB view gets 0.5 dB steps.
            double step = range / GAIN_GRID > 12 ? range / 10 : (range > GAIN_GRID ? GAIN_GRID : range / 6);
            // Starts at the first multiple of step at or above MinGain: -36 with step 6 stays -36,
            // while -35 becomes -30.
            for (double g = Math.Ceiling(MinGain / step) * step; g <= MaxGain; g += step)
            {
                double y = ConvertToScreen(MinFreq, g, out bool valid).Y;
                // The 0 dB line is two pixels thick; the tolerance absorbs the rounding of the
                // repeated additions.
                dc.DrawRectangle(whiteBrush, null, new Rect(BORDERWIDTH, y, right - BORDERWIDTH, Math.Abs(g) < 1e-9 ? 2 : 1));
                dc.DrawText(new FormattedText(Math.Round(g, 1).ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Times New Roman"), fontSize, whiteBrush) { TextAlignment = TextAlignment.Right },
                    new Point(BORDERWIDTH - 4, y - 7));
            }
        }

        /// <summary>
        /// Frequency maps logarithmically onto the plot width and gain linearly onto its height.
        /// Points outside are clamped to the border and flagged invalid.
        /// </summary>
        public Point ConvertToScreen(double freq, double gain, out bool valid)
        {
            valid = true;
            double xPixels = Max.X - 2 * BORDERWIDTH;
            double yPixels = Max.Y - 2 * BORDERWIDTH;
            // Worked example with a 655 x 410 control over 1..24000 Hz and -36..24 dB: 1000 Hz
            // gives 3 / 4.38 * 545 + 55, about 428, and 0 dB gives 24 / 60 * 300 + 55 = 175.
            double x = (Math.Log10(freq) - Math.Log10(MinFreq)) / (Math.Log10(MaxFreq) - Math.Log10(MinFreq)) * xPixels + BORDERWIDTH;
            double y = (MaxGain - gain) / (MaxGain - MinGain) * yPixels + BORDERWIDTH;
            // The NaN checks catch results such as the logarithm of a negative frequency; a
            // frequency of 0 gives negative infinity, which the same test clamps.
            if (double.IsNaN(x) || x < BORDERWIDTH) { valid = false; x = BORDERWIDTH; }
            if (x > Max.X - BORDERWIDTH) { valid = false; x = Max.X - BORDERWIDTH; }
            if (double.IsNaN(y) || y < BORDERWIDTH) { valid = false; y = BORDERWIDTH; }
            if (y > Max.Y - BORDERWIDTH) { valid = false; y = Max.Y - BORDERWIDTH; }
            // Truncated to whole pixels, which is why DrawCurve meets repeated points.
            return new Point((int)x, (int)y);
        }

        /// <summary>
        /// The inverse of ConvertToScreen, without clamping; X and Y keep the raw pixels.
        /// </summary>
        public Coordinate ConvertFromScreen(double x, double y)
        {
            double xPixels = Max.X - 2 * BORDERWIDTH;
            double yPixels = Max.Y - 2 * BORDERWIDTH;
            double logMin = Math.Log10(MinFreq);
            return new Coordinate
            {
                X = x,
                Y = y,
                Frequency = Math.Pow(10, logMin + (x - BORDERWIDTH) / xPixels * (Math.Log10(MaxFreq) - logMin)),
                Gain = MaxGain - (y - BORDERWIDTH) / yPixels * (MaxGain - MinGain)
            };
        }

        #region Zoom
        public void SetBounds(Point down_loc, Point up_loc)
        {
            Coordinate a = ConvertFromScreen(down_loc.X, down_loc.Y);
            Coordinate b = ConvertFromScreen(up_loc.X, up_loc.Y);
            // The corners may come in any order; the frequencies are truncated to whole hertz.
            int maxFreqNew = (int)Math.Max(a.Frequency, b.Frequency);
            int minFreqNew = (int)Math.Min(a.Frequency, b.Frequency);
            double maxGainNew = Math.Max(a.Gain, b.Gain);
            double minGainNew = Math.Min(a.Gain, b.Gain);

            // A box spanning 4 Hz or less (e.g. 1000..1004), or under 0.5 dB after rounding to a
            // tenth, leaves the view unchanged.
            if (minFreqNew + 4 >= maxFreqNew || Math.Abs(Math.Round(maxGainNew, 1) - Math.Round(minGainNew, 1)) < 0.5)
            {
                MessageBox.Show("Cannot zoom any further", "Maximum Zoom", MessageBoxButton.OK);
                return;
            }

            // The current view is pushed before it changes so ZoomOut_Click can return to it.
            MainZoom.ZoomStack.Push(new SingleZoom { MaxFreq = MaxFreq, MinFreq = MinFreq, MaxY = MaxGain, MinY = MinGain });
            MaxFreq = maxFreqNew;
            // Kept at 1 Hz or more because the axis takes logarithms.
            MinFreq = Math.Max(minFreqNew, 1);
            MaxGain = maxGainNew;
            MinGain = minGainNew;
            // A box over 100..1000 Hz gives xShift 1, so the right arrow moves the view to
            // 1000..10000 Hz.
            xShift = Math.Log10(MaxFreq) - Math.Log10(MinFreq);
            yShift = MaxGain - MinGain;
            SetShiftButtons(Visibility.Visible);
            RedrawGraph();
        }

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Pops the last view, or falls back to the full view when the stack is already empty.
            SingleZoom zoom = MainZoom.ZoomStack.Count > 0 ? MainZoom.ZoomStack.Pop() : MainZoom.TopLevel;
            MaxFreq = (int)zoom.MaxFreq;
            MinFreq = (int)zoom.MinFreq;
            MaxGain = zoom.MaxY;
            MinGain = zoom.MinY;
            // The arrows hide once no earlier view remains to return to.
            if (MainZoom.ZoomStack.Count == 0)
            {
                SetShiftButtons(Visibility.Hidden);
            }
            RedrawGraph();
        }

        /// <summary>
        /// Pans by a whole view width (in decades) within the top-level frequency range.
        /// </summary>
        public void ShiftZoomX(double shift)
        {
            double span = Math.Log10(MaxFreq) - Math.Log10(MinFreq);
            double logMin = Math.Log10(MinFreq) + shift;
            // Clamps so the view stays inside the full range: with 1..24000 Hz, shifting a
            // 1000..10000 view right gives about 2400..24000 rather than 10000..100000. Truncation
            // to whole hertz can shorten the span slightly.
            logMin = Math.Max(Math.Log10(MainZoom.TopLevel.MinFreq), Math.Min(logMin, Math.Log10(MainZoom.TopLevel.MaxFreq) - span));
            MinFreq = (int)Math.Pow(10, logMin);
            MaxFreq = (int)Math.Pow(10, logMin + span);
            RedrawGraph();
        }

        /// <summary>
        /// Pans by a whole view height within the top-level gain range.
        /// </summary>
        public void ShiftZoomY(double shift)
        {
            double span = MaxGain - MinGain;
            // With the full -36..24 dB and a 6 dB view, repeated up shifts stop at 18..24 dB.
            MinGain = Math.Max(MainZoom.TopLevel.MinY, Math.Min(MinGain + shift, MainZoom.TopLevel.MaxY - span));
            MaxGain = MinGain + span;
            RedrawGraph();
        }

        private void ImgRight_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) { ShiftZoomX(xShift); }
        private void imgLeft_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { ShiftZoomX(-xShift); }
        private void imgDown_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { ShiftZoomY(-yShift); }
        private void imgUp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) { ShiftZoomY(yShift); }

        private void SetShiftButtons(Visibility v)
        {
            // Shown by SetBounds and hidden by ZoomOut_Click.
            imgUp.Visibility = imgDown.Visibility = imgLeft.Visibility = imgRight.Visibility = v;
        }
        #endregion

        #region Mouse
        private bool IsPointInGraph(Point pt)
        {
            return pt.X >= BORDERWIDTH && pt.X <= Max.X - BORDERWIDTH && pt.Y >= BORDERWIDTH && pt.Y <= Max.Y - BORDERWIDTH;
        }

        private Point FixPointToBounds(Point pt)
        {
            pt.X = Math.Min(Math.Max(pt.X, BORDERWIDTH), Max.X - BORDERWIDTH);
            pt.Y = Math.Min(Math.Max(pt.Y, BORDERWIDTH), Max.Y - BORDERWIDTH);
            return pt;
        }

        /// <summary>
        /// Only the equalizers and shelves have a gain to drag; other biquads stay on the 0 dB row
        /// and a scalar stays mid-plot and below 0 dB (scale 1).
        /// </summary>
        private Point ConstrainHandle(Point mouse)
        {
            // Only Equalizer (Q Factor), Equalizer (Bandwidth), Bass Shelf and Treble Shelf
            // biquads move in gain; any other biquad is pinned to the 0 dB row.
            var biquad = Filters[MovingPoint].Instance as BiquadInstance;
            if (biquad != null && !biquad.FilterType.Equals("Equalizer (Q Factor)") && !biquad.FilterType.Equals("Equalizer (Bandwidth)") &&
                !biquad.FilterType.Equals("Bass Shelf") && !biquad.FilterType.Equals("Treble Shelf"))
            {
                mouse.Y = ConvertToScreen(MinFreq, 0, out bool flag).Y;
            }
            if (Filters[MovingPoint].Instance is ScalarInstance)
            {
                // Same X as the scalar handle gets in OnRender.
                mouse.X = (int)(((int)Max.X - (int)BORDERWIDTH) / 2);
                // Screen y grows downward, so the larger y keeps the handle at or below 0 dB, i.e.
                // a scale of at most 1.
                mouse.Y = Math.Max(mouse.Y, ConvertToScreen(MinFreq, 0, out bool flag).Y);
            }
            return mouse;
        }

        private string HandleText(Coordinate c)
        {
            // A scalar shows its gain as the linear factor 10^(dB/20), so -6 dB reads 0.50119; a
            // biquad shows whole hertz and dB to two places.
            return Filters[MovingPoint].Instance is ScalarInstance
                ? string.Format("Scale = {0}", Math.Round(Math.Pow(10, c.Gain / 20), 5))
                : string.Format("({0}, {1})", (int)c.Frequency, Math.Round(c.Gain, 2));
        }

        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            zoomMouseDown = e.GetPosition(this);
            // Capture keeps move and release events coming while the pointer is outside the
            // control.
            CaptureMouse();
            MovingPoint = -1;
            // Hit test against the handle centers of the last render, within a radius of 7 pixels.
            foreach (ControlPoint cp in ControlPoints)
            {
                // When handles overlap, the last one wins, as in PhaseLog.
                if ((zoomMouseDown - cp.Center).Length < radius)
                    MovingPoint = cp.Index;
            }

            // A handle is grabbed only when the press is inside the plot area; any other press
            // starts a zoom box from the press point clamped into the plot.
            if (IsPointInGraph(zoomMouseDown) && MovingPoint >= 0)
            {
                MovingControlPoint = true;
                ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                ((TextBlock)tt.Content).Text = HandleText(ConvertFromScreen(zoomMouseDown.X, zoomMouseDown.Y));
                tt.IsEnabled = true;
                tt.IsOpen = true;
                tt.PlacementTarget = Ellipses[MovingPoint];
                tt.Placement = PlacementMode.Relative;
            }
            else
            {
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
            // Clamped into the plot so neither the box nor the handle leaves it.
            Point mouse = FixPointToBounds(e.GetPosition(this));
            if (CreatingZoomWindow)
            {
                Canvas.SetLeft(selectionBox, Math.Min(zoomMouseDown.X, mouse.X));
                Canvas.SetTop(selectionBox, Math.Min(zoomMouseDown.Y, mouse.Y));
                selectionBox.Width = Math.Abs(mouse.X - zoomMouseDown.X);
                selectionBox.Height = Math.Abs(mouse.Y - zoomMouseDown.Y);
            }
            else if (MovingControlPoint)
            {
                mouse = ConstrainHandle(mouse);
                // Offset by radius + 1 = 8, as in OnRender, to center the ellipse on the pointer.
                Ellipses[MovingPoint].Margin = new Thickness(mouse.X - 8, mouse.Y - 8, 0, 0);
                ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                ((TextBlock)tt.Content).Text = HandleText(ConvertFromScreen(mouse.X, mouse.Y));
                Point p = e.GetPosition(Ellipses[MovingPoint]);
                tt.HorizontalOffset = p.X;
                // Places the tooltip at the pointer, one text height above it.
                tt.VerticalOffset = p.Y - ((TextBlock)tt.Content).ActualHeight;
            }
        }

        private void UserControl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point up = FixPointToBounds(e.GetPosition(this));
            if (CreatingZoomWindow)
            {
                CreatingZoomWindow = false;
                ReleaseMouseCapture();
                selectionBox.Visibility = Visibility.Hidden;
                // A click without movement does not zoom.
                if (zoomMouseDown != up)
                {
                    SetBounds(zoomMouseDown, up);
                }
            }
            if (MovingControlPoint)
            {
                MovingControlPoint = false;
                ReleaseMouseCapture();
                ToolTip tt = (ToolTip)Ellipses[MovingPoint].ToolTip;
                tt.IsOpen = false;
                tt.IsEnabled = false;

                // The value comes from the release position, passed through the same constraint as
                // the drag. Fc is truncated to whole hertz and Gain is rounded to 0.01 dB.
                Coordinate c = ConvertFromScreen(up.X, ConstrainHandle(up).Y);
                var biquad = Filters[MovingPoint].Instance as BiquadInstance;
                if (biquad != null)
                {
                    biquad.Fc = (int)c.Frequency;
                    biquad.Gain = Math.Round(c.Gain, 2);
                    biquad.UpdateCalculations(true);
                }
                var scalar = Filters[MovingPoint].Instance as ScalarInstance;
                if (scalar != null)
                {
                    // Converts dB to a linear scale capped at 1: 0 dB gives 1, and -6 dB gives
                    // 0.50119.
                    scalar.Scale = Math.Min(1, Math.Round(Math.Pow(10, c.Gain / 20), 5));
                    scalar.UpdateCalculations(true);
                }
            }
            // Runs on every release, including one that neither dragged nor zoomed.
            ReleaseMouseCapture();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // With both flags cleared, a later release applies nothing.
            CreatingZoomWindow = false;
            MovingControlPoint = false;
        }

        private void UserControl_LostFocus(object sender, RoutedEventArgs e)
        {
            // Same reset when focus is lost.
            CreatingZoomWindow = false;
            MovingControlPoint = false;
        }
        #endregion

        #region Handles
        /// <summary>
        /// Adds the handle of the next filter; BiquadGrapher calls it once per graphed filter, in
        /// the order of Filters, so Ellipses[i] belongs to Filters[i].
        /// </summary>
        public void NewCanvas(IInstance inst)
        {
            // BiquadGrapher calls this on every graph; a filter already plotted keeps its handle.
            if (Ellipses.Count >= Filters.Count)
                return;
            // The color comes from inst.Instance - 1, while the number on the circle is the
            // handle's position in Ellipses, counted from 1.
            Color eColor = Coloring.GetColor(inst.Instance - 1);
            Canvas cp = new Canvas()
            {
                Visibility = Visibility.Hidden,
                ToolTip = new ToolTip() { Content = new TextBlock() { Text = string.Format("Graph {0}", inst.Instance) } }
            };
            cp.Children.Add(new Ellipse()
            {
                Fill = new SolidColorBrush(eColor),
                Height = 16,
                Width = 16,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left
            });
            // One-digit numbers are indented 5 pixels and two-digit ones 2, so they sit inside the
            // 16-pixel circle.
            cp.Children.Add(new TextBlock()
            {
                Text = (Ellipses.Count + 1).ToString(),
                Foreground = new SolidColorBrush(Coloring.Invert(eColor)),
                Margin = ((Ellipses.Count + 1) < 10) ? new Thickness(5, 0, 0, 0) : new Thickness(2, 0, 0, 0)
            });
            Ellipses.Add(cp);
            // The canvas joins MainGrid hidden; OnRender positions it through its Margin and shows
            // it.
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
                // ResetGraph replaces the emptied list right after this call.
                Ellipses.Clear();
            }
        }
        #endregion
    }
}
