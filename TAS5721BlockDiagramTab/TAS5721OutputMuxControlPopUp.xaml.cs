/*
 * Shows and edits which of four sources, "PWM1" to "PWM4", feeds each of the outputs OutA to OutD
 * of the "OutputMux" component through an IPropertyAccess. The constructor reads the four
 * properties into four groups of four check buttons and subscribes to PropertyChange, so
 * PaPropertyChange mirrors changes made elsewhere. Each of the sixteen Checked handlers writes one
 * fixed value, but only once isInit is true, and raises settingProperty around the write so
 * PaPropertyChange ignores the resulting notification. Closing hides the window instead of
 * destroying it.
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
    /// Interaction logic for TAS5721OutputMuxControlPopUp.xaml
    /// </summary>
    public partial class TAS5721OutputMuxControlPopUp : RibbonWindow
    {
        /// <summary>
        /// Component name for every read and write, and the filter for incoming notifications.
        /// </summary>
        private const string Instance = "OutputMux";
        private IPropertyAccess propAccess = null;

        /// <summary>
        /// False until InitializeComponent returns; while it is false the Checked handlers do
        /// nothing.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// True only while a Checked handler is inside SetPropertyValue.
        /// </summary>
        private bool settingProperty = false;

        public TAS5721OutputMuxControlPopUp(IPropertyAccess pA)
        {
            propAccess = pA;

            // Cleared before loading the XAML so that Checked events raised by initial IsChecked
            // values in the markup are not written to the component.
            isInit = false;

            InitializeComponent();

            // Set before the buttons are loaded from the stored values, so from here on any button
            // that becomes checked, including through the assignments below, sends its value
            // through SetPropertyValue.
            isInit = true;

            // An exact text match decides each button: "PWM3" checks only outAPWM3, while any
            // other text, including null, leaves all four unchecked.
            string reg = propAccess.GetPropertyValue(Instance, "OutA");
            outAPWM1.IsChecked = (reg == "PWM1");
            outAPWM2.IsChecked = (reg == "PWM2");
            outAPWM3.IsChecked = (reg == "PWM3");
            outAPWM4.IsChecked = (reg == "PWM4");

            reg = propAccess.GetPropertyValue(Instance, "OutB");
            outBPWM1.IsChecked = (reg == "PWM1");
            outBPWM2.IsChecked = (reg == "PWM2");
            outBPWM3.IsChecked = (reg == "PWM3");
            outBPWM4.IsChecked = (reg == "PWM4");

            reg = propAccess.GetPropertyValue(Instance, "OutC");
            outCPWM1.IsChecked = (reg == "PWM1");
            outCPWM2.IsChecked = (reg == "PWM2");
            outCPWM3.IsChecked = (reg == "PWM3");
            outCPWM4.IsChecked = (reg == "PWM4");

            reg = propAccess.GetPropertyValue(Instance, "OutD");
            outDPWM1.IsChecked = (reg == "PWM1");
            outDPWM2.IsChecked = (reg == "PWM2");
            outDPWM3.IsChecked = (reg == "PWM3");
            outDPWM4.IsChecked = (reg == "PWM4");

            // Used to capture various events, such as when the user changes 
            // a property value elsewhere in the console
            pA.PropertyChange += new PropertyChangeHandler(PaPropertyChange);
        }

        private void PaPropertyChange(System.Object sender, PropertyChangeEventArgs data)
        {
            // Returns for other components and for the notification caused by this window's own
            // write.
            if ((settingProperty == true) || (data.ComponentName != Instance))
                return;

            // Only OutA to OutD are handled; other property names fall through with no change.
            switch (data.PropertyName)
            {
                case "OutA":
                    // At most one of the four comparisons can be true, so at most one button in
                    // the group ends up checked.
                    outAPWM1.IsChecked = (data.Value == "PWM1");
                    outAPWM2.IsChecked = (data.Value == "PWM2");
                    outAPWM3.IsChecked = (data.Value == "PWM3");
                    outAPWM4.IsChecked = (data.Value == "PWM4");
                    break;

                case "OutB":
                    outBPWM1.IsChecked = (data.Value == "PWM1");
                    outBPWM2.IsChecked = (data.Value == "PWM2");
                    outBPWM3.IsChecked = (data.Value == "PWM3");
                    outBPWM4.IsChecked = (data.Value == "PWM4");
                    break;

                case "OutC":
                    outCPWM1.IsChecked = (data.Value == "PWM1");
                    outCPWM2.IsChecked = (data.Value == "PWM2");
                    outCPWM3.IsChecked = (data.Value == "PWM3");
                    outCPWM4.IsChecked = (data.Value == "PWM4");
                    break;

                case "OutD":
                    outDPWM1.IsChecked = (data.Value == "PWM1");
                    outDPWM2.IsChecked = (data.Value == "PWM2");
                    outDPWM3.IsChecked = (data.Value == "PWM3");
                    outDPWM4.IsChecked = (data.Value == "PWM4");
                    break;
            }
        }


        /// <summary>
        /// Cancelling Closing keeps this instance and its PropertyChange subscription, so reopening
        /// the window shows current values without rebuilding it.
        /// </summary>
        private void RibbonWindowClosing(object sender, CancelEventArgs e)
        {
            // De-Activate the dialog
            this.Visibility = System.Windows.Visibility.Hidden;

            // Prevent the dialog box from being destroyed
            e.Cancel = true;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            // Close raises the Closing event; when RibbonWindowClosing handles it, the window is
            // only hidden.
            this.Close();
        }

        /// <summary>
        /// Every output handler follows this order: act only after initialisation, raise
        /// settingProperty, write one fixed source for one output, then lower the flag.
        /// </summary>
        private void OutApwm1Checked(object sender, RoutedEventArgs e)
        {
            // Ignores Checked events raised while InitializeComponent applies the markup.
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutA", "PWM1");

                settingProperty = false;
            }
        }

        private void OutApwm2Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutA", "PWM2");

                settingProperty = false;
            }
        }

        private void OutApwm3Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutA", "PWM3");

                settingProperty = false;
            }
        }

        private void OutApwm4Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutA", "PWM4");

                settingProperty = false;
            }
        }

        /// <summary>
        /// Same order for output B; checking this button stores "PWM1" in OutB.
        /// </summary>
        private void OutBpwm1Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutB", "PWM1");

                settingProperty = false;
            }
        }

        private void OutBpwm2Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutB", "PWM2");

                settingProperty = false;
            }
        }

        private void OutBpwm3Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutB", "PWM3");

                settingProperty = false;
            }
        }

        private void OutBpwm4Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutB", "PWM4");

                settingProperty = false;
            }
        }

        /// <summary>
        /// Same order for output C; checking this button stores "PWM1" in OutC.
        /// </summary>
        private void OutCpwm1Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutC", "PWM1");

                settingProperty = false;
            }
        }

        private void OutCpwm2Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutC", "PWM2");

                settingProperty = false;
            }
        }

        private void OutCpwm3Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutC", "PWM3");

                settingProperty = false;
            }
        }

        private void OutCpwm4Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutC", "PWM4");

                settingProperty = false;
            }
        }

        /// <summary>
        /// Same order for output D; checking this button stores "PWM1" in OutD.
        /// </summary>
        private void OutDpwm1Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutD", "PWM1");

                settingProperty = false;
            }
        }

        private void OutDpwm2Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutD", "PWM2");

                settingProperty = false;
            }
        }

        private void OutDpwm3Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutD", "PWM3");

                settingProperty = false;
            }
        }

        /// <summary>
        /// Last handler of the group; checking this button stores "PWM4" in OutD.
        /// </summary>
        private void OutDpwm4Checked(object sender, RoutedEventArgs e)
        {
            if (isInit == true)
            {
                settingProperty = true;

                propAccess.SetPropertyValue(Instance, "OutD", "PWM4");

                settingProperty = false;
            }
        }
    }
}
