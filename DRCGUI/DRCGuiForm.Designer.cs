namespace DRCGUI
{
    partial class DRCGuiForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.ribbonControlAdv1 = new Syncfusion.Windows.Forms.Tools.RibbonControlAdv();
            this.tabInstances = new System.Windows.Forms.TabControl();
            this.grpDRC = new System.Windows.Forms.GroupBox();
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.lblThreshold = new System.Windows.Forms.Label();
            this.txtThreshold = new System.Windows.Forms.TextBox();
            this.lblOffset = new System.Windows.Forms.Label();
            this.txtOffset = new System.Windows.Forms.TextBox();
            this.lblRatio0 = new System.Windows.Forms.Label();
            this.txtRatio0 = new System.Windows.Forms.TextBox();
            this.lblRatio2 = new System.Windows.Forms.Label();
            this.txtRatio2 = new System.Windows.Forms.TextBox();
            this.lblSlider = new System.Windows.Forms.Label();
            this.sliderOffset = new DRCGUI.SliderControl();
            this.btnTimeConstants = new System.Windows.Forms.Button();
            this.btnGainGraph = new System.Windows.Forms.Button();
            this.lblCoordinates = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rightPanel = new DRCGUI.RightPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).BeginInit();
            this.grpDRC.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonControlAdv1
            // 
            this.ribbonControlAdv1.Location = new System.Drawing.Point(1, 0);
            this.ribbonControlAdv1.MenuButtonVisible = false;
            this.ribbonControlAdv1.Name = "ribbonControlAdv1";
            this.ribbonControlAdv1.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Silver;
            this.ribbonControlAdv1.QuickPanelVisible = false;
            this.ribbonControlAdv1.Size = new System.Drawing.Size(888, 40);
            this.ribbonControlAdv1.TabIndex = 0;
            this.ribbonControlAdv1.TitleColor = System.Drawing.Color.Black;
            this.ribbonControlAdv1.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            // 
            // tabInstances
            // 
            this.tabInstances.Location = new System.Drawing.Point(268, 44);
            this.tabInstances.Name = "tabInstances";
            this.tabInstances.Size = new System.Drawing.Size(610, 22);
            this.tabInstances.TabIndex = 1;
            this.tabInstances.SelectedIndexChanged += new System.EventHandler(this.TabInstancesSelectedIndexChanged);
            // 
            // grpDRC
            // 
            this.grpDRC.Controls.Add(this.chkEnable);
            this.grpDRC.Controls.Add(this.lblThreshold);
            this.grpDRC.Controls.Add(this.txtThreshold);
            this.grpDRC.Controls.Add(this.lblOffset);
            this.grpDRC.Controls.Add(this.txtOffset);
            this.grpDRC.Controls.Add(this.lblRatio0);
            this.grpDRC.Controls.Add(this.txtRatio0);
            this.grpDRC.Controls.Add(this.lblRatio2);
            this.grpDRC.Controls.Add(this.txtRatio2);
            this.grpDRC.Controls.Add(this.lblSlider);
            this.grpDRC.Controls.Add(this.sliderOffset);
            this.grpDRC.Location = new System.Drawing.Point(10, 48);
            this.grpDRC.Name = "grpDRC";
            this.grpDRC.Size = new System.Drawing.Size(250, 420);
            this.grpDRC.TabIndex = 2;
            this.grpDRC.TabStop = false;
            this.grpDRC.Text = "DRC";
            // 
            // chkEnable
            // 
            this.chkEnable.Location = new System.Drawing.Point(12, 22);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Size = new System.Drawing.Size(200, 20);
            this.chkEnable.TabIndex = 0;
            this.chkEnable.Text = "DRC Enabled";
            // 
            // lblThreshold
            // 
            this.lblThreshold.Location = new System.Drawing.Point(12, 52);
            this.lblThreshold.Name = "lblThreshold";
            this.lblThreshold.Size = new System.Drawing.Size(130, 20);
            this.lblThreshold.Text = "Threshold 1 (dB)";
            // 
            // txtThreshold
            // 
            this.txtThreshold.Location = new System.Drawing.Point(150, 50);
            this.txtThreshold.Name = "txtThreshold";
            this.txtThreshold.Size = new System.Drawing.Size(85, 20);
            this.txtThreshold.TabIndex = 1;
            this.txtThreshold.Leave += new System.EventHandler(this.TxtLeave);
            this.txtThreshold.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtKeyDown);
            // 
            // lblOffset
            // 
            this.lblOffset.Location = new System.Drawing.Point(12, 80);
            this.lblOffset.Name = "lblOffset";
            this.lblOffset.Size = new System.Drawing.Size(130, 20);
            this.lblOffset.Text = "Offset 1 (dB)";
            // 
            // txtOffset
            // 
            this.txtOffset.Location = new System.Drawing.Point(150, 78);
            this.txtOffset.Name = "txtOffset";
            this.txtOffset.Size = new System.Drawing.Size(85, 20);
            this.txtOffset.TabIndex = 2;
            this.txtOffset.Leave += new System.EventHandler(this.TxtLeave);
            this.txtOffset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtKeyDown);
            // 
            // lblRatio0
            // 
            this.lblRatio0.Location = new System.Drawing.Point(12, 108);
            this.lblRatio0.Name = "lblRatio0";
            this.lblRatio0.Size = new System.Drawing.Size(130, 20);
            this.lblRatio0.Text = "Ratio below threshold";
            // 
            // txtRatio0
            // 
            this.txtRatio0.Location = new System.Drawing.Point(150, 106);
            this.txtRatio0.Name = "txtRatio0";
            this.txtRatio0.Size = new System.Drawing.Size(85, 20);
            this.txtRatio0.TabIndex = 3;
            this.txtRatio0.Leave += new System.EventHandler(this.TxtLeave);
            this.txtRatio0.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtKeyDown);
            // 
            // lblRatio2
            // 
            this.lblRatio2.Location = new System.Drawing.Point(12, 136);
            this.lblRatio2.Name = "lblRatio2";
            this.lblRatio2.Size = new System.Drawing.Size(130, 20);
            this.lblRatio2.Text = "Ratio above threshold";
            // 
            // txtRatio2
            // 
            this.txtRatio2.Location = new System.Drawing.Point(150, 134);
            this.txtRatio2.Name = "txtRatio2";
            this.txtRatio2.Size = new System.Drawing.Size(85, 20);
            this.txtRatio2.TabIndex = 4;
            this.txtRatio2.Leave += new System.EventHandler(this.TxtLeave);
            this.txtRatio2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtKeyDown);
            // 
            // lblSlider
            // 
            this.lblSlider.Location = new System.Drawing.Point(12, 170);
            this.lblSlider.Name = "lblSlider";
            this.lblSlider.Size = new System.Drawing.Size(130, 40);
            this.lblSlider.Text = "Offset 1\n(+30 dB top, -30 dB bottom)";
            // 
            // sliderOffset
            // 
            this.sliderOffset.Location = new System.Drawing.Point(150, 164);
            this.sliderOffset.Name = "sliderOffset";
            this.sliderOffset.Size = new System.Drawing.Size(40, 240);
            this.sliderOffset.TabIndex = 5;
            // 
            // btnTimeConstants
            // 
            this.btnTimeConstants.Location = new System.Drawing.Point(10, 478);
            this.btnTimeConstants.Name = "btnTimeConstants";
            this.btnTimeConstants.Size = new System.Drawing.Size(120, 23);
            this.btnTimeConstants.TabIndex = 3;
            this.btnTimeConstants.Text = "&Time Constants...";
            this.btnTimeConstants.UseVisualStyleBackColor = true;
            this.btnTimeConstants.Click += new System.EventHandler(this.BtnTimeConstantsClick);
            // 
            // btnGainGraph
            // 
            this.btnGainGraph.Location = new System.Drawing.Point(140, 478);
            this.btnGainGraph.Name = "btnGainGraph";
            this.btnGainGraph.Size = new System.Drawing.Size(120, 23);
            this.btnGainGraph.TabIndex = 4;
            this.btnGainGraph.Text = "&Gain Graph...";
            this.btnGainGraph.UseVisualStyleBackColor = true;
            this.btnGainGraph.Click += new System.EventHandler(this.BtnGainGraphClick);
            // 
            // lblCoordinates
            // 
            this.lblCoordinates.Location = new System.Drawing.Point(10, 512);
            this.lblCoordinates.Name = "lblCoordinates";
            this.lblCoordinates.Size = new System.Drawing.Size(250, 20);
            // 
            // lblStatus
            // 
            this.lblStatus.ForeColor = System.Drawing.Color.Red;
            this.lblStatus.Location = new System.Drawing.Point(10, 536);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(250, 40);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(10, 610);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 5;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(95, 610);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 6;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(180, 610);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // rightPanel
            // 
            this.rightPanel.BackColor = System.Drawing.Color.White;
            this.rightPanel.Location = new System.Drawing.Point(268, 66);
            this.rightPanel.Name = "rightPanel";
            this.rightPanel.Size = new System.Drawing.Size(610, 580);
            this.rightPanel.TabIndex = 8;
            // 
            // DRCGuiForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(229)))), ((int)(((byte)(234)))));
            this.ClientSize = new System.Drawing.Size(888, 652);
            this.Controls.Add(this.ribbonControlAdv1);
            this.Controls.Add(this.tabInstances);
            this.Controls.Add(this.grpDRC);
            this.Controls.Add(this.btnTimeConstants);
            this.Controls.Add(this.btnGainGraph);
            this.Controls.Add(this.lblCoordinates);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.rightPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DRCGuiForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DRC";
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).EndInit();
            this.grpDRC.ResumeLayout(false);
            this.grpDRC.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.RibbonControlAdv ribbonControlAdv1;
        private System.Windows.Forms.TabControl tabInstances;
        private System.Windows.Forms.GroupBox grpDRC;
        private System.Windows.Forms.CheckBox chkEnable;
        private System.Windows.Forms.Label lblThreshold;
        private System.Windows.Forms.TextBox txtThreshold;
        private System.Windows.Forms.Label lblOffset;
        private System.Windows.Forms.TextBox txtOffset;
        private System.Windows.Forms.Label lblRatio0;
        private System.Windows.Forms.TextBox txtRatio0;
        private System.Windows.Forms.Label lblRatio2;
        private System.Windows.Forms.TextBox txtRatio2;
        private System.Windows.Forms.Label lblSlider;
        private DRCGUI.SliderControl sliderOffset;
        private System.Windows.Forms.Button btnTimeConstants;
        private System.Windows.Forms.Button btnGainGraph;
        private System.Windows.Forms.Label lblCoordinates;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private DRCGUI.RightPanel rightPanel;
    }
}
