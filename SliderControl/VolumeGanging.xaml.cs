using System;
using System.Windows;
using CalteZa.Gde;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for VolumeGanging.xaml
    /// </summary>
    public partial class VolumeGanging : RibbonWindow
    {
        #region Public Properties
        /// <summary>
        /// Chooses which radio button starts checked. Any value outside 1 to 3 checks Configuration
        /// 0.
        /// </summary>
        public int SelectedIndex { get; set; }
        public string TabName { get; set; }
        #endregion

        #region Constructors
        public VolumeGanging()
        {
            InitializeComponent();
            SelectedIndex = 0;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Apply newly selected ganging configuration by sending the
        /// "Configurations" call to the tab.
        /// </summary>
        private void BtnApplyClick(object sender, EventArgs e)
        {
            object value;
            // Checked from highest to lowest, so if none are checked the value falls back to "0".
            if (rbConfig3.IsChecked == true)
            {
                value = "3";
            }
            else if (rbConfig2.IsChecked == true)
            {
                value = "2";
            }
            else if (rbConfig1.IsChecked == true)
            {
                value = "1";
            }
            else
            {
                value = "0";
            }
            // The value is sent as a string from "0" to "3". It is passed by ref, so the tab may
            // replace it, and the result is not read here.
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(TabName, "Configurations", ref value);
            Close();
        }

        /// <summary>
        /// Gets the window ready for the slider currently selected at time of
        /// instantiation.
        /// Configuration radio button is selected based on slider info
        /// </summary>
        private void VolumeGangingLoad(object sender, RoutedEventArgs e)
        {
            // The default case comes first but only runs when no other case matches, so negative
            // or large values show Configuration 0.
            switch (SelectedIndex)
            {
                default:
                    rbConfig0.IsChecked = true;
                    break;
                case 1:
                    rbConfig1.IsChecked = true;
                    break;
                case 2:
                    rbConfig2.IsChecked = true;
                    break;
                case 3:
                    rbConfig3.IsChecked = true;
                    break;
            }
        }
        #endregion
    }
}
