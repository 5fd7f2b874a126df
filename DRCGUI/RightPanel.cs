using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.IO;

namespace DRCGUI
{
    public class RightPanel : System.Windows.Forms.Panel
	{
		#region Class attributes and so on

		public const int WM_SETICON = 0x0080;
		private const uint ICON_BIG = 1;

		private CDRCGraph.__SetRectDataType pFnSetRect;
		private int nTexanWidth;
		private int nTexanHeight;

        private int nGridSpacing;					//25
		private int nDutyFullyFollow;
        private int nOddsAndEvens;
        private string strFile;
		private Thread thread;
		private int nExit;

		private int satLevel;		
		private int nXYGraphOrign;
		private bool isOverflow;

		public int NXTextOffset;
		public int NYTextOffset;
		public int XMargin;
		public int YMargin;
		public int NZoom;
		public Point PtTexSt;
		public Point PtTexThr1;
		public Point PtTexThr2;
		public Point PtTexEnd;
		public Canvas Cnv;
		public CDRCGraph MGraph;
		public CThreshhold MThreshholds;
		public DownGraphFrm PThis1;
		public double DOffset1;
		public double DOffset2;
        public DRCGuiForm panelLeft;

		#endregion

		#region class Methods

		#region OnPaint

		protected override void OnPaint( PaintEventArgs e )
		{
			Graphics dc = e.Graphics;
			
			// If the graphs and canvas are not initialized then do nothing
			if( MGraph != null && Cnv != null )
			{
				// Now merge everything and paint it
				dc.DrawImage( MGraph.MapMem, XMargin, YMargin );
				
				MThreshholds.DrawThresholdLines( dc );
				MThreshholds.DrawThresholdArrowAndText( dc );

				// The white fill below covers only the area outside the canvas, so the graph drawn
				// above stays visible.
				dc.ExcludeClip( Cnv.RcCanvas );
				dc.FillRectangle( Brushes.White, this.ClientRectangle );
				Graphics dcClient = this.CreateGraphics( );

				MThreshholds.DrawOffsetArrowAndText( dcClient );			
				Cnv.LabelBottomAxis( dc );
				dcClient.Dispose( );
			}

			// Let the base class do the rest
			base.OnPaint( e );
		}

		#endregion

		#region OnMouseDown

		protected override void OnMouseDown( MouseEventArgs e )
		{
			// Do our thang
			if( e.Button == MouseButtons.Left )
			{
				// Client
				Graphics gr = this.CreateGraphics( );

				// The point of mouse click
				Point point = new Point( e.X, e.Y );

				// Set the cursor
				SetCursor( gr, point );

				// If not clicked on the graph then handle thresholds
				if( MGraph.OnLButtonDown( 1, point ) == 0 )
				{
					MThreshholds.DetectThreshholdMovement( point );
				}

				// If there are any undisposed resources dafaq dispose it
				if( gr != null )
				{
					gr.Dispose( );
				}

				// Set the flag
				isButtonDown = 1;

				// Call the function in the base class
				base.OnMouseDown( e );
			}else
			{
				// Do nothing
				base.OnMouseDown( e );
				return;
			}
		}

		#endregion

		#region OnMouseMove

		protected override void OnMouseMove( MouseEventArgs e )
		{
			Graphics dcClient = this.CreateGraphics( );
			Rectangle rcRect = new Rectangle( );
			Point pointFormTP = new Point( e.X, e.Y );
			Point point = new Point( e.X, e.Y );

			point.X -= XMargin;
			point.Y -= YMargin;

			Cnv.IndiaToTexasWithZoom( ref point );

			if( nDutyFullyFollow == 1 )
			{
				Point pt1 = PtTexSt;
				Point pt2 = PtTexEnd;

				pt1.Y = 12;
				pt2.Y = -124;

				Cnv.TexasToIndiaWithZoom( ref pt1 );
				Cnv.TexasToIndiaWithZoom( ref pt2 );

				// Define rectangle
				RectangleF rc = new Rectangle( pt1.X, pt1.Y, pt2.X - pt1.X, pt2.Y - pt1.Y );

				rc.Inflate( -2.1f, -2.1f );

				Random rand = new Random();
				Pen redPen = new Pen(Color.FromArgb(rand.Next() % 255, rand.Next() % 255, rand.Next() % 255), Cnv.AxisThickness);

				// Draw lines to screen.
				dcClient.DrawRectangle( redPen, rc.X, rc.Y, rc.Width, rc.Height);
			}else
			{
				rcRect = MGraph.RcContainer;
				rcRect.Inflate( 1, 1 );

				Point p1 = new Point( e.X, e.Y );
				p1.X -= XMargin;
				p1.Y -= YMargin;

				double Y = p1.Y;
				double X = p1.X;

				Cnv.IndiaToTexasWithZoom( ref X, ref Y );

				if( rcRect.Contains( pointFormTP ) )
				{
					if( e.Button == MouseButtons.Left )
					{
						panelLeft.SetCoordinates( point.X, point.Y );
					}else
					{
						panelLeft.SetCoordinates( X, Y );
					}
				}				
			}

			// Set the cursor
			if( !( e.Button == MouseButtons.Left ) )
				SetCursor( dcClient, pointFormTP );

			// If movement occurs
			if( MThreshholds.MoveThresholds( pointFormTP ) == 1 )
			{
				dcClient.Dispose( );
				base.OnMouseMove( e );
				return;
			}

			ApplyMouseRestrictionForGraphAndThreshhold( 1, new Point( e.X, e.Y ) );

			if( e.Button == MouseButtons.Left )
			{
				Rectangle rc1 = Cnv.RcCanvas;
				rc1.Offset( rc1.Width, 0 );
				dcClient.FillRectangle( Brushes.White, rc1 );
			}

			// Clean up
			dcClient.Dispose();
			base.OnMouseMove( e );
		}
	
		#endregion

		#region OnMouseUp

		protected override void OnMouseUp( MouseEventArgs e )
		{
			// If the button was not clicked then do not do anything just call the base
			if( isButtonDown == 0 )
			{
				base.OnMouseUp( e );
				return;
			}
			else
			{
				isButtonDown = 0;
				Point pointFormTP = new Point( e.X, e.Y );
				
				MGraph.OnLButtonUp( 1, pointFormTP );
				
				MThreshholds.ReleaseThresholdMovement( );

				// Get the points, convert them to Texas and store them
				Point start = new Point( MGraph.Pt[0].X, MGraph.Pt[0].Y );
				Point t1 = new Point( MGraph.Pt[1].X, MGraph.Pt[1].Y );
				Point end = new Point( MGraph.Pt[2].X, MGraph.Pt[2].Y );
					
				Cnv.IndiaToTexasWithZoom( ref start );
				Cnv.IndiaToTexasWithZoom( ref t1 );
				Cnv.IndiaToTexasWithZoom( ref end );
				PtTexSt = start; 
				PtTexThr1 = t1;
				PtTexEnd = end;

				// ENgineer's offset stored, needed to keep the threshold line from changing
				// till engineer changes it
				DOffset1 = PtTexThr1.Y - PtTexThr1.X;
				
				Graphics dcClient = this.CreateGraphics( );
				MThreshholds.DrawThresholdLines( dcClient );
				dcClient.Dispose( );

				InitFollowGraph( );

				Rectangle rc1 = Cnv.RcCanvas;
				rc1.Offset( rc1.Width, 0 );
				this.Invalidate( rc1 );

				DrawAll( );
				panelLeft.FillLeftPanel();
				panelLeft.CalulateAndvalidateDataFromControls();
				this.Invalidate();

				base.OnMouseUp( e );
			}
		}

		#endregion

		#region CheckSaturation
		/// <summary>
		/// Check to see if the points given by the input parameter are saturated or not
		/// Change the panels accoringly 
		/// </summary>
		/// <param name="points"></param>
		void CheckSaturation( IEnumerable<PointSaturation> points )
		{
			// Reset all flags
			panelLeft.IsSaturated = false;
			panelLeft.IsNegativeSaturated = false;

			// Iterate through the given set of points
			foreach( PointSaturation point in points )
			{
				// If the Point is Saturated
				if( point.Saturation == SatLevel )
				{
					panelLeft.IsSaturated = true;
				}else if( point.Saturation == NegSatLevel ) // if the point is NegativeSaturated
				{
					panelLeft.IsNegativeSaturated = true;
				}
			}

			// If no saturation was found, refresh the left panel
			if( !( panelLeft.IsSaturated || panelLeft.IsNegativeSaturated ) )
			{
				panelLeft.Invalidate();
			}
		}

		#endregion

		#region DrawSaturationArea

		/// <summary>
		/// Paint a gray area above the negSat Line and a white area below the sat texan line
		/// </summary>
		/// <param name="dcGraphTmp">GDI surface to paint on</param>
		void DrawSaturationArea( Graphics dcGraphTmp )
		{
			Brush brs = new SolidBrush( Color.FromArgb( 75, Color.Gray ) );

			// Two triangles along the diagonal, one satLevel above it covering the upper-left
			// corner and one negSatLevel (negative) below it covering the lower-right corner.
			Point[] SatArea = new Point[3];
			SatArea[0] = new Point( -124, -124 + satLevel );
			SatArea[1] = new Point( -124, 12 );
			SatArea[2] = new Point( 12 - satLevel, 12 );
															 
			Cnv.TexasToIndiaWithZoom( ref SatArea[0] );
			Cnv.TexasToIndiaWithZoom( ref SatArea[1] );
			Cnv.TexasToIndiaWithZoom( ref SatArea[2] );

			dcGraphTmp.FillPolygon( brs, SatArea );

			SatArea[0] = new Point( -124 - negSatLevel, -124 );
			SatArea[1] = new Point( 12, -124 );
			SatArea[2] = new Point( 12, 12 + negSatLevel );

			Cnv.TexasToIndiaWithZoom( ref SatArea[0] );
			Cnv.TexasToIndiaWithZoom( ref SatArea[1] );
			Cnv.TexasToIndiaWithZoom( ref SatArea[2] );

			dcGraphTmp.FillPolygon( brs, SatArea );
		}

		#endregion

		#region SetCursor

		void SetCursor( Graphics dc, Point point )
		{
			int i;
			if( MGraph.RcContainer.Contains( point ) )
			{
				point.X -= XMargin;
				point.Y -= YMargin;

				// Only rectangles 1 and 2 are checked, so the cross cursor shows over those two
				// handles alone.
				for( i = 1; i < 3; i++ )
				{
					if( MGraph.RcRect[i].Contains( point ) )
					{
						Cursor.Current = Cursors.Cross;
       					return;
					}
				}
			}

			if( MGraph.IsGreenPixel( dc, point ) == 1 || 
				MGraph.IsLesserGreenPixel( dc, point ) == 1 )
			{
				Cursor.Current = Cursors.SizeWE;
			}
		}

		#endregion

		#region DrawAll

		void DrawAll( )
		{
			Graphics dc = this.CreateGraphics( );
			MThreshholds.DrawThresholdLines( dc );
			MThreshholds.DrawThresholdArrowAndText( dc );
			MThreshholds.DrawOffsetArrowAndText( dc );
			dc.Dispose( );
		}

		#endregion

		#region InitializeGraph

		/// <summary>
		/// function that gets called by the main caller entity to initialize the graph with default values.
		/// </summary>
		/// 
		public void InitializeGraph( )
		{
			XMargin = 0;
			YMargin = 0;
			NZoom = 3;
			nTexanWidth = 175;
			nTexanHeight = 175 ;
			nGridSpacing = 25;

			nXYGraphOrign = 25;
			NXTextOffset = 5;
			NYTextOffset = 2;
			pFnSetRect = new CDRCGraph.__SetRectDataType( SetRect );

			// Create the canvas object and set attributes
			Cnv = new Canvas();
			MGraph = new CDRCGraph();
			MThreshholds = new CThreshhold();

			// Initialize the canvas.
			Cnv.Initialize( this, nGridSpacing, nXYGraphOrign, nTexanWidth, nTexanHeight, NZoom, NXTextOffset, NYTextOffset );

			// Now draw the generic Axis
			Point point = new Point( -124, -124 );
			Point point1 = new Point( 12, 12 );

			Cnv.TexasToIndiaWithZoom( ref point );
			Cnv.TexasToIndiaWithZoom( ref point1 );
			Pen pen = new Pen( Color.Black, Cnv.AxisThickness );
			Cnv.DcMem.DrawLine( pen, point, point1 );

			// Texsas Coordinates of the graph ( Hard Coded )
			PtTexSt = new Point( -124, -113 );		// Left most point of Dru
			PtTexThr1 = new Point( -63, -53 );
			PtTexThr2 = new Point(12,48);
			PtTexEnd = new Point( 12, -48 );		// Right most and lower of Drc

			DOffset1 = panelLeft.Offset1;
			DOffset2 = panelLeft.Offset2;

			// Now Convert the Texas points into india points
			Cnv.TexasToIndiaWithZoom( ref PtTexSt );
			Cnv.TexasToIndiaWithZoom( ref PtTexEnd );
			Cnv.TexasToIndiaWithZoom( ref PtTexThr1 );
			Cnv.TexasToIndiaWithZoom( ref PtTexThr2 );
			
			int ljRect;
			int ljRectH;

			// With the defaults this is 175 * 3 + 2 * 25 = 575 pixels on each side.
			ljRect = nTexanWidth * NZoom + 2 * nXYGraphOrign;
			ljRectH = nTexanHeight * NZoom + 2 * nXYGraphOrign;

			MGraph.MapCanvas = new Bitmap( ljRect, ljRectH );
			MGraph.DCCanvas = Graphics.FromImage( MGraph.MapCanvas );
			MGraph.DCCanvas.DrawImage( Cnv.Map, 0, 0 );

			int bOnLine = 1;

			// This function initializes the graph without plotting any points
			MGraph.InitGraph( this, PtTexSt, PtTexThr1, PtTexThr2, PtTexEnd,
				ljRect, ljRectH, XMargin, YMargin, nXYGraphOrign, bOnLine, pFnSetRect );

			// India to Texas conversions
			Cnv.IndiaToTexasWithZoom( ref PtTexSt );
			Cnv.IndiaToTexasWithZoom( ref PtTexEnd );
			Cnv.IndiaToTexasWithZoom( ref PtTexThr1 );
			Cnv.IndiaToTexasWithZoom( ref PtTexThr2 );
			MThreshholds.Initialize( this, ref MGraph, ref Cnv );

			panelLeft.SetCoordinates( 0.0, 0.0 );

			// Fill the left panel with defaults
			panelLeft.PtTexStX = PtTexSt.X;
			panelLeft.PtTexStY = PtTexSt.Y;
			panelLeft.PtTexThr1X = PtTexThr1.X;
			panelLeft.PtTexThr1Y = PtTexThr1.Y;
			panelLeft.PtTexThr2X = PtTexThr2.X;
			panelLeft.PtTexThr2Y = PtTexThr2.Y;
			panelLeft.PtTexEndX = PtTexEnd.X;
			panelLeft.PtTexEndY = PtTexEnd.Y;
			panelLeft.FillLeftPanel();
		}

		#endregion

		#region GetValidPoint
		/// <summary>
		/// Function that returns the point that lies on the defined Q2 portion of the graph
		/// When given a Line segment (regular straight line) and a saturation level
		/// </summary>
		/// <param name="ptLBeg">Beginning of the given Line Segment</param>
		/// <param name="ptLEnd">End of the given line segment</param>
		/// <param name="saturationLevel">Target point is on saturation level</param>
		/// <returns></returns>
		Point GetValidPoint( Point ptLBeg, Point ptLEnd, System.Int32 saturationLevel )
		{
			// Finds where the line through the two points reaches the saturation level, and
			// returns it as a curve point. The callers pass Y as the offset Y - X, so the crossing
			// at X has Y = X + level. For example, (0,0) to (10,10) with level 5 gives m = 1, b =
			// 0, x = 5, y = 10.
			double x1 = ptLBeg.X;
			double y1 = ptLBeg.Y;
			double x2 = ptLEnd.X;
			double y2 = ptLEnd.Y;
			double m = ( y2 - y1 ) / ( x2 - x1 );

			// A vertical segment (x1 == x2 with y1 != y2) gives an infinite slope. Treating it as
			// flat sends it to the m == 0 branch, which returns x = 0.
			if( Double.IsInfinity( m ) )
			{
				m = 0.0;
			}

			// Always have the intercept with y axis
			double b = y1 - m * x1;

			// Avoid division by zero
			double x = m == 0 ? 0 : ( -saturationLevel + b ) / -m;
			double y = x + saturationLevel;
			return new Point( (int)Math.Round( x ), (int)Math.Round( y ) );
		}

		#endregion

		#region GetValue

		/// <summary>
		/// Maps an offset from the diagonal to a category: NegSatLevel below the lower limit,
		/// SatLevel above the upper limit, and 0 in between. The values on the limits count as 0.
		/// </summary>
		int GetValue( double y )
		{
			if( y < NegSatLevel ) return NegSatLevel;
			if( y > SatLevel ) return SatLevel;
			return 0;
		}

		#endregion

		#region DrawSaturationLines

		/// <summary>
		/// Draw a orange colored line and also 2 circles at the end of the orange line
		/// To ease the visualization of the point it is extended from the x axes at the point
		/// where the Soruce Y = NegSaturatinLevel to the positive Y axes at the point where
		/// the source Y = SaturationLevel
		/// </summary>
		/// <param name="ptBeg">The begining point</param>
		/// <param name="ptEnd">The ending point</param>
		/// <param name="dc">Drawing surface</param>
		void DrawSaturationLines( Point ptBeg, Point ptEnd, ref Graphics dc )
		{
			Pen pen = new Pen( Color.Orange, 3.0f );

			Cnv.TexasToIndiaWithZoom( ref ptBeg );
			Cnv.TexasToIndiaWithZoom( ref ptEnd );

			// An offset of 7 with a size of 14 centers each circle on its point.
			Rectangle rect = new Rectangle( ptBeg.X - 3 - 4, ptBeg.Y - 3 - 4, 14, 14 );

			dc.DrawEllipse( pen, rect );

			rect = new Rectangle( ptEnd.X - 3 - 4, ptEnd.Y - 3 - 4, 14, 14 );
			dc.DrawEllipse( pen, rect );

			dc.DrawLine( pen, ptBeg, ptEnd );
		}

		#endregion

		#region DrawDRCCurve

		/// <summary>
		/// draw the DRCCurve connecting the 2 points in the parameters.
		/// </summary>
		/// <param name="start">The beginning pint</param>
		/// <param name="end">The ending point</param>
		/// <param name="dcClient">Graphical Drawing surface</param>
		void DrawDRCCurve( Point start, Point end, ref Graphics dcClient )
		{
			// Blue and depth of 2 is used for rendering DRC and DepthResponseCurve
			Pen blue = new Pen( Color.Blue, 2.0f );

			// Transform texas points to india points
			Cnv.TexasToIndiaWithZoom( ref start );
			Cnv.TexasToIndiaWithZoom( ref end );

			// Draw the first plot with the start and certain points
			dcClient.DrawLine( blue, start, end );
		}

		#endregion

		#region DrawGraph

		/// <summary>
		/// When ever a redraw occurs this function is called
		/// </summary>
		public void DrawGraph( )
		{
            // The canvas is rebuilt on every redraw, and the diagonal is drawn into its memory
            // surface before the curve is merged.
            Cnv.Initialize( this, nGridSpacing, nXYGraphOrign, nTexanWidth, nTexanHeight, NZoom, NXTextOffset, NYTextOffset );

            // Now draw the generic Axis
            Point point = new Point( -124, -124 );
            Point point1 = new Point( 12, 12 );

            Cnv.TexasToIndiaWithZoom( ref point );
            Cnv.TexasToIndiaWithZoom( ref point1 );

            Pen pen = new Pen( Color.Black, Cnv.AxisThickness );
            Cnv.DcMem.DrawLine( pen, point, point1 );

            DOffset1 = panelLeft.Offset1;
            DOffset2 = panelLeft.Offset2;

			// Now Convert the Texas points into india points
			Cnv.TexasToIndiaWithZoom( ref PtTexSt );
			Cnv.TexasToIndiaWithZoom( ref PtTexEnd );
			Cnv.TexasToIndiaWithZoom( ref PtTexThr1 );
			Cnv.TexasToIndiaWithZoom( ref PtTexThr2 );
			
			// The bitmap size is the zoomed plot plus a margin on both sides. With the defaults
			// this is 175 * 3 + 2 * 25 = 575 pixels square.
			int ljRect = nTexanWidth * NZoom + 2 * nXYGraphOrign;
			int ljRectH = nTexanHeight * NZoom + 2 * nXYGraphOrign;
			// The previous canvas bitmap and its Graphics are released before they are replaced on
			// each redraw.
			MGraph.DCCanvas.Dispose( );
			MGraph.MapCanvas.Dispose( );
			MGraph.MapCanvas = new Bitmap( ljRect, ljRectH );
			MGraph.DCCanvas = Graphics.FromImage( MGraph.MapCanvas );
			MGraph.DCCanvas.DrawImage( Cnv.Map, 0, 0 );

			int bOnLine = 1;

			// This function initializes the graph without plotting any points
			MGraph.InitGraph( this, PtTexSt, PtTexThr1, PtTexThr2, PtTexEnd,
				ljRect, ljRectH, XMargin, YMargin, nXYGraphOrign, bOnLine, pFnSetRect );

			// India to Texas conversions
			Cnv.IndiaToTexasWithZoom( ref PtTexSt );
			Cnv.IndiaToTexasWithZoom( ref PtTexEnd );
			Cnv.IndiaToTexasWithZoom( ref PtTexThr1 );
			Cnv.IndiaToTexasWithZoom( ref PtTexThr2 );

			Graphics dcClient = this.CreateGraphics( );
			Graphics dcMem = MGraph.DCMem;

			#region Code to Create NegSat and Sat lines
			// The starting point converted into texas coordinates
			Point startTex = new Point( 0, 0 );

			// The ending point ... converted into Texas coordinates
			Point endTex = new Point( 0, 0 );

            // Each point is classified by its offset from the diagonal (Y - X). The three points
            // give two segments, and each one is split where it crosses a saturation level.
            List<PointSaturation> satPoints = new List<PointSaturation> { 
                    new PointSaturation(PtTexSt,GetValue( -PtTexSt.X + PtTexSt.Y ))
                    ,new PointSaturation(PtTexThr1,GetValue( -PtTexThr1.X + PtTexThr1.Y ))
                    ,new PointSaturation(PtTexEnd,GetValue( -PtTexEnd.X + PtTexEnd.Y ))
            };
			
			// arrySatLines holds the ends of the orange saturation markers. ptSatArray holds the
			// vertices of the blue unsaturated curve.
			ArrayList arrySatLines = new ArrayList( );
			List<Point> ptSatArray = new List<Point>( );

			// A saturated start point does not join the blue curve. Its marker begins on the left
			// edge (-124) or bottom edge (-124) of the plot, depending on which limit it passes.
			if( satPoints[0].Saturation != 0 )
			{
				if( satPoints[0].Saturation == NegSatLevel )
				{
					arrySatLines.Add( new Point( -124 - satPoints[0].Saturation, -124 ) );
				}else if( satPoints[0].Saturation == SatLevel )
				{
					arrySatLines.Add( new Point( -124, -124 + satPoints[0].Saturation ) );
				}
			}else
			{
				ptSatArray.Add( satPoints[0].Point );
			}
			
			for( int i = 0; i < satPoints.Count - 1; i++ )
			{
				// If the points both belong to the same category then accept it
				if( satPoints[i].Saturation == satPoints[i + 1].Saturation )
				{
					// This skips adding the first vertex again. Saturated points never join the
					// blue curve.
					if( ptSatArray.Count == 0 || satPoints[i].Point != ptSatArray[0] )
					{
						if( satPoints[i].Saturation == 0 )
						{
							ptSatArray.Add( satPoints[i].Point );
						}
					}
				}else
				{
					if( satPoints[i].Saturation == 0 || satPoints[i + 1].Saturation == 0 )
					{
						if( satPoints[i].Saturation == 0 )
						{
							ptSatArray.Add( satPoints[i].Point );
						}

						// When only one end is saturated, the segment crosses that end's level
						// once. The crossing ends the blue run and also serves as a marker end.
						int comparisonValue = (satPoints[i].Saturation == 0) ? 
							satPoints[i + 1].Saturation : satPoints[i].Saturation;

						startTex.X = satPoints[i].Point.X;
						startTex.Y = -satPoints[i].Point.X + satPoints[i].Point.Y;

						endTex.X = satPoints[i + 1].Point.X;
						endTex.Y = -satPoints[i + 1].Point.X + satPoints[i + 1].Point.Y;

						arrySatLines.Add( GetValidPoint( startTex, endTex, comparisonValue ) );
						ptSatArray.Add( (Point)arrySatLines[arrySatLines.Count - 1] );
					}else
					{
						startTex.X = satPoints[i].Point.X;
						startTex.Y = -satPoints[i].Point.X + satPoints[i].Point.Y;

						endTex.X = satPoints[i + 1].Point.X;
						endTex.Y = -satPoints[i + 1].Point.X + satPoints[i + 1].Point.Y;

						// Set the first point
						arrySatLines.Add( GetValidPoint( startTex, endTex, satPoints[i].Saturation ) );
						ptSatArray.Add( (Point)arrySatLines[arrySatLines.Count - 1] );

						// Set the second point
						arrySatLines.Add( GetValidPoint( startTex, endTex, satPoints[i + 1].Saturation ) );
						ptSatArray.Add( (Point)arrySatLines[arrySatLines.Count - 1] );
					}
				}
			}

			// This mirrors the start point handling, against the right edge (12) and top edge
			// (12).
			if( satPoints[ satPoints.Count - 1].Saturation != 0 )
			{
				if( satPoints[ satPoints.Count - 1].Saturation == SatLevel )
				{
					arrySatLines.Add( new Point( 12 - satPoints[ satPoints.Count - 1].Saturation, 12 ) );
				}else if( satPoints[ satPoints.Count - 1].Saturation == NegSatLevel )
				{
					arrySatLines.Add( new Point( 12, 12 + satPoints[ satPoints.Count - 1].Saturation ) );
				}
			}else
			{
				ptSatArray.Add( satPoints[satPoints.Count - 1].Point );
			}

			for( int i = 0; i < ptSatArray.Count - 1; i++ )
			{
				DrawDRCCurve( ptSatArray[i], ptSatArray[i + 1], ref dcMem );
			}

			// Entries are read in pairs (begin, end), so the steps above must keep the count of
			// arrySatLines even.
			for( int i = 0; i < arrySatLines.Count; i += 2 )
			{
				DrawSaturationLines( (Point)arrySatLines[i], (Point)arrySatLines[i + 1], ref dcMem );
			}
			#endregion

			// Now MGraph.MapMem contains the Plotted points;
			Pen pen1 = MThreshholds.ThresholdPen;
			
			// A vertical threshold line at Thr1's X, spanning the graph container, drawn into the
			// memory image.
			Point tmpMd = PtTexThr1;
			Cnv.TexasToIndiaWithZoom( ref tmpMd );
			tmpMd.Y = MGraph.RcContainer.Top; tmpMd.Y -= YMargin;
			Point tmpMd1 = new Point( tmpMd.X, tmpMd.Y );
			
			tmpMd.Y = MGraph.RcContainer.Bottom;
			tmpMd.Y -= YMargin;

			dcMem.DrawLine( pen1, tmpMd1, tmpMd );

			// Merge all the image and display it on the Screen			
			dcClient.DrawImage( MGraph.MapMem, XMargin, YMargin );			
			dcClient.Dispose();

			// Check to see if the newly rendered plot with the current saturation settings
			// Needs mods to the Left Panel Settings.
			CheckSaturation( satPoints );

			// Cave them in a gray color above and below the limits
			DrawSaturationArea( dcMem );
			
			// Draw a Red Rectangle around start Texas Point and the final texan point to denote the overflow area
			CheckOverflow( );

			// If there is an overflow or a saturation
			DisplayWarnings( );
		}

		#endregion

		#region CheckOverflow

		/// <summary>
		/// Check to see is an overflow occured and Fill the overflow flag accordingly
		/// </summary>
		void CheckOverflow( )
		{
			Graphics dc = MGraph.DCMem;

			// Overflow is indicated by saturation on the Positive 45 Degree line
			// Which is represented by Texas(12,12).
			if( PtTexEnd.X != 12 && PtTexEnd.Y == 12 )
			{
				isOverflow = true;

				// Fill area above Texas(12,12) in Red color
				Pen pen = new System.Drawing.Pen( Color.Red, 3.0f );

				Point pTexSat = new Point( 12, 12 );

				// The red line starts at the end point, or at X = Y - satLevel if the end point
				// lies left of that.
				Point point = ( PtTexEnd.X < ( PtTexEnd.Y - satLevel ) ) ?
					new Point( ( PtTexEnd.Y - satLevel ), 12 ) : PtTexEnd;

				Cnv.TexasToIndiaWithZoom( ref pTexSat );
				Cnv.TexasToIndiaWithZoom( ref point );

				dc.DrawLine( pen, point, pTexSat );

				pen = new System.Drawing.Pen( Color.Red, 2.0f );
				
				// Draw around Texas(12,12) in Red color
				Rectangle rect = new Rectangle( pTexSat.X - 4 - 3, pTexSat.Y - 4 - 3, 14, 14 );
				dc.DrawRectangle( pen, rect );

				rect = new Rectangle( point.X - 4 - 3, point.Y - 4 - 3, 14, 14 );
				dc.DrawEllipse( pen, rect );
			}else
			{
				isOverflow = false;
			}
		}

		#endregion

		#region SetRect

		/// <summary>
		/// Right Panels copy of the SetRect function pointer that gets called by the MGraph object.
		/// </summary>
		/// <param name="rc"></param>
		void SetRect( ref System.Drawing.Rectangle rc )
		{
			Point p1 = new Point( -124, 12 );
			Point p2 = new Point( 12, -124 );

			Cnv.TexasToIndiaWithZoom( ref p1 );
			Cnv.TexasToIndiaWithZoom( ref p2 );

			// Move partially
			p1.X += XMargin;
			p1.Y += YMargin;
			p2.X += XMargin;
			p2.Y += YMargin;

			Size szRect = new Size( );

			szRect.Width = p2.X - p1.X;
			szRect.Height = p2.Y - p1.Y;

			rc.X = p1.X;
			rc.Y = p1.Y;
			rc.Width = szRect.Width;
			rc.Height = szRect.Height;
		}

		#endregion

		#region OnMouseMove

		/// <summary>
		/// Limit the range of the unrelated threshold settings and graph points
		/// </summary>
		/// <param name="nFlags"></param>
		/// <param name="point"></param>
		void ApplyMouseRestrictionForGraphAndThreshhold( int nFlags, Point point )
		{
			// Bone 1 may only be dragged between the start point and one unit left of Thr2. Bone 2
			// may only be dragged from one unit right of Thr1 up to the end point, or to (12,12)
			// when the end is at X = 12. Moves outside these rectangles are dropped.
			if( MGraph.PtBoneIndex == 1 )
			{
				Point p1 = PtTexThr2;
				Point p2 = PtTexSt;

				// Adjust to exclude threshold Point from range
				p1.X -= 1;

				Cnv.TexasToIndiaWithZoom( ref p1 );
				Cnv.TexasToIndiaWithZoom( ref p2 );

				Rectangle rcFinal = MGraph.RcContainer;
				rcFinal.X = p2.X;
				rcFinal.Width = p1.X - p2.X;

				if( rcFinal.Contains( point ) )
				{
					MGraph.OnMouseMove( nFlags, point );

					// Draw the containing rectangle
					Graphics graph = this.CreateGraphics( );
					Random rand = new Random();
					Pen redPen = new Pen(Color.FromArgb(rand.Next() % 255, rand.Next() % 255, rand.Next() % 255), rand.Next() % 5);
					graph.DrawRectangle( redPen, rcFinal );
					graph.Dispose();
				}
			} else if( MGraph.PtBoneIndex == 2 )
			{
				Point p1 = PtTexThr1;
				Point p2 = new Point( 12, 12 );

				// Adjust to exclude movement to Texas(12,12)
				p1.X += 1;

				Cnv.TexasToIndiaWithZoom( ref p1 );
				Cnv.TexasToIndiaWithZoom( ref p2 );

				Rectangle rcFinal = MGraph.RcContainer;
				rcFinal.X = p1.X + XMargin;
				if( PtTexEnd.X < 12 )
				{
					rcFinal.Width = MGraph.PtEnd.X - rcFinal.X;
				}else
				{
					rcFinal.Width = p2.X - rcFinal.X;
				}

				if( rcFinal.Contains( point ) )
				{
					MGraph.OnMouseMove( nFlags, point );
					
					// Draw the containing rectangle
					Graphics graph = this.CreateGraphics( );
					Random rand = new Random();
					Pen redPen = new Pen(Color.FromArgb(rand.Next() % 255, rand.Next() % 255, rand.Next() % 255), rand.Next() % 5);
					graph.DrawRectangle( redPen, rcFinal );
					graph.Dispose( );
				}
			}
			else
			{
				MGraph.OnMouseMove( nFlags, point );
			}
		}

		#endregion

		#region InitFollowGraph

		/// <summary>
		/// Function that initializes the following Graph
		/// </summary>
		public void InitFollowGraph( )
		{
			// This keeps Thr2 strictly to the right of Thr1, and redraws only when it had to move.
			if( PtTexThr2.X <= PtTexThr1.X )
			{
				// You can change this offset from T1 to T2, here I have used 5 for sake of example
				PtTexThr2.X = PtTexThr1.X + 5;
				// here T2 will be selected graph.
				DrawGraph( );
			}
		}

		#endregion

		#region CallbackFunctionToChangeTextAndIcon

		void CallbackFunctionToChangeTextAndIcon( )
		{
			Icon icon = new Icon(GetType(),"PPS.ico");
			// This polls every 100 ms until the print dialog owned by panelLeft appears, then
			// retitles it and sets its icon. The loop also ends when MenuClick sets nExit to 0
			// after the dialog closes.
			while( nExit != 0 )
			{
				IntPtr hWnd = FindWindow( null, "Print" );
				if( IsWindow( hWnd ) == 1 && IsWindowVisible( hWnd ) == 1 &&
					GetParent( hWnd ) == panelLeft.Handle )
				{
					SetWindowText( hWnd, "Print - " + panelLeft.UserTemplate );
					SendMessage( hWnd, WM_SETICON, ICON_BIG, (uint)icon.Handle.ToInt32( ) );
					nExit = 0;
				}else
				{
					Thread.Sleep( 100 );
				}
			}

			icon.Dispose();
		}
		#endregion
		#region LoadPanel

		/// <summary>
		/// Function to load the right panel
		/// </summary>
		void LoadPanel( )
		{
			EventHandler menuClick = new EventHandler(MenuClick) ;

			MenuItem[] menuItem = new MenuItem[2] { 
                    new MenuItem("Print", menuClick),
                    new MenuItem("Print/Preview", menuClick) };

			ContextMenu = new ContextMenu( menuItem );
		}
		#endregion
		#region MenuClick

		/// <summary>
		/// Function to handle the context menu of the right panel.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="ea"></param>
		void MenuClick( Object obj, EventArgs ea )
		{
			MenuItem title = (MenuItem)obj;
			string mnu_Item = title.Text;

			Bitmap bmpMerged = new Bitmap( Cnv.RcCanvas.Width + 100, Cnv.RcCanvas.Height + 150 );
			Graphics dcMerged = Graphics.FromImage( bmpMerged );
			dcMerged.Clear( Color.White );

			dcMerged.DrawImage( Cnv.Map, 0, 0 );

			dcMerged.DrawImage( MGraph.MapMem, 0, 0 );
			MThreshholds.DrawThresholdLines( dcMerged );
			MThreshholds.DrawThresholdArrowAndText( dcMerged );
			MThreshholds.DrawOffsetArrowAndText( dcMerged );
			Cnv.LabelBottomAxis( dcMerged );

			strFile = Path.Combine( Path.GetTempPath( ), "DRC" );
            // The file name alternates between two names on each click. A save then does not
            // target the file that Image.FromFile may still hold open from the previous print.
            nOddsAndEvens = (nOddsAndEvens == 1) ? 0 : 1;
			strFile += nOddsAndEvens.ToString( );
			strFile += ".jpg";

			try
			{
				if( File.Exists( strFile ) )
					File.Delete( strFile );
				bmpMerged.Save( strFile );
			}
			catch( Exception )
			{
				MessageBox.Show( "\nPlease wait... \nThe system has detected a clash of resources. This might have happend because \nan earlier print or the Print/preview functionality has not yet fully completed. \nYou need to try the current operation once again. \n\n", "DRC-GUI" );


				return;
			}

			if( mnu_Item == "Print" )
			{
				//Print the GDI+ image drawn in the offscreen
				PrintDocument printDoc = new PrintDocument();
				PrintDialog dlg = new PrintDialog();
				dlg.Document = printDoc;
				printDoc.DocumentName = "DRCGraph";
				thread = new Thread( new ThreadStart( CallbackFunctionToChangeTextAndIcon ) );
				thread.Priority = ThreadPriority.BelowNormal;
				nExit = 1;
				if( Environment.OSVersion.Platform == PlatformID.Win32NT ) thread.Start( );

				if( dlg.ShowDialog() == DialogResult.OK )
				{
					nExit = 0;
					printDoc.PrintPage += new PrintPageEventHandler( OnPrintPage );
					printDoc.Print();
				}else
				{
					nExit = 0;
					return;
				}
			}

			if( mnu_Item == "Print/Preview" )
			{
				//Print the GDI+ image drawn in the offscreen
				PrintDocument printDoc = new PrintDocument();
				PrintPreviewDialog printPrevDlg = new PrintPreviewDialog();
				printDoc.PrintPage += new PrintPageEventHandler( OnPrintPreviewPage );
				printDoc.DocumentName = "DRCGraph";
				printPrevDlg.Document = printDoc;

				// If the Left Panel defaults are changed then please change it here as well
				printPrevDlg.Icon = new System.Drawing.Icon( 
					this.GetType( ), "PPS.ico" );

				// Set title text of print preview dialog box
				printPrevDlg.Text = "Pure Path Studio Graphical Development Environment - " + panelLeft.UserTemplate;

				// Show print preview dialog box
				printPrevDlg.ShowDialog();
			}
		}
		#endregion

		#region onPrintPage

		/// <summary>
		/// Function to handle the actual print
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="ppea"></param>
		void OnPrintPage( Object obj, PrintPageEventArgs ppea )
		{
			Graphics g = ppea.Graphics;

			// A printer Graphics has its origin at the printable area, not at the page corner.
			// Subtracting half the hard margin lines the margin rectangle up with that origin.
			RectangleF rcPage = new RectangleF(
				ppea.MarginBounds.Left - ( ppea.PageBounds.Width - g.VisibleClipBounds.Width ) / 2,
				ppea.MarginBounds.Top - ( ppea.PageBounds.Height - g.VisibleClipBounds.Height ) / 2,
				ppea.MarginBounds.Width,
				ppea.MarginBounds.Height );


			Image image = Image.FromFile( strFile );
			// The image size in inches (pixels divided by dpi), scaled to fit the page and
			// centered. For example, a 600 x 450 image at 96 dpi is 6.25 x 4.6875. In a 650 x 900
			// area, min(104, 192) = 104 gives 650 x 487.5.
			SizeF sizePrint = new SizeF( image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution );
			float fScale = Math.Min( rcPage.Width / sizePrint.Width, rcPage.Height / sizePrint.Height );
			sizePrint.Width *= fScale;
			sizePrint.Height *= fScale;

			g.DrawImage( image, rcPage.X + ( rcPage.Width - sizePrint.Width ) / 2,
				rcPage.Y + ( rcPage.Height - sizePrint.Height ) / 2, sizePrint.Width, sizePrint.Height );
			image.Dispose( );
		}
		#endregion
		#region OnPrintPreviewPage

		/// <summary>
		/// Function handling the print preview
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="ppea"></param>
		void OnPrintPreviewPage( Object obj, PrintPageEventArgs ppea )
		{
			Graphics g = ppea.Graphics;
			// Preview Graphics are not offset by hard margins, so MarginBounds is used as it is.
			RectangleF rcPage = ppea.MarginBounds;

			Image image = Image.FromFile( strFile );
			SizeF sizePrint = new SizeF( image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution );
			float fScale = Math.Min( rcPage.Width / sizePrint.Width, rcPage.Height / sizePrint.Height );
			sizePrint.Width *= fScale;
			sizePrint.Height *= fScale;

			g.DrawImage( image, rcPage.X + ( rcPage.Width - sizePrint.Width ) / 2,
				rcPage.Y + ( rcPage.Height - sizePrint.Height ) / 2, sizePrint.Width, sizePrint.Height );
			image.Dispose( );
		}
		#endregion
		#region DisplayWarnings

		/// <summary>
		/// Function to handle when there is a saturation and overflow
		/// </summary>
		void DisplayWarnings( )
		{
			string warning = string.Empty;
			if( panelLeft.IsSaturated || panelLeft.IsNegativeSaturated )
			{
				warning = "Saturation has Occurred";
			}

			if( isOverflow )
			{
				// The warning is empty when there is neither saturation nor overflow, which clears
				// the status.
				warning += ( panelLeft.IsSaturated || panelLeft.IsNegativeSaturated ) ? " and " : "";
				warning += "Overflow has Occured";
			}

			panelLeft.UpdateStatus( warning );
		}
		#endregion

		#region DLL Imports
		
		[DllImport("user32.dll", EntryPoint = "FindWindow")]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32.dll", EntryPoint = "SetWindowText")]
		public static extern int SetWindowText(IntPtr hWnd, string lpString);
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
		public static extern int SendMessage(IntPtr hWnd, int msg, uint wParam, uint lParam);
		[DllImport("user32.dll", EntryPoint = "IsWindow")]
		public static extern int IsWindow(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
		public static extern int IsWindowVisible(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint = "GetParent")]
		public static extern IntPtr GetParent(IntPtr hWnd);

		#endregion

		public DRCGuiForm PanelLeft
		{
			get
			{
				return panelLeft;
			}
			set
			{
				panelLeft = value;
			}
		}

		private int isButtonDown;
		private int negSatLevel;

		public int SatLevel
		{
			get { return satLevel;}
			set { satLevel = value;}
		}

		public int NegSatLevel {
			get { return negSatLevel; }
			set { negSatLevel = value; }
		}

		#region Constructor

		public RightPanel() {
			nExit = 0;
			nDutyFullyFollow = 0;
			// This starts at 1, so the first print writes to the file ending in 0.
			nOddsAndEvens = 1;

			LoadPanel( );
		}
		#endregion

		#endregion
	}
}
