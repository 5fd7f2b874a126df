using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using CalteZa.Gde;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace DRCGUI
{
    /// <summary>
    /// The DRC editor: builds one DRCInstance per band from the component's properties, shows the
    /// selected one as an output-versus-input curve in the RightPanel (start, knee at Threshold 1 /
    /// Offset 1, end) with its values in the left panel, opens the gain graph and the time
    /// constants, and writes the properties back on Apply.
    /// </summary>
    public partial class DRCGuiForm : RibbonForm
    {
        private string componentName;
        private IPropertyAccess propAccess;
        private ControlConsole.IPopUp4 drcPopup;
        private ControlConsole.ComponentChanged4Handler ComponentChanged;
        private ControlConsole.ChangesApplied4Handler ChangesApplied;
        private FrmTimeConstants timeConstants;
        // Set while the controls are filled in code, so the slider's callback is not taken for an edit.
        private bool filling;

        public GDEPlugIn DLLObj;
        public string UserTemplate;
        public bool IsSaturated;
        public bool IsNegativeSaturated;

        // The curve's points in graph dB, as the RightPanel last handed them over.
        public int PtTexStX, PtTexStY, PtTexThr1X, PtTexThr1Y, PtTexThr2X, PtTexThr2Y, PtTexEndX, PtTexEndY;

        public DRCInstance CurrentInstance;
        public DRCComponentInfo InstanceInfo;
        public DRC_Instances InstanceList;

        public DRCGuiForm(string component, IPropertyAccess pAccess, ControlConsole.IPopUp4 pop,
            ControlConsole.ComponentChanged4Handler cch, ControlConsole.ChangesApplied4Handler cah)
        {
            InitializeComponent();
            Office2007Colors.ApplyManagedColors(this, Color.Black);
            Icon = new Icon(GetType(), "ALE.ico");

            propAccess = pAccess;
            drcPopup = pop;
            ComponentChanged = cch;
            ChangesApplied = cah;

            // Top of the slider is its Min: the value is the negated offset, so up raises the knee.
            sliderOffset.Min = -30;
            sliderOffset.Max = 30;
            sliderOffset.TickFrequency = 10;
            sliderOffset.InitSlider();
            sliderOffset.pFnValueChanged = new SliderControl.__OnValueChanged(SliderOffsetValueChanged);

            rightPanel.PanelLeft = this;
            rightPanel.InitializeGraph();
            LoadComponent(component);
        }

        public RightPanel RightPanel
        {
            get { return rightPanel; }
        }

        public double Offset1
        {
            get { return (CurrentInstance != null) ? CurrentInstance.Offset1 : 0; }
        }

        public double Offset2
        {
            get { return (CurrentInstance != null) ? CurrentInstance.Offset2 : 0; }
        }

        /// <summary>
        /// Switches the form to a component (a reused form is reloaded from the properties) and
        /// shows its first instance, then tells the host.
        /// </summary>
        public void SetComponentAndTab(string component)
        {
            LoadComponent(component);
            if (ComponentChanged != null) ComponentChanged(drcPopup, componentName);
        }

        private void LoadComponent(string component)
        {
            componentName = component;
            UserTemplate = component;
            Text = "DRC - " + component;

            // Bands are the B{n}_ time-constant sets; without them the component is one band with
            // plain names. Its coefficients are per band only when they carry the prefix too.
            int bands = 0;
            while (propAccess.HasProperty(component, string.Format("B{0}_ae", bands + 1))) bands++;
            InstanceInfo = new DRCComponentInfo();
            InstanceInfo.NumberOfBands = Math.Max(bands, 1);
            InstanceInfo.NumberOfControls = propAccess.HasProperty(component, "B1_Threshold1") ? InstanceInfo.NumberOfBands : 1;

            rightPanel.SatLevel = propAccess.HasProperty(component, "SatLevel") ? int.Parse(propAccess.GetPropertyValue(component, "SatLevel")) : 48;
            rightPanel.NegSatLevel = propAccess.HasProperty(component, "NegSatLevel") ? int.Parse(propAccess.GetPropertyValue(component, "NegSatLevel")) : -48;

            InstanceList = new DRC_Instances();
            for (int n = 1; n <= InstanceInfo.NumberOfBands; n++)
            {
                InstanceList.Add(new DRCInstance(n, component, propAccess, InstanceInfo.SingleControl, InstanceInfo.SingleBand));
            }
            timeConstants = null;

            tabInstances.SelectedIndexChanged -= TabInstancesSelectedIndexChanged;
            tabInstances.TabPages.Clear();
            for (int n = 1; n <= InstanceList.Count; n++)
            {
                tabInstances.TabPages.Add(string.Format("Instance {0}", n));
            }
            tabInstances.Visible = !InstanceInfo.SingleBand;
            tabInstances.SelectedIndexChanged += TabInstancesSelectedIndexChanged;

            SelectInstance(0);
        }

        private void SelectInstance(int index)
        {
            CurrentInstance = InstanceList.GetInstance(index);
            chkEnable.Checked = CurrentInstance.DRCEnable == "Enabled";
            FillFromInstance();
            DrawInstance();
        }

        /// <summary>
        /// Start, knee and end of the curve in graph dB (input -124..12 across, output -124..12 up)
        /// for the instance: the knee is (Threshold1, Threshold1 + Offset1), the lines through it
        /// have slope 1 + k0 below and 1 + k2 above. A line that leaves the plot before the left or
        /// right edge ends where it meets the floor or the top.
        /// </summary>
        public static Point[] CurvePoints(DRCInstance inst)
        {
            double x = inst.Threshold1, y = inst.Threshold1 + inst.Offset1;
            return new Point[] { CurveEnd(x, y, 1 + inst.Region0, -124), new Point((int)Math.Round(x), (int)Math.Round(y)), CurveEnd(x, y, 1 + inst.Region2, 12) };
        }

        private static Point CurveEnd(double x, double y, double slope, double edgeX)
        {
            double endY = y + (edgeX - x) * slope;
            double limit = (endY > 12) ? 12 : (endY < -124) ? -124 : endY;
            if (limit != endY)
            {
                edgeX = x + (limit - y) / slope;
                endY = limit;
            }
            return new Point((int)Math.Round(edgeX), (int)Math.Round(endY));
        }

        private void DrawInstance()
        {
            Point[] pts = CurvePoints(CurrentInstance);
            rightPanel.PtTexSt = pts[0];
            rightPanel.PtTexThr1 = pts[1];
            rightPanel.PtTexEnd = pts[2];
            rightPanel.InitFollowGraph();
            rightPanel.DrawGraph();
            rightPanel.Invalidate();
        }

        /// <summary>
        /// Shows the instance's own values (its ratio texts as DRCInstance made them).
        /// </summary>
        private void FillFromInstance()
        {
            filling = true;
            txtThreshold.Text = CurrentInstance.Threshold1.ToString();
            txtOffset.Text = CurrentInstance.Offset1.ToString();
            txtRatio0.Text = CurrentInstance.Region0Txt;
            txtRatio0.Tag = CurrentInstance.ExpansionCompression0;
            txtRatio2.Text = CurrentInstance.Region2Txt;
            txtRatio2.Tag = CurrentInstance.ExpansionCompression2;
            sliderOffset.SetPos(Math.Max(sliderOffset.Min, Math.Min(sliderOffset.Max, -(int)Math.Round(CurrentInstance.Offset1))));
            filling = false;
        }

        /// <summary>
        /// Fills the left panel from the curve the RightPanel holds: threshold and offset from the
        /// knee, the ratios from the slopes on either side of it.
        /// </summary>
        public void FillLeftPanel()
        {
            PtTexStX = rightPanel.PtTexSt.X;
            PtTexStY = rightPanel.PtTexSt.Y;
            PtTexThr1X = rightPanel.PtTexThr1.X;
            PtTexThr1Y = rightPanel.PtTexThr1.Y;
            PtTexThr2X = rightPanel.PtTexThr2.X;
            PtTexThr2Y = rightPanel.PtTexThr2.Y;
            PtTexEndX = rightPanel.PtTexEnd.X;
            PtTexEndY = rightPanel.PtTexEnd.Y;

            filling = true;
            txtThreshold.Text = PtTexThr1X.ToString();
            txtOffset.Text = (PtTexThr1Y - PtTexThr1X).ToString();
            SetRatioText(txtRatio0, (double)(PtTexThr1Y - PtTexStY) / (PtTexThr1X - PtTexStX));
            SetRatioText(txtRatio2, (double)(PtTexEndY - PtTexThr1Y) / (PtTexEndX - PtTexThr1X));
            sliderOffset.SetPos(Math.Max(sliderOffset.Min, Math.Min(sliderOffset.Max, PtTexThr1X - PtTexThr1Y)));
            filling = false;
        }

        /// <summary>
        /// A slope below 1 is compression (c = 1, shown as 1 / slope), any other expansion (c = 0,
        /// shown as the slope), the texts DRCInstance makes from c and k = slope - 1.
        /// </summary>
        private static void SetRatioText(TextBox box, double slope)
        {
            // A segment of no width has no slope: the box keeps its ratio.
            if (double.IsNaN(slope) || double.IsInfinity(slope)) return;
            int c = (slope < 1) ? 1 : 0;
            box.Tag = c;
            box.Text = ((c == 1) ? 1 / slope : slope).ToString();
        }

        /// <summary>
        /// Reads the left panel into the current instance: Threshold1/OFF1 and c/k of the regions
        /// below (0) and above (2) the knee; with one threshold region 1 lies above it too and
        /// takes region 2's slope. Returns false, with a message, on a value out of range.
        /// </summary>
        public bool CalulateAndvalidateDataFromControls()
        {
            double threshold, offset, ratio0, ratio2;
            int c0 = Convert.ToInt32(txtRatio0.Tag), c2 = Convert.ToInt32(txtRatio2.Tag);
            string error = null;
            if (!double.TryParse(txtThreshold.Text, out threshold) || threshold < -124 || threshold > 12)
                error = string.Format("Threshold 1: {0} not in range: -124 to 12.", txtThreshold.Text);
            else if (!double.TryParse(txtOffset.Text, out offset) || threshold + offset < -124 || threshold + offset > 12)
                error = "Threshold 1 + Offset 1 is out of range: -124 to 12.";
            else if (!double.TryParse(txtRatio0.Text, out ratio0) || ratio0 < 0 || (c0 == 1 && ratio0 == 0))
                error = string.Format("Ratio below threshold: {0} is not a valid ratio.", txtRatio0.Text);
            else if (!double.TryParse(txtRatio2.Text, out ratio2) || ratio2 < 0 || (c2 == 1 && ratio2 == 0))
                error = string.Format("Ratio above threshold: {0} is not a valid ratio.", txtRatio2.Text);
            else
            {
                if (CurrentInstance == null) return true;
                CurrentInstance.Threshold1 = CurrentInstance.Threshold2 = threshold;
                CurrentInstance.Offset1 = CurrentInstance.Offset2 = offset;
                CurrentInstance.ExpansionCompression0 = c0;
                CurrentInstance.Region0 = ((c0 == 1) ? 1 / ratio0 : ratio0) - 1;
                CurrentInstance.Region0Txt = RegionText(c0, CurrentInstance.Region0);
                CurrentInstance.ExpansionCompression1 = CurrentInstance.ExpansionCompression2 = c2;
                CurrentInstance.Region1 = CurrentInstance.Region2 = ((c2 == 1) ? 1 / ratio2 : ratio2) - 1;
                CurrentInstance.Region1Txt = CurrentInstance.Region2Txt = RegionText(c2, CurrentInstance.Region2);
                return true;
            }
            MessageBox.Show(error, "DRC-GUI");
            return false;
        }

        private static string RegionText(int c, double k)
        {
            return (c == 1) ? (1 / (k + 1)).ToString() : (k + 1).ToString();
        }

        public void SetCoordinates(int x, int y)
        {
            lblCoordinates.Text = string.Format("Input {0} dB, Output {1} dB", x, y);
        }

        public void SetCoordinates(double x, double y)
        {
            lblCoordinates.Text = string.Format("Input {0:0.0} dB, Output {1:0.0} dB", x, y);
        }

        public void UpdateStatus(string warning)
        {
            lblStatus.Text = warning;
        }

        private void ControlsEdited()
        {
            if (CalulateAndvalidateDataFromControls())
            {
                FillFromInstance();
                DrawInstance();
            }
            else
            {
                FillFromInstance();
            }
        }

        private void TxtLeave(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Modified)
            {
                tb.Modified = false;
                ControlsEdited();
            }
        }

        private void TxtKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                ((TextBox)sender).Modified = false;
                ControlsEdited();
            }
        }

        private void SliderOffsetValueChanged(object sender, int nVal)
        {
            if (filling || CurrentInstance == null) return;
            txtOffset.Text = (-nVal).ToString();
            ControlsEdited();
        }

        private void TabInstancesSelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabInstances.SelectedIndex >= 0) SelectInstance(tabInstances.SelectedIndex);
        }

        #region Time constants

        private void BtnTimeConstantsClick(object sender, EventArgs e)
        {
            timeConstants = new FrmTimeConstants(!InstanceInfo.SingleBand, InstanceInfo);
            timeConstants.Frame = this;
            InitializeTimeConstants();
            timeConstants.ShowDialog(this);
        }

        /// <summary>
        /// Gives the time-constants dialog one entry per instance, from the instance's values,
        /// before it reads them; entries it already holds (edits of other instances) are kept.
        /// </summary>
        public void InitializeTimeConstants()
        {
            if (timeConstants.TimedataList.Count == InstanceList.Count) return;
            timeConstants.TimedataList.Clear();
            for (int i = 0; i < InstanceList.Count; i++)
            {
                timeConstants.TimedataList.Add(new FrmTimeConstants.TimeConstant());
                timeConstants.SetInstanceTimeData(InstanceList.GetInstance(i));
            }
        }

        /// <summary>
        /// Takes the dialog's times and coefficients into the instance and writes them.
        /// </summary>
        public void SendInstanceTimeConstants(DRCInstance instance)
        {
            FrmTimeConstants.TimeConstant t = timeConstants.TimedataList[instance.InstanceNumber - 1];
            instance.AE = t.ae;
            instance.Ae1 = t.AE1;
            instance.AA = t.aa;
            instance.Aa1 = t.AA1;
            instance.AD = t.ad;
            instance.Ad1 = t.AD1;
            instance.Energy = t.Tenergy;
            instance.Attack = t.Tattack;
            instance.Decay = t.Tdecay;

            propAccess.BeginUpdate(componentName);
            WriteTimeConstants(instance);
            propAccess.EndUpdate();
            if (ComponentChanged != null) ComponentChanged(drcPopup, componentName);
        }

        #endregion

        #region Write-back

        // The names DRCInstance reads: plain, or with the band's "B{n}_" prefix.
        private static string PropName(string property, int n, bool plain)
        {
            return plain ? property : string.Format("B{0}_{1}", n, property);
        }

        private void WriteTimeConstants(DRCInstance inst)
        {
            bool plain = InstanceInfo.SingleBand;
            int n = inst.InstanceNumber;
            NumberFormatInfo inv = NumberFormatInfo.InvariantInfo;
            propAccess.SetPropertyValue(componentName, PropName("ae", n, plain), inst.AE.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("1_ae", n, plain), inst.Ae1.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("aa", n, plain), inst.AA.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("1_aa", n, plain), inst.Aa1.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("ad", n, plain), inst.AD.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("1_ad", n, plain), inst.Ad1.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("Attack", n, plain), inst.Attack.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("Decay", n, plain), inst.Decay.ToString(inv));
            propAccess.SetPropertyValue(componentName, PropName("Energy", n, plain), inst.Energy.ToString(inv));
        }

        private void WriteRegions(DRCInstance inst)
        {
            bool plain = InstanceInfo.SingleControl;
            int n = inst.InstanceNumber;
            propAccess.SetPropertyValue(componentName, PropName("Threshold1", n, plain), inst.Threshold1.ToString(NumberFormatInfo.InvariantInfo));
            propAccess.SetPropertyValue(componentName, PropName("OFF1", n, plain), inst.Offset1.ToString(NumberFormatInfo.InvariantInfo));
            propAccess.SetPropertyValue(componentName, PropName("c0", n, plain), inst.ExpansionCompression0.ToString());
            propAccess.SetPropertyValue(componentName, PropName("k0", n, plain), inst.Region0.ToString(NumberFormatInfo.InvariantInfo));
            propAccess.SetPropertyValue(componentName, PropName("c1", n, plain), inst.ExpansionCompression1.ToString());
            propAccess.SetPropertyValue(componentName, PropName("k1", n, plain), inst.Region1.ToString(NumberFormatInfo.InvariantInfo));
            propAccess.SetPropertyValue(componentName, PropName("c2", n, plain), inst.ExpansionCompression2.ToString());
            propAccess.SetPropertyValue(componentName, PropName("k2", n, plain), inst.Region2.ToString(NumberFormatInfo.InvariantInfo));
        }

        /// <summary>
        /// Writes every instance (with shared coefficients only the one on screen names the
        /// region properties) and DRCEnable last, then tells the host the changes are applied.
        /// </summary>
        private bool Apply()
        {
            if (!CalulateAndvalidateDataFromControls()) return false;

            propAccess.BeginUpdate(componentName);
            for (int i = 0; i < InstanceList.Count; i++)
            {
                DRCInstance inst = InstanceList.GetInstance(i);
                inst.DRCEnable = chkEnable.Checked ? "Enabled" : "Disabled";
                if (!InstanceInfo.SingleControl || inst == CurrentInstance) WriteRegions(inst);
                WriteTimeConstants(inst);
            }
            propAccess.SetPropertyValue(componentName, "DRCEnable", chkEnable.Checked ? "Enabled" : "Disabled");
            propAccess.EndUpdate();

            if (ChangesApplied != null) ChangesApplied(drcPopup, componentName);
            return true;
        }

        #endregion

        private void BtnGainGraphClick(object sender, EventArgs e)
        {
            DownGraphFrm frm = new DownGraphFrm();
            frm.InitializeGraph(this);
        }

        private void BtnApplyClick(object sender, EventArgs e)
        {
            Apply();
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            if (Apply()) Close();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            Close();
        }
    }
}
