/*
 * Draws a fixed input-versus-output dB grid once into the off-screen bitmap Map. Initialize stores
 * the layout values and then calls PrepareDCWithZoom, which sizes Map, creates DcMem on it and
 * draws the axes, grid lines, tick numbers and axis titles. Every position starts in data units,
 * with x and y from -124 to 12, and goes through TexasToIndiaWithZoom. That mapping relies on
 * PrepareDCWithZoom leaving NTexanWidth at its zoomed width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DRCGUI
{
	public class Canvas
	{
		public int AxisThickness;
		public int NZoom;
		public int NTexanWidth, NTexanHeight;
		public int NGridSpacing, NMargin;
		public RightPanel Pthis;
		public Bitmap Map;
		public Graphics DcMem; 
		public int XTextSpacing, YTextSpacing;
		public Rectangle RcCanvas;
        public int NFontSize;

		/// <summary>
		/// Must run before any drawing or conversion. The width and height arrive unzoomed and are
		/// rescaled in place by PrepareDCWithZoom.
		/// </summary>
		public void Initialize (object pThisTmp, int nGridSpacingTmp, int nMarginTmp,
			int nTexanWidthTmp, int nTexanHeightTmp, int nZoomTmp, int xTextSpacingTmp, int yTextSpacingTmp) 
		{
			Pthis = (RightPanel) pThisTmp;
			NZoom = nZoomTmp;
			NTexanWidth = nTexanWidthTmp;
			NTexanHeight = nTexanHeightTmp;
			NGridSpacing = nGridSpacingTmp;
			NMargin = nMarginTmp;
			XTextSpacing = xTextSpacingTmp;
			YTextSpacing = yTextSpacingTmp;
            NFontSize = 14;
			AxisThickness = 2;

			PrepareDCWithZoom ();

		}

		/// <summary>
		/// Makes "Output dB" read bottom to top: it moves the origin to the text's centre, rotates
		/// 270 degrees and draws centred on the origin. It then undoes the rotation (270 + 90 =
		/// 360) and the translation in reverse order, so later drawing on dc is not rotated or
		/// shifted.
		/// </summary>
		void LabelLeftAxis (Graphics dc)
		{
			Font font = new Font ("Tahoma", NFontSize, FontStyle.Regular);
			Point point = new Point (-140, 0);
			TexasToIndiaWithZoom (ref point);
			SizeF size = dc.MeasureString ("Output dB", font);
			RectangleF textRect = new RectangleF ((float) (point.X - 4), (float) point.Y, size.Width, size.Height);
			StringFormat strFormat;
			strFormat = new StringFormat ();
			strFormat.Alignment = StringAlignment.Far;
			dc.TranslateTransform (textRect.Left + XTextSpacing, (textRect.Top + textRect.Bottom) / 2);
			dc.RotateTransform (270);
			RectangleF rect = new RectangleF (-textRect.Width / 2, -textRect.Height / 2, textRect.Width, textRect.Height);
			dc.DrawString ("Output dB", font, Brushes.Black, rect, strFormat);
			dc.RotateTransform (90);
			dc.TranslateTransform (- (textRect.Left + XTextSpacing), - (textRect.Top + textRect.Bottom) / 2);
		}

		public void LabelBottomAxis (Graphics dc)
		{
			Point point;
			// Sits below the bottom axis (y = -124); the box is pushed a further YTextSpacing plus
			// one text height down so it clears the tick numbers.
			point = new Point (-124, -132);
			Font font = new Font ("Tahoma", NFontSize, FontStyle.Regular);
			TexasToIndiaWithZoom (ref point);
            SizeF size = dc.MeasureString("Input dB", font);

			Rectangle rect = new Rectangle (point.X + 2, point.Y + YTextSpacing + (int) (size.Height), 0, 0);
			rect.Width = (int) size.Width + 2;
			rect.Height = YTextSpacing + (int) (size.Height);
			StringFormat strFormat;
			strFormat = new StringFormat ();
			strFormat.Alignment = StringAlignment.Far;
			dc.DrawString ("Input dB", font, Brushes.Black, rect, strFormat);
		}

		/// <summary>
		/// Example: width 150, zoom 2, margin 10 gives NTexanWidth 320, a 340-pixel-wide bitmap and
		/// RcCanvas 320 wide, with NTexanWidth ending at 300. Width goes back to 300 because
		/// TexasToIndiaWithZoom divides it by NZoom; NTexanHeight keeps its margin.
		/// </summary>
		void PrepareDCWithZoom () 
		{
			int twiceMargin = NMargin * 2;
			NTexanWidth *= NZoom;
			NTexanHeight *= NZoom;
			NTexanWidth += twiceMargin;
			NTexanHeight += twiceMargin;
			Map = new Bitmap (NTexanWidth + twiceMargin, NTexanHeight + twiceMargin);
			DcMem = Graphics.FromImage ((Image) Map);
			DcMem.Clear (Color.White);
			RcCanvas = new Rectangle (0, 0, NTexanWidth, NTexanHeight);
			NTexanWidth -= twiceMargin;
			DrawGrid1 (ref DcMem); 
		}
		
		/// <summary>
		/// x' = (x + width/zoom - spacing)*zoom + margin and y' = (spacing - y)*zoom + margin, so y
		/// grows upward. With width 300, zoom 2, spacing 12, margin 10: x -124 gives 38, x 12 gives
		/// 310, y 12 gives 10, y -124 gives 282.
		/// </summary>
		public void TexasToIndiaWithZoom (ref Point point) {
			point.X = point.X + (NTexanWidth / NZoom - NGridSpacing);
			point.Y = - point.Y + NGridSpacing;
			point.X *= NZoom;
			point.Y *= NZoom;
			point.X += NMargin;
			point.Y += NMargin;
		}

		/// <summary>
		/// Inverse mapping; integer division drops remainders, so pixels 38 and 39 both give x =
		/// -124.
		/// </summary>
		public void IndiaToTexasWithZoom (ref Point point) 
		{
			point.X -= NMargin;
			point.Y -= NMargin;
			point.X /= NZoom;
			point.Y /= NZoom;
			point.X = point.X - (NTexanWidth / NZoom - NGridSpacing);
			point.Y = -point.Y + NGridSpacing;
		}

		public void IndiaToTexasWithZoom (ref double x, ref double y) 
		{
			x = x - NMargin;
			y = y - NMargin;
			x = x / NZoom;
			y = y / NZoom;
			x = x - (NTexanWidth / NZoom - NGridSpacing);
			y = -y + NGridSpacing;
			y = 10.0 * y + 0.0;
			y = y / 10.0;
			x = 10.0 * x + 0.0;
			x = x / 10.0;
		}

		void DrawleftAxis (ref Graphics dc) 
		{
			// Runs from 15 to -140, past the grid's ends at 12 and -124.
			Point point = new Point (-124, 15);
			Point temp1 = new Point (-124, -140);
			TexasToIndiaWithZoom (ref point);
			TexasToIndiaWithZoom (ref temp1);
			Pen pen = new Pen (Color.Black, AxisThickness);
			dc.DrawLine (pen, point, temp1);
		}

		void DrawBottomAxis (ref Graphics dc) 
		{
			Point point = new Point (15, - 124);
			Point temp1 = new Point (-140, -124);
			TexasToIndiaWithZoom (ref point);
			TexasToIndiaWithZoom (ref temp1);
			Pen pen = new Pen (Color.Black, AxisThickness);
			dc.DrawLine (pen, point, temp1);
		}
		
		void DrawRightMargin (ref Graphics dc) 
		{
			Point point = new Point (12, 12);
			Point temp1 = new Point (12, -124);
			TexasToIndiaWithZoom (ref point);
			TexasToIndiaWithZoom (ref temp1);
			Pen pen = new Pen (Color.Black, 1);
			dc.DrawLine (pen, point, temp1);
		}

		void DrawTopMargin (ref Graphics dc) 
		{
			Point point = new Point (12, 12);
			Point temp1 = new Point (-124, 12);
			TexasToIndiaWithZoom (ref point);
			TexasToIndiaWithZoom (ref temp1);
			Pen pen = new Pen (Color.Black, 1);
			dc.DrawLine (pen, point, temp1);
		}

		/// <summary>
		/// Draws the frame, then five dashed horizontal and five solid vertical lines at -124, -90,
		/// -56, -22 and 12 (steps of 34 reach 12 exactly), then the text.
		/// </summary>
		void DrawGrid1 (ref Graphics dc) 
		{
			int temp;
			DrawleftAxis (ref dc);
			DrawBottomAxis (ref dc);
			DrawRightMargin (ref dc);
			DrawTopMargin (ref dc);
			Pen grayPen;
			float [] dashValues = { 10, 10 };
			grayPen = new Pen (Color.Black, 1);
			grayPen.DashStyle = DashStyle.Dash;
			grayPen.DashPattern = dashValues;
			Pen blackPen = new Pen (Color.Black, 1);
			Point ptBeg, ptEnd;
			for (temp = -124; temp <= 12; temp += 34) // horizontal lines
			{
				ptBeg = new Point (-124, temp);
				ptEnd = new Point (12, temp);
				TexasToIndiaWithZoom (ref ptBeg);
				TexasToIndiaWithZoom (ref ptEnd);
				dc.DrawLine (grayPen, ptBeg, ptEnd);
			}
			for (temp = -124; temp <= 12; temp += 34) // vertical lines
			{
				ptBeg = new Point (temp, 12);
				ptEnd = new Point (temp, -124);
				TexasToIndiaWithZoom (ref ptBeg);
				TexasToIndiaWithZoom (ref ptEnd);
				dc.DrawLine (blackPen, ptBeg, ptEnd);
			}
			DrawTexts (dc);
		}

		/// <summary>
		/// Each grid value is printed twice: right-aligned ending XTextSpacing left of the left
		/// axis, and YTextSpacing below the bottom axis.
		/// </summary>
		void DrawTexts (Graphics dc) 
		{
			Font font = new Font ("Tahoma", NFontSize, FontStyle.Regular);
			SizeF size;
			for (int temp = -124; temp <= 12; temp += 34) 
			{
				Point start = new Point (-124, temp);
				string sz;
				sz = start.Y.ToString ();
				TexasToIndiaWithZoom (ref start);
				size = dc.MeasureString (sz, font);
				RectangleF rect = new RectangleF ();
				rect.X = start.X - size.Width - XTextSpacing;
				rect.Y = start.Y;
				rect.Width = size.Width;
				rect.Height = size.Height;
				Rectangle rct2 = new Rectangle ();
				rct2.X = (int) rect.X;
				rct2.Y = (int) rect.Y;
				rct2.Width = (int) rect.Width;
				rct2.Height = (int) rect.Height;
				StringFormat strFormat;
				strFormat = new StringFormat ();
				strFormat.Alignment = StringAlignment.Far;
				dc.DrawString (sz, font, Brushes.Black, rect, strFormat);
				start = new Point (temp, - 124);
				sz = start.X.ToString ();
				TexasToIndiaWithZoom (ref start);
				size = dc.MeasureString (sz, font);
				rect.X = start.X;
				rect.Y = start.Y + YTextSpacing;
				rect.Width = size.Width;
				rect.Height = size.Height;
				dc.DrawString (sz, font, Brushes.Black, rect, strFormat);
			}
			LabelBottomAxis (dc);
			LabelLeftAxis (dc);
		}
	}
}
