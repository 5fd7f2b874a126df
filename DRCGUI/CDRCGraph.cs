// Graph.cs  
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DRCGUI
{
public class CDRCGraph
{  
	/// <summary>
	/// Index in Pt of the single threshold point that sits between the start and end points.
	/// </summary>
	const int Thresholds = 1;

	/// <summary>
	/// Count of entries in Pt, RcRect and the scratch point arrays: start, one threshold, end.
	/// </summary>
	const int Allpts = 3;
	/// <summary>
	/// Set to 1 by DrawDrag when the moved curve's bounding box leaves the container; OnLButtonUp
	/// then restores the positions saved in pointOldTmp.
	/// </summary>
	int nOut;
	/// <summary>
	/// Margin added to both offsets when InitGraph computes RcContainer itself.
	/// </summary>
	int nXYGrapOrign;
	/// <summary>
	/// Where MapMem is drawn on the panel; mouse points arrive in panel coordinates and have these
	/// subtracted to become image-local.
	/// </summary>
	int xOffset;
	int yOffset;
	int nWd, nHt;
    
	/// <summary>
	/// Set to 1 by OnLButtonDown; OnLButtonUp does nothing while this and nDragging are both 0.
	/// </summary>
	int nFlag;
	/// <summary>
	/// When 1, mouse moves go to DrawDrag and the next button-up finishes the drag.
	/// </summary>
	int nDragging;
	/// <summary>
	/// Background image; InitGraph draws it into DCMem when isCanvas is nonzero, so it must be
	/// assigned before InitGraph in that case.
	/// </summary>
	public Bitmap MapCanvas;
	public Graphics DCCanvas;
	public Point PtStart;
	public Point PtEnd;
	/// <summary>
	/// Off-screen image the curve is composed in, then copied to the panel at xOffset, yOffset.
	/// </summary>
	public Graphics DCMem;
	public Bitmap MapMem;
	/// <summary>
	/// Scratch background layer: filled with the canvas or white, then copied over DCMem to wipe
	/// the previous frame.
	/// </summary>
	Graphics dcMemTmp;
	Bitmap mapMemTmp;
	/// <summary>
	/// Area of the panel, in panel coordinates, that accepts clicks and moves.
	/// </summary>
	public Rectangle RcContainer;
	RightPanel pThis;
	Pen penBlue;
	/// <summary>
	/// Positions saved by DrawDrag while the moved curve stays inside the container, put back on
	/// button-up if it leaves.
	/// </summary>
	Point[] pointOldTmp;
	Point[] pointTmp;
	
	/// <summary>
	/// Lets the caller fill RcContainer in place of the default InitGraph computes.
	/// </summary>
	public delegate void __SetRectDataType(ref Rectangle rcCont);
	/// <summary>
	/// 14x14 hit boxes around each entry of Pt, in image-local coordinates.
	/// </summary>
	public Rectangle[] RcRect;
	/// <summary>
	/// Curve points in image-local coordinates: start, threshold, end.
	/// </summary>
	public Point[] Pt;
	Point[] ptNew;
	/// <summary>
	/// Edit mode: 1 start, 2 middle point, 3 end, 0 none; reset to 0 at the end of OnLButtonUp.
	/// </summary>
	int nStartOrEnd;
	/// <summary>
	/// Panel-coordinate position of the point being moved; (-10, -10) when none.
	/// </summary>
	Point ptBone;
	/// <summary>
	/// Index in Pt of the point being moved; -10 means none.
	/// </summary>
	public int PtBoneIndex;
	/// <summary>
	/// Selects the canvas background (nonzero) or a white one; InitGraph tests for nonzero, while
	/// the redraw paths test for 1.
	/// </summary>
	int isCanvas;


	public CDRCGraph()
	{
	}

	/// <summary>
	/// The colour the panel shows at a point, as a COLORREF: read from MapMem, the image the panel
	/// draws at xOffset/yOffset (gdi32's GetPixel on the window's DC exists on Windows only).
	/// Outside the image it is -1, no colour.
	/// </summary>
	public int GetPixel(Graphics dc, Point pt)
	{
		int x = pt.X - xOffset, y = pt.Y - yOffset;
		if (MapMem == null || x < 0 || y < 0 || x >= MapMem.Width || y >= MapMem.Height) return -1;
		Color c = MapMem.GetPixel(x, y);
		// Red goes in the low byte, e.g. R=1, G=2, B=3 gives 0x030201; the -1 returned outside the
		// image reads as 255 in each channel through GetRValue, GetGValue and GetBValue.
		return c.R | (c.G << 8) | (c.B << 16);
	}
    
    int GetRValue(int rgb)
	{
		return (rgb & 0xFF);
	}

	int   GetGValue(int rgb)
	{
		return (rgb & 0x00FF00)>>8;
	}

	int  GetBValue(int rgb)
	{
		return (rgb & 0xFF0000)>>16;
	}

	/// <summary>
	/// Sets up the state, builds the off-screen images, draws the initial points and builds their
	/// hit boxes; the mouse handlers expect it to have run first.
	/// </summary>
	public  void InitGraph(object wnd, Point ptStartTmp, Point ptThresTmp1, Point ptThresTmp2, Point ptEndTmp,
		int nWdTmp, int nHtTmp, int xOffsetTmp,int yOffsetTmp,int nXYGrapOrignTmp, int isCanvasTmp, __SetRectDataType pFnSetRect)
	{
		PtBoneIndex = -10;
		penBlue = new Pen(Color.Blue, 2);  
		pThis = (RightPanel)wnd;
		nXYGrapOrign = nXYGrapOrignTmp;
		xOffset = xOffsetTmp;
		yOffset = yOffsetTmp;
		isCanvas = isCanvasTmp;
		nWd = nWdTmp;
		nHt = nHtTmp;
     
		// Default container: X = xOffset + origin and Width = 2 * xOffset + nWd; e.g. xOffset 10,
		// origin 5 and nWd 200 give X 15 and Width 220.
		if (pFnSetRect == null)
		{
			RcContainer = new Rectangle();
			RcContainer.X = xOffset + nXYGrapOrign;
			RcContainer.Y = yOffset + nXYGrapOrign;
			RcContainer.Width = RcContainer.X + (-nXYGrapOrign + xOffset) + nWd;
			RcContainer.Height = RcContainer.Y + (-nXYGrapOrign + yOffset) + nHt;
		}
		else
		{
			RcContainer = new Rectangle();
			pFnSetRect(ref RcContainer);
		}
		// Both images are nWd by nHt, so all drawing into them uses image-local coordinates.
		MapMem = new Bitmap(nWd, nHt);
		DCMem = Graphics.FromImage(MapMem);
		DCMem.SmoothingMode = SmoothingMode.HighQuality;
		DCMem.PixelOffsetMode = PixelOffsetMode.HighQuality;

		mapMemTmp = new Bitmap(nWd, nHt);
		dcMemTmp = Graphics.FromImage(mapMemTmp);
	
		if(isCanvas != 0)
		{
			DCMem.DrawImage(MapCanvas, 0, 0);
		}
		else
		{
			DCMem.Clear(Color.White);
		}
			
		pointTmp = new Point[Allpts];
		pointOldTmp = new Point[Allpts];


		Pt = new Point[Allpts];
		pointTmp = new Point[Allpts];
      	ptNew = new Point[Allpts];
		Pt[0] = ptStartTmp;
		Pt[1] = ptThresTmp1;
		Pt[2] = ptEndTmp;
	

		PtStart = ptStartTmp;
		PtEnd = ptEndTmp;
	
		// Point.Empty only skips a threshold that sits exactly at (0, 0); otherwise every arc and
		// both end boxes are drawn.
		DrawArcs(Point.Empty);

		nStartOrEnd = 0;
		nDragging = 0;
		nFlag = 0 ;

		RcRect = new Rectangle[Allpts];
		// nOffset 1 keeps the boxes local, matching the offset-subtracted point that OnLButtonDown
		// tests.
		for(int i = 0; i < Allpts; i++)
		{
			SetRect(ref RcRect[i], ref Pt[i], 1);
		}  
	}
  
	public int IsRedPixel(Graphics dc, Point ptTest)
	{
		int rgb = GetPixel(dc, ptTest);
		int r = GetRValue(rgb);
		int g = GetGValue(rgb);
		int b = GetBValue(rgb);

		// Only this exact packed value matches; a point outside the image reads as 255 in all
		// channels and fails.
		if((r == 0 && g == 0 && b == 255)) return 1;
		return 0;
	}
 
	public int IsGreenPixel(Graphics dc, Point ptTest)
	{
		int rgb = GetPixel(dc, ptTest);
		int r = GetRValue(rgb);
		int g = GetGValue(rgb);
		int b = GetBValue(rgb);

		// Exact match on this triple; IsLesserGreenPixel differs only by a blue of 41, so the two
		// never both return 1.
		if(r == 165 && g == 42 && b == 42 ) return 1;
		return 0;
	}

	public int IsLesserGreenPixel(Graphics dc, Point ptTest)
	{
		int rgb = GetPixel(dc, ptTest);
		int r = GetRValue(rgb);
		int g = GetGValue(rgb);
		int b = GetBValue(rgb);

		if(r == 165 && g == 42 && b == 41 ) return 1;
		return 0;
	}

	/// <summary>
	/// Returns 1 when the press is handled, 0 when it lies outside the container or misses every
	/// hit box; nFlag is set even on a miss.
	/// </summary>
	public int OnLButtonDown(int nFlags, Point point)
	{
		int nUp = 0;

		if (!RcContainer.Contains(point))
			return 0;


		Point pointTmp = point;
		pointTmp.X -= xOffset;
		pointTmp.Y -= yOffset;
		int i;
		// Leaves i at the first box containing the point, or at Allpts when none does; e.g.
		// offsets (10, 10) turn a click at (110, 60) into (100, 50), which hits a point up to 7
		// pixels to its right or below, or 6 to its left or above.
		for(i = 0; i < Allpts; i++)
		{
			if (RcRect[i].Contains(pointTmp))
			{
				nUp = 1;
				break;
			}
		}
 		
		if (nUp == 0)
		{
			// CheckForDragging returns 0, so a miss falls through to the index checks below.
			if (CheckForDragging() == 1) 
			{
				DrawDrag(point);
				return 1;
			}
		}
		nFlag = 1;
  
		// A press on the start or end box is reported as handled but starts no edit mode.
		if (i == 0)
			return 1;

		if (i == Allpts - 1)
			return 1;
   
		// Only the threshold box reaches here; it enters middle mode and records the point in
		// panel coordinates.
		if (i < Allpts)
		{  
			nStartOrEnd = 2;

			ptBone = Pt[i];
			ptBone.X += xOffset;
			ptBone.Y += yOffset;
			PtBoneIndex = i;
			return 1;
		}
		else
			return 0;
	}

	/// <summary>
	/// Draws into DCMem only, and the caller copies the result to the panel; passing the moving
	/// point's old position leaves out its stale circle.
	/// </summary>
	void DrawArcs(Point ptNoDraw)
	{
		//// draw arcs for threshold where we want to set control point of intersection. 
		//// bitmap to DRCPanel

		for(int i = 1; i < Allpts - 1; i++)
		{
			if (ptNoDraw != Pt[i])
			{
				DrawArcAt(ref DCMem, ref Pt[i], 1);
			}

		}

		DrawExtremeBox(DCMem, Pt[0]);
		DrawExtremeBox(DCMem, Pt[Allpts - 1]);
	}

	/// <summary>
	/// Previews the edit on each move without changing Pt; OnLButtonUp commits it.
	/// </summary>
	public void OnMouseMove(int nFlags, Point point)
	{
		Graphics dcTmp;
		Point pointTmp;
		int i, nTotal, nToal;
		if (nDragging == 1)
		{
			DrawDrag(point);
			return;
		}


		if (!RcContainer.Contains(point)) return;

		// Each case rebuilds the frame in order: background, lines, circles, boxes, then a single
		// copy to the panel.
		switch(nStartOrEnd)
		{
			//// start
			case 1:
					
			// Start mode draws a line from the new start to the threshold and marks PtBoneIndex 0.
			dcTmp = pThis.CreateGraphics();
			if (isCanvas == 1)
				dcMemTmp.DrawImage(MapCanvas, 0, 0);
			else 
				dcMemTmp.Clear(Color.White);
							
				DCMem.DrawImage(mapMemTmp, 0, 0);

				//// new start-point
				ptBone = point;

				pointTmp = point;
				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;

				DCMem.DrawLine(penBlue, pointTmp, Pt[Thresholds]);

				//// move arc
				DrawArcAt(ref DCMem, ref pointTmp,  1);

				//// rest of point arcs
				DrawArcs(Pt[Thresholds]);

				dcTmp.DrawImage(MapMem, xOffset, yOffset);
					
				PtBoneIndex = 0;

				dcTmp.Dispose();

				break;
			//// middle
			case 2:
			
				dcTmp = pThis.CreateGraphics();

				if (isCanvas == 1)
				{
					dcMemTmp.DrawImage(MapCanvas, 0, 0);
				}
				else
				{
					dcMemTmp.Clear(Color.White);
				}
				DCMem.DrawImage(mapMemTmp, 0, 0);


				// With PtBoneIndex 1, nTotal is 0, so the first loop draws nothing and leaves i at
				// 0; the two lines then run from Pt[0] to the mouse and on to Pt[2], and nToal 2
				// makes the last loop empty.
				nTotal = PtBoneIndex - 1;
				nToal = PtBoneIndex + 1;
			
				for(i = 0; i < nTotal; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}

				//// new point
				ptBone = point;
				pointTmp = point;
				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;


				DCMem.DrawLine(penBlue, Pt[i], pointTmp);
				DCMem.DrawLine(penBlue, pointTmp, Pt[PtBoneIndex + 1]);

				//// rest of the points-lines
				for(i = nToal; i < Thresholds + 1; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}

				//// move arc
				DrawArcAt(ref DCMem, ref pointTmp, 1);

				//// rest of point arcs
				DrawArcs(Pt[PtBoneIndex]);

				dcTmp.DrawImage(MapMem, xOffset, yOffset);
				
				dcTmp.Dispose();

				break;
			
			//// end
			case 3:
			
				dcTmp = pThis.CreateGraphics();

				if (isCanvas == 1)
				{
					dcMemTmp.DrawImage(MapCanvas, 0, 0);
				}
				else
				{
					dcMemTmp.Clear(Color.White);
				}
				DCMem.DrawImage(mapMemTmp, 0, 0);

				//// new last-point
				ptBone = point;
				pointTmp = point;
				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;

				
				//// first half
				for(i = 0; i < 1; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}

				Pt[Allpts] = pointTmp;

				PtEnd = pointTmp;

				DCMem.DrawLine(penBlue, Pt[Allpts - 1], pointTmp);

				//// move arc
				DrawArcAt(ref DCMem, ref pointTmp , 1);

				//// rest of point arcs
				DrawArcs(Pt[Allpts]);
								
				dcTmp.DrawImage(MapMem, xOffset, yOffset);

				break;
		}

	}

	/// <summary>
	/// Draws a 14x14 square centred on an end point, covering the same area as its hit box.
	/// </summary>
	void DrawExtremeBox(Graphics dc, Point p)
	{
		// The box uses local coordinates, like the arcs and hit boxes.
		System.Drawing.Rectangle rc = new Rectangle(p.X - 7, p.Y - 7, 14, 14);
		Pen pen = new Pen(Color.FromArgb(140, 40, 100), 1);
		dc.DrawRectangle(pen, rc);
	}

	/// <summary>
	/// Commits whatever the press and the moves began: the drag branch first, otherwise the edit
	/// mode.
	/// </summary>
	public void OnLButtonUp(int nFlags, Point point)
	{

		// Ignores a release with no handled press before it.
		if (nFlag == 0 && nDragging == 0) return;

		nFlag = 0;

		if (nDragging == 1)
		{
			nDragging = 0;
			Point ptMouse = point;
			ptMouse.X -= xOffset;
			ptMouse.Y -= yOffset;

			Graphics dc = pThis.CreateGraphics();

			if(isCanvas == 1)
				dcMemTmp.DrawImage(MapCanvas, 0, 0);
			else
			{
				dcMemTmp.Clear(Color.White);
			}
			DCMem.DrawImage(mapMemTmp, 0, 0);

			// The curve left the container, so the positions saved before that are put back.
			if (nOut == 1)
			{
				nOut = 0;
				for(int i = 0; i < Allpts; i++)
				{
					Pt[i] = pointOldTmp[i];
				}
				PtStart = Pt[0];
				PtEnd = Pt[Allpts - 1];

				for(int i = Thresholds; i < Allpts; i++)
				{
					DrawArcAt(ref DCMem, ref Pt[i],  1);
				}

				DCMem.DrawLines(penBlue, Pt);

				dc.DrawImage(MapMem, xOffset, yOffset);

				// Rebuilds the hit boxes so the next press finds the points where they are now
				// drawn.
				for(int i = 0; i< Allpts; i++)
				{
					SetRect(ref RcRect[i], ref Pt[i],  1);
				}

				ptBone = new Point(-10,-10);

			}
			else
			{
				for(int i = 0; i < Allpts; i++)
				{
					pointTmp[i] = Pt[i];
				}
				PtStart = Pt[0];
				PtEnd = Pt[Allpts];

				for(int i = 1; i < Allpts - 1; i++)
				{
					DrawArcAt(ref DCMem, ref Pt[i],  1); // bitmap to CDRCPanel
				}


				DCMem.DrawLines(penBlue, Pt);
                
				dc.DrawImage(MapMem, xOffset, yOffset);

				for(int i = 0; i < Allpts; i++)
				{
					SetRect(ref RcRect[i], ref Pt[i],  1);
				}

				ptBone = new Point(-10,-10);

				DrawExtremeBox(DCMem, Pt[0]);
				DrawExtremeBox(DCMem, Pt[Allpts - 1]);
			}
			
			return;
		}

		int nTotal, nToal;

		switch(nStartOrEnd)
		{
			//  start
			case 1:
			{
				Graphics pDC;
                Point pointTmp;

				pDC = pThis.CreateGraphics();

				if (isCanvas == 1)
				{
					dcMemTmp.DrawImage(MapCanvas, 0, 0);
				}
				else
				{
					dcMemTmp.Clear(Color.White);
				}

				DCMem.DrawImage(mapMemTmp, 0, 0);

				pointTmp = ptBone;

				// With no point recorded, the stored start is shifted into panel coordinates so
				// the subtraction below returns it unchanged.
				if (PtBoneIndex == -10)
				{
					pointTmp = Pt[0];
					pointTmp.X += xOffset;
					pointTmp.Y += yOffset;
				}

				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;
				DCMem.DrawLine(penBlue, pointTmp, Pt[Thresholds]);

				int i;
				for(i = 1; i < 2; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}

				Pt[0] = pointTmp;

				PtStart = pointTmp;

					//// move arc
				DrawArcAt(ref DCMem, ref pointTmp,  1);

				//// rest of point arcs
				DrawArcs(Pt[i]);
				
				SetRect(ref RcRect[0], ref pointTmp, 1);

				pDC.DrawImage(MapMem, xOffset, yOffset);
			}
			break;
            
			//// middle
			case 2:
			{
				Graphics pDC;

				pDC = pThis.CreateGraphics();
				if (isCanvas == 1)
				{
					dcMemTmp.DrawImage(MapCanvas, 0, 0);
				}
				else
				{
					dcMemTmp.Clear(Color.White);
				}

				DCMem.DrawImage(mapMemTmp, 0, 0);
					
				nTotal = PtBoneIndex - 1;
				nToal = PtBoneIndex + 1;
			
				int i;
				for(i = 0; i < nTotal; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}
				Point pointTmp; 
				pointTmp = ptBone;
				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;

				DCMem.DrawLine(penBlue, Pt[nTotal], pointTmp);
				DCMem.DrawLine(penBlue, pointTmp, Pt[PtBoneIndex + 1]);
				//// rest of the points-lines
				for(i = nToal; i < 2; i++)
				{
					DCMem.DrawLine(penBlue, Pt[i], Pt[i + 1]);
				}

				//// move arc
				DrawArcAt(ref DCMem, ref pointTmp,  1);

				//// rest of point arcs
				DrawArcs(Pt[PtBoneIndex]);
				
				// Written after DrawArcs, so the old position is the one left out and no circle
				// remains there.
				Pt[PtBoneIndex] = pointTmp;

				// Moves the hit box so the next press finds the point where it now is.
				SetRect(ref RcRect[PtBoneIndex], ref pointTmp, 1);

				pDC.DrawImage(MapMem, xOffset, yOffset);
			}
			break;
            
			//// end
			case 3:
			{
				Graphics pDC;
				Point pointTmp;

				pDC = pThis.CreateGraphics();

				if (isCanvas == 1)
				{
					dcMemTmp.DrawImage(MapCanvas, 0, 0);
				}
				else
				{
					dcMemTmp.Clear(Color.White);
				}

				DCMem.DrawImage(mapMemTmp, 0, 0);

				pointTmp = ptBone;
				if (PtBoneIndex == -10)
				{
					pointTmp = Pt[Allpts];
					pointTmp.X += xOffset;
					pointTmp.Y += yOffset;
				}

				//// first half
				pointTmp.X -= xOffset;
				pointTmp.Y -= yOffset;

				
				DCMem.DrawLines(penBlue, Pt);
                
				Pt[Allpts - 1] = pointTmp;

				PtEnd = pointTmp;

				//// move arc
				DrawArcAt(ref DCMem, ref pointTmp,  1);

				//// rest of point arcs
				DrawArcs(Pt[2]);

				SetRect(ref RcRect[2], ref pointTmp, 1);

				pDC.DrawImage(MapMem, xOffset, yOffset);
			}
			break;
		}

		// Clears the edit so later moves draw nothing until the next press.
		nStartOrEnd = 0;
		ptBone = new Point(-10,-10);
		PtBoneIndex = -10;
	}

	/// <summary>
	/// Redraws the whole curve as one block and records whether its bounding box stays inside the
	/// container.
	/// </summary>
	void DrawDrag(Point point)
	{
		Point ptMouse = point;

		ptMouse.X -= xOffset;
		ptMouse.Y -= yOffset;

		Graphics dcTmp = pThis.CreateGraphics();
		
		// The scratch image is recreated on each call.
		mapMemTmp = new Bitmap(nWd, nHt);
		dcMemTmp = Graphics.FromImage(mapMemTmp);

		if (isCanvas == 1)
		{
			dcMemTmp.DrawImage(MapCanvas, 0, 0);
			Pen _Pen = new Pen(Color.Black, 1);
			dcMemTmp.DrawRectangle(_Pen, new Rectangle(0, 0, nWd, nHt));
		}
		else
		{
			dcMemTmp.Clear(Color.White);
		}
		DCMem.DrawImage(mapMemTmp, 0, 0);

		//// point to pointTmp
		for(int i = 0; i < Allpts; i++)
		{
			pointTmp[i] = Pt[i];
		}
		for(int i = 0; i < Allpts; i++)
		{
			ptNew[i] = pointTmp[i];
		}

		Point ptLtTmp1 = new Point(0, 0);
		Point ptRbtmp1 = new Point(0, 0);
		
		// E.g. points (10, 80), (50, 40) and (120, 20) give corners (10, 20) and (120, 80), so the
		// size is 110 by 60.
		SetMinMaxTmp(ref ptLtTmp1, ref ptRbtmp1, pointTmp);

		Size size = new Size(ptRbtmp1.X - ptLtTmp1.X, ptRbtmp1.Y - ptLtTmp1.Y);

		Rectangle srcRect = new Rectangle(ptLtTmp1.X, ptLtTmp1.Y, size.Width, size.Height);

		//// old site rect
		Random rand = new Random();

		// Each channel is rand.Next() % 255, a value from 0 to 254.
		Pen oldPen = new Pen(Color.FromArgb(rand.Next() % 255, rand.Next() % 255, rand.Next() % 255), 1);
		DCMem.DrawRectangle(oldPen, srcRect);
		//// copy
		Point ptTmp1 = ptLtTmp1;
		Point ptTmp2 = ptRbtmp1;
		ptTmp1.X += xOffset;
		ptTmp1.Y += yOffset;
		ptTmp2.X += xOffset;
		ptTmp2.Y += yOffset;

		// Widened by 1 on the left and top; Contains excludes the right and bottom edges, so a
		// container at X 15 with Width 220 accepts x from 14 to 235.
		Rectangle rcTmp = RcContainer;
		rcTmp.X -= 1;
		rcTmp.Y -= 1;
		rcTmp.Width += 2;
		rcTmp.Height += 1;

		if (rcTmp.Contains(ptTmp2) && rcTmp.Contains(ptTmp1))
		{
			//// in
			for(int i = 0; i < Allpts; i++)
			{
				pointOldTmp[i] = pointTmp[i];
			}
			PtStart = pointTmp[0];
			PtEnd = pointTmp[Allpts - 1];

			nOut = 0;
		}
		else  
		{
			// Outside the container the curve is not drawn, and OnLButtonUp will restore
			// pointOldTmp.
			nOut = 1;
			return;
		}

		PtStart = pointTmp[0];
		PtEnd = pointTmp[Allpts - 1];

		DCMem.DrawLines(penBlue, pointTmp);

		for(int i = 1; i < Allpts - 1 ; i++)
		{
			DrawArcAt(ref DCMem, ref pointTmp[i],  1);
		}

		DrawExtremeBox(DCMem, pointTmp[0]);
		DrawExtremeBox(DCMem, pointTmp[Allpts]);
		dcTmp.DrawImage(MapMem, xOffset, yOffset);

		// The container outline is drawn straight on the panel, not in MapMem.
		Pen pen = new Pen(Color.Red, 1);
		dcTmp.DrawRectangle(pen, RcContainer);
	}

	/// <summary>
	/// Returns 0, so OnLButtonDown never starts a drag through it.
	/// </summary>
	int CheckForDragging()
	{
		return 0;
	}

	/// <summary>
	/// Takes the component-wise minimum and maximum over the first Allpts entries, so the corners
	/// need not be points of the set; pt must hold at least Allpts entries.
	/// </summary>
	void SetMinMaxTmp(ref Point ptLtTmp, ref Point ptRbtmp, Point[] pt)
	{
		ptLtTmp = pt[0];
		ptRbtmp = pt[0];
		
		for(int i = 1; i < Allpts; i++)
		{
			int min;
			min = Math.Min(ptLtTmp.X, pt[i].X);
			ptLtTmp.X = min;
			min = Math.Min(ptLtTmp.Y, pt[i].Y);
			ptLtTmp.Y = min;
			int max;
			max = Math.Max(ptRbtmp.X, pt[i].X);
			ptRbtmp.X = max;
			max = Math.Max(ptRbtmp.Y, pt[i].Y);
			ptRbtmp.Y = max;
		}
	}

	/// <summary>
	/// nOffset 0 gives a box in panel coordinates and any other value a local one; each call here
	/// passes 1.
	/// </summary>
	void SetRect(ref Rectangle rc, ref Point point, int nOffset)
	{
		Rectangle rcTmp;
		if (nOffset == 0)
			rcTmp = new Rectangle(point.X - 7 + xOffset, point.Y - 7 + yOffset, 14, 14);
		else
			rcTmp = new Rectangle(point.X - 7, point.Y - 7, 14, 14);

		rc = rcTmp;
	}

	/// <summary>
	/// Draws a 14x14 circle with a 2-pixel pen centred on the point, using the same offset rule as
	/// SetRect; each call here passes 1.
	/// </summary>
	void DrawArcAt(ref Graphics dc, ref Point point, int nOffset)
	{
		Pen pen = new Pen(Color.DodgerBlue, 2);

		Rectangle rc;

		if (nOffset == 0)
			rc = new Rectangle(point.X - 7 + xOffset, point.Y - 7 + yOffset, 14, 14);
		else
			rc = new Rectangle(point.X - 7, point.Y - 7, 14, 14);

		dc.DrawEllipse(pen, rc);
	}
}
}
