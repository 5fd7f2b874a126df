/*
 * A settings window that shows and edits the bass and treble tone properties of one named
 * component through an IPropertyAccess store, in four matching groups of controls whose names end
 * in F, R, C and W. NewComponentSetup pulls each property's range, step and value into a slider
 * and text box pair, plus the checkboxes and combo boxes, and must run before the controls reflect
 * the store. ApplyHelper writes every control back in one BeginUpdate/EndUpdate batch.
 * PropAccessPropertyChange mirrors outside changes into the controls. The settingProperty flag
 * keeps the window from reacting to the notices its own writes cause. The entries in the
 * corner-frequency combo boxes depend on the component's CurrentRate, so they are rebuilt whenever
 * that property changes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Threading;

using CalteZa.Gde;

namespace ControlConsole
{
    public partial class ToneTAS5548GUI : RibbonWindow
    {
        /// <summary>
        /// Store the window reads from and writes to, always keyed by componentName; its
        /// PropertyChange event drives PropAccessPropertyChange.
        /// </summary>
        private IPropertyAccess propAccess;
        /// <summary>
        /// Optional callback, invoked at the end of NewComponentSetup with tonePopup and the new
        /// component name; null means nobody is told.
        /// </summary>
        private ComponentChanged4Handler ComponentChanged;
        /// <summary>
        /// Optional callback, invoked after ApplyHelper has written and committed every property.
        /// </summary>
        private ChangesApplied4Handler ChangesApplied;
        /// <summary>
        /// Not used by this window itself; it is only handed back as the first argument of both
        /// callbacks.
        /// </summary>
        private IPopUp4 tonePopup;

        // Data.
        private string componentName;
        private string tabName;
        /// <summary>
        /// True only while ApplyHelper is writing. While it is set, PropAccessPropertyChange
        /// ignores every notice, so the window's own writes are not echoed back into the controls
        /// they came from.
        /// </summary>
        private bool settingProperty;

        #region Constructors (1)

        /// <summary>
        /// Only stores the collaborators and subscribes to change notices; no property values are
        /// loaded here, which is left to NewComponentSetup.
        /// </summary>
        public ToneTAS5548GUI(string strCompname, IPropertyAccess propAccessTmp, IPopUp4 pop, ComponentChanged4Handler cch, ChangesApplied4Handler cah)
        {
            // Runs first so the named controls exist before any handler that uses them can fire.
            InitializeComponent();

            componentName = strCompname;
            propAccess = propAccessTmp;
            tonePopup = pop;
            ComponentChanged = cch;
            ChangesApplied = cah;

            // From here on, every property change in the store reaches this window, including
            // those for other components, which the handler filters out.
            propAccess.PropertyChange += this.PropAccessPropertyChange;
        }
        
        #endregion Constructors

        #region Private Methods (24)

        /// <summary>
        /// Copies one changed property from the store into its control. Values arrive as strings
        /// and are parsed per kind: booleans for the Enable boxes, doubles for the sliders and
        /// one-based integers for the corner-frequency combos. A malformed value throws out of the
        /// handler. Property names not listed are ignored.
        /// </summary>
        private void PropAccessPropertyChange(object sender, CalteZa.Gde.PropertyChangeEventArgs data)
        {
            // Drops notices raised by this window's own Apply batch, and notices for any component
            // other than the one currently shown.
            if (settingProperty || (componentName != data.ComponentName)) return;

            switch (data.PropertyName)
            {
                // A rate change swaps the whole set of corner-frequency choices, so the combos are
                // refilled and reselected from the store, and the Rate96-only group boxes are
                // shown or hidden.
                case "CurrentRate":
                    FillCornerFrequencies();
                    SetVisibility();
                    break;           
                case "SlewRate":
                    // Selects by matching the string itself, so the value must equal one of the
                    // combo's items; a value that is not in the list matches no item.
                    cbSlewRate.SelectedItem = data.Value;
                    break;

                case "EnableF":
                    // bool.Parse accepts "True" and "False" in any case, which matches what
                    // ApplyHelper writes with IsChecked.ToString().
                    EnableF.IsChecked = bool.Parse(data.Value);
                    break;
                case "BassF":
                    // Only the slider is set here; its ValueChanged handler then copies the value
                    // into the paired text box.
                    sBassF.Value = double.Parse(data.Value);
                    break;
                case "BassCFF":
                    // The stored corner-frequency value is one-based and the combo index is
                    // zero-based. For example, a stored "3" selects index 2, which is "125" in the
                    // Rate32 bass list.
                    cbBassCFF.SelectedIndex = int.Parse(data.Value) - 1;
                    break;
                case "TrebleF":
                    sTrebleF.Value = double.Parse(data.Value);
                    break;
                case "TrebleCFF":
                    cbTrebleCFF.SelectedIndex = int.Parse(data.Value) - 1;
                    break;

                case "EnableR":
                    EnableR.IsChecked = bool.Parse(data.Value);
                    break;
                case "BassR":
                    sBassR.Value = double.Parse(data.Value);
                    break;
                case "BassCFR":
                    cbBassCFR.SelectedIndex = int.Parse(data.Value) - 1;
                    break;
                case "TrebleR":
                    sTrebleR.Value = double.Parse(data.Value);
                    break;
                case "TrebleCFR":
                    cbTrebleCFR.SelectedIndex = int.Parse(data.Value) - 1;
                    break;

                case "EnableC":
                    EnableC.IsChecked = bool.Parse(data.Value);
                    break;
                case "BassC":
                    sBassC.Value = double.Parse(data.Value);
                    break;
                case "BassCFC":
                    cbBassCFC.SelectedIndex = int.Parse(data.Value) - 1;
                    break;
                case "TrebleC":
                    sTrebleC.Value = double.Parse(data.Value);
                    break;
                case "TrebleCFC":
                    cbTrebleCFC.SelectedIndex = int.Parse(data.Value) - 1;
                    break;

                case "EnableW":
                    EnableW.IsChecked = bool.Parse(data.Value);
                    break;
                case "BassW":
                    sBassW.Value = double.Parse(data.Value);
                    break;
                case "BassCFW":
                    cbBassCFW.SelectedIndex = int.Parse(data.Value) - 1;
                    break;
                case "TrebleW":
                    sTrebleW.Value = double.Parse(data.Value);
                    break;
                case "TrebleCFW":
                    cbTrebleCFW.SelectedIndex = int.Parse(data.Value) - 1;
                    break;
            }
        }

        /// <summary>
        /// Points the window at another component and reloads every control from the store. For
        /// each slider and text box pair it first sets Maximum, then Minimum, then the step, and
        /// only then the value, so the value is applied inside the new range. Afterwards the combos
        /// are rebuilt for the current rate, visibility is updated and the ComponentChanged
        /// callback is raised.
        /// </summary>
        public void NewComponentSetup(String component)
        {
            // Must be assigned first, because every lookup below and in the helpers it calls reads
            // this field.
            componentName = component;

            // The combo must already contain an item equal to this string for the selection to
            // take.
            cbSlewRate.SelectedItem = propAccess.GetPropertyValue(componentName, "SlewRate");

            EnableF.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "EnableF"));
            // The chained assignment gives the slider and the text box the same parsed limit, so
            // both controls accept the same range.
            txtBassF.Maximum = sBassF.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "BassF"));
            txtBassF.Minimum = sBassF.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "BassF"));
            // One delta drives the text box increment and both slider steps, so a click, a key
            // press or a spin moves the value by the same amount.
            txtBassF.Increment = sBassF.SmallChange = sBassF.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "BassF"));
            // Parks the text box at the new minimum before the real value is assigned on the next
            // line.
            txtBassF.Value = txtBassF.Minimum;
            // The slider's ValueChanged handler also copies the value into the text box, so both
            // end on the stored value.
            txtBassF.Value = sBassF.Value = double.Parse(propAccess.GetPropertyValue(componentName, "BassF"));
            txtTrebleF.Maximum = sTrebleF.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "TrebleF")); 
            txtTrebleF.Minimum = sTrebleF.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "TrebleF"));
            txtTrebleF.Increment = sTrebleF.SmallChange = sTrebleF.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "TrebleF"));
            txtTrebleF.Value = txtTrebleF.Minimum;
            txtTrebleF.Value = sTrebleF.Value = double.Parse(propAccess.GetPropertyValue(componentName, "TrebleF"));

            EnableR.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "EnableR"));
            txtBassR.Maximum = sBassR.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "BassR"));
            txtBassR.Minimum = sBassR.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "BassR"));
            txtBassR.Increment = sBassR.SmallChange = sBassR.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "BassR"));
            txtBassR.Value = txtBassR.Minimum;
            txtBassR.Value = sBassR.Value = double.Parse(propAccess.GetPropertyValue(componentName, "BassR"));
            txtTrebleR.Maximum = sTrebleR.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "TrebleR"));
            txtTrebleR.Minimum = sTrebleR.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "TrebleR"));
            txtTrebleR.Increment = sTrebleR.SmallChange = sTrebleR.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "TrebleR"));
            txtTrebleR.Value = txtTrebleR.Minimum;
            txtTrebleR.Value = sTrebleR.Value = double.Parse(propAccess.GetPropertyValue(componentName, "TrebleR"));

            EnableC.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "EnableC"));
            txtBassC.Maximum = sBassC.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "BassC"));
            txtBassC.Minimum = sBassC.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "BassC"));
            txtBassC.Increment = sBassC.SmallChange = sBassC.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "BassC"));
            txtBassC.Value = txtBassC.Minimum;
            txtBassC.Value = sBassC.Value = double.Parse(propAccess.GetPropertyValue(componentName, "BassC"));
            txtTrebleC.Maximum = sTrebleC.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "TrebleC"));
            txtTrebleC.Minimum = sTrebleC.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "TrebleC"));
            txtTrebleC.Increment = sTrebleC.SmallChange = sTrebleC.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "TrebleC"));
            txtTrebleC.Value = txtTrebleC.Minimum;
            txtTrebleC.Value = sTrebleC.Value = double.Parse(propAccess.GetPropertyValue(componentName, "TrebleC"));

            EnableW.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "EnableW"));
            txtBassW.Maximum = sBassW.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "BassW"));
            txtBassW.Minimum = sBassW.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "BassW"));
            txtBassW.Increment = sBassW.SmallChange = sBassW.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "BassW"));
            txtBassW.Value = txtBassW.Minimum;
            txtBassW.Value = sBassW.Value = double.Parse(propAccess.GetPropertyValue(componentName, "BassW"));
            txtTrebleW.Maximum = sTrebleW.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "TrebleW"));
            txtTrebleW.Minimum = sTrebleW.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "TrebleW"));
            txtTrebleW.Increment = sTrebleW.SmallChange = sTrebleW.LargeChange = double.Parse(propAccess.GetPropertyDelta(componentName, "TrebleW"));
            txtTrebleW.Value = txtTrebleW.Minimum;
            txtTrebleW.Value = sTrebleW.Value = double.Parse(propAccess.GetPropertyValue(componentName, "TrebleW"));

            // Runs after the per-group values because it reads CurrentRate and the eight
            // corner-frequency properties itself and replaces the combo contents.
            FillCornerFrequencies();

            SetVisibility();

            // Raised last, once every control shows the new component.
            if (ComponentChanged != null) ComponentChanged(tonePopup, componentName);
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes every property the window shows, whether or not it changed, inside one
        /// BeginUpdate/EndUpdate batch on the current component, then raises ChangesApplied. If a
        /// write throws, the finally block still ends the batch and clears the flag, the exception
        /// propagates, and ChangesApplied is not raised.
        /// </summary>
        public void ApplyHelper()
        {
            // Set before the first write so that no notice caused by these writes is handled while
            // the batch runs.
            settingProperty = true;
            propAccess.BeginUpdate(componentName);
            try
            {
                // SlewRate is written from SelectedValue, while the handler and NewComponentSetup
                // set it through SelectedItem.
                propAccess.SetPropertyValue(componentName, "SlewRate", cbSlewRate.SelectedValue.ToString());

                propAccess.SetPropertyValue(componentName, "EnableF", EnableF.IsChecked.ToString());
                // Values come from the text boxes. These hold the slider value after any slider
                // move and the typed value after focus leaves the box.
                propAccess.SetPropertyValue(componentName, "BassF", txtBassF.Value.ToString());
                // Converts the zero-based combo index back to the store's one-based value, the
                // reverse of the parse-and-subtract used on load. For example, index 0 is written
                // as "1".
                propAccess.SetPropertyValue(componentName, "BassCFF", (cbBassCFF.SelectedIndex + 1).ToString());
                propAccess.SetPropertyValue(componentName, "TrebleF", txtTrebleF.Value.ToString());
                propAccess.SetPropertyValue(componentName, "TrebleCFF", (cbTrebleCFF.SelectedIndex + 1).ToString());

                propAccess.SetPropertyValue(componentName, "EnableR", EnableR.IsChecked.ToString());
                propAccess.SetPropertyValue(componentName, "BassR", txtBassR.Value.ToString());
                propAccess.SetPropertyValue(componentName, "BassCFR", (cbBassCFR.SelectedIndex + 1).ToString());
                propAccess.SetPropertyValue(componentName, "TrebleR", txtTrebleR.Value.ToString());
                propAccess.SetPropertyValue(componentName, "TrebleCFR", (cbTrebleCFR.SelectedIndex + 1).ToString());

                propAccess.SetPropertyValue(componentName, "EnableC", EnableC.IsChecked.ToString());
                propAccess.SetPropertyValue(componentName, "BassC", txtBassC.Value.ToString());
                propAccess.SetPropertyValue(componentName, "BassCFC", (cbBassCFC.SelectedIndex + 1).ToString());
                propAccess.SetPropertyValue(componentName, "TrebleC", txtTrebleC.Value.ToString());
                propAccess.SetPropertyValue(componentName, "TrebleCFC", (cbTrebleCFC.SelectedIndex + 1).ToString());

                propAccess.SetPropertyValue(componentName, "EnableW", EnableW.IsChecked.ToString());
                propAccess.SetPropertyValue(componentName, "BassW", txtBassW.Value.ToString());
                propAccess.SetPropertyValue(componentName, "BassCFW", (cbBassCFW.SelectedIndex + 1).ToString());
                propAccess.SetPropertyValue(componentName, "TrebleW", txtTrebleW.Value.ToString());
                propAccess.SetPropertyValue(componentName, "TrebleCFW", (cbTrebleCFW.SelectedIndex + 1).ToString());
            }
            finally
            {
                // Make sure all properties are set.  Note that this writes stuff even if nothing changed.
                propAccess.EndUpdate();
                // Cleared only after EndUpdate so notices raised while the batch is committed are
                // still ignored. Both run even if a write throws, so later notices are handled.
                settingProperty = false;
            }
            // Raised only after EndUpdate has committed the batch and the flag has been cleared.
            if (ChangesApplied != null) ChangesApplied(tonePopup, componentName);
        }

        /// <summary>
        /// The Apply button does nothing beyond ApplyHelper, which is public so other code can
        /// apply the same way.
        /// </summary>
        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper();
        }

        #region Textboxes update sliders.
        // Each slider has an associated text box downcounter.
        // These text boxes only update the silders once the box is complete (focus lost)
        // This prevents the software from thinking each intermediate box setting is a complete box entry.
        // For example, entering 23.7 in minimum 0 with max 100 cause the following sequenece
        // 2 -> 23 -> 23. -> 23.7
        // this causes lot of undesireable events.  Second disadvantage is that the user
        // cannot actually type in a decimal value, the sequence above would never allow ".7"
        // to be typed directly in..
        // By only acting on completion, the undesirable events can be filtered out.

        private void TxtBassFlfrfcLostFocus(object sender, RoutedEventArgs e)
        {
            // The null check covers the handler running while InitializeComponent is still
            // creating controls, before the slider field is assigned. After loading, focus loss
            // pushes the typed value into the slider.
            if (sBassF != null)
                sBassF.Value = txtBassF.Value;
        }

        /// <summary>
        /// The slider pushes every change into its text box at once. This includes changes made in
        /// code by NewComponentSetup and PropAccessPropertyChange, which set only the slider. The
        /// copy back into the slider only happens when focus is lost.
        /// </summary>
        private void SBassFlfrfcValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtBassF != null)
                txtBassF.Value = sBassF.Value;
        }

        /// <summary>
        /// Same lost-focus pattern as the bass box above, for the F treble pair.
        /// </summary>
        private void TxtTrebleFlfrfcLostFocus(object sender, RoutedEventArgs e)
        {
            if (sTrebleF != null)
                sTrebleF.Value = txtTrebleF.Value;
        }

        private void STrebleFlfrfcValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtTrebleF != null)
                txtTrebleF.Value = sTrebleF.Value;
        }

        /// <summary>
        /// Same lost-focus pattern for the R bass pair. The R, C and W pairs below repeat the F
        /// logic for their own controls.
        /// </summary>
        private void TxtBassRlrrLostFocus(object sender, RoutedEventArgs e)
        {
            if (sBassR != null)
                sBassR.Value = txtBassR.Value;
        }

        private void SBassRlrrValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtBassR != null)
                txtBassR.Value = sBassR.Value;
        }

        private void TxtTrebleRlrrLostFocus(object sender, RoutedEventArgs e)
        {
            if (sTrebleR != null)
                sTrebleR.Value = txtTrebleR.Value;
        }

        /// <summary>
        /// Keeps the R treble text box in step with its slider on every change, including changes
        /// made in code.
        /// </summary>
        private void STrebleRlrrValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtTrebleR != null)
                txtTrebleR.Value = sTrebleR.Value;
        }

        private void TxtBassClcrLostFocus(object sender, RoutedEventArgs e)
        {
            if (sBassC != null)
                sBassC.Value = txtBassC.Value;
        }

        private void SBassClcrValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtBassC != null)
                txtBassC.Value = sBassC.Value;
        }

        private void TxtTrebleClcrLostFocus(object sender, RoutedEventArgs e)
        {
            if (sTrebleC != null)
                sTrebleC.Value = txtTrebleC.Value;
        }

        private void STrebleClcrValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtTrebleC != null)
                txtTrebleC.Value = sTrebleC.Value;
        }

        /// <summary>
        /// Same lost-focus pattern for the W bass pair.
        /// </summary>
        private void TxtBassWooferLostFocus(object sender, RoutedEventArgs e)
        {
            if (sBassW != null)
                sBassW.Value = txtBassW.Value;
        }

        private void SBassWooferValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtBassW != null)
                txtBassW.Value = sBassW.Value;
        }

        private void TxtTrebleWooferLostFocus(object sender, RoutedEventArgs e)
        {
            if (sTrebleW != null)
                sTrebleW.Value = txtTrebleW.Value;
        }

        /// <summary>
        /// Keeps the W treble text box in step with its slider, as for the other groups.
        /// </summary>
        private void STrebleWooferValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (txtTrebleW != null)
                txtTrebleW.Value = sTrebleW.Value;
        }
        #endregion

        /// <summary>
        /// Rebuilds all eight corner-frequency combos from the component's current rate, then
        /// reselects each combo from its stored one-based value. Every group shares one bass list
        /// and one treble list. The lists are filled as strings in a fixed order, and that order is
        /// what the stored index refers to.
        /// </summary>
        private void FillCornerFrequencies()
        {
            List<string> L_possible_BassCFList = new List<string>();
            List<string> L_possible_TrebleCFList = new List<string>();

            // The rate is read from the store rather than from a notice payload, so this works the
            // same when called from NewComponentSetup or from the CurrentRate notice.
            string curRate = propAccess.GetPropertyValue(componentName, "CurrentRate");
            // Each known rate adds five bass and five treble entries. A rate not listed here
            // leaves both lists empty, so the combos below end up with no items.
            switch(curRate)
            {
                case "Rate32":
                    L_possible_BassCFList.Add("42");
                    L_possible_BassCFList.Add("83");
                    L_possible_BassCFList.Add("125");
                    L_possible_BassCFList.Add("146");
                    L_possible_BassCFList.Add("167");

                    L_possible_TrebleCFList.Add("917");
                    L_possible_TrebleCFList.Add("1883");
                    L_possible_TrebleCFList.Add("3000");
                    L_possible_TrebleCFList.Add("3667");
                    L_possible_TrebleCFList.Add("4333");
                    break;
                case "Rate44":
                    L_possible_BassCFList.Add("57");
                    L_possible_BassCFList.Add("115");
                    L_possible_BassCFList.Add("172");
                    L_possible_BassCFList.Add("201");
                    L_possible_BassCFList.Add("230");

                    L_possible_TrebleCFList.Add("1263");
                    L_possible_TrebleCFList.Add("2527");
                    L_possible_TrebleCFList.Add("4134");
                    L_possible_TrebleCFList.Add("5053");
                    L_possible_TrebleCFList.Add("5972");
                    break;
                case "Rate48":
                    L_possible_BassCFList.Add("63");
                    L_possible_BassCFList.Add("125");
                    L_possible_BassCFList.Add("188");
                    L_possible_BassCFList.Add("219");
                    L_possible_BassCFList.Add("250");

                    L_possible_TrebleCFList.Add("1375");
                    L_possible_TrebleCFList.Add("2750");
                    L_possible_TrebleCFList.Add("4500");
                    L_possible_TrebleCFList.Add("5500");
                    L_possible_TrebleCFList.Add("6500");
                    break;
                case "Rate88":
                    L_possible_BassCFList.Add("115");
                    L_possible_BassCFList.Add("230");
                    L_possible_BassCFList.Add("345");
                    L_possible_BassCFList.Add("402");
                    L_possible_BassCFList.Add("459");

                    L_possible_TrebleCFList.Add("2527");
                    L_possible_TrebleCFList.Add("5053");
                    L_possible_TrebleCFList.Add("8269");
                    L_possible_TrebleCFList.Add("10106");
                    L_possible_TrebleCFList.Add("11944");
                    break;
                case "Rate96":
                    L_possible_BassCFList.Add("125");
                    L_possible_BassCFList.Add("250");
                    L_possible_BassCFList.Add("375");
                    L_possible_BassCFList.Add("438");
                    L_possible_BassCFList.Add("500");

                    L_possible_TrebleCFList.Add("2750");
                    L_possible_TrebleCFList.Add("5500");
                    L_possible_TrebleCFList.Add("9000");
                    L_possible_TrebleCFList.Add("11000");
                    L_possible_TrebleCFList.Add("13000");
                    break;
                case "Rate176":
                    L_possible_BassCFList.Add("230");
                    L_possible_BassCFList.Add("459");
                    L_possible_BassCFList.Add("689");
                    L_possible_BassCFList.Add("804");
                    L_possible_BassCFList.Add("919");

                    L_possible_TrebleCFList.Add("5053");
                    L_possible_TrebleCFList.Add("10106");
                    L_possible_TrebleCFList.Add("16538");
                    L_possible_TrebleCFList.Add("20213");
                    L_possible_TrebleCFList.Add("23888");
                    break;
                case "Rate192":
                    L_possible_BassCFList.Add("250");
                    L_possible_BassCFList.Add("500");
                    L_possible_BassCFList.Add("750");
                    L_possible_BassCFList.Add("875");
                    L_possible_BassCFList.Add("1000");

                    L_possible_TrebleCFList.Add("5500");
                    L_possible_TrebleCFList.Add("11000");
                    L_possible_TrebleCFList.Add("18000");
                    L_possible_TrebleCFList.Add("22000");
                    L_possible_TrebleCFList.Add("26000");
                    break;
            }

            // Clearing the items also drops each combo's selection, which is why every selection
            // is set again at the end of this method.
            cbBassCFF.Items.Clear();
            cbBassCFR.Items.Clear();
            cbBassCFC.Items.Clear();
            cbBassCFW.Items.Clear();
            // Each combo gets its own Add of the same string, so all four groups offer identical
            // choices in the same order.
            foreach (string item in L_possible_BassCFList)
            {
                cbBassCFF.Items.Add(item);
                cbBassCFR.Items.Add(item);
                cbBassCFC.Items.Add(item);
                cbBassCFW.Items.Add(item);
            }

            cbTrebleCFF.Items.Clear();
            cbTrebleCFR.Items.Clear();
            cbTrebleCFC.Items.Clear();
            cbTrebleCFW.Items.Clear();
            foreach (string item in L_possible_TrebleCFList)
            {
                cbTrebleCFF.Items.Add(item);
                cbTrebleCFR.Items.Add(item);
                cbTrebleCFC.Items.Add(item);
                cbTrebleCFW.Items.Add(item);
            }

            // Selections are set only after the items exist. For example, at Rate48 a stored
            // BassCFF of "5" selects index 4, which is "250".
            cbBassCFF.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "BassCFF")) - 1;
            cbBassCFR.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "BassCFR")) - 1;
            cbBassCFC.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "BassCFC")) - 1;
            cbBassCFW.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "BassCFW")) - 1;

            cbTrebleCFF.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "TrebleCFF")) - 1;
            cbTrebleCFR.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "TrebleCFR")) - 1;
            cbTrebleCFC.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "TrebleCFC")) - 1;
            cbTrebleCFW.SelectedIndex = int.Parse(propAccess.GetPropertyValue(componentName, "TrebleCFW")) - 1;
        }

        /// <summary>
        /// Shows groupBox2 and groupBox3 only when CurrentRate is exactly "Rate96"; at any other
        /// rate, including one with no matching case, they are collapsed.
        /// </summary>
        private void SetVisibility()
        {
            string curRate = propAccess.GetPropertyValue(componentName, "CurrentRate");
            // Collapsed, unlike Hidden, also frees the layout space the boxes take up.
            Visibility isVisible = (curRate == "Rate96") ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            groupBox2.Visibility = isVisible;
            groupBox3.Visibility = isVisible;
        }
        #endregion Private Methods
    }
}
