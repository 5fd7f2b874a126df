/*
 * A WPF ribbon window that edits four numeric properties of one Loudness component, LogOffset,
 * Offset, LogGain and Gain, through IPropertyAccess. When it loads, it reads each property's
 * range, step and value into its control, and if several Loudness instances exist it shows a
 * selector; choosing another instance reruns the setup for that name. Edits stay local until
 * ApplyHelper writes all four values in one update batch. PropertyChange events for the current
 * component are copied into the controls, except while the window is doing its own writing. Host
 * callbacks report instance switches and applies, and ask the host to open the linked filter
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ControlConsole;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for LoudnessGUI.xaml
    /// </summary>
    public partial class LoudnessGUI : Syncfusion.Windows.Tools.Controls.RibbonWindow
    {
        private IPropertyAccess propAccess = null;
        private string componentName = null;
        private string filterName = null;
        /// <summary>
        /// This is true only while ApplyHelper writes, so that any PropertyChange events raised by
        /// the window's own writes do not overwrite the controls.
        /// </summary>
        bool settingProperty = false;
        private ComponentChanged4Handler ComponentChanged = null;
        private ChangesApplied4Handler ChangesApplied = null;
        private OpenPopup4Handler OpenPopup = null;
        /// <summary>
        /// Used as the sender of every host callback, so the host sees the popup object rather than
        /// this window.
        /// </summary>
        private IPopUp4 loudPopup = null;

        public LoudnessGUI(string strCompname, IPropertyAccess propAccessTmp, IPopUp4 pop, ComponentChanged4Handler cch,
            ChangesApplied4Handler cah, OpenPopup4Handler op)
        {
            InitializeComponent();
            componentName = strCompname;
            loudPopup = pop;
            ComponentChanged = cch;
            ChangesApplied = cah;
            OpenPopup = op;
            propAccess = propAccessTmp;
            propAccess.PropertyChange += new PropertyChangeHandler(PropAccessPropertyChange);
        }

        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            if (settingProperty)
            {
                return;
            }

            // Events for every component arrive here; only the instance shown now is applied, and
            // that name changes when the selector changes.
            if (componentName != data.ComponentName)
            {
                return;
            }

            // Values arrive as text and are parsed with the current culture, so a "Gain" value of
            // "-6.5" sets txtGain to -6.5.
            if (data.PropertyName == "LogOffset")
            {
                txtLogOffset.Value = double.Parse(data.Value);
            }

            if (data.PropertyName == "Offset")
            {
                txtOffset.Value = double.Parse(data.Value);
            }

            if (data.PropertyName == "LogGain")
            {
                txtLogGain.Value = double.Parse(data.Value);
            }

            if (data.PropertyName == "Gain")
            {
                txtGain.Value = double.Parse(data.Value);
            }
        }

        private void RibbonWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ComponentSetup();

            List<string> loudnessList = propAccess.GetAllComponentNames("Loudness");
            // With one instance or none, the selector stays hidden and no handler is attached, so
            // the window stays on its constructor's name. The handler is attached after
            // SelectedValue is set so that the first selection does not run ComponentSetup a
            // second time.
            if (loudnessList.Count > 1)
            {
                cbComponent.Visibility = Visibility.Visible;
                lblInstance.Visibility = Visibility.Visible;
                foreach (string component in loudnessList)
                {
                    cbComponent.Items.Add(component);
                }

                cbComponent.SelectedValue = componentName;
                cbComponent.SelectionChanged += new SelectionChangedEventHandler(cbComponent_SelectionChanged);
            }
            else
            {
                cbComponent.Visibility = Visibility.Hidden;
                lblInstance.Visibility = Visibility.Hidden;
            }
        }

        private void ComponentSetup()
        {
            txtLogOffset.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "LogOffset"));
            txtLogOffset.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "LogOffset"));
            txtLogOffset.Increment = double.Parse(propAccess.GetPropertyDelta(componentName, "LogOffset"));
            // Value is first set to the newly read Minimum, which lies inside the new range, and
            // is then set to the property's current reading.
            txtLogOffset.Value = txtLogOffset.Minimum;
            txtLogOffset.Value = double.Parse(propAccess.GetPropertyValue(componentName, "LogOffset"));

            txtOffset.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "Offset"));
            txtOffset.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "Offset"));
            txtOffset.Increment = double.Parse(propAccess.GetPropertyDelta(componentName, "Offset"));
            txtOffset.Value = txtOffset.Minimum;
            txtOffset.Value = double.Parse(propAccess.GetPropertyValue(componentName, "Offset"));

            txtLogGain.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "LogGain"));
            txtLogGain.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "LogGain"));
            txtLogGain.Increment = double.Parse(propAccess.GetPropertyDelta(componentName, "LogGain"));
            txtLogGain.Value = txtLogGain.Minimum;
            txtLogGain.Value = double.Parse(propAccess.GetPropertyValue(componentName, "LogGain"));

            txtGain.Maximum = double.Parse(propAccess.GetPropertyMax(componentName, "Gain"));
            txtGain.Minimum = double.Parse(propAccess.GetPropertyMin(componentName, "Gain"));
            txtGain.Increment = double.Parse(propAccess.GetPropertyDelta(componentName, "Gain"));
            txtGain.Value = txtGain.Minimum;
            txtGain.Value = double.Parse(propAccess.GetPropertyValue(componentName, "Gain"));

            // The remembered filterName is what the filter button later passes to OpenPopup.
            if (propAccess.HasProperty(componentName, "FilterName"))
            {
                filterName = propAccess.GetPropertyValue(componentName, "FilterName");
                btnFilter.Visibility = Visibility.Visible;
            }
            else
            {
                btnFilter.Visibility = Visibility.Hidden;
            }

            // Runs on every setup, both the first one at load and each switch through the
            // selector.
            if (ComponentChanged != null)
            {
                ComponentChanged(loudPopup, componentName);
            }
        }

        public void NewComponentSetup(string component)
        {
            // Setting SelectedValue raises SelectionChanged, which reloads the controls through
            // ComponentSetup, but only if RibbonWindow_Loaded attached that handler. Names not in
            // the list are ignored.
            if (cbComponent.Items.Contains(component))
            {
                cbComponent.SelectedValue = component;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnLaunchFilter_Click(object sender, RoutedEventArgs e)
        {
            if (OpenPopup != null)
            {
                // Asks the host for a popup of kind "BQ" for the filter named by this component's
                // FilterName, sharing the same property access.
                OpenPopup(loudPopup, "BQ", filterName, propAccess);
            }
        }

        public void ApplyHelper()
        {
            // The guard covers the whole BeginUpdate/EndUpdate batch, so events raised by these
            // four writes are skipped in PropAccessPropertyChange.
            settingProperty = true;

            propAccess.BeginUpdate(componentName);
            propAccess.SetPropertyValue(componentName, "LogOffset", txtLogOffset.Value.ToString());
            propAccess.SetPropertyValue(componentName, "Offset", txtOffset.Value.ToString());
            propAccess.SetPropertyValue(componentName, "LogGain", txtLogGain.Value.ToString());
            propAccess.SetPropertyValue(componentName, "Gain", txtGain.Value.ToString());
            propAccess.EndUpdate();

            settingProperty = false;
            // ChangesApplied is raised only after EndUpdate, once the guard has been cleared.
            if (ChangesApplied != null)
            {
                ChangesApplied(loudPopup, componentName);
            }
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            ApplyHelper();
        }

        private void cbComponent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is one of the component names added to the selector in
            // RibbonWindow_Loaded.
            componentName = cbComponent.SelectedItem.ToString();
            ComponentSetup();
        }
    }
}
