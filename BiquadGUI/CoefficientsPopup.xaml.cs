/*
 * A dialog for viewing and editing the five coefficients of one biquad instance. The constructor
 * labels each box with the instance name and loads the current values. It derives the allowed
 * range, step and display format from the component's CoefWidth and CoefDefaultQ properties. OK
 * writes the box values straight into the instance's parameters object, while Cancel leaves it
 * untouched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for CoefficientsPopup.xaml
    /// </summary>
    public partial class CoefficientsPopUp : Syncfusion.Windows.Tools.Controls.RibbonWindow
    {
        public string ComponentName { get; set; }
        private readonly BiquadInstance bqInstance;

        public CoefficientsPopUp(string component, BiquadInstance bi, IPropertyAccess propAccess)
        {
            this.ComponentName = component;
            this.bqInstance = bi;
            InitializeComponent();

            Title = String.Format("{0} Coefficients", component);
            lblB0.Content = String.Format("Inst{0}_B0", this.bqInstance.InstanceName);
            lblB1.Content = String.Format("Inst{0}_B1", this.bqInstance.InstanceName);
            lblB2.Content = String.Format("Inst{0}_B2", this.bqInstance.InstanceName);
            lblA1.Content = String.Format("Inst{0}_A1", this.bqInstance.InstanceName);
            lblA2.Content = String.Format("Inst{0}_A2", this.bqInstance.InstanceName);
            
            int coefWidth = Int32.Parse(propAccess.GetPropertyValue(component, "CoefWidth"));
            int coefDefaultQ = Int32.Parse(propAccess.GetPropertyValue(component, "CoefDefaultQ"));
            // One '#' per fractional bit, so CoefDefaultQ = 3 gives "0.###".
            String format = "0.";
            for (int i = 0; i < coefDefaultQ; i++)
                format += "#";
            
            QFixed zero = new QFixed(coefWidth, coefDefaultQ);
            // The range limits come from the most negative and most positive values of a
            // fixed-point number with this width and Q, round-tripped through their string form.
            double min = Double.Parse(new QFixed(zero.MinWhole, zero.MinFraction, zero.NumWholeBits + zero.NumFractionBits, zero.NumFractionBits).ToString());
            double max = Double.Parse(new QFixed(zero.MaxWhole, zero.MaxFraction, zero.NumWholeBits + zero.NumFractionBits, zero.NumFractionBits).ToString());

            // The step is one least significant bit, 1/2^Q, which has exactly Q decimal digits (Q
            // = 3 gives 0.125). The format above therefore keeps it intact before the exact
            // fixed-point value is taken.
            QFixed temp = new QFixed((1 / Math.Pow(2, coefDefaultQ)).ToString(format), coefWidth, coefDefaultQ);
            double tick = FixedPoint.ToExactDouble(temp);

            txtB0.Setup(bi.parameters.B0, min, max, tick, format);
            txtB1.Setup(bi.parameters.B1, min, max, tick, format);
            txtB2.Setup(bi.parameters.B2, min, max, tick, format);
            txtA1.Setup(bi.parameters.A1, min, max, tick, format);
            txtA2.Setup(bi.parameters.A2, min, max, tick, format);
        }

        /// <summary>
        /// A coefficient that is currently NaN stays NaN; the others take the box value. Setting
        /// DialogResult closes the dialog when it was shown with ShowDialog.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!double.IsNaN(bqInstance.parameters.B0))
                bqInstance.parameters.B0 = txtB0.Value;
            if (!double.IsNaN(bqInstance.parameters.B1))
                bqInstance.parameters.B1 = txtB1.Value;
            if (!double.IsNaN(bqInstance.parameters.B2))
                bqInstance.parameters.B2 = txtB2.Value;
            if (!double.IsNaN(bqInstance.parameters.A1))
                bqInstance.parameters.A1 = txtA1.Value;
            if (!double.IsNaN(bqInstance.parameters.A2))
                bqInstance.parameters.A2 = txtA2.Value;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
