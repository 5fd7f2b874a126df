using System.Windows.Forms;
using System;
namespace DRCGUI
{
    partial class FrmTimeConstants
    {
        public class TimeConstant
        {
            public double ae;
            public double AE1;
            public double aa;
            public double AA1;
            public double ad;
            public double AD1;
            public double Tenergy;
            public double Tattack;
            public double Tdecay;

        }

        private TimeConstant timedata = new TimeConstant();
        public double Energy { get { return Timedata.Tenergy; } set { Timedata.Tenergy = value; } }
        public double Attack { get { return Timedata.Tattack; } set { Timedata.Tattack = value; } }
        public double Decay { get { return Timedata.Tdecay; } set { Timedata.Tdecay = value; } }
        public double AA { get { return Timedata.aa; } set { Timedata.aa = value; } }
        public double AE { get { return Timedata.ae; } set { Timedata.ae = value; } }
        public double AD { get { return Timedata.ad; } set { Timedata.ad = value; } }
        public double AA1 { get { return Timedata.AA1; } set { Timedata.AA1 = value; } }
        public double AE1 { get { return Timedata.AE1; } set { Timedata.AE1 = value; } }
        public double AD1 { get { return Timedata.AD1; } set { Timedata.AD1 = value; } }
        public double Fs = 44100;


        private System.Collections.Generic.List<TimeConstant> timedataList = new System.Collections.Generic.List<TimeConstant>();
        public System.Collections.Generic.List<TimeConstant> TimedataList { get { return timedataList; } set { timedataList = value; } }
        public TimeConstant Timedata { get { return timedata; } set { timedata = value; } }

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmTimeConstants));
            this.grpTimeConstants = new System.Windows.Forms.GroupBox();
            this.cmbDRCSelection = new System.Windows.Forms.ComboBox();
            this.lblDRC = new System.Windows.Forms.Label();
            this.txtDecay = new System.Windows.Forms.TextBox();
            this.txtAttack = new System.Windows.Forms.TextBox();
            this.txtEnergy = new System.Windows.Forms.TextBox();
            this.lblMs = new System.Windows.Forms.Label();
            this.lblTdecay = new System.Windows.Forms.Label();
            this.lblMs2 = new System.Windows.Forms.Label();
            this.lblTattack = new System.Windows.Forms.Label();
            this.lblMs3 = new System.Windows.Forms.Label();
            this.lblTenergy = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.ribbonControlAdv1 = new Syncfusion.Windows.Forms.Tools.RibbonControlAdv();
            this.grpTimeConstants.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).BeginInit();
            this.SuspendLayout();
            // 
            // grpTimeConstants
            // 
            this.grpTimeConstants.Controls.Add(this.cmbDRCSelection);
            this.grpTimeConstants.Controls.Add(this.lblDRC);
            this.grpTimeConstants.Controls.Add(this.txtDecay);
            this.grpTimeConstants.Controls.Add(this.txtAttack);
            this.grpTimeConstants.Controls.Add(this.txtEnergy);
            this.grpTimeConstants.Controls.Add(this.lblMs);
            this.grpTimeConstants.Controls.Add(this.lblTdecay);
            this.grpTimeConstants.Controls.Add(this.lblMs2);
            this.grpTimeConstants.Controls.Add(this.lblTattack);
            this.grpTimeConstants.Controls.Add(this.lblMs3);
            this.grpTimeConstants.Controls.Add(this.lblTenergy);
            this.grpTimeConstants.Location = new System.Drawing.Point(18, 53);
            this.grpTimeConstants.Name = "grpTimeConstants";
            this.grpTimeConstants.Size = new System.Drawing.Size(233, 141);
            this.grpTimeConstants.TabIndex = 0;
            this.grpTimeConstants.TabStop = false;
            this.grpTimeConstants.Text = "Time Constants for Fs=44100 Hz";
            // 
            // cmbDRCSelection
            // 
            this.cmbDRCSelection.FormattingEnabled = true;
            this.cmbDRCSelection.Location = new System.Drawing.Point(68, 109);
            this.cmbDRCSelection.Name = "cmbDRCSelection";
            this.cmbDRCSelection.Size = new System.Drawing.Size(130, 21);
            this.cmbDRCSelection.TabIndex = 15;
            this.cmbDRCSelection.SelectedIndexChanged += new System.EventHandler(this.CmbDRCSelectionSelectedIndexChanged);
            // 
            // lblDRC
            // 
            this.lblDRC.AutoSize = true;
            this.lblDRC.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblDRC.Location = new System.Drawing.Point(12, 116);
            this.lblDRC.Name = "lblDRC";
            this.lblDRC.Size = new System.Drawing.Size(30, 13);
            this.lblDRC.TabIndex = 14;
            this.lblDRC.Text = "DRC";
            // 
            // txtDecay
            // 
            this.txtDecay.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtDecay.Location = new System.Drawing.Point(68, 83);
            this.txtDecay.Name = "txtDecay";
            this.txtDecay.Size = new System.Drawing.Size(130, 20);
            this.txtDecay.TabIndex = 13;
            this.txtDecay.ModifiedChanged += new System.EventHandler(this.TxtModified);
            this.txtDecay.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtKeyPress);
            // 
            // txtAttack
            // 
            this.txtAttack.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtAttack.Location = new System.Drawing.Point(68, 57);
            this.txtAttack.Name = "txtAttack";
            this.txtAttack.Size = new System.Drawing.Size(130, 20);
            this.txtAttack.TabIndex = 12;
            this.txtAttack.ModifiedChanged += new System.EventHandler(this.TxtModified);
            this.txtAttack.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtKeyPress);
            // 
            // txtEnergy
            // 
            this.txtEnergy.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtEnergy.Location = new System.Drawing.Point(68, 31);
            this.txtEnergy.Name = "txtEnergy";
            this.txtEnergy.Size = new System.Drawing.Size(130, 20);
            this.txtEnergy.TabIndex = 11;
            this.txtEnergy.ModifiedChanged += new System.EventHandler(this.TxtModified);
            this.txtEnergy.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtKeyPress);
            // 
            // lblMs
            // 
            this.lblMs.AutoSize = true;
            this.lblMs.Location = new System.Drawing.Point(204, 86);
            this.lblMs.Name = "lblMs";
            this.lblMs.Size = new System.Drawing.Size(20, 13);
            this.lblMs.TabIndex = 5;
            this.lblMs.Text = "ms";
            // 
            // lblTdecay
            // 
            this.lblTdecay.AutoSize = true;
            this.lblTdecay.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblTdecay.Location = new System.Drawing.Point(12, 89);
            this.lblTdecay.Name = "lblTdecay";
            this.lblTdecay.Size = new System.Drawing.Size(45, 13);
            this.lblTdecay.TabIndex = 4;
            this.lblTdecay.Text = "t_decay";
            // 
            // lblMs2
            // 
            this.lblMs2.AutoSize = true;
            this.lblMs2.Location = new System.Drawing.Point(204, 60);
            this.lblMs2.Name = "lblMs2";
            this.lblMs2.Size = new System.Drawing.Size(20, 13);
            this.lblMs2.TabIndex = 3;
            this.lblMs2.Text = "ms";
            // 
            // lblTattack
            // 
            this.lblTattack.AutoSize = true;
            this.lblTattack.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblTattack.Location = new System.Drawing.Point(12, 62);
            this.lblTattack.Name = "lblTattack";
            this.lblTattack.Size = new System.Drawing.Size(46, 13);
            this.lblTattack.TabIndex = 2;
            this.lblTattack.Text = "t_attack";
            // 
            // lblMs3
            // 
            this.lblMs3.AutoSize = true;
            this.lblMs3.Location = new System.Drawing.Point(204, 35);
            this.lblMs3.Name = "lblMs3";
            this.lblMs3.Size = new System.Drawing.Size(20, 13);
            this.lblMs3.TabIndex = 1;
            this.lblMs3.Text = "ms";
            // 
            // lblTenergy
            // 
            this.lblTenergy.AutoSize = true;
            this.lblTenergy.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblTenergy.Location = new System.Drawing.Point(12, 35);
            this.lblTenergy.Name = "lblTenergy";
            this.lblTenergy.Size = new System.Drawing.Size(48, 13);
            this.lblTenergy.TabIndex = 0;
            this.lblTenergy.Text = "t_energy";
            // 
            // btnCancel
            // 
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnCancel.Location = new System.Drawing.Point(170, 203);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 23);
            this.btnCancel.TabIndex = 13;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnOk
            // 
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnOk.Location = new System.Drawing.Point(106, 203);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(60, 23);
            this.btnOk.TabIndex = 12;
            this.btnOk.Text = "&Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.BtnOkClick);
            // 
            // btnApply
            // 
            this.btnApply.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnApply.Location = new System.Drawing.Point(42, 203);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(60, 23);
            this.btnApply.TabIndex = 11;
            this.btnApply.Text = "&Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);
            // 
            // ribbonControlAdv1
            // 
            this.ribbonControlAdv1.Location = new System.Drawing.Point(1, 0);
            this.ribbonControlAdv1.MenuButtonVisible = false;
            this.ribbonControlAdv1.Name = "ribbonControlAdv1";
            this.ribbonControlAdv1.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Blue;
            this.ribbonControlAdv1.OfficeMenu.Enabled = false;
            this.ribbonControlAdv1.OfficeMenu.Name = "OfficeMenu";
            this.ribbonControlAdv1.OfficeMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ribbonControlAdv1.OfficeMenu.Size = new System.Drawing.Size(12, 65);
            this.ribbonControlAdv1.QuickPanelVisible = false;
            this.ribbonControlAdv1.SelectedTab = null;
            this.ribbonControlAdv1.Size = new System.Drawing.Size(261, 40);
            this.ribbonControlAdv1.SystemText.QuickAccessDialogDropDownName = "Start menu";
            this.ribbonControlAdv1.TabIndex = 4;
            this.ribbonControlAdv1.Text = "ribbonControlAdv1";
            this.ribbonControlAdv1.TitleColor = System.Drawing.Color.Black;
            this.ribbonControlAdv1.TitleFont = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            // 
            // FrmTimeConstants
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(229)))), ((int)(((byte)(234)))));
            this.ClientSize = new System.Drawing.Size(263, 235);
            this.Controls.Add(this.ribbonControlAdv1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.grpTimeConstants);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButtonImage = ((System.Drawing.Image)(resources.GetObject("$this.HelpButtonImage")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmTimeConstants";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Time Constants";
            this.Load += new System.EventHandler(this.FrmTimeConstantsLoad);
            this.grpTimeConstants.ResumeLayout(false);
            this.grpTimeConstants.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControlAdv1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        public static FrmTimeConstants MainForm;
        public DRCGuiForm Frame;
        private System.Windows.Forms.TextBox txtDecay;
        private System.Windows.Forms.TextBox txtAttack;
        private System.Windows.Forms.TextBox txtEnergy;
        private System.Windows.Forms.Label lblMs;
        private System.Windows.Forms.Label lblTdecay;
        private System.Windows.Forms.Label lblMs2;
        private System.Windows.Forms.Label lblTattack;
        private System.Windows.Forms.Label lblMs3;
        private System.Windows.Forms.Label lblTenergy;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnApply;
        private DRCInstance currentInstance;
        private System.Windows.Forms.Label lblDRC;
        public System.Windows.Forms.GroupBox grpTimeConstants;
        private Syncfusion.Windows.Forms.Tools.RibbonControlAdv ribbonControlAdv1;
        private System.Windows.Forms.ComboBox cmbDRCSelection;
    }
}
