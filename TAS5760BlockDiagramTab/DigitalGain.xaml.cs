/*
 * Binds a fading combo box, a speed combo box and a ganging checkbox to properties of the
 * "SystemControl" component in an IPropertyAccess store, and exposes the window's three sliders to
 * callers. Fading indexes 0, 1 and 2 map to the stored values "0", "2" and "3", and speed indexes
 * 0 and 1 map to "0" and "1". The constructor applies these maps to the stored values, and
 * PropAccessPropertyChange applies them again on later changes. The selection handlers use the
 * reverse maps to write back. The settingProperty flag stops the window reacting to events raised
 * by its own writes.
 */
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

using System;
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
    /// Interaction logic for DigitalGain.xaml
    /// </summary>
    public partial class DigitalGain : RibbonWindow
    {
        private IPropertyAccess propAccess;

        private bool settingProperty =false;

        /// <summary>
        /// Read-only access to the slider controls declared in the XAML.
        /// </summary>
        public SimpleSliderControl LeftVolume
        {
            get { return leftSlider; }
        }

        public SimpleSliderControl RightVolume
        {
            get { return rightSlider; }
        }

        public SimpleSliderControl DigitalClipper
        {
            get { return clipperSlider; }
        }

        public DigitalGain(IPropertyAccess pAccess)
        {
            propAccess = pAccess;

            InitializeComponent();           

            // A stored value outside the map leaves the XAML default selection in place; "2", for
            // example, selects index 1.
            switch (propAccess.GetPropertyValue("SystemControl", "VolFade"))
            {
                case "0":
                    cbFading.SelectedIndex = 0;
                    break;
                case "2":
                    cbFading.SelectedIndex = 1;
                    break;
                case "3":
                    cbFading.SelectedIndex = 2;
                    break;
            }

            switch (propAccess.GetPropertyValue("SystemControl", "VolSpeed"))
            {
                case "0":
                    cbSpeed.SelectedIndex = 0;
                    break;
                case "1":
                    cbSpeed.SelectedIndex = 1;
                    break;
            }
         
            // Boolean.Parse accepts "true" or "false" in any case and throws on null or other
            // text, so a missing "IsGanged" value stops construction.
            cbIsGanged.IsChecked = Boolean.Parse(propAccess.GetPropertyValue("SystemControl", "IsGanged"));

            // Subscribed after the initial reads, so those reads cause no event handling here.
            propAccess.PropertyChange += new PropertyChangeHandler(PropAccessPropertyChange);
        }

        /// <summary>
        /// Only "VolSpeed" and "VolFade" are handled, so an outside change to "IsGanged" does not
        /// update the checkbox.
        /// </summary>
        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            if (settingProperty)
                return;

            if (data.ComponentName != "SystemControl")
                return;

            if (data.PropertyName == "VolSpeed")
            {
                switch (data.Value)
                {
                    case "0":
                        cbSpeed.SelectedIndex = 0;
                        break;
                    case "1":
                        cbSpeed.SelectedIndex = 1;
                        break;
                }
            }

            if (data.PropertyName == "VolFade")
            {
                switch (data.Value)
                {
                    case "0":
                        cbFading.SelectedIndex = 0;
                        break;
                    case "2":
                        cbFading.SelectedIndex = 1;
                        break;
                    case "3":
                        cbFading.SelectedIndex = 2;
                        break;
                }
            }
        }

        private void CbFadingSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            settingProperty = true;

            // An index of -1, meaning nothing is selected, writes nothing; index 2 writes "3".
            switch (cbFading.SelectedIndex)
            {
                case 0:
                    propAccess.SetPropertyValue("SystemControl", "VolFade", "0");
                    break;
                case 1:
                    propAccess.SetPropertyValue("SystemControl", "VolFade", "2");
                    break;
                case 2:
                    propAccess.SetPropertyValue("SystemControl", "VolFade", "3");
                    break;

            }

            settingProperty = false;
        }

        private void CbSpeedSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            settingProperty = true;

            switch (cbSpeed.SelectedIndex)
            {
                case 0:
                    propAccess.SetPropertyValue("SystemControl", "VolSpeed", "0");
                    break;
                case 1:
                    propAccess.SetPropertyValue("SystemControl", "VolSpeed", "1");
                    break;
            }

            settingProperty = false;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RibbonWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            e.Cancel = true;
        }


        /// <summary>
        /// Ganging is recorded on "SystemControl" and on both "Vol1" and "Vol2", so each volume
        /// component sees the same setting.
        /// </summary>
        private void CbIsGangedChecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;
            propAccess.SetPropertyValue("SystemControl", "IsGanged", "true");
            propAccess.SetPropertyValue("Vol1", "IsGanged", "true");
            propAccess.SetPropertyValue("Vol2", "IsGanged", "true");

            settingProperty = false;

            // Runs after the flag is cleared, so any change events it causes reach
            // PropAccessPropertyChange; the uncheck handler makes no such call.
            leftSlider.SetPropertyValue();
        }

        private void CbIsGangedUnchecked(object sender, RoutedEventArgs e)
        {
            settingProperty = true;
            // Clears the ganging flag on all three components in the same order as the check
            // handler.
            propAccess.SetPropertyValue("SystemControl", "IsGanged", "false");
            propAccess.SetPropertyValue("Vol1", "IsGanged", "false");
            propAccess.SetPropertyValue("Vol2", "IsGanged", "false");
            settingProperty = false;

        }
    }
}
