/*
 * Window that edits per-channel DRC settings of one named component through IPropertyAccess, using
 * two properties per channel: CHnControl, a routing picked in a combo box, and CHnEnable, a check
 * box. DRCCfgReload selects the component, SetupGUI shows only the channels that component owns,
 * and PopulateGUI copies the stored values into the controls. ApplyHelper writes them back with
 * WritePropertiesGUI and then raises ChangesApplied. External property changes are mirrored into
 * the controls by PropAccessPropertyChange, which settingProperty mutes during the window's own
 * writes. Only the names DRC1 and DRC2 are handled; any other name leaves the controls untouched.
 */
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class DRCConfigurationTAS5548GUI : RibbonWindow
    {
        /// <summary>
        /// Set only by DRCCfgReload; it decides which channels are shown, read and written, and
        /// which property-change events are handled.
        /// </summary>
        string componentName; //Our instance name
        IPropertyAccess propAccess;
        bool settingProperty = false; //flag to block out property changes when we are writing them
        //Private variables
        ComponentChanged4Handler ComponentChanged;
        /// <summary>
        /// Handlers received at construction; ChangesApplied is raised with drcPopup as the sender
        /// after each apply.
        /// </summary>
        ChangesApplied4Handler ChangesApplied;
        IPopUp4 drcPopup;

        /// <summary>
        /// No instance is loaded here; the controls stay empty until DRCCfgReload is called.
        /// </summary>
        public DRCConfigurationTAS5548GUI(IPropertyAccess pAccess, IPopUp4 pop, ComponentChanged4Handler cch, ChangesApplied4Handler cah)
        {
            //Required to initialize variables
            InitializeComponent();

            // The routings the DRC controller knows for CHnControl.
            foreach (ComboBox cb in new ComboBox[] { cbCh1, cbCh2, cbCh3, cbCh4, cbCh5, cbCh6, cbCh7, cbCh8 })
            {
                // Items are plain strings, so setting SelectedValue to a stored CHnControl string
                // selects an entry only when it equals one of these two texts exactly.
                cb.Items.Add("Pre-Volume");
                cb.Items.Add("Post-Volume");
            }

            propAccess = pAccess;
            drcPopup = pop;
            ComponentChanged = cch;
            ChangesApplied = cah;

            //Setup our event handling
            propAccess.PropertyChange += PropAccessPropertyChange;

            var names = propAccess.GetAllComponentNames("DRC");
            // With a single DRC component the selector and its label stay hidden, since there is
            // nothing to switch to.
            if (names.Count > 1)
            {
                cbComponents.Visibility = Visibility.Visible;
                lblInstance.Visibility = Visibility.Visible;
                foreach (string s in names)
                {
                    cbComponents.Items.Add(s);
                }
                cbComponents.SelectedValue = componentName;
                //Setup our combobox after filling it
                cbComponents.SelectionChanged += CbComponentSelectionChanged;
            }
            else
            {
                cbComponents.Visibility = Visibility.Hidden;
                lblInstance.Visibility = Visibility.Hidden;
            }
        }

        private void CbComponentSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // DRCCfgReload sets SelectedValue itself, which raises this event; the comparison
            // stops that from reloading a second time, so only picking a different instance
            // reloads.
            if (componentName != cbComponents.SelectedItem.ToString())
                DRCCfgReload(cbComponents.SelectedItem.ToString());
        }

        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Events for other components are ignored, as are events raised while this window is
            // writing its own values.
            if (settingProperty || componentName != data.ComponentName)
                return;

            // Each channel maps its two property names onto its combo box and check box; any other
            // property name except CurrentRate is ignored.
            switch (data.PropertyName)
            {
                case "CH1Control":
                    cbCh1.SelectedValue = data.Value;
                    break;
                case "CH1Enable":
                    // bool.Parse accepts "True" or "False" in any case, the forms
                    // WritePropertiesGUI stores; any other text throws FormatException.
                    ckbCh1.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH2Control":
                    cbCh2.SelectedValue = data.Value;
                    break;
                case "CH2Enable":
                    ckbCh2.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH3Control":
                    cbCh3.SelectedValue = data.Value;
                    break;
                case "CH3Enable":
                    ckbCh3.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH4Control":
                    cbCh4.SelectedValue = data.Value;
                    break;
                case "CH4Enable":
                    ckbCh4.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH5Control":
                    cbCh5.SelectedValue = data.Value;
                    break;
                case "CH5Enable":
                    ckbCh5.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH6Control":
                    cbCh6.SelectedValue = data.Value;
                    break;
                case "CH6Enable":
                    ckbCh6.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH7Control":
                    cbCh7.SelectedValue = data.Value;
                    break;
                case "CH7Enable":
                    ckbCh7.IsChecked = bool.Parse(data.Value);
                    break;
                case "CH8Control":
                    cbCh8.SelectedValue = data.Value;
                    break;
                case "CH8Enable":
                    ckbCh8.IsChecked = bool.Parse(data.Value);
                    break;
                // A sample-rate change can alter which DRC1 channels are visible, so visibility is
                // recomputed; stored values are not reread.
                case "CurrentRate":
                    SetupGUI();
                    break;
            }
        }
        /// <summary>
        /// Called whenever we open up our UI to set the current instance, and populate our interface
        /// </summary>
        /// <param name="instanceName"></param>
        public void DRCCfgReload(string instanceName)
        {
            // componentName must be set before the selector is updated so
            // CbComponentSelectionChanged sees no change and does not reload again.
            componentName = instanceName;
            cbComponents.SelectedValue = componentName;
            SetupGUI();
            PopulateGUI();
        }

        /// <summary>
        /// Closing raises the window's Closed event, which DRCAccess turns into PopupClosing.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Writes the controls back for the current component, then notifies the host;
        /// DRCAccess.Apply defers this call until the window is loaded.
        /// </summary>
        public void ApplyHelper()
        {
            // Holding the flag while writing keeps PropAccessPropertyChange from copying the
            // values being written back into the controls partway through.
            settingProperty = true;
            WritePropertiesGUI();
            settingProperty = false;
            if (ChangesApplied != null)
                ChangesApplied(drcPopup, componentName);
        }

        private void BtnApplyClick(object sender, RoutedEventArgs e)
        {
            ApplyHelper();
        }

        private void SetupGUI()
        {
            // Only the exact string "Rate96" counts as the high rate; any other value is treated
            // as the low rate.
            var rate = propAccess.GetPropertyValue(componentName, "CurrentRate");
            var high = rate == "Rate96";
            switch (componentName)
            {
                case "DRC1":
                    lblCh1.Visibility = Visibility.Visible;
                    cbCh1.Visibility = Visibility.Visible;
                    ckbCh1.Visibility = Visibility.Visible;
                    lblCh2.Visibility = Visibility.Visible;
                    cbCh2.Visibility = Visibility.Visible;
                    ckbCh2.Visibility = Visibility.Visible;
                    // Collapsed removes a row from the layout, so the remaining rows close up. For
                    // example, with CurrentRate "Rate96" DRC1 shows channels 1 to 7; at any other
                    // rate it shows only 1, 2 and 7.
                    lblCh3.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    cbCh3.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    ckbCh3.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    lblCh4.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    cbCh4.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    ckbCh4.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    lblCh5.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    cbCh5.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    ckbCh5.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    lblCh6.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    cbCh6.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    ckbCh6.Visibility = high ? Visibility.Visible : Visibility.Collapsed;
                    lblCh7.Visibility = Visibility.Visible;
                    cbCh7.Visibility = Visibility.Visible;
                    ckbCh7.Visibility = Visibility.Visible;
                    // Channel 8 is shown only for DRC2.
                    lblCh8.Visibility = Visibility.Collapsed;
                    cbCh8.Visibility = Visibility.Collapsed;
                    ckbCh8.Visibility = Visibility.Collapsed;
                    break;
                // DRC2 shows only channel 8, and the rate is not consulted.
                case "DRC2":
                    lblCh1.Visibility = Visibility.Collapsed;
                    cbCh1.Visibility = Visibility.Collapsed;
                    ckbCh1.Visibility = Visibility.Collapsed;
                    lblCh2.Visibility = Visibility.Collapsed;
                    cbCh2.Visibility = Visibility.Collapsed;
                    ckbCh2.Visibility = Visibility.Collapsed;
                    lblCh3.Visibility = Visibility.Collapsed;
                    cbCh3.Visibility = Visibility.Collapsed;
                    ckbCh3.Visibility = Visibility.Collapsed;
                    lblCh4.Visibility = Visibility.Collapsed;
                    cbCh4.Visibility = Visibility.Collapsed;
                    ckbCh4.Visibility = Visibility.Collapsed;
                    lblCh5.Visibility = Visibility.Collapsed;
                    cbCh5.Visibility = Visibility.Collapsed;
                    ckbCh5.Visibility = Visibility.Collapsed;
                    lblCh6.Visibility = Visibility.Collapsed;
                    cbCh6.Visibility = Visibility.Collapsed;
                    ckbCh6.Visibility = Visibility.Collapsed;
                    lblCh7.Visibility = Visibility.Collapsed;
                    cbCh7.Visibility = Visibility.Collapsed;
                    ckbCh7.Visibility = Visibility.Collapsed;
                    lblCh8.Visibility = Visibility.Visible;
                    cbCh8.Visibility = Visibility.Visible;
                    ckbCh8.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void PopulateGUI()
        {
            // Reads the same channel set that WritePropertiesGUI writes, CH1 to CH7 for DRC1 and
            // CH8 for DRC2, whether or not SetupGUI made them visible.
            switch (componentName)
            {
                case "DRC1":
                    {
                        cbCh1.SelectedValue =  propAccess.GetPropertyValue(componentName, "CH1Control");
                        // bool.Parse throws FormatException if a stored CHnEnable value is not a
                        // boolean string.
                        ckbCh1.IsChecked =  bool.Parse(propAccess.GetPropertyValue(componentName, "CH1Enable"));
                        cbCh2.SelectedValue = propAccess.GetPropertyValue(componentName, "CH2Control");
                        ckbCh2.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH2Enable"));
                        cbCh3.SelectedValue = propAccess.GetPropertyValue(componentName, "CH3Control");
                        ckbCh3.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH3Enable"));
                        cbCh4.SelectedValue = propAccess.GetPropertyValue(componentName, "CH4Control");
                        ckbCh4.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH4Enable"));
                        cbCh5.SelectedValue = propAccess.GetPropertyValue(componentName, "CH5Control");
                        ckbCh5.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH5Enable"));
                        cbCh6.SelectedValue = propAccess.GetPropertyValue(componentName, "CH6Control");
                        ckbCh6.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH6Enable"));
                        cbCh7.SelectedValue = propAccess.GetPropertyValue(componentName, "CH7Control");
                        ckbCh7.IsChecked = bool.Parse(propAccess.GetPropertyValue(componentName, "CH7Enable"));
                        break;
                    }
                case "DRC2":
                    {
                        cbCh8.SelectedValue = propAccess.GetPropertyValue(componentName, "CH8Control");
                        ckbCh8.IsChecked =  bool.Parse(propAccess.GetPropertyValue(componentName, "CH8Enable"));
                        break;
                    }
            }
        }

        private void WritePropertiesGUI()
        {
            // For DRC1, every channel is written, including channels 3 to 6 while they are
            // collapsed at the low rate, so their current control values are stored as well.
            switch (componentName)
            {
                case "DRC1":
                    {
                        propAccess.SetPropertyValue(componentName, "CH1Control", cbCh1.SelectedValue.ToString());
                        // IsChecked is a bool?, so a checked box is stored as "True" and an
                        // unchecked one as "False", the forms bool.Parse reads back.
                        propAccess.SetPropertyValue(componentName, "CH1Enable", ckbCh1.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH2Control", cbCh2.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH2Enable", ckbCh2.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH3Control", cbCh3.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH3Enable", ckbCh3.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH4Control", cbCh4.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH4Enable", ckbCh4.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH5Control", cbCh5.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH5Enable", ckbCh5.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH6Control", cbCh6.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH6Enable", ckbCh6.IsChecked.ToString());
                        propAccess.SetPropertyValue(componentName, "CH7Control", cbCh7.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH7Enable", ckbCh7.IsChecked.ToString());
                        break;
                    }
                case "DRC2":
                    {
                        // DRC2 writes only channel 8; the channel 1 to 7 controls are not stored
                        // for it.
                        propAccess.SetPropertyValue(componentName, "CH8Control", cbCh8.SelectedValue.ToString());
                        propAccess.SetPropertyValue(componentName, "CH8Enable", ckbCh8.IsChecked.ToString());
                        break;
                    }
            }
        }
    }
}
