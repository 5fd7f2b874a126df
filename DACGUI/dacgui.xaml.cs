/*
 * Keeps eight DAC ramp, volume and mode combo boxes in step with the "SystemControl" component of
 * a shared property store. On load each box is set from the store's current value, and only then
 * does the window subscribe to store change notifications. After that, a store change moves the
 * matching box, and a user selection writes the box's item back to the store as a string. A shared
 * flag marks the window's own writes so the notification they raise is not applied back to the box
 * that caused it.
 */
using CalteZa.Gde;
using Microsoft.Win32;
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for dacgui.xaml
    /// </summary>
    public partial class DACGUI : RibbonWindow
    {
        /// <summary>
        /// Property store passed in by the caller; every read, write and subscription in this
        /// window goes through it.
        /// </summary>
        private IPropertyAccess prop;
        /// <summary>
        /// True only while one of the selection handlers is inside SetPropertyValue, so
        /// notifications raised during that call are ignored.
        /// </summary>
        private bool settingProperty = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public DACGUI(IPropertyAccess pAccess)
        {
            InitializeComponent();
            prop = pAccess;
        }
        /// <summary>
        /// Event Handler called when the Dialog is loaded
        /// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Each box's selection is set to the object the store returns; these eight property
            // names are the same ones handled in PropPropertyChange and in the selection handlers.
            cbFreqDown.SelectedItem = prop.GetPropertyValue("SystemControl", "DACRampDownFreq");
            cbFreqEmergDown.SelectedItem = prop.GetPropertyValue("SystemControl", "DACEmergRampDownFreq");
            cbFreqUp.SelectedItem = prop.GetPropertyValue("SystemControl", "DACRampUpFreq");
            cbStepDown.SelectedItem = prop.GetPropertyValue("SystemControl", "DACRampDownStep");
            cbStepEmergDown.SelectedItem = prop.GetPropertyValue("SystemControl", "DACEmergRampDownStep");
            cbStepUp.SelectedItem = prop.GetPropertyValue("SystemControl", "DACRampUpStep");
            cbRLVol.SelectedItem = prop.GetPropertyValue("SystemControl", "DACLRVolume");
            cbDACMode.SelectedItem = prop.GetPropertyValue("SystemControl", "DACMode");
            // Subscribed after the initial values are set, so store notifications are not handled
            // until every box has its starting selection.
            prop.PropertyChange += new PropertyChangeHandler(PropPropertyChange);
        }
        void PropPropertyChange(object sender, PropertyChangeEventArgs data)
        {
           // Changes for other components and echoes of this window's own writes fall through with
           // no effect; property names not listed below are ignored as well.
           if ((data.ComponentName == "SystemControl") && (!settingProperty))
            {
                if (data.PropertyName == "DACRampDownFreq")
                {
                    cbFreqDown.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACEmergRampDownFreq")
                {
                    cbFreqEmergDown.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACRampUpFreq")
                {
                    cbFreqUp.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACRampDownStep")
                {
                    cbStepDown.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACEmergRampDownStep")
                {
                    cbStepEmergDown.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACRampUpStep")
                {
                    cbStepUp.SelectedItem = data.Value;
                }
               else if (data.PropertyName == "DACLRVolume")
                {
                    cbRLVol.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "DACMode")
                {
                    cbDACMode.SelectedItem = data.Value;
                }
            }
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CBFreqUpSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, such as a cleared box, is skipped, so these handlers never send a
            // null value to the store.
            if (cbFreqUp.SelectedItem != null)
            {
                // For example, picking an item in cbFreqUp writes its ToString text to
                // DACRampUpFreq; a notification the store raises during that call arrives while
                // the flag is set and does not reassign cbFreqUp.
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACRampUpFreq", cbFreqUp.SelectedItem.ToString());
                // Cleared right after the write so that later changes made elsewhere in the store
                // update the box again.
                settingProperty = false;
            }
        }

        /// <summary>
        /// Same guard and flag steps as CBFreqUpSelectionChanged, writing DACRampUpStep.
        /// </summary>
        private void CBStepUpSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbStepUp.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACRampUpStep", cbStepUp.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        private void CBFreqDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFreqDown.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACRampDownFreq", cbFreqDown.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        private void CBStepDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbStepDown.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACRampDownStep", cbStepDown.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        /// <summary>
        /// The emergency ramp-down frequency follows the same guard and flag steps as the other
        /// handlers.
        /// </summary>
        private void CBFreqEmergDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbFreqEmergDown.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACEmergRampDownFreq", cbFreqEmergDown.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        private void CBStepEmergDownSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbStepEmergDown.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACEmergRampDownStep", cbStepEmergDown.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        private void CBRlVolSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRLVol.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACLRVolume", cbRLVol.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        /// <summary>
        /// Last of the eight handlers; the mode is written as the selected item's text, like every
        /// other setting here.
        /// </summary>
        private void CBDacModeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDACMode.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "DACMode", cbDACMode.SelectedItem.ToString());
                settingProperty = false;
            }
        }
    }
}
