/*
 * Drives a TAS5760 setup from property changes by running named .cfg scripts. Each change first
 * opens an I2C link at address 0x44 under the device name TCA6424. Only if that link connects does
 * it map the changed property, and the current Mode, to a script file and run it through the main
 * form's connection helper. Mode decides whether Freq, PBTL and Mute use the software (SW) or
 * hardware (HW) script. RegisterPropertyAccess must be called before any change or update, since
 * every path reads properties through the stored accessor. Two GPIO helpers do masked register
 * writes on an I2C handler.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;
using System.Reflection;
using System.IO;

namespace ControlConsole
{
    /// <summary>
    /// Keeps no hardware state between calls, because each property change builds a fresh I2C
    /// handler.
    /// </summary>
    public class PfcConfigControlTAS5760_TI_v1: IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess and null until then, so OnPropertyChanged and
        /// UpdateComponent throw NullReferenceException if called earlier.
        /// </summary>
        private IPropertyAccess pAccess;
        string componentDir;


        /// <summary>
        /// Takes the folder of the loaded assembly from its CodeBase URI. new Uri(path).LocalPath
        /// turns a file URI into a plain local path before the folder part is taken, and
        /// componentDir is that folder with DLLS swapped for ComponentLibrary.
        /// </summary>
        public PfcConfigControlTAS5760_TI_v1()
        {
            string path = System.Reflection.Assembly.GetAssembly(typeof(PfcConfigControlTAS5760_TI_v1)).CodeBase;
            string directory = Path.GetDirectoryName(new Uri(path).LocalPath);

            // The match ignores case, so "DLLS" is found whatever case the folder has on disk.
            componentDir = System.Text.RegularExpressions.Regex.Replace(directory, "DLLS", "ComponentLibrary", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        #region IProcessFlowController Members

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// The resource manager is not kept, because the body is empty.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
           
        }

        //This update function needs IPropertyAccess service
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // These settings are read from the framework component, not from the component that
            // changed.
            String frameworkComponent = this.pAccess.GetFrameworkComponent();
            String USBType = this.pAccess.GetPropertyValue(frameworkComponent, "USBType");
            // int.Parse throws on a non-numeric DefaultI2C, and nothing in this method catches it,
            // so no I2C work happens in that case.
            byte b = (byte)int.Parse(this.pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            string strTAS5760DeviceType = this.pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            byte I2CAddr = 0x44;//Address of TCA6424
            II2CHandler TAS5760I2CDevice;
            // The handler is built anew on each call, around the I2C object that ConfigFactory
            // returns for the USB type and address 0x44.
            TAS5760I2CDevice = new II2CHandler { I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), I2CAddr, "TCA6424") };

            // No connection means no script runs: a null I2C object, or any status other than
            // I2CSuccess, leaves the method before WriteRevisionBC.
            if (TAS5760I2CDevice.I2C == null || TAS5760I2CDevice.I2C.DeviceConnect() != I2CStatus.I2CSuccess) return;

            WriteRevisionBC(component, property, TAS5760I2CDevice);
            // After the scripts run, the same handler is pointed at the DefaultI2C address under
            // the DeviceType name.
            TAS5760I2CDevice.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), b, strTAS5760DeviceType);


        }

        /// <summary>
        /// Rewrites one bit in each of two registers chosen by pinGPIO / 8, with the bit given by
        /// pinGPIO % 8. For example, pin 13 gives registers 0x0D and 0x05, bit 5, and the clearing
        /// mask 0xFF ^ 0x20 = 0xDF.
        /// </summary>
        private void SetGPIO(int pinGPIO, int value, II2CHandler i2CHandler)
        {
            byte[] val1 = new byte[1];
            byte[] val2 = new byte[1];


            byte RegisterOutPort1020 = (byte)(0x0C + pinGPIO / 8);
            byte RegisterOutPort1306 = (byte)(0x04 + pinGPIO / 8);
            int bit = pinGPIO % 8;

            i2CHandler.I2C.Read(RegisterOutPort1020, 0x01, ref val1);
            // The bit is always cleared in the first register, whatever value asks for.
            val1[0] = (byte)(val1[0] & (byte)(0xFF ^ (0x01 << bit)));
            i2CHandler.I2CWrite(0x00, RegisterOutPort1020, 0x01, val1);

            i2CHandler.I2C.Read(RegisterOutPort1306, 0x01, ref val2);

            // Clearing first makes the result depend only on value: 1 sets the bit, and any other
            // number, such as 2 or -1, leaves it cleared.
            val2[0] = (byte)(val2[0] & (byte)(0xFF ^ (0x01 << bit)));
            if (value == 0x01)
            {
                val2[0] = (byte)(val2[0] | (0x01 << bit));
            }


            i2CHandler.I2CWrite(0x00, RegisterOutPort1306, 0x01, val2);

        }

        /// <summary>
        /// Returns 0 without touching the bus in simulation mode; otherwise it passes back the
        /// status from I2CControlGPIO unchanged.
        /// </summary>
        int Set1020GPIO(int gpioData, int gpioCmd, II2CHandler i2CHandler)
        {
            if (i2CHandler.I2C.SimulationMode) return 0;
            byte gpioCommand, gpioValue;
            int status = -1;

            // Only the low 7 bits of the data and the low 3 bits of the command survive, so
            // gpioData 0x85 becomes 0x05 and gpioCmd 9 becomes 1.
            gpioValue = (byte)(gpioData & 0x7F);
            gpioCommand = (byte)(gpioCmd & 0x07);

            status = i2CHandler.I2CControlGPIO(gpioValue, gpioCommand);
            return status; 
       

        }

        /// <summary>
        /// Chooses and runs one script for the changed property. Any exception is caught and
        /// reported through PrintOutputError instead of being thrown. That includes a
        /// FormatException from bool.Parse when a value is neither True nor False.
        /// </summary>
        private void WriteRevisionBC(string component, string property, II2CHandler i2CHandler)
        {

            // Fixed at true, so each bool.Parse(...) == bIsRev_C test below simply means the
            // property reads True.
            bool bIsRev_C = true;

            string strConfigFilePath; 

            bool bIsSoftware = false;

            try
            {
                // Mode is read before the switch whatever property changed, because Freq, PBTL and
                // Mute use it to pick SW or HW scripts. Only the exact, case-sensitive string
                // Software counts as software.
                string modecheck = pAccess.GetPropertyValue(component, "Mode");
                if (modecheck == "Software")
                    bIsSoftware = true;



                // Scripts are looked up by fixed file names inside the setup folder that
                // PrimarySetup names.
                string strConfigDir = Path.Combine(ControlConsoleGUI.MainForm.PrimarySetup.DemoGUISetupDir, ControlConsoleGUI.MainForm.PrimarySetup.FolderName);

                // A property with no case here, such as the Revision passed by UpdateComponent,
                // runs no script.
                switch (property)
                {
                    case "Mode":
                        // A Mode string other than these four runs nothing. Each case passes the
                        // path on only when ConnectionHelper exists, so without it the change is
                        // dropped without any message.
                        switch (modecheck)
                        {
                            case "Software":
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_Software.cfg");
                                if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                    ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                                bIsSoftware = true;
                                break;
                            case "Hardware 0dB":
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_Hardware0db.cfg");
                                if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                    ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                                break;
                            case "Hardware 6dB":
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_Hardware6db.cfg");
                                if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                    ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                                break;
                            case "Hardware 12dB":
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_Hardware12db.cfg");
                                if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                    ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                                break;
                        }
                        break;

                    case "Freq":
                        modecheck = pAccess.GetPropertyValue(component, "Freq");

                        // For example, Freq reading True with Mode Software runs
                        // TAS5760_SWFreq768.cfg, and False with Mode Hardware 6dB runs
                        // TAS5760_HWFreq384.cfg.
                        if (bool.Parse(modecheck) == bIsRev_C)
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWFreq768.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWFreq768.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                        }
                        else
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWFreq384.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWFreq384.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);

                        }
                        break;

                    case "PBTL":
                        modecheck = pAccess.GetPropertyValue(component, "PBTL");
                        // True selects the PBTL script and False the BTL one, each in its SW or HW
                        // form.
                        if (bool.Parse(modecheck) == bIsRev_C)
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWPBTLPBTL.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWPBTLPBTL.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                        }
                        else
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWPBTLBTL.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWPBTLBTL.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);

                        }
                        break;

                    case "Mute":
                        modecheck = pAccess.GetPropertyValue(component, "Mute");
                        // True runs the MuteON script and False the MuteOFF one, again split by
                        // software or hardware mode.
                        if (bool.Parse(modecheck) == bIsRev_C)
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWMuteON.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWMuteON.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);

                        }
                        else
                        {
                            if (bIsSoftware)
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_SWMuteOFF.cfg");
                            else
                                strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HWMuteOFF.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                        }
                        break;

                    case "Headphone":
                        modecheck = pAccess.GetPropertyValue(component, "Headphone");
                        // Headphone scripts have no SW or HW form, so Mode does not affect this
                        // case.
                        if (bool.Parse(modecheck) == bIsRev_C)
                        {
                            strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HPON.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                        }
                        else
                        {
                            strConfigFilePath = Path.Combine(strConfigDir, "TAS5760_HPOFF.cfg");
                            if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(strConfigFilePath);
                        }

                        break;
                }
            }
            catch (Exception exceptionObj)
            {
                // Only the message is reported, and whatever step threw is not retried.
                ControlConsoleGUI.MainForm.PrintOutputError(exceptionObj.Message);
            }




        }

        /// <summary>
        /// Replays the current Revision value as a change, so the same connect-then-configure path
        /// runs. Revision has no case in WriteRevisionBC, so no script is executed.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            OnPropertyChanged(component, "Revision", pAccess.GetPropertyValue(component, "Revision"), runMode);
        }

        #endregion
    }
}
