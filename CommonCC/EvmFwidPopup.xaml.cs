/*
 * Reads and writes the firmware ID string stored on the connected board, using the I2C link of a
 * DirectI2CAccessTab. The constructor fills the combo box with the ID strings from FWIDStrings and
 * then reads the current ID into the text box. Read and write both check for a controller first
 * and log problems to the main form's output file. For boards reporting "FWIDCCEVM-D", both use
 * GetBoardType and SetBoardType overloads that take an address and two further numeric arguments.
 * Closing only hides the window.
 */
using System;
using System.Text;
using System.Collections;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class EvmFwidPopup : RibbonWindow
    {
        private const string Instance = "InputMux";
        
        private IPropertyAccess m_propAccess;

        private bool m_settingProperty;

        private string m_sDeviceType;

        private readonly DirectI2CAccessTab m_iCCTab;

        public EvmFwidPopup(DirectI2CAccessTab cc, IPropertyAccess pA, string device)
        {
            m_propAccess = pA;
            m_iCCTab = cc;
            InitializeComponent();
            FWIDStrings fwidStrings = new FWIDStrings(m_propAccess.GetBaseDir());
            // Strings from every device type are merged into one flat list, in dictionary order; a
            // string listed under two types appears twice.
            foreach (System.Collections.Generic.KeyValuePair<CalteZa.Common.Enums.DeviceType, ArrayList> kvp in fwidStrings.fwidStrings)
            {
                foreach (string value in kvp.Value)
                {
                    cmbFWID.Items.Add(value);
                }
            }

            // Runs after InitializeComponent, since it writes txtFWID, so the current ID is shown
            // when the window first opens.
            FWIDRead();
        }

        private void RibbonWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Visibility = System.Windows.Visibility.Hidden; // hide instead of closing
            e.Cancel = true;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnFWIDWrite_Click(object sender, RoutedEventArgs e)
        {
            // SelectedIndex is tested first so that SelectedItem, which is null with no selection,
            // is never dereferenced.
            if (cmbFWID.SelectedIndex == -1 || string.IsNullOrEmpty(cmbFWID.SelectedItem.ToString()))
            {
                System.Windows.MessageBox.Show("Please select a device type to write.", "Error");
                return;
            }

            byte[] unicodeBytes = Encoding.Unicode.GetBytes(cmbFWID.SelectedItem.ToString());
            // Non-ASCII characters in the chosen string become '?' under the ASCII encoding's
            // default replacement.
            byte[] deviceTypeASCII = Encoding.Convert(Encoding.Unicode, Encoding.ASCII, unicodeBytes);

            if (m_iCCTab.I2CHandler.I2C.CheckForController() != I2CStatus.SUCCESS)
            {
                ControlConsoleGUI.MainForm.AppendToOutputFile("No device could be located");
                return;
            }

            try
            {
                string boardType = m_iCCTab.I2CHandler.I2C.GetBoardType();
                // The "FWIDCCEVM-D" board writes through the overload given 0xA4, 8160 and 32;
                // every other board uses the default overload.
                if (boardType == "FWIDCCEVM-D")
                {
                    // A false return is only logged; the user sees no dialog.
                    if (!m_iCCTab.I2CHandler.I2C.SetBoardType(deviceTypeASCII, 0xA4, 8160, 32))
                    {
                        ControlConsoleGUI.MainForm.AppendToOutputFile("Failed to Write the Board FWID");
                    }
                }
                else
                {
                    if (!m_iCCTab.I2CHandler.I2C.SetBoardType(deviceTypeASCII))
                    {
                        ControlConsoleGUI.MainForm.AppendToOutputFile("Failed to Write the Board FWID");
                    }
                }
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.AppendToOutputFile(ex.Message);
            }
        }

        private void btnFWIDRead_Click(object sender, RoutedEventArgs e)
        {
            FWIDRead();
        }

        /// <summary>
        /// Reads the ID, then searches further only for the "FWIDCCEVM-D" board. The loop tries
        /// 0xA2, 0xA4 and on up to 0xAE, seven addresses in steps of 2, and stops at the first
        /// non-empty result. If all seven come back empty, the text box gets the last result.
        /// Exceptions are logged rather than shown.
        /// </summary>
        private void FWIDRead()
        {
            if (m_iCCTab.I2CHandler.I2C.CheckForController() != I2CStatus.SUCCESS)
            {
                ControlConsoleGUI.MainForm.AppendToOutputFile("No device could be located");
                return;
            }

            try
            {
                string boardType = m_iCCTab.I2CHandler.I2C.GetBoardType();
                if (boardType == "FWIDCCEVM-D")
                {
                    for (int fwidAddr = 0xA2; fwidAddr <= 0xAE; fwidAddr+=2)
                    {
                        boardType = m_iCCTab.I2CHandler.I2C.GetBoardType(fwidAddr, 8160, 32);
                        if (!string.IsNullOrEmpty(boardType))
                        {
                            break;
                        }
                    }

                }
                // For any other board this is the ID string from the first GetBoardType call.
                txtFWID.Text = boardType;
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.AppendToOutputFile(ex.Message);
            }
        }
    }
}
