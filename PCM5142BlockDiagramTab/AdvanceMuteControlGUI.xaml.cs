/*
 * Keeps two combo boxes in step with the MuteLeftChan and MuteRightChan properties of the
 * "SystemControl" component in both directions. When the window loads, it selects the current
 * values and then subscribes to property changes. Picking an entry writes that property, and a
 * change made elsewhere moves the matching box. The settingProperty flag is raised around each
 * write, so that any change event the write raises is not pushed back into the boxes.
 */
using CalteZa.Gde;
using Syncfusion.Windows.Tools.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Advanced mute control of the PCM5142 block diagram: the auto-mute time of each channel
    /// (properties MuteLeftChan and MuteRightChan of the "SystemControl" component).
    /// </summary>
    public partial class AdvanceMuteControlGUI : RibbonWindow
    {
        private IPropertyAccess prop;
        /// <summary>
        /// True only while this window's own SetPropertyValue call runs; PropPropertyChange ignores
        /// changes for that time.
        /// </summary>
        private bool settingProperty = false;

        public AdvanceMuteControlGUI(IPropertyAccess pAccess)
        {
            InitializeComponent();
            prop = pAccess;
        }

        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            cbMuteLeft.SelectedItem = prop.GetPropertyValue("SystemControl", "MuteLeftChan");
            cbMuteRight.SelectedItem = prop.GetPropertyValue("SystemControl", "MuteRightChan");
            // The handler is added only after the boxes are filled, so it sees only later changes.
            prop.PropertyChange += new PropertyChangeHandler(PropPropertyChange);
        }

        void PropPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            if ((data.ComponentName == "SystemControl") && (!settingProperty))
            {
                if (data.PropertyName == "MuteLeftChan")
                {
                    cbMuteLeft.SelectedItem = data.Value;
                }
                else if (data.PropertyName == "MuteRightChan")
                {
                    cbMuteRight.SelectedItem = data.Value;
                }
            }
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void CBMuteLeftSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and then nothing is written.
            if (cbMuteLeft.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "MuteLeftChan", cbMuteLeft.SelectedItem.ToString());
                settingProperty = false;
            }
        }

        private void CBMuteRightSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbMuteRight.SelectedItem != null)
            {
                settingProperty = true;
                prop.SetPropertyValue("SystemControl", "MuteRightChan", cbMuteRight.SelectedItem.ToString());
                settingProperty = false;
            }
        }
    }
}
