/*
 * Draws a gain-versus-input chart into an off-screen bitmap, where gain is output minus input. The
 * chart spans input -124 to 12 and is framed between the panel's NegSatLevel and SatLevel.
 * Initialize records the layout, the curve points and the limits, then PrepareDCWithZoom runs
 * DrawGrid and then PlotDownGraph. That order matters because DrawGrid sets RcGraph, which
 * PlotDownGraph clips to and DrawThresholds spans. Gains beyond a limit are marked by orange lines
 * at that limit, built from PointSaturation records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DRCGUI
{
	public class CanvasDown
	{
		RightPanel rightPanel;
		/// <summary>
		/// Copies of the panel's limits taken at Initialize and used by GetValue; the grid reads
		/// rightPanel.SatLevel and NegSatLevel afresh instead.
		/// </summary>
		int saturation;
		int negSaturation;

		public int NGridSpacing, NMargin;
		public int NTexanWidth, NTexanHeight;
		public int NZoom;
		public int XTextSpacing, YTextSpacing;
        Point ptThresh1, ptThresh2;
		/// <summary>
		/// Curve points in (input, output) dB; the plotted gain is Y - X.
		/// </summary>
		Point ptTexStart, ptTexEnd;

		public Bitmap Map;
		public Graphics DCMem;
		public DownGraphFrm PThisForm2;
		public Rectangle RcCanvas;
		public Rectangle RcGraph;
        public int NFontSize;

		public void Initialize (object pthisTmp, int nGridSpacingTmp, int nMarginTmp, int nTexanWidthTmp,
			int nTexanHeightTmp, int nZoomDown, Point ptThresh1Tmp, Point ptThresh2Tmp,
			 int xTextSpacingTmp, int yTextSpacingTmp, Point ptStartTmp, Point ptEndTmp, RightPanel rp)
		{
			rightPanel = rp;
			saturation = rp.SatLevel;
			negSaturation = rp.NegSatLevel;
			PThisForm2 = (DownGraphFrm) pthisTmp;
			NZoom = nZoomDown;
			NTexanWidth = nTexanWidthTmp;
			NTexanHeight = nTexanHeightTmp;
			NGridSpacing = nGridSpacingTmp;
			NMargin = nMarginTmp;
			XTextSpacing = xTextSpacingTmp;
			YTextSpacing = yTextSpacingTmp;
			ptThresh1 = ptThresh1Tmp;
			ptThresh2 = ptThresh2Tmp;
			ptTexStart = ptStartTmp;
			ptTexEnd  = ptEndTmp;
            NFontSize = 14;

			PrepareDCWithZoom ();
		}

        /// <summary>
        /// Prepares device context with Zoom factor. To Get the desired zoom factor,
        /// Change properties, Device resolution
        /// </summary>
        void PrepareDCWithZoom()
        {
            // Sized as in Canvas, but both width and height return to their zoomed size because
            // the mapping divides width by NZoom. The grid is drawn without antialiasing;
            // PlotDownGraph switches to high quality and leaves its clip set on DCMem.
            int nTwiceMargin = NMargin * 2;
            NTexanWidth *= NZoom;
            NTexanHeight *= NZoom; ;
            NTexanWidth += nTwiceMargin;
            NTexanHeight += nTwiceMargin;

            Map = new Bitmap(NTexanWidth + nTwiceMargin, NTexanHeight + nTwiceMargin);

            DCMem = Graphics.FromImage((Image)Map);
            DCMem.SmoothingMode = SmoothingMode.None;
            DCMem.PixelOffsetMode = PixelOffsetMode.None;
            DCMem.Clear(Color.White);
            RcCanvas = new Rectangle(0, 0, NTexanWidth + nTwiceMargin, NTexanHeight + nTwiceMargin);
            NTexanWidth -= nTwiceMargin;
            NTexanHeight -= nTwiceMargin;

            DrawGrid(ref DCMem);
            PlotDownGraph(ref DCMem);
        }

        void DrawGrid (ref Graphics dc) {
			int y;
			DrawLeftAxis (ref dc);
			DrawTopLine (ref dc);
			DrawBottomLine (ref dc);
			DrawRightLine (ref dc);

			Pen grayPen;
			float [] dashValues = { 10, 10 };
			grayPen = new Pen (Color.Black, 1);
			grayPen.DashStyle = DashStyle.Dash;
			grayPen.DashPattern = dashValues;
			Pen blackPen = new Pen (Color.Black, 1);

			Point start, end;

			// Top-left is (-124, SatLevel) and bottom-right is (12, NegSatLevel) in pixels; the
			// size is positive only if NegSatLevel is below SatLevel.
			start = new Point (-124, rightPanel.SatLevel);
			end = new Point (12, rightPanel.NegSatLevel);
            TexasToIndiaWithZoom(ref start);
            TexasToIndiaWithZoom(ref end);
			RcGraph = new Rectangle (start.X, start.Y, 10, 10);
			RcGraph.Width = end.X - start.X;
			RcGraph.Height = end.Y - start.Y;

            // The step is half the limit's magnitude. SatLevel 24 with NegSatLevel -24 gives lines
            // at -24, -12, 0, 12, 24; SatLevel between -1 and 1 keeps 2, giving a step of 1.
            int savedSaturation = 2;
            if (rightPanel.SatLevel > 0 )
            {
                if ( rightPanel.SatLevel >= 2)
                    savedSaturation = rightPanel.SatLevel;
            }
            else
            {
                if ( rightPanel.SatLevel <= -2)
                    savedSaturation = -rightPanel.SatLevel;
            }
            y = rightPanel.NegSatLevel;

            int current;

            // A negative SatLevel of -2 or less uses its magnitude, so the step is always
            // positive.
            for (current = y; current <= rightPanel.SatLevel; current += savedSaturation/2)
            {
                start = new Point(-124, current);
                end = new Point(12, current);
                TexasToIndiaWithZoom(ref start);
                TexasToIndiaWithZoom(ref end);
                dc.DrawLine(grayPen, start, end);
            }
            y = -124;
            for (y = -124; y <= 12; y += 34)
            {
                start = new Point(y, rightPanel.SatLevel);
                end = new Point(y, rightPanel.NegSatLevel);
                TexasToIndiaWithZoom(ref start);
                TexasToIndiaWithZoom(ref end);
                dc.DrawLine(blackPen, start, end);
			}
			//// ---- Center Line Draws
			DrawCenterAxis (ref dc);
			DrawThresholds (ref dc);
			DrawTexts (ref dc);
			LabelBottomAxis (ref dc);
			LabelLeftAxis (ref dc);
		}

		void LabelBottomAxis (ref Graphics dc)
		{
			Point point;
			// Fixed data position, not tied to NegSatLevel, and a 16-point font instead of
			// NFontSize.
			point = new Point (-50, -60);
			TexasToIndiaWithZoom (ref point);
			Font font = new Font ("Tahoma", 16, FontStyle.Regular);
			SizeF size = dc.MeasureString ("Input dB", font);

			Rectangle rect = new Rectangle (point.X, point.Y, (int) size.Width + 1, (int) (size.Height + 1));
            StringFormat strFormat;
            strFormat = new StringFormat();
			strFormat.Alignment = StringAlignment.Far;
			dc.DrawString ("Input dB", font, Brushes.Black, rect, strFormat);
		}

		void LabelLeftAxis (ref Graphics dc)
		{
			Font font = new Font ("Tahoma", 16, FontStyle.Regular);
			Point point = new Point (-145, 25);
			TexasToIndiaWithZoom (ref point);
			SizeF size = dc.MeasureString ("Gain dB", font);

			RectangleF textRect = new RectangleF ((float) (point.X - 4), (float) point.Y, size.Width, size.Height);
			StringFormat strFormat;
			strFormat = new StringFormat ();
			strFormat.Alignment = StringAlignment.Far;
			// Rotating 270 then 90 makes a full turn, and the translation is undone afterwards, so
			// dc's transform is restored for later drawing.
			dc.TranslateTransform (textRect.Left + XTextSpacing, (textRect.Top + textRect.Bottom) / 2);
			dc.RotateTransform (270);
			RectangleF rect = new RectangleF (-textRect.Width / 2, -textRect.Height / 2, textRect.Width, textRect.Height);
			dc.DrawString ("Gain dB", font, Brushes.Black, rect, strFormat);
			dc.RotateTransform (90);
			dc.TranslateTransform (- (textRect.Left + XTextSpacing), - (textRect.Top + textRect.Bottom) / 2);
		}

		public void DrawTexts(ref Graphics dc)
		{
            string str;
            SizeF size;
            StringFormat strFormat;
            Font font = new Font("Tahoma", NFontSize, FontStyle.Regular);
            int y;
			// Labels go every 24 dB from NegSatLevel upward, e.g. -24, 0, 24; a value past
			// SatLevel is not printed.
			for (y = rightPanel.NegSatLevel; y <= rightPanel.SatLevel; y += 24)
            {
                Point start = new Point(-124, y);
                str = start.Y.ToString();
                TexasToIndiaWithZoom(ref start);
                size = dc.MeasureString(str, font);
                RectangleF rect = new RectangleF();

                rect.X = start.X - size.Width - XTextSpacing;
                rect.Y = start.Y;

                rect.Width = size.Width;
                rect.Height = size.Height;

                strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Far;
                dc.DrawString(str, font, Brushes.Black, rect, strFormat);
            }

			for (int x = -124; x <= 12; x += 34)
            {
                Point start = new Point(x, rightPanel.NegSatLevel);
                str = start.X.ToString();

                TexasToIndiaWithZoom(ref start);
                size = dc.MeasureString(str, font);
                RectangleF rect = new RectangleF();

                rect.X = start.X;
                rect.Y = start.Y + YTextSpacing;

                rect.Width = size.Width;
                rect.Height = size.Height;

                strFormat = new StringFormat();
                strFormat.Alignment = StringAlignment.Far;

                dc.DrawString(str, font, Brushes.Black, rect, strFormat);
			}
		}

		/// <summary>
		/// Draws two blue segments, start to threshold and threshold to end, each point mapped to
		/// (input, output - input) and clipped to RcGraph so parts beyond the limits are hidden.
		/// </summary>
		public void PlotDownGraph (ref Graphics dc) 
		{
            GraphicsPath path = new GraphicsPath();
            dc.SmoothingMode = SmoothingMode.HighQuality;
            dc.PixelOffsetMode = PixelOffsetMode.HighQuality;
            path.AddRectangle(RcGraph);
            dc.SetClip(path);
			Point ptBeg = new Point(0, 0);
			Point ptEnd = new Point(0, 0);
			Pen pen = new Pen (Color.Blue, 2);
            List<PointSaturation> start = new List<PointSaturation>();
            // GetValue tags each point with the limit its gain exceeds, or 0. Point is a struct,
            // so these entries keep the start point from before the adjustment below.
            start.Add(new PointSaturation(ptTexStart, GetValue(-ptTexStart.X + ptTexStart.Y)));
            start.Add(new PointSaturation(ptThresh1, GetValue(-ptThresh1.X + ptThresh1.Y)));
            start.Add(new PointSaturation(ptTexEnd, GetValue(-ptTexEnd.X + ptTexEnd.Y)));
            // A start on output -124 right of input -124 with in-range gain is extended along the
            // line through ptThresh1 to input -124. E.g. threshold (-40, -40), start (-100, -124):
            // slope 1.4, intercept 16, output -157.6 rounds to -158.
            if (ptTexStart.X > -124 && ptTexStart.Y == -124 && start[0].Saturation == 0)
            {
                ptTexStart.Y = GetY(ptThresh1, ptTexStart, -124);
                ptTexStart.X = -124;
            }
			ptBeg.X = ptTexStart.X;
			ptBeg.Y = - ptTexStart.X + ptTexStart.Y;
			ptEnd.X = ptThresh1.X;
			ptEnd.Y = - ptThresh1.X + ptThresh1.Y;
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
            dc.DrawLine(pen, ptBeg, ptEnd);
			ptBeg.X = ptThresh1.X;
			ptBeg.Y = - ptThresh1.X + ptThresh1.Y;
			ptEnd.X = ptTexEnd.X;
			ptEnd.Y = - ptTexEnd.X + ptTexEnd.Y;
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
            dc.DrawLine(pen, ptBeg, ptEnd);

            // Holds orange line endpoints in pairs. A clipped first point opens at -124, and an
            // in-range/clipped step adds the crossing with that limit. A jump between limits adds
            // two crossings, and a clipped last point closes at 12. With limits ±24, gains 30, 10,
            // 10 give (-124, 24) and the crossing at 24: one line.
            ArrayList arrayList = new ArrayList();
            if (start[0].Saturation != 0)
            {
                arrayList.Add(new Point(-124, start[0].Saturation));
            }
            for (int i = 0; i < start.Count - 1; i++)
            {
                if (start[i].Saturation == start[i + 1].Saturation)
                {
                    continue;
                }
                else
                {
                    if (start[i].Saturation == 0 || start[i + 1].Saturation == 0)
                    {
                        int value = start[i].Saturation == 0 ? start[i + 1].Saturation : start[i].Saturation;
                        ptBeg.X = start[i].Point.X;
                        ptBeg.Y = -start[i].Point.X + start[i].Point.Y;
                        ptEnd.X = start[i + 1].Point.X;
                        ptEnd.Y = -start[i + 1].Point.X + start[i + 1].Point.Y;

                        arrayList.Add(GetValidPoint(ptBeg, ptEnd, value));
                    }
                    else
                    {
                        ptBeg.X = start[i].Point.X;
                        ptBeg.Y = -start[i].Point.X + start[i].Point.Y;
                        ptEnd.X = start[i + 1].Point.X;
                        ptEnd.Y = -start[i + 1].Point.X + start[i + 1].Point.Y;
                        arrayList.Add(GetValidPoint(ptBeg, ptEnd, start[i].Saturation));
                        arrayList.Add(GetValidPoint(ptBeg, ptEnd, start[i + 1].Saturation));
                    }
                }
            }
            if (start[start.Count - 1].Saturation != 0)
            {
                arrayList.Add(new Point(12, start[start.Count - 1].Saturation));
            }
            //now iterate
            for (int i = 0; i < arrayList.Count; i += 2)
            {
                DrawSaturationLines((Point)arrayList[i], (Point)arrayList[i + 1], ref dc);
            }
        }
        
        /// <summary>
        /// Finds slope and intercept of the line through both points, evaluates it at x and rounds;
        /// the two X values must differ.
        /// </summary>
        private int GetY(Point start, Point end, int x)
        {
            double y1 = start.Y;
            double y2 = end.Y;
            double x1 = (double)start.X;
            double x2 = (double)end.X;
            double slope = (y2 - y1) / (x2 - x1);
            double constant = -(slope * start.X - start.Y);
            double value = slope * (double)x + constant;
            return (int)Math.Round(value);
        }

        /// <summary>
        /// Strict comparisons: a gain exactly at a limit counts as in range and returns 0.
        /// </summary>
        private int GetValue(double y)
        {
            if (y < negSaturation)
                return negSaturation;
            else if (y > saturation)
                return saturation;
            return 0;
        }

        /// <summary>
        /// Takes points in (input, gain) units and converts them before drawing.
        /// </summary>
        private void DrawSaturationLines(Point ptBeg, Point ptEnd, ref Graphics dc)
        {
            Pen pen = new Pen(Color.Orange, 3);
            TexasToIndiaWithZoom(ref ptBeg);
            TexasToIndiaWithZoom(ref ptEnd);
            dc.DrawLine(pen, ptBeg, ptEnd);
        }

        /// <summary>
        /// Returns the input where the line through two (input, gain) points reaches
        /// saturationLevel, i.e. (level - c)/slope. E.g. (-100, 30), (-40, 10): slope -1/3, c
        /// -3.33, level 24 gives -82. A vertical or flat line yields input 0.
        /// </summary>
        private Point GetValidPoint(Point ptLBeg, Point ptLEnd, int saturationLevel)
        {
            double x1 = ptLBeg.X;
            double y1 = ptLBeg.Y;
            double x2 = ptLEnd.X;
            double y2 = ptLEnd.Y;
            double slope = (y2 - y1) / (x2 - x1);
            if (double.IsInfinity(slope))
                slope = 0;
            double constant = y1 - slope * x1;
            double returnX = slope == 0 ? 0 : (-saturationLevel + constant)/-slope;
            return new Point((int)Math.Round(returnX), saturationLevel);
        }

		/// <summary>
		/// Only the converted X of ptThresh1 is kept; the line runs from RcGraph.Bottom to
		/// RcGraph.Top, so RcGraph must already be set.
		/// </summary>
		void DrawThresholds (ref Graphics dc) 
		{
			Point ptBeg = ptThresh1;
			Point ptEnd = ptThresh2;
            Pen redPen = new Pen(Color.FromArgb(165, 42, 41), 2);
            TexasToIndiaWithZoom(ref ptBeg);
			ptBeg.Y = RcGraph.Height;
			ptEnd = new Point (ptBeg.X, RcGraph.Bottom);
			ptBeg.Y = RcGraph.Top;
			dc.DrawLine (redPen, ptEnd, ptBeg);
		}

		void DrawCenterAxis (ref Graphics dc)
		{
			Point ptBeg = new Point (-124, 0);
			Point ptEnd = new Point (12, 0);
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
			Pen pen = new Pen (Color.Black, 2);
			dc.DrawLine (pen, ptBeg, ptEnd);
		}

		/// <summary>
		/// The frame lines share the SatLevel and NegSatLevel bounds used for RcGraph; the left one
		/// is 2 pixels wide and the rest 1.
		/// </summary>
		void DrawLeftAxis (ref Graphics dc)
		{
			Point ptBeg = new Point (-124, rightPanel.SatLevel);
			Point ptEnd = new Point (-124, rightPanel.NegSatLevel);
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
			Pen pen = new Pen (Color.Black, 2);
			dc.DrawLine (pen, ptBeg, ptEnd);
		}

		void DrawTopLine (ref Graphics dc)
		{
			Point ptBeg = new Point (-124, rightPanel.SatLevel);
			Point ptEnd = new Point (12, rightPanel.SatLevel);
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
			Pen pen = new Pen (Color.Black, 1);
			dc.DrawLine (pen, ptBeg, ptEnd);
		}

		void DrawBottomLine (ref Graphics dc)
		{
			Point ptBeg = new Point (-124, rightPanel.NegSatLevel);
			Point ptEnd = new Point (12, rightPanel.NegSatLevel);
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
			Pen pen = new Pen (Color.Black, 1);
			dc.DrawLine (pen, ptBeg, ptEnd);
		}

		void DrawRightLine (ref Graphics dc)
		{
			Point ptBeg = new Point (12, rightPanel.SatLevel);
			Point ptEnd = new Point (12, rightPanel.NegSatLevel);
			TexasToIndiaWithZoom (ref ptBeg);
			TexasToIndiaWithZoom (ref ptEnd);
			Pen pen = new Pen (Color.Black, 1);
			dc.DrawLine (pen, ptBeg, ptEnd);
		}

        /// <summary>
        /// Unlike Canvas, y' = (2*spacing - y)*zoom + margin; with spacing 12, zoom 2, margin 10,
        /// gain 24 maps to 10 and -24 to 106.
        /// </summary>
        public void TexasToIndiaWithZoom(ref Point point)
        {
            point.X = point.X + (NTexanWidth / NZoom - NGridSpacing);

            point.Y = -point.Y + 2 * NGridSpacing;

            point.X *= NZoom;
            point.Y *= NZoom;

            point.X += NMargin;
            point.Y += NMargin;
        }

        /// <summary>
        /// Inverse mapping; integer division by NZoom drops the remainder.
        /// </summary>
        public void IndiaToTexasWithZoom(ref Point point)
        {
            point.X -= NMargin;
            point.Y -= NMargin;
            point.X /= NZoom;
            point.Y /= NZoom;
            point.X = point.X - (NTexanWidth / NZoom - NGridSpacing);
            point.Y = -point.Y + 2 * NGridSpacing;
        }	
	}
    /// <summary>
    /// Pairs a curve point (input, output) with the limit its gain exceeds: saturation,
    /// negSaturation, or 0 when in range.
    /// </summary>
    internal class PointSaturation
    {
        public int Saturation;
        public Point Point;
        public PointSaturation(Point p, int s)
        {
            Point = p;
            Saturation = s;
        }
    }
}
