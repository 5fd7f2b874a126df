/*
 * Shows a modal window with a graph drawn by CanvasDown, plus an image below it. InitializeGraph
 * builds the canvas from the main form's right-panel settings, then opens the window with
 * ShowDialog. OnPaint and OnMouseMove use that canvas, so they depend on InitializeGraph having
 * run. Mouse moves over the graph are converted to Texas coordinates and passed to the main form.
 * The Print and Print/Preview context-menu items save the canvas bitmap to a temp JPEG, and the
 * print-page handlers load that file and scale it to the page. While the print dialog is open, a
 * background thread polls for it to retitle it and set its icon.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DRCGUI;
using Syncfusion.Windows.Forms;

namespace DRCGUI
{
    public class DownGraphFrm : Syncfusion.Windows.Forms.Tools.RibbonForm
    {
        public Bitmap BmpImages;
        public CanvasDown CnvDown;
        public int NTexanWidthDown, NTexanHeightDown, NGridSpacingDown, NZoomDown;
        DRCGuiForm drcGui;
        public Bitmap Map;
        public Graphics  DCMem;
        public int NXYDownGraphOrigin;
        public int NBorderSize, NCaptionSize;
        int nOddsAndEvens;
        string strFile;
        public System.Threading.Thread Thread;
        int nExit;
        public int WmSetcordinates;
        private System.Windows.Forms.Button btnClose;
        private Syncfusion.Windows.Forms.Tools.RibbonControlAdv ribbonControlAdv1;
        private System.ComponentModel.IContainer components = null;

        public DownGraphFrm()
        {
            InitializeComponent();
            Office2007Colors.ApplyManagedColors(this, Color.Black);
            nExit = 0;
            nOddsAndEvens = 1;
            NXYDownGraphOrigin = 25;
            this.Icon = new Icon(this.GetType(), "ALE.ico");
            BmpImages = new Bitmap(this.GetType(), "Down.JPG");
            LoadGraph();
            WmSetcordinates = 1026;
        }

        /// <summary>
        /// The same handler serves both menu items; MenuClick tells them apart by the item's Text.
        /// </summary>
        private void LoadGraph()
        {
            EventHandler pEventHandler = new EventHandler(MenuClick);
            MenuItem[] mnis = { new MenuItem("Print", pEventHandler) ,new MenuItem("Print/Preview", pEventHandler) };
            this.ContextMenu = new ContextMenu(mnis);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point point = new Point(e.X, e.Y);
            // Only points inside the graph rectangle are converted and reported.
            if (CnvDown.RcGraph.Contains(point) == true)
            {
                CnvDown.IndiaToTexasWithZoom(ref point);
                drcGui.SetCoordinates(point.X, point.Y);
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// The graph origin and size are passed to the canvas as 25, 25, 175, 175, and the rest
        /// comes from drcGui.RightPanel. ShowDialog blocks until the window closes.
        /// </summary>
        public void InitializeGraph(Object pThisForm1)
        {
            drcGui =(DRCGuiForm) pThisForm1;

            CnvDown = new CanvasDown();
            NBorderSize = SystemInformation.HorizontalResizeBorderThickness;
            NCaptionSize = SystemInformation.CaptionHeight;
            CnvDown.Initialize(this, 25, 25, 175, 175, drcGui.RightPanel.NZoom, drcGui.RightPanel.PtTexThr1, drcGui.RightPanel.PtTexThr2,
                drcGui.RightPanel.NXTextOffset,drcGui.RightPanel.NYTextOffset,drcGui.RightPanel.PtTexSt,drcGui.RightPanel.PtTexEnd, drcGui.RightPanel);

            this.ShowDialog();
        }

        void CallbackFunctionToChangeTextAndIcon()
        {
            // following is the icon which wants to use.
            Icon myIcon = new Icon(this.GetType(), "PPS.ico");
            // The loop polls every 100 ms while nExit is nonzero. It stops when a visible window
            // titled "Print" owned by this form is found and retitled, or when MenuClick sets
            // nExit to 0 after the dialog closes.
            while (nExit != 0)
            {
                // try to find window of button
                IntPtr dialogHWND = RightPanel.FindWindow(null, "Print");
                if ((RightPanel.IsWindow(dialogHWND) == 1) && (RightPanel.IsWindowVisible(dialogHWND) == 1) 
                    && (RightPanel.GetParent(dialogHWND) == this.Handle))
                {
                    RightPanel.SetWindowText(dialogHWND, "Print - "+ drcGui.UserTemplate);
                    RightPanel.SendMessage(dialogHWND, RightPanel.WM_SETICON,1, (uint)(int)myIcon.Handle);
                    nExit = 0;
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
            myIcon.Dispose();
        }

        void MenuClick(Object obj,EventArgs ea)
        {
            MenuItem pMenuItem = (MenuItem)obj;
            String strText = pMenuItem.Text;

            Bitmap memBitmap;
            // The bitmap is 100 pixels wider and 50 taller than the canvas map. It is cleared to
            // white and the map drawn at its top-left, leaving a white border on the right and
            // bottom.
            memBitmap = new Bitmap(CnvDown.Map.Width+100, CnvDown.Map.Height+50);
            Graphics memDC = Graphics.FromImage((Image)memBitmap);
            memDC.Clear(Color.White);

            memDC.DrawImage(CnvDown.Map, 0,0);
            strFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DRC");
            // Each click flips between DRC0.jpg and DRC1.jpg, so the file is not the one the
            // previous operation used.
            nOddsAndEvens = (nOddsAndEvens == 1) ? 0 : 1;
            strFile += nOddsAndEvens.ToString();
            strFile += ".jpg";
            
            try 
            { 
                // If the old file cannot be deleted or the new one saved, a message is shown and
                // nothing is printed or previewed.
                if (System.IO.File.Exists(strFile) == true) 
                    System.IO.File.Delete(strFile);
                memBitmap.Save(strFile); 
            }
            catch (Exception )
            {
                MessageBox.Show( "\nPlease wait... \nThe system has detected a clash of resources. This might have happend because \n"
                            +"an earlier print or the Print/preview functionality has not yet fully completed. \n"
                            +"You need to try the current operation once again. \n\n", "DRC-GUI");                
                return;
            }
                
            if (strText == "Print")
            {
                System.Drawing.Printing.PrintDocument pD;
                System.Windows.Forms.PrintDialog pDg;
                pD = new System.Drawing.Printing.PrintDocument();
                pDg = new PrintDialog();

                pDg.Document = pD;
                pD.DocumentName = "DRCGraph";        

                // code to cahnge the Print title and the print-dialog icon
                Thread = new System.Threading.Thread(new System.Threading.ThreadStart(CallbackFunctionToChangeTextAndIcon));
                Thread.Priority = System.Threading.ThreadPriority.BelowNormal;
                // nExit must be 1 before the thread starts, or its loop ends at once. The thread
                // starts only on Win32NT platforms.
                nExit = 1;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT) Thread.Start();

                if (pDg.ShowDialog() == DialogResult.OK)
                {
                    // The page handler is attached only after the user confirms the dialog. Either
                    // way nExit is reset so the polling thread stops.
                    pD.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPage);
                    pD.Print();
                    nExit = 0;
                }
                else
                {
                    nExit = 0;
                    return;
                }
            }

            if (strText == "Print/Preview")
            {
                System.Drawing.Printing.PrintDocument pD;
                System.Windows.Forms.PrintPreviewDialog pPD;
                pD = new System.Drawing.Printing.PrintDocument();
                pPD = new PrintPreviewDialog();
                pD.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(OnPrintPreviewPage);
                pD.DocumentName = "Relative Gain/Loss Graph";

                pPD.Document = pD;
                pPD.Icon =  new Icon(this.GetType(), "PPS.ico");
                pPD.Text = "Pure Path Studio Graphical Developement Environment - " + drcGui.UserTemplate;
                pPD.ShowDialog();
            }
        }

        void OnPrintPage(Object obj, System.Drawing.Printing.PrintPageEventArgs ppea)
        {   
            Graphics grfx = ppea.Graphics;
            // Margin bounds are shifted left and up by half the difference between the page size
            // and the graphics' visible clip size.
            RectangleF rect = new RectangleF(ppea.MarginBounds.Left - (ppea.PageBounds.Width - grfx.VisibleClipBounds.Width) / 2,
                                                                       ppea.MarginBounds.Top - (ppea.PageBounds.Height - grfx.VisibleClipBounds.Height) / 2,
                                                                       ppea.MarginBounds.Width, ppea.MarginBounds.Height);
            using (Image img = Image.FromFile(strFile))
            {
                // The image size is taken in inches (pixels / dpi) and scaled by the smaller ratio
                // so it fits the rectangle with its aspect ratio kept. For example, 600x400 pixels
                // at 96 dpi is 6.25x4.17 inches. Into a 650x900 rectangle that gives a factor of
                // 104, a 650x433 image, and a vertical centring gap of about 233.
                SizeF sizef = new SizeF(img.Width / img.HorizontalResolution, img.Height / img.VerticalResolution);
                float factor = Math.Min(rect.Width / sizef.Width, rect.Height / sizef.Height);
                sizef.Width *= factor;
                sizef.Height *= factor;
                grfx.DrawImage(img, rect.X + (rect.Width - sizef.Width) / 2,
                                               rect.Y + (rect.Height - sizef.Height) / 2,
                                                 sizef.Width, sizef.Height);
            }
        }

        void OnPrintPreviewPage(Object obj, System.Drawing.Printing.PrintPageEventArgs ppea)
        {   
            Graphics grfx = ppea.Graphics;
            // Preview uses the margin bounds unshifted; the scaling and centring match
            // OnPrintPage.
            RectangleF rect = (RectangleF)ppea.MarginBounds;

            using (Image img = Image.FromFile(strFile))
            {
                SizeF sizef = new SizeF(img.Width / img.HorizontalResolution, img.Height / img.VerticalResolution);
                float factor = Math.Min(rect.Width / sizef.Width, rect.Height / sizef.Height);
                sizef.Width *= factor;
                sizef.Height *= factor;                    
                grfx.DrawImage(img, rect.X + (rect.Width - sizef.Width) / 2,
                                               rect.Y + (rect.Height - sizef.Height) / 2,
                                                 sizef.Width, sizef.Height);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics dc = e.Graphics;
            // The map is drawn 20 pixels down, and the image 25 pixels below the graph rectangle's
            // bottom.
            dc.DrawImage(CnvDown.Map, 0, 20);
            dc.DrawImage(BmpImages, 0, CnvDown.RcGraph.Bottom+25);
            
            base.OnPaint(e);
        }

        void BtnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownGraphFrm));
            this.btnClose = new System.Windows.Forms.Button();
            this.ribbonControlAdv1 = new Syncfusion.Windows.Forms.Tools.RibbonControlAdv();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(243, 411);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // ribbonControlAdv1
            // 
            this.ribbonControlAdv1.Location = new System.Drawing.Point(1, 0);
            this.ribbonControlAdv1.MenuButtonVisible = false;
            this.ribbonControlAdv1.Name = "ribbonControlAdv1";
            this.ribbonControlAdv1.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Silver;
            this.ribbonControlAdv1.OfficeMenu.Enabled = false;
            this.ribbonControlAdv1.OfficeMenu.Name = "OfficeMenu";
            this.ribbonControlAdv1.OfficeMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ribbonControlAdv1.OfficeMenu.Size = new System.Drawing.Size(12, 65);
            this.ribbonControlAdv1.QuickPanelVisible = false;
            this.ribbonControlAdv1.SelectedTab = null;
            this.ribbonControlAdv1.Size = new System.Drawing.Size(559, 40);
            this.ribbonControlAdv1.SystemText.QuickAccessDialogDropDownName = "Start menu";
            this.ribbonControlAdv1.TabIndex = 4;
            this.ribbonControlAdv1.Text = "ribbonControlAdv1";
            this.ribbonControlAdv1.TitleColor = System.Drawing.Color.Black;
            this.ribbonControlAdv1.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            // 
            // DownGraphFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(225, 229, 234);
            this.ClientSize = new System.Drawing.Size(561, 452);
            this.Controls.Add(this.ribbonControlAdv1);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButtonImage = ((System.Drawing.Image)(resources.GetObject("$this.HelpButtonImage")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DownGraphFrm";
            this.Text = "Relative Gain / Loss Graph";
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
