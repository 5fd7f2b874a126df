/*
 * Shows the board's firmware version, read over the I2C link of a DirectI2CAccessTab, and
 * reflashes it from a file the user picks. The Write button programs the EEPROM with the chosen
 * file. On Windows with major version 6 or higher, it then runs a helper tool from the install
 * directory. Next it asks the user to replug the USB, reconnects, and reads the version again.
 * Closing only hides the window, so the same instance can be shown again.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Common;
using CalteZa.Gde;
using System.Windows.Forms;

namespace ControlConsole
{
    public partial class EvmFirmwarePopup : RibbonWindow
    {
        private const string Instance = "InputMux";
        
        private IPropertyAccess m_propAccess;

        private bool m_settingProperty;

        private string m_sDeviceType;

        /// <summary>
        /// Source of the I2C handler used for every version read and EEPROM write; set once in the
        /// constructor.
        /// </summary>
        private readonly DirectI2CAccessTab m_iCCTab;

        public EvmFirmwarePopup(DirectI2CAccessTab cc, IPropertyAccess pA, string device)
        {
            m_propAccess = pA;
            m_iCCTab = cc;
            // The label is written after InitializeComponent because lblFirmware exists only once
            // the XAML is loaded; a version of 418 decimal is shown as "Firmware Version: 1A2".
            InitializeComponent();
            this.lblFirmware.Content = String.Format("Firmware Version: {0:X}", m_iCCTab.I2CHandler.I2C.GetFirmwareVersion());
        }

        /// <summary>
        /// Close() from BtnCloseClick also lands here, so both the window's close box and the Close
        /// button only hide the window.
        /// </summary>
        private void RibbonWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.Visibility = Visibility.Hidden; // hide instead of closing
            e.Cancel = true;
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnWrite_Click(object sender, RoutedEventArgs e)
        {
            this.lblFirmware.Content = "Writing...";
            // The board's sampling rate, cast to int, is passed along with the path exactly as it
            // appears in the text box; the path is not checked here before the call.
            if (m_iCCTab.I2CHandler.I2C.ProgramEEPROM((int) m_iCCTab.I2CHandler.I2C.GetBoardSamplingRate(), txtFirmwarePath.Text))
            {
                this.lblFirmware.Content = "Update Successful";
                String strInstallDir = ControlConsoleStaticHelper.GetInstallDirectory();

                // Major version 6 and above runs the remove tool first; older systems go straight
                // to the reconnect prompt.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    string strStdOutput = string.Empty;
                    string strStdError = string.Empty;
                    // Milliseconds, as WaitForExit expects.
                    int nTimeout = 10000; // 10 second timeout

                    // windows vista or windows 7 so run the remove-miniEVM.exe tool
                    string cmd = System.IO.Path.Combine(strInstallDir, @"UsbFirmware\remove-miniEVM.exe");
                    this.lblFirmware.Content = "Running: remove-miniEVM.exe ...";

                    System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(cmd);
                    psi.UseShellExecute = false;
                    psi.RedirectStandardInput = false;
                    psi.RedirectStandardOutput = true;
                    psi.RedirectStandardError = true;
                    psi.CreateNoWindow = true;
                    psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    psi.Arguments = string.Empty;
                    psi.WorkingDirectory = strInstallDir;

                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                    proc.StartInfo = psi;
                    proc.Start();
                    
                    // Both redirected streams are read after Start and before waiting for the
                    // process to exit.
                    CalteZa.Common.SDS_ProcUtils.ReadProcOutStreams(proc, ref strStdOutput, ref strStdError);
                    
                    // Returns after at most 10 seconds whether or not the tool has finished; the
                    // label below reports Complete in both cases.
                    proc.WaitForExit(nTimeout);

                    this.lblFirmware.Content = "Running: remove-miniEVM.exe ... Complete";
                }

                
                // The message box is modal, so Connect runs only after the user has replugged the
                // device and pressed OK.
                System.Windows.Forms.MessageBox.Show("Modifying firmware    \n\r\n\r1. Disconnect from the USB. \n\r" +
                                                     "2. Re-connect to the USB. \n\r3. Allow the device to be recognized. \n\r" +
                                                     "4. Select OK", "Action", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                ControlConsoleGUI.MainForm.ConnectionHelper.Connect(true);
                // The version is read again only if the reconnected link verifies; otherwise the
                // label shows Unknown.
                if (m_iCCTab.I2CHandler.I2C.VerifyConnection() == true)
                {
                    this.lblFirmware.Content = "Firmware Version: " + String.Format("{0:X}", m_iCCTab.I2CHandler.I2C.GetFirmwareVersion());
                }
                else
                {
                    this.lblFirmware.Content = "Firmware Version: Unknown";
                }

            }
            else
            {
                // ProgramEEPROM returned false, so no reconnect or version re-read is attempted.
                this.lblFirmware.Content = "Write Failed";
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            // open OPEN dialog
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.DefaultExt = ".bin";
            openFileDialog.Filter = "Firmware Files |*.bin|All files|*.*";
            openFileDialog.AutoUpgradeEnabled = true;
            // With CheckFileExists set, the dialog accepts only existing files; the filter's first
            // entry makes .bin files the default view.
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The path is replaced only on OK; cancelling leaves any earlier path in the text
                // box.
                txtFirmwarePath.Text = openFileDialog.FileName;
            }
        }
    }
}
