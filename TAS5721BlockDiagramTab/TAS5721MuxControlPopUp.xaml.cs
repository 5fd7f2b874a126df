/*
 * Shows and edits the two input-channel settings of the "InputMux" component through an
 * IPropertyAccess. Each channel has a mode of "AD" or "BD" and a route of "LEFT", "RIGHT" or
 * "GROUND". The constructor reads the four properties into check buttons and subscribes to
 * PropertyChange, so PaPropertyChange mirrors values changed elsewhere in the console. Each
 * Checked handler writes one fixed value back while settingProperty is raised, which makes
 * PaPropertyChange ignore the notification caused by that write. Closing hides the window instead
 * of destroying it, so the same instance and its subscription are kept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using CalteZa.Gde;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for TAS5721MuxControlPopUp.xaml
    /// </summary>
    public partial class TAS5721MuxControlPopUp :RibbonWindow
    {
        /// <summary>
        /// Component name used for every read and write, and to filter incoming PropertyChange
        /// notifications.
        /// </summary>
        private const string Instance = "InputMux";
        private IPropertyAccess propAccess = null;

        /// <summary>
        /// True only while a Checked handler is inside SetPropertyValue; PaPropertyChange returns
        /// early while it is set.
        /// </summary>
        private bool settingProperty = false;

        public TAS5721MuxControlPopUp(IPropertyAccess pA)
        {
            // Assigned before InitializeComponent so that any Checked handler raised while the
            // XAML loads already has an object to write to.
            propAccess = pA;

            InitializeComponent();

             // A button is checked only on an exact text match, so for "bd" or null both mode
             // buttons end up unchecked; with "BD", ch1ADMode gets false and ch1BDMode gets true.
             string reg = propAccess.GetPropertyValue(Instance, "Chan1Mode");
            ch1ADMode.IsChecked = (reg == "AD");
            ch1BDMode.IsChecked = (reg == "BD");

            reg = propAccess.GetPropertyValue(Instance, "Chan2Mode");
            ch2ADMode.IsChecked = (reg == "AD");
            ch2BDMode.IsChecked = (reg == "BD");

            reg = propAccess.GetPropertyValue(Instance, "Chan1Route");
            ch1SDINL.IsChecked = (reg == "LEFT");
            ch1SDINR.IsChecked = (reg == "RIGHT");
            // A route value other than the three listed leaves all three route buttons unchecked.
            ch1Ground.IsChecked = (reg == "GROUND");

            
            reg = propAccess.GetPropertyValue(Instance, "Chan2Route");
            ch2SDINL.IsChecked = (reg == "LEFT");
            ch2SDINR.IsChecked = (reg == "RIGHT");
            ch2Ground.IsChecked = (reg == "GROUND");

            // Used to capture various events, such as when the user changes 
            // a property value elsewhere in the console
            pA.PropertyChange += new PropertyChangeHandler(PaPropertyChange);
        }

        private void PaPropertyChange(System.Object sender, PropertyChangeEventArgs data)
        {
            // Skips notifications for other components and the echo of this window's own
            // SetPropertyValue calls.
            if ((settingProperty == true) || (data.ComponentName != Instance))
                return;

            // Property names not listed here are ignored and leave the buttons as they are.
            switch (data.PropertyName)
            {
                case "Chan1Mode":
                    ch1ADMode.IsChecked = (data.Value == "AD");
                    ch1BDMode.IsChecked = (data.Value == "BD");
                    break;

                case "Chan2Mode":
                    ch2ADMode.IsChecked = (data.Value == "AD");
                    ch2BDMode.IsChecked = (data.Value == "BD");
                    break;

                case "Chan1Route":
                    ch1SDINL.IsChecked = (data.Value == "LEFT");
                    ch1SDINR.IsChecked = (data.Value == "RIGHT");
                    ch1Ground.IsChecked = (data.Value == "GROUND");
                    break;

                case "Chan2Route":
                    ch2SDINL.IsChecked = (data.Value == "LEFT");
                    ch2SDINR.IsChecked = (data.Value == "RIGHT");
                    ch2Ground.IsChecked = (data.Value == "GROUND");
                    break;
            }
        }


        /// <summary>
        /// Cancelling Closing keeps the window and its PropertyChange subscription alive, so
        /// showing it again displays current values without rebuilding it.
        /// </summary>
        private void RibbonWindowClosing(object sender, CancelEventArgs e)
        {
            // De-Activate the dialog
            this.Visibility = System.Windows.Visibility.Hidden;

            // Prevent the dialog box from being destroyed
            e.Cancel = true;
        }

        /// <summary>
        /// Every Checked handler follows the same order: raise settingProperty, write one fixed
        /// value, lower the flag. Only the button that becomes checked writes, because a button
        /// being unchecked raises no Checked event.
        /// </summary>
        private void Ch1ADModeChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan1Mode", "AD");

            settingProperty = false;
        }

        private void Ch1BdModeChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan1Mode", "BD");

            settingProperty = false;
        }

        private void Ch1SdinlChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan1Route", "LEFT");

            settingProperty = false;
        }

        private void Ch1SdinrChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan1Route", "RIGHT");

            settingProperty = false;
        }

        private void Ch1GroundChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan1Route", "GROUND");

            settingProperty = false;
        }

        private void Ch2ADModeChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan2Mode", "AD");

            settingProperty = false;
        }

        private void Ch2BdModeChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan2Mode", "BD");

            settingProperty = false;
        }

        private void Ch2SdinlChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan2Route", "LEFT");

            settingProperty = false;
        }

        private void Ch2SDinrChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan2Route", "RIGHT");

            settingProperty = false;
        }

        private void Ch2GroundChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;

            propAccess.SetPropertyValue(Instance, "Chan2Route", "GROUND");

            settingProperty = false;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            // Close raises the Closing event; when RibbonWindowClosing handles it, the window is
            // only hidden.
            this.Close();
        }
    }
}
