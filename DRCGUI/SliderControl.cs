/*
 * Implements a vertical slider that paints its own channel, thumb bitmap and optional tick marks,
 * and reports an integer value through the pFnValueChanged delegate. InitSlider turns the client
 * size and the nMin..nMax range into channel geometry and nRange. GetTickPos and the inverse
 * formula in SetPos and OnMouseMove use that geometry to map between values and y positions, with
 * nMin at the top. Values change through SetPos, thumb dragging, arrow and page keys, and a 400 ms
 * timer that repeats single steps while the channel beside the thumb is held. DrawBackground
 * repaints the thumb, the channel and the parent-coloured surroundings, narrowing the clip as it
 * goes, then draws ticks itself or passes the Graphics to pFnOnDrawTics.
 */
namespace DRCGUI
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Slider position
    /// </summary>
    public class SliderControl : System.Windows.Forms.UserControl
    {
        #region "Private local varaibles "

        // Bitmap for slider
        private Bitmap Sliderimage;
        /// <summary>
        /// Thumb image drawn in place of Sliderimage while the thumb is being dragged.
        /// </summary>
        private Bitmap SliderImagePress;

        // Channel and thumb;
        public Rectangle rcChannel;
        /// <summary>
        /// Thumb rectangle as last accepted and drawn; every hit test and value calculation reads
        /// it.
        /// </summary>
        public Rectangle rcThumb;
        /// <summary>
        /// Candidate thumb rectangle, tested against the channel before it is copied into rcThumb.
        /// </summary>
        public Rectangle rcThumbTmp;
        /// <summary>
        /// Set to 1 by a left press on the thumb and cleared by OnMouseUp; OnMouseMove drags only
        /// while it is 1.
        /// </summary>
        public int isLbuttondown;

        // Thumb X and Y offsets
        public int xD;
        /// <summary>
        /// Thumb top minus pointer y at the press, so a drag keeps the grab point under the
        /// pointer.
        /// </summary>
        public int yD;

        /// <summary>
        /// Y centre of the thumb in client coordinates, from which the reported value is computed.
        /// </summary>
        public double dCenterPos;
        /// <summary>
        /// Range
        /// </summary>
        private double nRange;

        /// <summary>
        /// Y of the nMin tick and the offset added in GetTickPos.
        /// </summary>
        public double nTicMarkBegin;
        public double nTicMarkEnd;
        /// <summary>
        /// X where tick lines start; labels are right-aligned to it.
        /// </summary>
        public double nTicMarXPos;
        public double nTicMarWidth;
        public double nTickFrequency;

        public int s;
        /// <summary>
        /// Auto-repeat direction: 0 none, 1 steps as Keys.Up, 2 as Keys.Down.
        /// </summary>
        private int nUp;
        public int channelWidth;
        /// <summary>
        /// Taken from the normal thumb bitmap in the constructor.
        /// </summary>
        public readonly int nThumbWidth;
        private int nThumbHeight;

        public int nMax;
        public int nMin;

        public int nLetControlDrawTics;
        public int nChannelBeginPos;

        /// <summary>
        /// Event to delegate custom draw tic function
        /// </summary>
        public __OnDrawTics pFnOnDrawTics;

        /// <summary>
        /// Event to handle value change of slider control
        /// </summary>
        public __OnValueChanged pFnValueChanged;

        /// <summary>
        /// Last value placed by SetPos, a drag or a key; keyboard steps start from it.
        /// </summary>
        private int nCurPos;

        /// <summary>
        /// Drives auto-repeat while the left button is held on the channel.
        /// </summary>
        public Timer timer;

        /// <summary>
        /// Windows key-down message codes checked in ProcessCmdKey.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(System.IntPtr hWnd, int Msg, uint wParam, uint lParam);

        #endregion

        #region Properties

        /// <summary>
        ///  Set or Gets ChannelBeginPos variable
        /// </summary>
        public int ChannelBeginPos
        {
            get
            {
                return this.nChannelBeginPos;
            }
            set
            {
                // Takes effect at the next InitSlider call, which positions the channel.
                nChannelBeginPos = value;
            }
        }

        /// <summary>
        /// Set or Gets LetControlDrawTheTicMark variable 
        /// </summary>
        public int LetControlDrawTheTicMark
        {
            get
            {
                return this.nLetControlDrawTics;
            }
            set
            {
                // A value of 1 makes DrawBackground call DrawTicks; any other value leaves ticks
                // to pFnOnDrawTics.
                this.nLetControlDrawTics = value;
            }
        }

        /// <summary>
        /// Set or Gets Max variable
        /// </summary>
        public int Max
        {
            get
            {
                return this.nMax;
            }
            set
            {
                // Neither Max nor Min updates nRange or the geometry; only InitSlider does.
                nMax = value;
            }
        }

        /// <summary>
        /// Set or Gets Min variable
        /// </summary>
        public int Min
        {
            get
            {
                return this.nMin;
            }
            set
            {
                this.nMin = value;
            }
        }

        /// <summary>
        /// Set or Gets TickFrequency variable
        /// </summary>
        public double TickFrequency
        {
            get
            {
                return this.nTickFrequency;
            }
            set
            {
                // Needs to be positive when built-in ticks are on, because DrawTicks and DrawText
                // loop by this step.
                nTickFrequency = value;

            }
        }

        /// <summary>
        /// Set or Gets ChannelWidth variable
        /// </summary>
        public int TicchannelWidth
        {
            get
            {
                return this.channelWidth;
            }
            set
            {
                // Takes effect at the next InitSlider call.
                this.channelWidth = value;
            }
        }




        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the SliderControl class
        /// </summary>
        public SliderControl()
        {
            InitializeComponent();

            // Both images are read from manifest resources located by this type's namespace.
            // Pixels in the default control colour become transparent.
            Sliderimage = new Bitmap(this.GetType(), "SliderNormal.JPG");
            SliderImagePress = new Bitmap(this.GetType(), "SliderPress.JPG");
            Sliderimage.MakeTransparent(Control.DefaultBackColor);
            SliderImagePress.MakeTransparent(Control.DefaultBackColor);
            // The thumb takes the normal image's size; the pressed image is drawn at the same
            // top-left without scaling.
            nThumbHeight = Sliderimage.Height;
            nThumbWidth = Sliderimage.Width;
            nTicMarWidth = 5;
            channelWidth = 4;
            nLetControlDrawTics = 0;
            nChannelBeginPos = 2;
            isLbuttondown = 0;
            dCenterPos = 0;
            nTicMarkBegin = 0;
            nTicMarkEnd = 0;
            nMax = 100;
            nMin = 0;
            nCurPos = 0;
            nRange = 0;
            xD = 0;
            yD = 0;
            s = 0;
            nUp = 0;

            this.KeyDown += new KeyEventHandler(OnKeyDown);
            this.GotFocus += new EventHandler(CustomSlider_GotFocus);
            this.LostFocus += new EventHandler(CustomSlider_LostFocus);

            // Geometry comes from the current size, the designer size 69 x 276 at this point.
            // After a resize or a change to Max, Min, ChannelBeginPos or TicchannelWidth,
            // InitSlider has to run again.
            InitSlider();
            // Enabling and then stopping leaves the timer idle with its handler attached.
            // OnMouseDown starts it; OnMouseUp or reaching a bound stops it.
            timer = new Timer();
            timer.Interval = 400;
            timer.Enabled = true;
            timer.Tick += new System.EventHandler(TimerOnTick);
            timer.Stop();
        }

        /// <summary>
        /// Repaints the control when it loses focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomSlider_LostFocus(object sender, EventArgs e)
        {
            // The repaint goes through OnPaint, which skips the focus rectangle once Focused is
            // false, so the rectangle disappears.
            Invalidate();
        }

        /// <summary>
        /// Draws a focus rectangle to this window
        /// </summary>
        private void DrawFocusRect()
        {
            // Draws outside any paint cycle, so the outline lasts only until the next repaint;
            // OnPaint redraws it while focused.
            Graphics dc = this.CreateGraphics();
            Rectangle rect = this.ClientRectangle;
            rect.Inflate(-1, -1);
            Pen pen = new Pen(Color.FromArgb(161, 161, 146), 1);
            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            dc.DrawRectangle(pen, rect);
            dc.Dispose();
        }

        /// <summary>
        /// Draws a focus rectangle to this window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CustomSlider_GotFocus(object sender, EventArgs e)
        {
            DrawFocusRect();
        }

        /// <summary>
        ///  Set Position of the Slider
        /// </summary>
        /// <param name="dPos">Position Variable</param>
        public void SetPos(double dPos)
        {
            //Init to default X-Offset
            xD = 0;
            //Default
            double y1 = -(double)nThumbHeight / 2;

            // Y centre for dPos, or 0 when dPos is out of range. With the default size, Min 0, Max
            // 100 and a thumb 20 pixels high, the channel spans y 10 to 266 and 50 maps to 50 *
            // 236 / 100 + 20 = 138.
            double a = GetTickPos(dPos);

            // The candidate is centred on the channel's left edge with its centre at a. A 0 from
            // GetTickPos puts it above the channel, so the check below leaves the thumb where it
            // was.
            rcThumbTmp = new Rectangle(rcChannel.Left - nThumbWidth / 2, (int)a + (int)y1, nThumbWidth, nThumbHeight);
            Graphics dc = this.CreateGraphics();

            //Draws the thumb if it lies within the channel
            if (rcThumbTmp.Top >= rcChannel.Top && rcThumbTmp.Bottom <= rcChannel.Bottom)
            {
                rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left - nThumbWidth / 2, (int)(a) + (int)y1, nThumbWidth, nThumbHeight);

                // Equals a up to the integer truncation of the thumb top.
                dCenterPos = a + y1 + rcThumb.Height / 2.0;
                DrawBackground(dc, 0);
                nCurPos = (int)dPos;

            }//if

            // Converts the thumb centre back to a value, the inverse of GetTickPos: (138 - 10 -
            // 10) * 100 / 236 = 50, plus nMin. This also runs after a rejected position, and then
            // it reports the unchanged thumb's value.
            double t = rcChannel.Height - rcThumb.Height;
            double d = (dCenterPos - rcChannel.Top - rcThumb.Height / 2.0) * (nRange - 1) / t;
            int n1 = (int)System.Math.Round(d);
            n1 += nMin;
            if (this.pFnValueChanged != null)
            {
                this.pFnValueChanged(this, n1);
            }
            dc.Dispose();
        }

        /// <summary>
        /// Init Slider
        /// </summary>
        public void InitSlider()
        {
            Rectangle rect = this.ClientRectangle;
            // Leaves a 10-pixel margin above and below; DrawBackground fills using the same
            // margin.
            rect.Inflate(0, -10);
            s = 1;
            rcChannel = rect;
            // Centres the channel and shifts it right by nChannelBeginPos. With width 69,
            // channelWidth 4 and offset 2, X = 34 - 2 + 2 = 34.
            rcChannel.X = (rect.Width / 2) - channelWidth / 2 + nChannelBeginPos;
            rcChannel.Width = channelWidth;
            // Puts the thumb at the channel top, the nMin position.
            rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left - nThumbWidth / 2, rcChannel.Top, nThumbWidth, nThumbHeight);
            dCenterPos = rcThumb.Height / 2.0 + rcChannel.Top;
            // Half a thumb below the channel top, so ticks line up with the thumb centre.
            nTicMarkBegin = rcThumb.Height / 2.0 + rcChannel.Top;
            nTicMarkEnd = rcChannel.Height - rcThumb.Height / 2.0;
            nTicMarXPos = rcThumb.Left - 4;
            // Count of distinct values, for example 101 for 0..100.
            nRange = nMax - nMin + 1;
        }


        /// <summary>
        /// Draw Slider
        /// </summary>
        /// <param name="e">PaintEventArgsObject</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics dc = e.Graphics;
            // 0 selects the normal thumb image; the pressed image appears only during drags.
            DrawBackground(dc, 0);

            if (this.Focused)
                DrawFocusRect();
            base.OnPaint(e);
        }

        /// <summary>
        /// Draw Background for thumbs and Channel
        /// </summary>
        /// <param name="dc">Reference to graphics object</param>
        /// <param name="nPress">Mouse Buton Status</param>
        private void DrawBackground(Graphics dc, int nPress)
        {
            Rectangle clientRect = this.ClientRectangle;
            clientRect.Inflate(0, -10);
            // The thumb is drawn first and then removed from the clip, so the fills that follow
            // never cover it.
            if (nPress == 0)
                dc.DrawImage(Sliderimage, rcThumb.Left, rcThumb.Top);
            else
                dc.DrawImage(SliderImagePress, rcThumb.Left, rcThumb.Top);

            dc.ExcludeClip(rcThumb);

            Rectangle rcTmpChannel;
            rcTmpChannel = rcChannel;
            // With channelWidth 4 this gives a 3-pixel white strip starting 3 pixels right of the
            // channel's left edge. It is excluded before the sunken channel is drawn, so the strip
            // stays white.
            rcTmpChannel.Inflate(-3, 0);
            rcTmpChannel.Width = rcChannel.Width - 1;
            dc.FillRectangle(Brushes.White, rcTmpChannel);
            dc.ExcludeClip(rcTmpChannel);
            ControlPaint.DrawButton(dc, rcChannel, ButtonState.Pushed);

            //Gives a  shadow effect for the channel with ButtonState.Pushed
            dc.ExcludeClip(rcChannel);
            // Everything still in the clip within the 10-pixel margins gets the parent's colour,
            // which erases earlier thumb positions; this reads Parent, so the control needs a
            // parent before painting.
            dc.FillRectangle(new SolidBrush(this.Parent.BackColor), clientRect);

            // Ticks are drawn after the fill, so they land on top of it.
            if (nLetControlDrawTics == 1)
            {
                DrawTicks(dc);
            }
            else
                if (pFnOnDrawTics != null)
                    pFnOnDrawTics(this, dc);
        }

        /// <summary>
        ///  Function to get the posn. acc to value from the Top of the control
        /// </summary>
        /// <param name="nPos">Position</param>
        public double GetTickPos(double nPos)
        {
            // Any value outside nMin..nMax returns 0.
            if (nPos - nMin > nRange - 1)
                return 0;
            if (nPos > nMax)
                return 0;
            if (nPos < nMin)
                return 0;

            nPos = nPos - nMin;

            double nCount = (double)rcChannel.Height - (double)rcThumb.Height;

            // Linear map from nTicMarkBegin for nMin down to channel height minus thumb height
            // further for nMax.
            double npos1 = nPos * (nCount) / (nRange - 1) + (nTicMarkBegin);

            return npos1;
        }

        /// <summary>
        /// Draws the Tic Marks and Description text
        /// </summary>
        /// <param name="dc">Reference to device context</param>
        private void DrawTicks(Graphics dc)
        {
            double i;

            {
                // A TickFrequency of zero, the initial value, never advances i, so the loop does
                // not end. With Min 0, Max 100 and frequency 30, ticks fall at 0, 30, 60 and 90.
                for (i = nMin; i <= nMax; i += nTickFrequency)
                {
                    int tickpos = (int)GetTickPos(i);
                    Point pt1 = new Point((int)nTicMarXPos, tickpos);
                    Point pt2 = new Point((int)(nTicMarXPos + nTicMarWidth), tickpos);
                    Pen p = new Pen(Color.Black, 1.0F);
                    dc.DrawLine(p, pt1, pt2);
                    Rectangle clippingrect = new Rectangle();
                    clippingrect = new Rectangle((int)nTicMarXPos, tickpos, (int)nTicMarWidth, 1);
                    // Removing each tick from the clip keeps later fills on this Graphics off it.
                    dc.ExcludeClip(clippingrect);

                }
                // nRange equals nMax only when nMin is 1, so otherwise an nMax tick is added. It
                // supplies 100 in the example above, and it repeats an existing tick when the
                // frequency divides the range.
                if (nRange != nMax)
                {
                    int tickpos = (int)GetTickPos(nMax);
                    Point pt1 = new Point((int)nTicMarXPos, tickpos);
                    Point pt2 = new Point((int)(nTicMarXPos + nTicMarWidth), tickpos);
                    Pen p = new Pen(Color.Black, 1.0F);
                    dc.DrawLine(p, pt1, pt2);
                    Rectangle clippingrect = new Rectangle();
                    clippingrect = new Rectangle((int)nTicMarXPos, tickpos, (int)nTicMarWidth, 1);
                    dc.ExcludeClip(clippingrect);
                }
            }
            DrawText(dc);

        }

        /// <summary>
        /// Draws the Description Text
        /// </summary>
        /// <param name="dc">Reference to device context</param>
        private void DrawText(Graphics dc)
        {

            // Labels step by TickFrequency, as the ticks in DrawTicks do.
            for (double i = nMin; i <= nMax; i += nTickFrequency)
            {
                int tickpos = (int)GetTickPos(i);
                // Labels sit one pixel below their tick line.
                tickpos = tickpos + 1; 
                // i is a double, so fractional frequencies give decimal labels.
                string text = i.ToString();
                Font f = this.Parent.Font;
                SizeF sz = dc.MeasureString(text, f);
                RectangleF textrect = new RectangleF();
                // The text's right edge meets the tick's left end, and the text is centred
                // vertically on the tick.
                textrect.X = (float)nTicMarXPos - sz.Width;
                textrect.Y = (tickpos - sz.Height / 2);
                textrect.Width = (int)sz.Width + 1;
                textrect.Height = (int)sz.Height + 1;
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                Rectangle clipRect = new Rectangle();
                clipRect.X = (int)textrect.X;
                clipRect.Y = (int)textrect.Y;
                clipRect.Width = (int)textrect.Width;
                clipRect.Height = (int)textrect.Height;

                dc.DrawString(text, f, Brushes.Black, textrect, sf);
                // Excluding the label keeps the later background fill from erasing it.
                dc.ExcludeClip(clipRect);

            }
            // Same condition as in DrawTicks, so each extra nMax tick gets its label, here without
            // the one-pixel shift.
            if (nRange != nMax)
            {
                int tickpos1 = (int)GetTickPos(nMax);
                string text1 = nMax.ToString();
                Font d = this.Parent.Font;
                SizeF sz1 = dc.MeasureString(text1, d);
                RectangleF textrect1 = new RectangleF();
                textrect1.X = (float)nTicMarXPos - sz1.Width;
                textrect1.Y = (tickpos1 - sz1.Height / 2);
                textrect1.Width = (int)sz1.Width + 1;
                textrect1.Height = (int)sz1.Height + 1;
                StringFormat sf1 = new StringFormat();
                sf1.Alignment = StringAlignment.Near;
                Rectangle cleRect = new Rectangle();
                cleRect.X = (int)textrect1.X;
                cleRect.Y = (int)textrect1.Y;
                cleRect.Width = (int)textrect1.Width;
                cleRect.Height = (int)textrect1.Height;
                dc.DrawString(text1, d, Brushes.Black, textrect1, sf1);
                dc.ExcludeClip(cleRect);
            }



        }


        private void OnKeyDown(object obj, KeyEventArgs e)
        {
            // Plain arrow keys are consumed in ProcessCmdKey. This path carries PageUp, PageDown
            // and arrows held with modifiers, because KeyCode drops the modifiers.
            ProcessKey(obj, e.KeyCode);
        }

        /// <summary>
        /// Wrapper function that processes the Key events
        /// </summary>
        /// <param name="obj">Reference to control</param>
        /// <param name="k">Keyboard event</param>
        private void ProcessKey(object obj, Keys k)
        {
            // Up and Left raise the value, which moves the thumb down because nMin is at the top;
            // Down and Right lower it. A step that would leave nMin..nMax is undone and also stops
            // the auto-repeat timer.
            switch (k)
            {
                case Keys.PageUp:
                    // Example: at 95 with Max 100, PageUp gives 105, which is reverted to 95, so
                    // the value does not stop at 100.
                    this.nCurPos += 10;
                    if (this.nCurPos > nMax)
                    {
                        this.nCurPos -= 10;
                        this.timer.Stop();
                        DrawFocusRect();
                    }
                    else
                    {
                        SetPos(nCurPos);
                        DrawFocusRect();
                    }
                    break;
                case Keys.Up:
                case Keys.Left:
                    this.nCurPos += 1;
                    if (this.nCurPos > nMax)
                    {
                        this.nCurPos -= 1;
                        this.timer.Stop();
                        DrawFocusRect();
                    }
                    else
                    {
                        SetPos(nCurPos);
                        DrawFocusRect();
                    }
                    break;
                case Keys.Down:
                case Keys.Right:
                    this.nCurPos -= 1;
                    if (this.nCurPos < nMin)
                    {
                        this.nCurPos += 1;
                        this.timer.Stop();
                        DrawFocusRect();
                    }
                    else
                    {
                        SetPos(nCurPos);
                        DrawFocusRect();
                    }
                    break;
                case Keys.PageDown:
                    this.nCurPos -= 10;
                    if (this.nCurPos < nMin)
                    {
                        this.nCurPos += 10;
                        this.timer.Stop();
                        DrawFocusRect();
                    }
                    else
                    {
                        SetPos(nCurPos);
                        DrawFocusRect();
                    }
                    break;
            }
        }

        protected override Boolean ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifier flags, so only unmodified arrows match. Returning true
            // marks them handled, which keeps them from moving focus to other controls.
            if (msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
            {
                switch (keyData)
                {
                    case Keys.Right:
                    case Keys.Down:
                        this.ProcessKey(this, keyData);
                        return true;
                    case Keys.Left:
                    case Keys.Up:
                        this.ProcessKey(this, keyData);
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Callback for timer tick 
        /// </summary>
        /// <param name="obj">Reference to control</param>
        /// <param name="ea">EventArgs Object</param>
        private void TimerOnTick(object obj, System.EventArgs ea)
        {
            // 1 raises the value by one per 400 ms tick, moving the thumb down toward a click
            // below it; 2 moves it up. Stepping ends only on button release or at a bound, not
            // when the thumb reaches the pointer.
            switch (this.nUp)
            {
                case 1:
                    this.ProcessKey(obj, Keys.Up);
                    break;
                case 2:
                    this.ProcessKey(obj, Keys.Down);
                    break;
            }

        }


        /// <summary>
        /// LButtonDown
        /// </summary>
        /// <param name="e">MouseEventArgs Object</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            // Only the left button starts a drag or auto-repeat.
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            //Increasing width
            Rectangle rc = rcChannel;
            // X is unchanged, so the widened hit area extends channelWidth pixels to the right of
            // the channel only.
            rc.Width = 2 * channelWidth;
            //To check if point intersects with thumb
            if (rcThumb.Contains(new Point(e.X, e.Y)))
            {
                this.isLbuttondown = 1;
                // OnMouseMove places the thumb top at pointer y plus yD, so the thumb does not
                // jump to the pointer.
                xD = rcThumb.Left - e.X;
                yD = rcThumb.Top - e.Y;
                
                DrawFocusRect();
                base.OnMouseDown(e);
                return;
            }
            if (rc.Contains(new Point(e.X, e.Y)))
            {
                // The first step comes with the first tick, 400 ms after the press. A click level
                // with the thumb but outside it starts nothing.
                if (rcThumb.Bottom < e.Y)
                {
                    this.nUp = 1;
                    timer.Start();
                }
                else if (rcThumb.Top > e.Y)
                {
                    this.nUp = 2;
                    timer.Start();
                }
                DrawFocusRect();
                base.OnMouseDown(e);
                return;

            }


            if (!rcThumb.Contains(new Point(e.X, e.Y)))
            {
                base.OnMouseDown(e);
                return;
            }
            this.isLbuttondown = 1;
            xD = rcThumb.Left - e.X;
            yD = rcThumb.Top - e.Y;
            DrawFocusRect();
            base.OnMouseDown(e);

        }

        /// <summary>
        /// MouseMove
        /// </summary>
        /// <param name="e">MouseEventArgs Object</param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // Moves are ignored unless the left button is down and the press began on the thumb.
            if (e.Button != MouseButtons.Left || isLbuttondown == 0)
            {
                base.OnMouseMove(e);
                return;
            }
            // X stays pinned to the channel; only y follows the pointer.
            rcThumbTmp = new Rectangle(rcChannel.Left - nThumbWidth / 2, e.Y + yD, nThumbWidth, nThumbHeight);
            Graphics dc = this.CreateGraphics();

            //Draws the thumb if it lies within the channel
            if (rcThumbTmp.Top >= rcChannel.Top && rcThumbTmp.Bottom <= rcChannel.Bottom)
            {
                // Only a thumb wholly inside the channel is accepted, so dragging past either end
                // leaves the thumb and value unchanged.
                rcThumbTmp = rcThumb = new Rectangle(rcChannel.Left - nThumbWidth / 2, e.Y + yD, nThumbWidth, nThumbHeight);
                dCenterPos = rcThumb.Top + rcThumb.Height / 2.0;
                // Drawing ticks first removes them from the clip, so the parent-colour fill in
                // DrawBackground skips their pixels.
                if (nLetControlDrawTics == 1)
                    DrawTicks(dc);
                // 1 draws the pressed thumb image.
                DrawBackground(dc, 1);
                // Same inverse mapping as SetPos, with nMin added before rounding. Thumb top 118,
                // height 20 and channel top 10 give centre 128, then (128 - 20) * 100 / 236 ≈
                // 45.76, reported as 46.
                double t = rcChannel.Height - rcThumb.Height;
                double d = (dCenterPos - rcChannel.Top - rcThumb.Height / 2.0) * (nRange - 1) / t;
                d = d + nMin;
                int n1 = (int)System.Math.Round(d);
                if (this.pFnValueChanged != null)
                    this.pFnValueChanged(this, n1);
                // Keyboard steps continue from the dragged value.
                nCurPos = n1;

            }
            dc.Dispose();
            DrawFocusRect();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// LButtonUp
        /// </summary>
        /// <param name="e">MouseEventArges Object</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            nUp = 0;
            timer.Stop();
            // The repaint goes through OnPaint with the normal image, replacing the pressed one
            // left by a drag.
            this.Invalidate();
            isLbuttondown = 0;
            base.OnMouseUp(e);
            DrawFocusRect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region delegate Declaration Section

        /// <summary>
        /// Delegate event declaration for drawing tic marks
        /// </summary>
        /// <param name="sender">Reference to control</param>
        /// <param name="dc">Reference to graphics object</param>
        public delegate void __OnDrawTics(object sender, System.Drawing.Graphics dc);

        /// <summary>
        /// Delegate event declaration for value changed
        /// </summary>
        /// <param name="sender">Reference to control</param>
        /// <param name="nVal">Current value</param>
        public delegate void __OnValueChanged(object sender, int nVal);

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(229)))), ((int)(((byte)(234)))));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "SliderControl";
            this.Size = new System.Drawing.Size(69, 276);
            this.ResumeLayout(false);

        }
        #endregion

    }

}
