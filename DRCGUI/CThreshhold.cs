/*
 * Draws and drags two threshold markers on a graph owned by a RightPanel. Positions and offsets
 * are read from that panel and converted with the Canvas TexasToIndiaWithZoom and
 * IndiaToTexasWithZoom pair, with the panel's margins added or removed. A mouse press is meant to
 * call DetectThreshholdMovement, which sets one of two flags. Each mouse move then calls
 * MoveThresholds, which writes an accepted point back to the panel and redraws it.
 * ReleaseThresholdMovement clears both flags. The drawing methods read the panel's state on every
 * call, so the panel has to be set up before they run.
 */
using System;
using System.Drawing;
using DRCGUI;

namespace DRCGUI
{
    public class CThreshhold
    {
        public RightPanel PParentWnd;
        public CDRCGraph PDRCGraph;
        public Canvas PCanvas;
        public int NTheGreenLine;
        public int NTheLesserGreenLine;
        public int NFontSize;
        Pen thresholdPen;

        public Pen ThresholdPen
        {
            // Before DrawThresholdLines first runs there is no stored pen, so each get returns a
            // fresh Brown pen that is not kept.
            get => thresholdPen ?? new Pen(Color.Brown);
        }

        /// <summary>
        /// Only the parent cast and the font size are used by the other methods here; they read the
        /// graph and canvas from PParentWnd, not from the two ref arguments.
        /// </summary>
        public void Initialize(Object pParentTmp,ref CDRCGraph pDRCGraphTmp,ref Canvas pCanvasTmp)
        {
            PParentWnd = (RightPanel)pParentTmp;
            PDRCGraph = pDRCGraphTmp;
            PCanvas = pCanvasTmp;
            NFontSize = 13;
        }

        public void DrawThresholdLines(Graphics dc)
        {
            Point ptTriMax = PParentWnd.PtTexThr2;
            Point ptWiMax = PParentWnd.PtTexThr1;
            CDRCGraph pGraph = PParentWnd.MGraph;
            Canvas pCanvas = PParentWnd.Cnv;
            int nLeft = PParentWnd.XMargin;
            int nTop = PParentWnd.YMargin;

            double dOffSet1 = PParentWnd.DOffset1;
            double dOffSet2 = PParentWnd.DOffset2;
            int nXTextOffset = PParentWnd.NXTextOffset;
            int nZoom = PParentWnd.NZoom;
            Pen aPen = new Pen(Color.FromArgb(165, 42, 42), pCanvas.AxisThickness);
            // The pen is kept so that ThresholdPen returns the pen last used for drawing.
            thresholdPen = aPen;

            // draw threshold 1

            Point piWiPos, piBottom;
            // Only the X of threshold 1 is taken from its position; the line always spans the full
            // height of the graph container, from Bottom to Top.
            piWiPos = PParentWnd.PtTexThr1;
            pCanvas.TexasToIndiaWithZoom(ref piWiPos);
            piWiPos.X = piWiPos.X + nLeft;
            piWiPos.Y = pGraph.RcContainer.Bottom;
            piBottom = new Point(piWiPos.X, piWiPos.Y);
            piWiPos.Y = pGraph.RcContainer.Top;

            dc.DrawLine(aPen, piBottom, piWiPos);
        }

        /// <summary>
        /// Green is tested first, so a pixel that passes both tests selects only the green line.
        /// Neither flag is cleared here, so a flag set earlier stays set until MoveThresholds or
        /// ReleaseThresholdMovement clears it.
        /// </summary>
        public void DetectThreshholdMovement(Point point)
        {
            Graphics dc = PParentWnd.CreateGraphics();
            if (PParentWnd.MGraph.IsGreenPixel(dc, point) == 1) NTheGreenLine = 1;
            else if (PParentWnd.MGraph.IsLesserGreenPixel(dc, point) == 1) NTheLesserGreenLine = 1;
            dc.Dispose();
        }

        /// <summary>
        /// Returns 1 when a flagged drag was handled and 0 when nothing was flagged or the
        /// lesser-green point fell outside its allowed band. The green flag is cleared here, so one
        /// detection allows only one green move. The lesser-green flag stays set until
        /// ReleaseThresholdMovement.
        /// </summary>
        public int MoveThresholds(Point point)
        {
            Point ptTriMax = PParentWnd.PtTexThr2;
            Point ptWiMax = PParentWnd.PtTexThr1;
            CDRCGraph pGraph = PParentWnd.MGraph;
            Canvas pCanvas = PParentWnd.Cnv;
            int nLeft = PParentWnd.XMargin;
            int nTop = PParentWnd.YMargin;
            double dOffSet1 = PParentWnd.DOffset1;
            double dOffSet2 = PParentWnd.DOffset2;

            if (NTheGreenLine == 1)
            {
                NTheGreenLine = 0;

                Point ptWiTmp = new Point(0, 0);
                // The left margin is removed before the conversion and added back after it. For
                // example, a mouse X of 125 with a margin of 25 converts from 100.
                ptWiTmp.X = point.X - nLeft;
                ptWiTmp.Y = point.Y;
                pCanvas.IndiaToTexasWithZoom(ref ptWiTmp);
                // The mouse Y is discarded: the new point is placed on the line Y = X + DOffset1,
                // so dragging moves the threshold only along that diagonal.
                ptWiTmp.Y = (int)(ptWiTmp.X + dOffSet1);
                ptWiMax = ptWiTmp;
                // found the new pt and check outside of containter
                pCanvas.TexasToIndiaWithZoom(ref ptWiTmp);
                ptWiTmp.X += nLeft;
                ptWiTmp.Y += nTop;
                // The new position is written to the panel and drawn only if its screen point lies
                // inside the container; otherwise the panel keeps its old values.
                if (pGraph.RcContainer.Contains(ptWiTmp))
                {
                    PParentWnd.PtTexThr2 = ptTriMax;
                    PParentWnd.PtTexThr1 = ptWiMax;
                    PParentWnd.DOffset1 = dOffSet1;
                    PParentWnd.DOffset2 = dOffSet2;
                    PParentWnd.DrawGraph();
                }
                Graphics dc = PParentWnd.CreateGraphics();
                Rectangle rcTmp;
                rcTmp = pCanvas.RcCanvas;
                // The area of the canvas's own size just to the right of the canvas is painted
                // white whether or not the move was accepted.
                rcTmp.Offset(rcTmp.Width, 0);
                dc.FillRectangle(Brushes.White, rcTmp);
                dc.Dispose();
                return 1;
            }
            else if (NTheLesserGreenLine == 1)
            {
                Point ptWiStart = ptWiMax;
                pCanvas.TexasToIndiaWithZoom(ref ptWiStart);
                // The right end of the allowed band is the screen X of the Texas point (20, 0).
                Point ptVeryStart = new Point(20, 0);
                pCanvas.TexasToIndiaWithZoom(ref ptVeryStart);
                ptVeryStart.X += nLeft;
                Rectangle rectStart = pGraph.RcContainer;
                // The band runs from threshold 1's screen X to that end point. If threshold 1 is
                // to the right of it, the width is negative and no point is contained.
                rectStart.X = ptWiStart.X + nLeft;
                rectStart.Width = ptVeryStart.X - rectStart.X;
                if (rectStart.Contains(point))
                {
                    Point ptTriTmp = new Point(0, 0);
                    ptTriTmp.X = point.X - nLeft;
                    ptTriTmp.Y = point.Y;
                    pCanvas.IndiaToTexasWithZoom(ref ptTriTmp);
                    // Threshold 2 is held on the line Y = X + DOffset2, the same way threshold 1
                    // uses DOffset1.
                    ptTriTmp.Y = (int)(ptTriTmp.X + dOffSet2);
                    ptTriMax = ptTriTmp;
                    // found the new pt and check outside of containter
                    pCanvas.TexasToIndiaWithZoom(ref ptTriTmp);
                    ptTriTmp.X += nLeft;
                    ptTriTmp.Y += nTop;
                    if (pGraph.RcContainer.Contains(ptTriTmp))
                    {
                        PParentWnd.PtTexThr2 = ptTriMax;
                        PParentWnd.PtTexThr1 = ptWiMax;
                        PParentWnd.DOffset1 = dOffSet1;
                        PParentWnd.DOffset2 = dOffSet2;
                        PParentWnd.DrawGraph();
                    }
                    Graphics dc = PParentWnd.CreateGraphics();
                    Rectangle rcTmp;
                    rcTmp = pCanvas.RcCanvas;
                    rcTmp.Offset(rcTmp.Width, 0);
                    dc.FillRectangle(Brushes.White, rcTmp);
                    dc.Dispose();
                    return 1;
                }
            }
            return 0;
        }
        public void ReleaseThresholdMovement()
        {
            NTheGreenLine = NTheLesserGreenLine = 0;
        }

        /// <summary>
        /// Each arrow is a 4-wide stroke only 4 pixels long, so what shows is mainly the arrow cap.
        /// The cap is at the line's start for left and top arrows and at its end for right and
        /// bottom arrows.
        /// </summary>
        private void DrawLeftArrow(Graphics dc, Point pt, Color clr)
        {
            Pen pen;
            pen = new Pen(clr, 4);
            pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            dc.DrawLine(pen, pt.X, pt.Y, pt.X + pen.Width, pt.Y);
        }

        private void DrawRightArrow(Graphics dc, Point pt, Color clr)
        {
            Pen pen;
            pen = new Pen(clr, 4);
            pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            dc.DrawLine(pen, pt.X - pen.Width, (float)pt.Y, pt.X, (float)pt.Y);
        }

        private void DrawTopArrow(Graphics dc, Point pt, Color clr)
        {
            Pen pen;
            pen = new Pen(clr, 4);
            pen.StartCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            dc.DrawLine(pen, pt.X, pt.Y, pt.X, pt.Y + 4);
        }

        private void DrawBottomArrow(Graphics dc, Point pt, Color clr)
        {
            Pen pen;
            pen = new Pen(clr, 4);
            pen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            dc.DrawLine(pen, pt.X, pt.Y - 4, pt.X, pt.Y);
        }

        public void DrawThresholdArrowAndText(Graphics dc)
        {
            Point ptTriMax = PParentWnd.PtTexThr2;
            Point ptWiMax = PParentWnd.PtTexThr1;
            CDRCGraph pGraph = PParentWnd.MGraph;
            Canvas pCanvas = PParentWnd.Cnv;
            int nLeft = PParentWnd.XMargin;
            int nTextOffset = PParentWnd.NXTextOffset;

            Font pFont = new Font("Tahoma", NFontSize, FontStyle.Regular);
            SizeF sizeF;
            // The height of a sample string plus NXTextOffset sets how far below the container the
            // horizontal dimension line is drawn.
            sizeF = dc.MeasureString("_175", pFont);
            int nOffsetFromTheEnd = (int)sizeF.Height + nTextOffset;

            // Only the X of this Texas point is used after conversion; its Y is replaced by the
            // dimension line's Y.
            Point point = new Point(12, -124);
            Pen lessGreenPen = new Pen(Color.FromArgb(0, 0, 250), 2);
            Pen smallPen = new Pen(Color.FromArgb(0, 0, 250), 1);

            // draw threshold 1

            Point piWiPos, piWiPos2, piBottom;
            piWiPos = ptWiMax;
            pCanvas.TexasToIndiaWithZoom(ref piWiPos);
            pCanvas.TexasToIndiaWithZoom(ref point);
            point.X += nLeft;
            point.Y = pGraph.RcContainer.Bottom + nOffsetFromTheEnd;
            piWiPos.X += nLeft;
            piWiPos.Y = pGraph.RcContainer.Bottom + nOffsetFromTheEnd;
            dc.DrawLine(lessGreenPen, point, piWiPos);

            piWiPos2 = default(Point);
            piWiPos2.X = piWiPos.X;
            // The label starts 4 pixels right of threshold 1's X and 4 pixels below the line.
            piWiPos2.Y = point.Y + 4;
            Brush txtBrush = new SolidBrush(Color.FromArgb(0, 0, 250));
            dc.DrawString("Threshold 1", pFont, txtBrush, piWiPos2.X + 4, piWiPos2.Y);
            piWiPos2 = piWiPos;
            piWiPos2.Y = piWiPos2.Y - nOffsetFromTheEnd;

            DrawRightArrow(dc, point, Color.FromArgb(0, 0, 250));
            // Short vertical ticks run from the container bottom to 10 pixels below the dimension
            // line, at threshold 1's X and again at the left end.
            piBottom = piWiPos;
            piBottom.Y = pGraph.RcContainer.Bottom;
            Point start = piBottom;
            piBottom = piWiPos;
            piBottom.Y = piBottom.Y + 10;
            dc.DrawLine(smallPen, start, piBottom);
            DrawLeftArrow(dc, piWiPos, Color.FromArgb(0, 0, 250));

            piBottom = point;
            piBottom.Y = pGraph.RcContainer.Bottom;
            start = piBottom;
            piBottom = point;
            piBottom.Y = piBottom.Y + 10;
            dc.DrawLine(smallPen, start, piBottom);
        }
        /// <summary>
        /// Text is rotated 270 degrees, so it reads upward from its origin. With nBotTop 1 the
        /// origin is moved down by the string width, which puts the top of the text at p.Y. With
        /// any other value the text ends at p.Y going up. X is shifted left by half the font height
        /// to centre the text on p.X.
        /// </summary>
        void DrawVerticalTextAt(Graphics dc, Point p, Font font, string str, int nBotTop)
        {
            p.X -= ((int)font.GetHeight()) / 2;
            if (nBotTop == 1)
            {
                // we want the top of the string to be  align, so add
                // the width of the string.
                SizeF strWidth;
                strWidth = dc.MeasureString(str, font);
                p.Y += ((int)strWidth.Width);
            }
            dc.TranslateTransform(p.X, p.Y);
            dc.RotateTransform(270);
            Brush brush = new SolidBrush(Color.FromArgb(0, 0, 250));
            dc.DrawString(str, font, brush, new Point(0, 0));
            // The rotation and then the translation are undone in reverse order, so later drawing
            // on dc is not left rotated or shifted.
            dc.RotateTransform(90);
            dc.TranslateTransform(-p.X, -p.Y);
        }

        public void DrawOffsetArrowAndText(Graphics dc)
        {
            Point ptTriMax = PParentWnd.PtTexThr2;
            Point ptWiMax = PParentWnd.PtTexThr1;
            CDRCGraph pGraph = PParentWnd.MGraph;
            Canvas pCanvas = PParentWnd.Cnv;

            double dOffSet1 = PParentWnd.DOffset1;
            double dOffSet2 = PParentWnd.DOffset2;

            int nZoom = PParentWnd.NZoom;
            Font pFont = new Font("Tahoma", NFontSize, FontStyle.Regular);

            int nOffsetFromTheEnd = ((int)pFont.GetHeight()) + 10;
            // The vertical dimension line sits right of the container by two font heights plus 15
            // pixels (10 + 5).
            int nPixelDistance = nOffsetFromTheEnd + (int)pFont.GetHeight() + 5;
            Pen lessGreenPen = new Pen(Color.FromArgb(0, 0, 250), 2);
            Pen blackPen = new Pen(Color.FromArgb(75, Color.Black), 1);
            Point ptTemp, top, piTop, botm;

            // draw offset  2
            ptTemp = ptWiMax;
            pCanvas.TexasToIndiaWithZoom(ref ptTemp);
            ptTemp.X = pGraph.RcContainer.Right + nPixelDistance;
            Point bottom = ptTemp;
            // The line's length is the zoom times DOffset1. For example, zoom 2 and DOffset1 -3
            // give a bottom 6 pixels above the start.
            bottom.Y = bottom.Y + (int)(nZoom * dOffSet1);

            dc.DrawLine(lessGreenPen, ptTemp, bottom);
            // With a zero or negative offset the computed bottom point is the higher one, so the
            // two ends are swapped. This keeps the top arrow and the label at the upper end.
            if (dOffSet1 <= 0)
            {
                botm = ptTemp;
                top = bottom;
            }
            else
            {
                botm = bottom;
                top = ptTemp;
            }
            DrawVerticalTextAt(dc, top, pFont, "Offset 1", 0);
            DrawTopArrow(dc, top, Color.FromArgb(0, 0, 250));
            DrawBottomArrow(dc, botm, Color.FromArgb(0, 0, 250));

            piTop = ptWiMax;
            pCanvas.TexasToIndiaWithZoom(ref piTop);
            // Faint guide lines at alpha 75 run from threshold 1's X to 10 pixels past the
            // dimension line at both of its ends.
            dc.DrawLine(blackPen, new Point(piTop.X, ptTemp.Y), new Point(pGraph.RcContainer.Right + nPixelDistance + 10, ptTemp.Y));
            dc.DrawLine(blackPen, new Point(piTop.X, bottom.Y), new Point(pGraph.RcContainer.Right + nPixelDistance + 10, bottom.Y));
        }
    }
}
