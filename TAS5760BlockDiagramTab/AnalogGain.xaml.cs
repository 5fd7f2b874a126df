/*
 * Keeps a checkbox in two-way sync with the "VolGain" property of the "SystemControl" component,
 * held in an IPropertyAccess store. The constructor reads the current value and then subscribes to
 * change events, and the check and uncheck handlers write "1" or "0" back. The settingProperty
 * flag makes the window ignore change events raised while its own write is in progress. Closing
 * hides the window instead of destroying it, so it can be shown again.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

using System.Windows;
using System.Windows.Controls;
using ControlConsole;
using System.ComponentModel;
using CalteZa.Gde;
using System.Collections. ObjectModel;
using Syncfusion.Windows.Tools.Controls;
using Syncfusion.Windows;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for AnalogGain.xaml
    /// </summary>
    public partial class AnalogGain : RibbonWindow
    {
        private IPropertyAccess propAccess;

        /// <summary>
        /// True only while a handler of this window is writing to the store.
        /// </summary>
        private bool settingProperty =false;

        public AnalogGain(IPropertyAccess pAccess)
        {
            propAccess = pAccess;

            InitializeComponent();

            // Any value other than "1", including null, leaves the box unchecked.
            AmpGain.IsChecked = propAccess.GetPropertyValue("SystemControl", "VolGain") == "1";        

            propAccess.PropertyChange += new PropertyChangeHandler(PropAccessPropertyChange);
        }

        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // Skips events caused by this window's own writes.
            if (settingProperty) return;

            if (data.ComponentName != "SystemControl" || data.PropertyName != "VolGain") return;

            AmpGain.IsChecked =  data.Value == "1";
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RibbonWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Close() raises Closing, so the close button also only hides the window.
            this.Visibility = System.Windows.Visibility.Hidden;
            e.Cancel = true;
        }

        private void AmpGainChecked(object sender, RoutedEventArgs e)
    	{
            // Raised before the write and cleared after it, so events fired during the write are
            // skipped.
            settingProperty = true;

            propAccess.SetPropertyValue("SystemControl", "VolGain", "1");

            settingProperty = false;
	}

	private void AmpGainUnchecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue("SystemControl", "VolGain", "0");

            settingProperty = false;
	}

    }
}
