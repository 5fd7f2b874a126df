/*
 * Edits the energy, attack and decay times, in milliseconds, of one dynamic range control instance
 * at a time, and turns each time into a pair of coefficients for the sample rate Fs. TimedataList
 * holds one TimeConstant per instance at index InstanceNumber - 1. Timedata refers to the entry
 * being edited and currentInstance to the matching instance. Frame and TimedataList must be set
 * before the form loads, because the Load handler reads both. Attack and decay are shown
 * multiplied by the band count and stored divided by it, while energy is stored as typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace DRCGUI
{
    public partial class FrmTimeConstants : RibbonForm
    {
        /// <summary>
        /// info is read only when showDropdown is true; combo index i then stands for instance
        /// number i + 1.
        /// </summary>
        public FrmTimeConstants(bool showDropdown, DRCComponentInfo info)
        {

            InitializeComponent();
            Office2007Colors.ApplyManagedColors(this, Color.Black);
            Icon = new Icon(GetType(), "ALE.ico");
            // These zeros last only until the Load handler points Timedata at the current
            // instance's list entry.
            Timedata.ae = 0;
            Timedata.AE1 = 0;
            Timedata.aa = 0;
            Timedata.AA1 = 0;
            Timedata.ad = 0;
            Timedata.AD1 = 0;
            Timedata.Tenergy = 0;
            Timedata.Tattack = 0;
            Timedata.Tdecay = 0;
            btnApply.Enabled = false;
            if (showDropdown)
            {
                cmbDRCSelection.Visible = true;
                lblDRC.Visible = true;
                for (var ii = 1; ii <= info.NumberOfBands; ii++)
                {
                    var drc = String.Format("Instance {0}", ii);
                    cmbDRCSelection.Items.Add(drc);
                }

            }
            else
            {
                cmbDRCSelection.Visible = false;
                lblDRC.Visible = false;
            }
        }

        private void FrmTimeConstantsLoad(object sender, EventArgs e)
        {
            UpdateFields();
        }
        
        private void UpdateFields()
        {
            // Apply is disabled again because the fields are about to hold stored values.
            btnApply.Enabled = false;
            currentInstance = Frame.CurrentInstance;
            Timedata = TimedataList[currentInstance.InstanceNumber-1];
            
            var scale = Frame.InstanceInfo.NumberOfBands;
            txtEnergy.Text = (Timedata.Tenergy).ToString("R");
            // Example: with 4 bands and a stored Tattack of 2.5, the field shows 10. The "R"
            // format keeps enough digits to parse back to the same double.
            txtAttack.Text = (Timedata.Tattack*scale).ToString("R");
            txtDecay.Text = (Timedata.Tdecay*scale).ToString("R");


            try
            {
                if (cmbDRCSelection != null)
                {
                    // Setting the index raises SelectedIndexChanged, but that handler does nothing
                    // because the index equals the current instance's. With the dropdown hidden
                    // the list is empty, and the out-of-range exception is swallowed here.
                    cmbDRCSelection.SelectedIndex = currentInstance.InstanceNumber-1;
                }
            }
            catch (Exception)
            { }
        }
        
        private void BtnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Backspace and digits always pass, and a period passes only when the field has none yet.
        /// Every other character, including a minus sign, is refused, so the fields hold only
        /// non-negative decimals.
        /// </summary>
        public bool ValidationTextBox(char theChar, ref string text)
        {
            var bOK = false;
            if (theChar == '\b') //Backspace
                bOK = true;
            else
            {
                switch (theChar)
                {
                    case '0':
                    case '1':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        bOK = true;
                        break;
                    case '.':
                        bOK = !text.Contains("."); //No second decimal field..
                        break;
                }

            }
            return bOK;
        }

        private void TxtKeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                var tb = (TextBox)sender;
                var text = tb.Text;
                // Apply is enabled on every key press, before the character is checked.
                btnApply.Enabled = true;
                if (!ValidationTextBox(e.KeyChar, ref text))
                {
                    // Marking the event handled stops the TextBox from inserting the refused
                    // character.
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "DRC-GUI");
            }
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            if (validate())
            {
                // InitializeTimeConstants runs before the edited instance is recomputed, and the
                // loop then sends every instance, not only the edited one.
                Frame.InitializeTimeConstants();
                ApplyFormulaTimeConstants(currentInstance.InstanceNumber);

                for (var index = 0; index < Frame.InstanceList.Count; index++)
                {
                    var instance = Frame.InstanceList.GetInstance(index);
                    Frame.SendInstanceTimeConstants(instance);
                }

                Close();
            }
        }

        /// <summary>
        /// Recomputes all three coefficient pairs of the entry Timedata refers to from its stored
        /// times, which must already be divided by the band count where that applies.
        /// </summary>
        public void ApplyFormula()
        {
            GetValueFromMilliseconds(Timedata.Tenergy, ref Timedata.ae, ref Timedata.AE1);
            GetValueFromMilliseconds(Timedata.Tattack, ref Timedata.aa, ref Timedata.AA1);
            GetValueFromMilliseconds(Timedata.Tdecay, ref Timedata.ad, ref Timedata.AD1);
        }

        private void ApplyFormulaTimeConstants(int instanceNumber)
        {
            // Each check may rewrite its text box to the nearest limit, so the values read below
            // are the clamped ones. The checks run on the shown values, so for attack and decay
            // the limits apply before the division by the band count.
            string errorText = GetErrors("Energy", "ae", txtEnergy, instanceNumber);
            errorText += GetErrors("Attack", "aa", txtAttack, instanceNumber);
            errorText += GetErrors("Decay", "ad", txtDecay, instanceNumber);

            if (!string.IsNullOrEmpty(errorText))
            {
                // The message only informs the user; the routine carries on with the clamped
                // values.
                MessageBox.Show(errorText, "Error");
            }
            var scale = Frame.InstanceInfo.NumberOfBands;

            // Example: with 2 bands, fields of 5, 10 and 20 store Tenergy 5, Tattack 5 and Tdecay
            // 10.
            Timedata.Tenergy = Convert.ToDouble(txtEnergy.Text);
            Timedata.Tattack = Convert.ToDouble(txtAttack.Text) / scale;
            Timedata.Tdecay = Convert.ToDouble(txtDecay.Text) / scale;
            ApplyFormula();
        }

        /// <summary>
        /// Computes value = 1 - e^(-1/(Fs*t)) with t in seconds, and value1 = e^(-1/(Fs*t)).
        /// Example at Fs = 44100: 1 ms gives Fs*t = 44.1, value ≈ 0.02242 and value1 ≈ 0.97758.
        /// Longer times give a smaller value, and a time of 0 gives value 1 and value1 0.
        /// </summary>
        public void GetValueFromMilliseconds(double milliseconds, ref double value, ref double value1)
        {
            double time = (milliseconds / 1000);
            value = 1 - 1 / (Math.Pow(Math.E, ((double)1 / (Fs * time))));
            value1 = 1 - value;
        }

        /// <summary>
        /// Converts a coefficient value to milliseconds.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public double GetMillisecondsFromProperties(double value)
        {
            // Inverts GetValueFromMilliseconds: ln(1 - value) = -1/(Fs*t), so this returns t in
            // milliseconds. A larger coefficient therefore means a shorter time.
            double ttime = -1000 / (Fs * (Math.Log(1 - value)));
            return ttime;
        }

        /// <summary>
        /// Retrieves the maxium dynamic range control (drc, or attack/decay/energy property) 
        /// </summary>
        /// <param name="name">
        /// Name of the drc property.  Used to determine val based on property name.
        /// </param>
        /// <returns>
        /// Max property value
        /// </returns>
        public double GetDRCMax(string name)
        {
            // Only the exact names "ae", "aa" and "ad" have a limit; any other name returns 0.
            double val = 0;
            switch(name)
            {
                case "ae":
                    // This is one GetDRCDelta step below 1, so 1 - value stays above zero and the
                    // logarithm in GetMillisecondsFromProperties stays finite.
                    val = 0.999969482421875;
                    break;
                case "aa":
                    val = 0.999969482421875;
                    break;
                case "ad":
                    val = 0.999969482421875;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Gives the smallest allowed coefficient for the same three names. Like GetDRCMax, it
        /// returns 0 for any other name.
        /// </summary>
        public double GetDRCDelta(string name)
        {
            double val = 0;
            switch (name)
            {
                case "ae":
                    val = 0.000030517578125f;
                    break;
                case "aa":
                    val = 0.000030517578125f;
                    break;
                case "ad":
                    val = 0.000030517578125f;
                    break;
            }
            return val;
        }

        private string GetErrors(string errorName, string property, Control txtBox, int instanceNumber)
        {
            // The limits are the same for every band, so they are looked up by the plain name.
            var userVal = Convert.ToDouble(txtBox.Text);
            var max = GetDRCMax(property);
            var min = GetDRCDelta(property);

            // The largest coefficient gives the shortest time. At Fs = 44100, maxMS ≈ 0.00218 ms
            // and minMS ≈ 743.03 ms, so valid input runs from maxMS up to minMS.
            var maxMS = GetMillisecondsFromProperties(max);
            var minMS = GetMillisecondsFromProperties(min);

            if (!((userVal <= Convert.ToDouble(minMS)) && (userVal >= Convert.ToDouble(maxMS))))
            {
                // Out-of-range input snaps to the nearer end: 1000 becomes about 743.03, and 0
                // becomes about 0.00218.
                txtBox.Text = userVal > minMS ? minMS.ToString("R") : maxMS.ToString("R");

                return String.Format("{0} milliseconds: {1} not in range: {2} to {3}.  Nearest valid value set. \n", errorName, userVal, maxMS, minMS);
            }
            return string.Empty;
        }

        /// <summary>
        /// On btnApply, 
        /// Takes values from text boxes, applies the equation to set the values and sends them to every instance
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnApplyClick(object sender, EventArgs e)
        {
            // Does the same as Ok but leaves the form open, so several edits can be applied in
            // turn.
            if (validate())
            {
                Frame.InitializeTimeConstants();
                ApplyFormulaTimeConstants(currentInstance.InstanceNumber);

                for (var index = 0; index < Frame.InstanceList.Count; index++)
                {
                    var instance = Frame.InstanceList.GetInstance(index);
                    Frame.SendInstanceTimeConstants(instance);
                }
            }
        }
        
        private void TxtModified(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Only user edits set Modified; assigning Text from code, as UpdateFields does, leaves
            // it clear.
            if (tb.Modified)
            {
                btnApply.Enabled = true;
            }
        }

            private void CmbDRCSelectionSelectedIndexChanged(object sender, EventArgs e)
            {
                // This is the previous selection, because currentInstance has not moved yet.
                var index = currentInstance.InstanceNumber - 1;

                var cmb = sender as ComboBox;
                if (cmb != null && cmb.SelectedIndex != index && validate())
                {
                    // The old entry is clamped, converted and stored before the fields are
                    // overwritten. Timedata still refers to TimedataList[index] at this point.
                    ApplyFormulaTimeConstants(currentInstance.InstanceNumber);
                    var scale = Frame.InstanceInfo.NumberOfBands;
                    TimedataList[index].Tenergy = Convert.ToDouble(txtEnergy.Text);
                    TimedataList[index].Tattack = Convert.ToDouble(txtAttack.Text) / scale;
                    TimedataList[index].Tdecay = Convert.ToDouble(txtDecay.Text) / scale;
                    // From here on, Timedata and currentInstance follow the new selection. Nothing
                    // is sent to the instances until Apply or Ok.
                    Timedata = TimedataList[cmb.SelectedIndex];
                    txtEnergy.Text = (Timedata.Tenergy).ToString("R");
                    txtAttack.Text = (Timedata.Tattack * scale).ToString("R");
                    txtDecay.Text = (Timedata.Tdecay * scale).ToString("R");
                    currentInstance = Frame.InstanceList.GetInstance(cmb.SelectedIndex);
                }
            }

        /// <summary>
        /// Copies the instance's coefficients and times into its list entry as they are, with no
        /// scaling or recomputation.
        /// </summary>
        public void SetInstanceTimeData(DRCInstance inst)
        {
            var timeConstant = TimedataList[inst.InstanceNumber - 1];
            timeConstant.aa = inst.AA;
            timeConstant.AA1 = inst.Aa1;
            timeConstant.Tattack = inst.Attack;
            timeConstant.ad = inst.AD;
            timeConstant.AD1 = inst.Ad1;
            timeConstant.Tdecay = inst.Decay;
            timeConstant.ae = inst.AE;
            timeConstant.AE1 = inst.Ae1;
            timeConstant.Tenergy = inst.Energy;
        }

        /// <summary>
        /// Checks attack, then decay, then energy, stops at the first empty field and moves focus
        /// to it.
        /// </summary>
        private bool validate()
        {
            // Only emptiness (a lone '.' counts as empty) is checked here; range limits are
            // enforced later in GetErrors.
            if (txtAttack.Text == "" || txtAttack.Text == ".")
            {
                MessageBox.Show("Enter the Attack Value", "DRC-GUI");
                txtAttack.Focus();
                return false;
            }
            if (txtDecay.Text == "" || txtDecay.Text == ".")
            {
                MessageBox.Show("Enter the Decay Value", "DRC-GUI");
                txtDecay.Focus();
                return false;
            }
            if (txtEnergy.Text == "" || txtEnergy.Text == ".")
            {
                MessageBox.Show("Enter the Energy Value", "DRC-GUI");
                txtEnergy.Focus();
                return false;
            }
            return true;
        }
    }
}
