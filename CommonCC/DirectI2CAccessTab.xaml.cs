/*
 * Gives a WPF tab direct access to I2C registers on a connected target: single reads and writes,
 * register dumps driven by .reg files, a command buffer, and I2C traffic logging.
 * InitializeInstance must run first, because it stores the property access that every handler uses
 * to look up the USB type, default slave address and device type before getting an II2C from
 * ConfigFactory. AIC targets use book, page and register ranges read byte by byte, while other
 * targets use an address table giving each register's length. Dumps parse each .reg line, read or
 * echo registers, and format them as CFG, aud.io.adac.aw or C header lines. The burst fields are
 * shared between the dump loop and the formatters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using ControlConsole;
using CalteZa.Common;
using CalteZa.Gde;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using ProgressBar = System.Windows.Controls.ProgressBar;
using RichTextBox = System.Windows.Controls.RichTextBox;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using System.ComponentModel;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for DirectI2CAccessTab.xaml
    /// </summary>
    public partial class DirectI2CAccessTab : UserControl, IUserTabControl
    {
        #region Private Members

        /// <summary>
        /// Maps each register address 0-255 to the number of bytes to transfer for it. It is filled
        /// from an .addr file and used for the TAS length box and for non-AIC dump reads.
        /// LoadAddrHelper replaces it wholesale and BtnClearAddrClick empties it in place.
        /// </summary>
        private I2CAddressTable i2CAddressTable;

        /// <summary>
        /// Target folder, one level above the dll folder plus folderName. It holds the .reg
        /// definition files, All Coefficients.reg, the optional disable.cfg and enable.cfg run
        /// around a dump, and the *.CCREG files scanned when logging is toggled.
        /// </summary>
        private string targetDir;


        /// <summary>
        /// Parses one dump definition line of the form [[book,]page,]address = data, with an
        /// optional trailing '!' comment. Numbers may be decimal or 0x hex, the address may be a
        /// range such as 0x10-0x12, and data is hex digits and spaces, or XX to request a read. For
        /// example, '0,1,0x10-0x12 = XX' gives book 0, page 1, address 0x10-0x12 and data XX, while
        /// '0x20 = 01 02' gives only address and data. Because x and X are in every class, 0x
        /// prefixes and XX match like digits.
        /// </summary>
        private static  Regex xCmdConfig = new Regex(
            @"^(((?<book>[0-9a-fxA-FX]+)\s*,\s*(?<page>[0-9a-fxA-FX]+)\s*,\s*(?<address>([0-9a-fxA-FX]+)|([0-9a-fxA-FX]+-[0-9a-fxA-FX]+)))|((?<page>[0-9a-fxA-FX]+)\s*,\s*(?<address>([0-9a-fxA-FX]+)|([0-9a-fxA-FX]+-[0-9a-fxA-FX]+)))|((?<address>([0-9a-fxA-FX]+)|([0-9a-fxA-FX]+-[0-9a-fxA-FX]+))))\s*=\s*(?<data>[0-9a-fxA-FX\s]+)\s*(!.*|$)",

            RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        

        /// <summary>
        /// WorkerThread used to allow GUI to work while values are read and output to file
        /// </summary>
        private BackgroundWorker bgWorker;

        /// <summary>
        /// Flag that indicates the function was called from the script, so it won't be in a thread
        /// </summary>
        private bool fromScript;
        private int[] arr5151 = new int[] {0,1,44,45,46,47,48,49,50,51,52,62,63,64,65,66,67,68,69,70};
        private int[] arrAIC = new int[] {0,1,8,9,10,11,12,13,14,15,16,26,27,28,29,30,31,32,33,34,44,45,46,47,48,49,50,51,52,62,63,64,65,66,67,68,69,70};

        /// <summary>
        /// Format name used by I2CLoggingChange to lay out logged writes. It starts as the CFG
        /// format and follows the logging format combo through CbFormatSelectionChanged.
        /// </summary>
        private string logFormat = "TI CFG";
        /// <summary>
        /// Host property store set in InitializeInstance. Handlers read USBType, DefaultI2C,
        /// DeviceType and TargetType from it through the framework component name.
        /// </summary>
        private IPropertyAccess propAccess;
        /// <summary>
        /// True until the first dump line is written. While it is true, OutputMemoryDump overwrites
        /// the target file instead of appending, so each dump starts a fresh file.
        /// BtnRegisterDumpClick and the script dump calls set it back to true.
        /// </summary>
        private bool firstTime = true;
        /// <summary>
        /// The binary firmware ID popup UI.
        /// </summary>
        private EvmFwidPopup evmFwid;

        /// <summary>
        /// The binary firmware popup UI.
        /// </summary>
        private EvmFirmwarePopup evmFirmware;

        /// <summary>
        /// Size of the burst group being formed. DumpReg resets it to burstConst at each definition
        /// line, and it shrinks to the number of remaining registers when a range ends before a
        /// full group.
        /// </summary>
        public int burst = 1;
        /// <summary>
        /// Countdown within the current burst group. A group opens when it equals Burst. The
        /// formatters decrement it per register and restore it to burstConst (or Burst) after the
        /// last register of a group or range.
        /// </summary>
        private int burstCnt = 0;
        /// <summary>
        /// The burst size the user or script asked for. It stays unchanged through a dump, so Burst
        /// can be restored after a shortened final group.
        /// </summary>
        private int burstConst = 1;
        /// <summary>
        /// Enables grouped dump output; set when the requested burst is above 1 and cleared
        /// otherwise.
        /// </summary>
        public bool bBurstMode = false;
        /// <summary>
        /// Holds one formatted data byte, as '0x..', waiting to be paired with the next byte into a
        /// two-byte C header entry. It is emptied once the pair or the final entry is written.
        /// </summary>
        private string hData = "";
        #endregion Private Members

        #region Public Members

        /// <summary>
        /// Handlers are attached after InitializeComponent, so text set in the XAML does not raise
        /// them; they only run for later edits.
        /// </summary>
        public DirectI2CAccessTab()
        {
            InitializeComponent();


            this.txtTASAddress.TextChanged += this.TxtTASAddressTextChanged;
            this.txtTASLength.TextChanged += this.TxtTASLengthTextChanged;
            this.txtAICMinRegister.TextChanged += this.TxtAICMinRegisterTextChanged;
            this.txtAICMaxRegister.TextChanged += this.TxtAICMaxRegisterTextChanged;
            this.txtAICPage.TextChanged += this.TxtAICPageTextChanged;
            this.txtBurst.TextChanged += this.TxtBurstTextChanged;


        }

        /// <summary>
        /// Holder of the active II2C. Most operations replace its I2C with the one ConfigFactory
        /// returns for the current properties before using it.
        /// </summary>
        public II2CHandler I2CHandler { get; set; }

        /// <summary>
        /// Name of the logfile that contains the commands executed at tab level
        /// the file name is set by the calling script
        /// </summary>
        public string OutputLogFile { get;  private set; }

        public int Burst
        {
            get { return burst; }
            set { burst = value; }
        }

        public int BurstCnt
        {
            get { return burstCnt; }
            set { burstCnt = value; }
        }

        #endregion Public Members

        #region Interface Functions

        /// <summary>
        /// Gets the name of the instance.
        /// </summary>
        /// <value>The name of the instance.</value>
        public string InstanceName { get; set; }

        /// <summary>
        /// this method will be called by the ToolMan. It gives you the possibility to do device/address specific
        /// inits.
        /// </summary>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="dllPath">Path to the dll.</param> 
        /// <param name="guiManager">The application GUI Manager.</param>
        /// <returns>
        ///     <c>true</c> if [is intialized instance] [the specified device name]; otherwise, <c>false</c>.
        /// </returns>
        public bool InitializeInstance(string deviceName, string folderName, string dllPath, 
            PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            
            
            // Order matters here: propAccess is stored before cmdWindow.Init and before every
            // property lookup below, and the handler is created before the try block assigns its
            // I2C.
            this.InstanceName = "Direct I²C Access";
            propAccess = pAccess;
            this.I2CHandler = new II2CHandler();
            bBurstMode = false;
            Burst = 1;
            burstConst = 1;
            hData = "";
            

            cmdWindow.Init(this, propAccess);
            // Pastes into the command buffer pass through OnPaste.
            DataObject.AddPastingHandler(rtCommandBuffer, OnPaste);
            this.HideProgressBar();

            string componentString = propAccess.GetFrameworkComponent();


            // Find the name of the directory containing this addin dll -
            // the target *.reg and *.cfg files should be there also
            string dllDirectory = System.IO.Path.GetDirectoryName(dllPath);
            // GetDirectoryName returns null for a root path. Without a directory the target folder
            // cannot be built, so initialization fails here.
            if (dllDirectory == null)
            {
                this.UpdateDemoGUIOutput(string.Format("{0} - Could not find path for TargetLibrary", this.InstanceName), true);
                return false;
            }

            // For example, a dll at A\B\Tool.dll with folderName T gives A\B\..\T, that is A\T.
            targetDir = System.IO.Path.Combine(dllDirectory, @"..\" + folderName);

            try
            {

                // Sizes the TAS data mask from whatever length the box holds at startup, so length
                // 2 gives 'AA-AA'. A parse failure lands in the catch below, which leaves the
                // buttons disabled and reports the message.
                int length = (int)ParseDecimalOrHexValue(txtTASLength.Text);
                mebTASData.Mask = CreateMask(length);





                string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
                string usbString = propAccess.GetPropertyValue(componentString, "USBType");
                // DefaultI2C is stored as a decimal string (ValidateTextSlaveAddress writes it
                // with the invariant culture), so Int32.Parse reads it, and the cast keeps only
                // the low byte.
                byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
                


                // AIC targets carry auto-write and adaptive-coefficient settings in their
                // properties. Each Boolean.Parse or Int32.Parse throws if its value is not a valid
                // boolean or integer, which skips the rest of this block and disables the GUI
                // through the catch. ADCAdaptive alone is optional, guarded by HasProperty.
                if (propAccess.GetPropertyValue(componentString, "TargetType").ToUpper() == "AIC3XXX")
                {
                    this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
                    this.I2CHandler.I2C.AutoWriteState = Boolean.Parse(propAccess.GetPropertyValue(componentString, "AutoWriteState"));
                    this.I2CHandler.I2C.AutoWriteStateDelay = Int32.Parse(propAccess.GetPropertyValue(componentString, "AutoWriteStateDelay"));
                    this.I2CHandler.I2C.targetState.Device = this.I2CHandler.I2C.DeviceType;
                    if (propAccess.HasProperty(componentString, "ADCAdaptive"))
                    {
                        this.I2CHandler.I2C.targetState.AdcAdaptive = Boolean.Parse(propAccess.GetPropertyValue(componentString, "ADCAdaptive"));
                    }
                    this.I2CHandler.I2C.targetState.DacAdaptive = Boolean.Parse(propAccess.GetPropertyValue(componentString, "DACAdaptive"));
                    this.I2CHandler.I2C.targetState.DacCoef1Adaptive = Boolean.Parse(propAccess.GetPropertyValue(componentString, "DACAdaptive1"));
                    this.I2CHandler.I2C.targetState.DacCoef2Adaptive = Boolean.Parse(propAccess.GetPropertyValue(componentString, "DACAdaptive2"));
                    // Burst output is offered only for AIC targets; cbDumpFormat_SelectionChanged
                    // keeps the same rule.
                    this.txtBurst.IsEnabled = true;
                }
                else
                {
                    this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
                    // The main form's test mode is ORed in, so either source can turn test mode
                    // on, but this line cannot turn it off.
                    this.I2CHandler.I2C.TestMode |= ControlConsoleGUI.MainForm.TestMode;
                    this.txtBurst.IsEnabled = false;
                }
                // Only these three device types get the page-select checkbox. The same list gates
                // length lookups in TxtTASAddressTextChanged and page handling in DumpReg.
                if (deviceString == "TAS5739" || deviceString == "TAS5735" || deviceString == "TAS5745")
                {
                    cbTASI2CMode.Visibility = Visibility.Visible;
                }
                else
                {
                    cbTASI2CMode.Visibility = Visibility.Hidden;
                }

                // Shows the address in hex, so a stored 152 displays as 0x98.
                this.I2CHandler.I2C.I2CDeviceAddress = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
                Int32 slaveValue = I2CHandler.I2C.I2CDeviceAddress;
                this.txtSlaveAddress.Text = string.Format("0x{0:X}", slaveValue);
                

                // The GUI starts disabled even on success; OnConnectionChanged enables it once a
                // connection exists.
                this.DeactivateGui();

             

            }
            catch (Exception exception)
            {
                
                this.DeactivateGui();
                this.UpdateDemoGUIOutput(exception.Message, true);
                if (exception.InnerException != null)
                    this.UpdateDemoGUIOutput(exception.InnerException.Message, true);
            }



            try
            {
                // A new empty table is created before the layout choice, so the TAS handlers have
                // a table even when no Default.addr is found. Errors in this block are discarded.
                this.i2CAddressTable = new I2CAddressTable();


                // AIC targets get the book/page/register-range group and the book list; other
                // targets get the address/length group.
                if (Enums.TargetTypeFromString(propAccess.GetPropertyValue(componentString, "TargetType")) == Enums.TargetType.AIC)
                {
                    this.gbAICReadWrite.Visibility = Visibility.Visible;
                    this.gbTASReadWrite.Visibility = Visibility.Hidden;
                    this.gbAddrFile.Visibility = Visibility.Collapsed;
                    this.InitializeBook();
                    // AIC data starts as one byte, matching a single-register range.
                    mebAICData.Mask = CreateMask(1);

                }
                else
                {
                    this.gbAICReadWrite.Visibility = Visibility.Hidden;
                    this.gbTASReadWrite.Visibility = Visibility.Visible;
                    this.gbAddrFile.Visibility = Visibility.Collapsed;
                    // Default.addr is looked up in the target folder beside the dll directory
                    // (targetDir): a dll directory of A\B\C gives A\B\<folderName>\Default.addr.
                    string target = System.IO.Path.GetDirectoryName(dllDirectory);
                    if (target != null)
                    {
                        string devel = System.IO.Path.GetDirectoryName(target);
                        if (devel != null)
                        {
                            string addrFile = System.IO.Path.Combine(System.IO.Path.Combine(target, folderName), "Default.addr");
                            if (File.Exists(addrFile))
                            {
                                // Loading also refreshes the length box from the new table.
                                LoadAddrHelper(addrFile);
                                txtAddrFile.Text = addrFile;
                            }
                        }
                    }




                }
            }
            catch (Exception)
            {
            }

            string deviceType = propAccess.GetPropertyValue(componentString, "DeviceName");
            // The All Coefficients entry is offered unless DeviceName is one of the four listed
            // names. When offered it is added first, so it becomes the default selection.
            if (deviceType != "PCM5151" && deviceType != "PCM5252" && deviceType != "TAS3152" && deviceType != "TAS5766")
            {
                this.cbRDSelection.Items.Add("All Coefficients");
            }

            try
            {
                DirectoryInfo info = new DirectoryInfo(targetDir);
                FileInfo[] files = info.GetFiles("*.reg");
                foreach (FileInfo file in files)
                {
                    // All Coefficients.reg is skipped here because the fixed entry above already
                    // stands for it, and TryGetSelectFile maps that entry back to this file name.
                    if (file.Name != "All Coefficients.reg")
                    {
                        this.cbRDSelection.Items.Add(file.Name);
                    }
                }
            }
            catch(Exception)
            {
                this.UpdateDemoGUIOutput(string.Format("{0} - Error in finding .reg files.", this.InstanceName), true);
            }

            // Other... is always last, and choosing it makes TryGetSelectFile show an open-file
            // dialog.
            this.cbRDSelection.Items.Add("Other...");
            // The list always holds at least Other..., so the first item is always selected.
            if (this.cbRDSelection.Items.Count > 0)
                this.cbRDSelection.SelectedItem = this.cbRDSelection.Items[0];

            // The order of these three items matters: BtnRegisterDumpClick maps SelectedIndex 0, 1
            // and 2 to these formats.
            this.cbDumpFormat.Items.Add("TI CFG");
            this.cbDumpFormat.Items.Add("MTK");
            this.cbDumpFormat.Items.Add(".h");

            // BtnRegisterDumpClick checks the destination by text. Anything other than File,
            // including no selection, sends the dump to the output window.
            this.cbDestination.Items.Add("Output Window");
            this.cbDestination.Items.Add("File");

            this.txtBurst.Text = Burst.ToString();
            return true;
        }

        /// <summary>
        /// Gets the menu items.
        /// </summary>
        /// <value>The menu items.</value>
        public string[] GetMenuItems()
        {
            return null;
        }

        /// <summary>
        /// Menu item call.
        /// </summary>
        /// <param name="menuItemName">Name of the menu item.</param>
        public void MenuItemCall(string menuItemName)
        {
        }

        /// <summary>
        /// Tab call.
        /// </summary>
        /// <param name="call">The call.</param>
        /// <param name="value">The value.</param>
        public void TabCall(string call, ref object value)
        {
            // Dispatches host and script requests by name. value carries the argument and is cast
            // to the type each case expects, so a wrong type throws InvalidCastException.
            switch (call)
            {
                case "BoardError":
                    //A board error occurred while attempting to refresh the file list.
                    //Check the cable connections between the board and computer
                    this.DeactivateGui();
                    break;

                case "RunScript":
                    // The Sync variants pass false as the second argument instead of true; what
                    // that changes lies in cmdWindow.
                    this.cmdWindow.ProcessFile((string)value, true);
                    break;

                // RunScriptLinesSync takes a List<string> of lines instead of a file path.
                case "RunScriptLinesSync":
                    this.cmdWindow.ProcessLines((List<string>)value, false);
                    break;
                case "RunScriptSync":
                    this.cmdWindow.ProcessFile((string)value, false);
                    break;

                case "SetOutputFile":
                    // Any existing log is deleted, so OutputMemoryDump, which only appends to it,
                    // starts the log fresh.
                    OutputLogFile = (string)value;
                    if(File.Exists(((string)value))) File.Delete((string) value);
                    break;

                // OutputError and OutputMessage write to this tab's window, and errors also reach
                // the main form's output file.
                case "OutputError":     //add red text to outputwindow
                    this.UpdateOutputWindow((string)value, true);
                    break;
                case "OutputMessage":   // add regular message to output window
                    this.UpdateOutputWindow((string)value, false);
                    break;
     
                case "MemoryDump":
                    {
                        // fromScript makes StartBackgroundWorker run the dump on the calling
                        // thread, so it finishes before TabCall returns. firstTime makes the first
                        // file line overwrite rather than append.
                        fromScript = true;
                        firstTime = true;
                        String sValue = (string) value;
                        // An empty value dumps All Coefficients.reg from the target folder to the
                        // output window in the CFG format, dropping blank lines.
                        if (sValue.Length == 0)
                        {
                            using (StreamReader sr = new StreamReader(Path.Combine(targetDir, "All Coefficients.reg")))
                            {
                                string line;
                                List<string> cmdFile = new List<string>();
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (line.Trim() == "") continue;
                                    cmdFile.Add(line);
                                }
                                this.DumpMemoryFromReg(cmdFile, "TI CFG");
                            }
                        }
                        else
                        {
                            // Otherwise value is 'regFile,outFile,format,burst'. For example,
                            // 'a.reg,out.h,.h,4' reads a.reg and writes out.h in C header form
                            // with bursts of 4. Fewer than four fields throws
                            // IndexOutOfRangeException.
                            string[] p = ((string)value).Split(',');
                            List<string> cmdFile = new List<string>();
                            using (StreamReader sr = new StreamReader(p[0]))
                            {
                                string line;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    if (line.Trim() == "") continue; //oops emtpy line
                                    cmdFile.Add(line);

                                }
                            }
                            // A burst above 1 starts burst mode with BurstCnt equal to Burst, so
                            // the first register opens a group. A value of 1 or less only clears
                            // the mode and leaves the previous sizes in place.
                            int Val = Convert.ToInt32(p[3]);
                            if (Val > 1)
                            {
                                bBurstMode = true;
                                Burst = Val;
                                burstConst = Burst;
                                BurstCnt = Burst;
                            }
                            else
                                bBurstMode = false;

                            
                            this.DumpMemoryFromReg(cmdFile, p[1], p[2]);


                        }

                        return;
                    }
                // MemoryDumpReg takes 'regFile' for CFG output to the window, or 'regFile,outFile'
                // for a CFG file. Burst settings are left as they are.
                case "MemoryDumpReg":
                    fromScript = true;
                    firstTime = true;
                    string s = (string)value;
                    string[] temp = s.Split(',');
                    if (temp.Length == 1)
                    {
                        List<string> cmdFile = new List<string>();
                        using (StreamReader sr = new StreamReader(temp[0]))
                        {
                            string line;
                            while ((line = sr.ReadLine()) != null)
                            {
                                if (line.Trim() == "") continue; //oops emtpy line
                                cmdFile.Add(line);

                            }
                        }
                        this.DumpMemoryFromReg(cmdFile, "TI CFG");

                    }
                    else if (temp.Length == 2)
                    {
                        // The two-field form does nothing when the .reg file does not exist. It
                        // keeps blank lines, which DumpReg skips anyway.
                        if (File.Exists(temp[0]))
                        {
                            List<string> cmdFile = new List<string>();
                            using (StreamReader sr = new StreamReader(temp[0]))
                            {
                                string line;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    cmdFile.Add(line);
                                }
                            }
                            this.DumpMemoryFromReg(cmdFile, temp[1], "TI CFG");
                        }

                    }
                    return;

                case "FWID":
                    // A null sender and null args work here because the click handler ignores
                    // both.
                    this.btnEVMFwid_Click(null, null);
                    return;

                case "SetI2CSlaveAddress":
                    this.SetI2CSlaveAddress((string)value);
                    break;
            }

        }

        public void OnTabsLoaded()
        {
        }

        /// <summary>
        /// Always allows connecting; this tab sets no conditions.
        /// </summary>
        public bool CanConnect(ref string error)
        {
            return true;
        }

        /// <summary>
        /// Called when connection is set or unset for device.  Used in slave applications.
        /// </summary>
        /// <param name="mode">connection mode (physical/simulation)</param>
        /// <param name="isConnected">connection state - true if connected, false if disconnected</param>
        public void OnConnectionChanged(string mode, bool isConnected)
        {
            // Connection state controls the buttons. Most failed reads and writes below also
            // disable them and disconnect.
            if (isConnected)
                this.ActivateGui();
            else
                this.DeactivateGui();
        }

        /// <summary>
        /// Called after a driver has executed the initial configuration on boards
        /// that require it.
        /// </summary>
        public void OnConnectionCompleted()
        {
        }

        #endregion Interface Functions

        #region I2C

        #region TAS06

        /// <summary>
        /// Reads the length from the length box, starting at the address box. The checkbox selects
        /// page 1 when checked and page 0 otherwise. A failed status disables the GUI and
        /// disconnects the main form, while parse errors are only reported.
        /// </summary>
        private void BtnTASReadClick(object sender, RoutedEventArgs e)
        {
            mebTASData.Text = "";

            try
            {
                var address = (byte)ParseDecimalOrHexValue(txtTASAddress.Text);
                var length = (int)ParseDecimalOrHexValue(txtTASLength.Text);

                // Zero is rejected here; the upper limit is enforced by LengthValidated as the box
                // is edited.
                if (length < 1)
                {
                    MessageBox.Show("The Length must be between 1 and 20.", "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                int temp = 0;
                // IsChecked is nullable for three-state boxes, and null counts as unchecked.
                if (cbTASI2CMode.IsChecked != null)
                    temp = cbTASI2CMode.IsChecked.Value ? 1 : 0;

                string value;
                I2CStatus readStatus = TASI2CReadHelper(length, temp, address, out value);
                mebTASData.Text = value;
                if (readStatus != I2CStatus.I2CNoError)
                {

                    this.DeactivateGui();
                    UpdateDemoGUIOutput(string.Format("Read Unsuccessful: {0}.", readStatus), true);
                    ControlConsoleGUI.MainForm.Disconnect();
                }

            }
            catch (Exception ex)
            {
                this.UpdateDemoGUIOutput(ex.Message, true);
            }
        }

        /// <summary>
        /// Reads length bytes at page and address through I2CHandler and returns the status. The
        /// bytes come back as dash-separated hex such as '0A-1B', and the output is built from the
        /// buffer whatever the status.
        /// </summary>
        public I2CStatus TASI2CReadHelper(int length, int page, byte address, out string output)
        {
            var data = new byte[length];

            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
            I2CStatus readStatus = this.I2CHandler.I2CRead((byte)page, (byte)address, length, ref data);
            output = BitConverter.ToString(data);
            return readStatus;
        }

        /// <summary>
        /// Same read as the overload above, but the USB type, default slave address and device type
        /// come from the arguments instead of the property store.
        /// </summary>
        public I2CStatus TASI2CReadHelper(int length, int page, byte address, string usbType, int defaultI2C, string deviceString, out string output)
        {
            var data = new byte[length];
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), (byte)defaultI2C, deviceString);
            I2CStatus readStatus = this.I2CHandler.I2CRead((byte)page, (byte)address, length, ref data);
            output = BitConverter.ToString(data);
            return readStatus;
        }

        /// <summary>
        /// Writes the bytes typed in the data box, such as '0A-1B', starting at the address box's
        /// register, on page 1 when the checkbox is checked. Any exception, including a non-hex
        /// segment, is reported, disables the GUI and disconnects.
        /// </summary>
        private void BtnTASWriteClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string componentString = propAccess.GetFrameworkComponent();
                string usbString = propAccess.GetPropertyValue(componentString, "USBType");
                byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
                
                string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
                this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString) , i2cDefault, deviceString);  
                

                var address = (byte)ParseDecimalOrHexValue(txtTASAddress.Text);
                var length = (int)ParseDecimalOrHexValue(txtTASLength.Text);
                var data = new byte[length];
                
                // Segments beyond data's length throw IndexOutOfRangeException, and fewer segments
                // leave the remaining bytes zero.
                string[] strArr = mebTASData.Text.Split('-');
                for (int i = 0; i < strArr.Length; i++)
                {
                    data[i] = FromHex(strArr[i]);
                }
                // Lengths outside 1-20 return without writing and without a message.
                if (length < 1 || length > 20)
                {
                    return;
                }
                int temp = 0;
                if (cbTASI2CMode.IsChecked != null)
                    temp = cbTASI2CMode.IsChecked.Value ? 1 : 0;

                // The page argument is the checkbox state, as in BtnTASReadClick.
                I2CStatus writeStatus = this.I2CHandler.I2CWrite((byte)temp , address, length, data);
                if(writeStatus != I2CStatus.I2CNoError)
                {
                    this.DeactivateGui();
                    UpdateDemoGUIOutput(string.Format("Write Unsuccessful: {0}.", writeStatus), true);
                    ControlConsoleGUI.MainForm.Disconnect();
                    return;
                }
                UpdateDemoGUIOutput(string.Format("Write Successful - {0}.", mebTASData.Text), false);
            }
            catch (Exception ex)
            {
                this.UpdateDemoGUIOutput(ex.Message, true);
                this.DeactivateGui();
                ControlConsoleGUI.MainForm.Disconnect();
            }
        }

        /// <summary>
        /// Uppercases the text, strips every character that is not a hex digit, and parses the rest
        /// as hex, so '0x1F' becomes '01F' and then 0x1F. An empty remainder or a value over 0xFF
        /// makes byte.Parse throw.
        /// </summary>
        public byte FromHex(string s)
        {
            s = System.Text.RegularExpressions.Regex.Replace(s.ToUpper(), "[^0-9A-F]", String.Empty);
            return byte.Parse(s, NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// Acts only when the address is valid and the main form is not connected to 1020B. It then
        /// clears the main form's failed-connection counter and message flag and both connection
        /// flags.
        /// </summary>
        private void BtnSetI2CSlaveAddressClick(object sender, RoutedEventArgs e)
        {
            if (ValidateTextSlaveAddress() && !ControlConsoleGUI.MainForm.SlVM.ConnectedTo1020B)
            {
                ControlConsoleGUI.MainForm.SlVM.FailedConnectCount = 0;
                ControlConsoleGUI.MainForm.SlVM.FailedMsgGiven = false;
                ControlConsoleGUI.MainForm.SlVM.ConnectedTo1020B = false;
                ControlConsoleGUI.MainForm.SlVM.ConnectedToDSP = false;
            }
        }

        /// <summary>
        /// Parses the slave address box as decimal or 0x hex. On failure it restores the box to the
        /// stored default and returns false. On success it points the I2C at the new address,
        /// copies it to the main form's view model, and stores it as DefaultI2C in decimal, so
        /// '0x4C' is stored as '76'.
        /// </summary>
        private bool ValidateTextSlaveAddress()
        {
            int address;
            

            string componentString = propAccess.GetFrameworkComponent();
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            if (!SDS_NumUtils.TryParseIntOrHex(txtSlaveAddress.Text, out address))
            {
                UpdateDemoGUIOutput(string.Format("I2C Slave Address format invalid - use decimal or hex value with 0x: {0}", txtSlaveAddress.Text), true);
                txtSlaveAddress.Text = string.Format("0x{0:X}", i2cDefault);
                return false;
            }

           

            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
            
            // ConfigFactory is asked with the old default before the device address is overwritten
            // with the new one.
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
            this.I2CHandler.I2C.I2CDeviceAddress = (byte)address;
            ControlConsoleGUI.MainForm.SlVM.SlaveAddress = (byte)address;
            propAccess.SetPropertyValue(componentString, "DefaultI2C", address.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// Script form of ValidateTextSlaveAddress, reached through TabCall. Invalid text is
        /// reported and nothing changes; the text box is not updated in either case.
        /// </summary>
        public void SetI2CSlaveAddress (string strI2C)
        {
            int address;
            if (!SDS_NumUtils.TryParseIntOrHex(strI2C, out address))
            {
                UpdateDemoGUIOutput(string.Format("I2C Slave Address format invalid - use decimal or hex value with 0x: {0}", strI2C), true);
                return;
            }

            string componentString = propAccess.GetFrameworkComponent();
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
            this.I2CHandler.I2C.I2CDeviceAddress = (byte)address;
            ControlConsoleGUI.MainForm.SlVM.SlaveAddress = (byte)address;
            propAccess.SetPropertyValue(componentString, "DefaultI2C", address.ToString(CultureInfo.InvariantCulture));

        }
        #endregion TAS06

        #region AICController

        /// <summary>
        /// Keeps the length box in step with the address. For addresses 0-255 the length comes from
        /// the address table, except that the three checkbox devices use 1 while the box is
        /// unchecked. It is also called with null args after the table changes, and text that does
        /// not parse is ignored so partial typing passes.
        /// </summary>
        private void TxtTASAddressTextChanged(object sender, TextChangedEventArgs e)
        {
            int i;
            if (SDS_NumUtils.TryParseIntOrHex(txtTASAddress.Text, out i))
            {
                if (i >= 0 && i <= 255)
                {
                    string componentString = propAccess.GetFrameworkComponent();
                    string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
                    // Setting txtTASLength.Text raises TxtTASLengthTextChanged when the text
                    // changes, and that validates too. The explicit LengthValidated call below
                    // covers the case where it does not change.
                    if (cbTASI2CMode.IsChecked != null && (deviceString == "TAS5739" || deviceString == "TAS5735" || deviceString == "TAS5745"))
                    {
                        if (cbTASI2CMode.IsChecked.Value)
                        {
                            txtTASLength.Text = this.i2CAddressTable[i].ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            txtTASLength.Text = "1";
                        }
                    }
                    else
                    {
                        txtTASLength.Text = this.i2CAddressTable[i].ToString(CultureInfo.InvariantCulture);
                    }
                    this.LengthValidated();
                }
                else
                {
                    // Resetting to '0' re-enters this handler with a valid address.
                    MessageBox.Show("The Address must be between 0 and 255.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtTASAddress.Text = "0";
                }

            }
        }

        private void TxtTASLengthTextChanged(object sender, TextChangedEventArgs e)
        {
            this.LengthValidated();
        }

        /// <summary>
        /// On leaving the length box, empty text becomes 4, and values below 1 are reset to 4 with
        /// a warning.
        /// </summary>
        private void LengthLeave(object sender, RoutedEventArgs e)
        {
            if (txtTASLength.Text == "") txtTASLength.Text = "4";

            try
            {
                int i = (int)ParseDecimalOrHexValue(txtTASLength.Text);
                if (i < 1)
                {
                    MessageBox.Show("The Length must be between 1 and 20.", "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtTASLength.Text = "4";
                }
            }
            catch (Exception ex)
            {
                this.UpdateDemoGUIOutput(ex.Message, true);


            }
        }

        /// <summary>
        /// Resizes the data mask to the length box, so 3 gives 'AA-AA-AA'. Empty, '0' and '0x' are
        /// skipped as unfinished typing. Values outside 1-32 are reported. Values above 32, or text
        /// that does not parse, reset the box to 4, which raises this again.
        /// </summary>
        private void LengthValidated()
        {
            try
            {
                if (txtTASLength.Text == "" || txtTASLength.Text == "0" || txtTASLength.Text == "0x") return;
                int i = (int)ParseDecimalOrHexValue(txtTASLength.Text);
                if (i <= 32 && i >= 1)
                    mebTASData.Mask = CreateMask(i);
                else
                    UpdateDemoGUIOutput(string.Format("{0} is invalid, length must be between 1 and 32.", i), true);

                if (i > 32)
                {
                    MessageBox.Show("The length must be between 1 and 32.", "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtTASLength.Text = "4";
                }

            }
            catch (Exception ex)
            {
                txtTASLength.Text = "4";
                this.UpdateDemoGUIOutput(ex.Message, true);
            }
        }

        /// <summary>
        /// Builds one 'AA' per byte joined by dashes; a size of 0 or less gives an empty string.
        /// </summary>
        private static string CreateMask(int size)
        {
            string mask = string.Empty;
            for (int i = 0; i < size; i++)
            {
                if (mask != string.Empty)
                    mask += "-";

                mask += "AA";
            }
            return mask;
        }


        /// <summary>
        /// Parses decimal, or hex after a lowercase '0x' prefix, into a uint; an uppercase '0X'
        /// goes to the decimal parse and fails. Trim with an empty char array removes whitespace.
        /// Decimal uses NumberStyles.Number with the current culture, so thousands separators and
        /// '.0' are accepted. Empty input or a failed parse throws FormatException. Callers cast
        /// the result, and the cast to byte keeps the low 8 bits, so 0x1FF becomes 0xFF.
        /// </summary>
        private static uint ParseDecimalOrHexValue(String input)
        {
            if (String.IsNullOrEmpty(input))
                throw new FormatException("Empty input");

            uint value;
            string tmpInput = input.TrimStart(new char[0]).TrimEnd(new char[0]);

            if (tmpInput.StartsWith("0x"))
            {
                if (!(UInt32.TryParse(tmpInput.Substring(2), NumberStyles.AllowHexSpecifier, null, out value)))
                    throw new FormatException("Improper hex value");
            }
            else if (!(UInt32.TryParse(tmpInput, NumberStyles.Number, null, out value)))
            {
                throw new FormatException("Improper decimal value.  Use 0x for hex.");
            }
            

            return value;
        }

        /// <summary>
        /// Marks the key as handled unless it is a digit, A-F, a navigation or editing key, or is
        /// pressed with any modifier other than Shift alone.
        /// </summary>
        private void MebTASDataKeyUp(object sender, KeyEventArgs e)
        {
            bool allowed = (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift) || 
                ((e.Key == Key.Back) || (e.Key == Key.Delete) || (e.Key == Key.Insert) || (e.Key == Key.Down) || (e.Key == Key.Left) || (e.Key == Key.Right) || (e.Key == Key.Up) || (e.Key == Key.Tab) || (e.Key == Key.Next) ||
                (e.Key == Key.Prior) || (e.Key == Key.Return) || (e.Key == Key.Return) || (e.Key == Key.Escape) || (e.Key == Key.Home) || (e.Key == Key.End));
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) && (e.Key < Key.A || e.Key > Key.F) && !allowed)
                e.Handled = true;

        }

        /// <summary>
        /// When connected to the DSP, checking the box selects page 1 on the device. The length is
        /// then taken from the address table, and an address outside 0-255 or one that does not
        /// parse gives length 1.
        /// </summary>
        private void CbTASI2CModeChecked(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));            
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);



            if (ControlConsoleGUI.MainForm.SlVM.ConnectedToDSP)
            {
                this.I2CHandler.SetMemoryPage((byte)1);
            }
            
            int i;
            if (SDS_NumUtils.TryParseIntOrHex(txtTASAddress.Text, out i))
            {
                if (i >= 0 && i <= 255)
                {
                    txtTASLength.Text = this.i2CAddressTable[i].ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    txtTASLength.Text = "1";
                }
 
            }
            else
            {
                txtTASLength.Text = "1";
            }
        }

        /// <summary>
        /// Unchecking returns the device to page 0 when connected to the DSP, and always sets the
        /// length to 1.
        /// </summary>
        private void CbTASI2CModeUnchecked(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            

            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");        
            
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);



            if (ControlConsoleGUI.MainForm.SlVM.ConnectedToDSP)
            {
                this.I2CHandler.SetMemoryPage((byte)0);
            }
            
            txtTASLength.Text = "1";
        }

        /// <summary>
        /// Loads the .addr file named in the box; an empty or missing name is reported instead.
        /// </summary>
        private void BtnLoadAddrClick(object sender, RoutedEventArgs e)
        {
            if(txtAddrFile.Text == "")
            {
                this.UpdateDemoGUIOutput("Please select a file to load...", true);
                return;
            }
            if (File.Exists(txtAddrFile.Text))
            {
                LoadAddrHelper(txtAddrFile.Text);
            }
            else
            {
                this.UpdateDemoGUIOutput("Invalid file.", true);
            }
        }

        /// <summary>
        /// Replaces the address table with the one read from addrFile and refreshes the length box.
        /// The status goes to the splash screen when SplashScreenStatusUpdate returns true, and to
        /// the output window otherwise. A read or parse error leaves the old table in place.
        /// </summary>
        private void LoadAddrHelper(string addrFile)
        {
            if (!File.Exists(addrFile) || String.IsNullOrEmpty(addrFile))
                return;
            try
            {

                var addrFileReader = new I2CAddressFileReader(new StreamReader(File.OpenRead(addrFile)));
                this.i2CAddressTable = addrFileReader.GetI2CAddressTable();
                this.TxtTASAddressTextChanged(this, null);
                if (!ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(".addr file loaded successfully."))
                {
                    this.UpdateDemoGUIOutput(".addr file loaded successfully.", false);
                }

            }
            catch (Exception ex)
            {

                this.UpdateDemoGUIOutput(string.Format(".addr file loading Failed - {0}", ex.Message), true);
            }
        }

        /// <summary>
        /// Empties the table in place, then refreshes the length and the mask from it.
        /// </summary>
        private void BtnClearAddrClick(object sender, RoutedEventArgs e)
        {
            this.i2CAddressTable.ClearI2CAddresses();
            this.TxtTASAddressTextChanged(this, null);
            this.LengthValidated();
            this.UpdateDemoGUIOutput(".addr information cleared.", false);
        }

        private void BtnAddrBrowseClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                CheckFileExists = true,
                DefaultExt = "addr",
                Filter = "Address Files (*.addr)|*.addr|All files|*.*",
            };
            if (dialog.ShowDialog() == true)
            {
                txtAddrFile.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Book defaults to 0xFF when nothing is selected. Book list items are decimal strings such
        /// as '20' and are parsed as decimal. Parse errors here also disable the GUI and
        /// disconnect.
        /// </summary>
        private void BtnAICReadClick(object sender, RoutedEventArgs e)
        {

            mebAICData.Text = "";
            try
            {

                byte book = 0xFF;
                if (cbAICBook.SelectedItem != null)
                    book = (byte)ParseDecimalOrHexValue(cbAICBook.SelectedItem.ToString());
                
                byte page = (byte)ParseDecimalOrHexValue(txtAICPage.Text);
                int regBegin = (int)ParseDecimalOrHexValue(txtAICMinRegister.Text);
                int regEnd = (int)ParseDecimalOrHexValue(txtAICMaxRegister.Text);
                

                I2CReadHelper(book, page, regBegin, regEnd);
                
            }
            catch (Exception ex)
            {
                this.DeactivateGui();
                UpdateDemoGUIOutput(ex.Message, true);
                ControlConsoleGUI.MainForm.Disconnect();
                
            }

        }

        /// <summary>
        /// Reads regBegin through regEnd one byte at a time on the given book and page, and shows
        /// the result as "AA-BB". At most 24 registers are read at once.
        /// </summary>
        public string I2CReadHelper(byte book, byte page, int regBegin, int regEnd)
        {
            // A negative start is refused before the range check. IsRangeValid then requires 1-24
            // registers and resets both register boxes to 0 when the range fails.
            if (regBegin < 0)
            {
                MessageBox.Show(string.Format("The Register must be between {0} and {1}.", 0, 24), "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                return "";
            }

            I2CStatus readStatus = I2CStatus.I2CNoError;
            if (!IsRangeValid(regBegin, regEnd)) return "";

            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
            // The book is selected before the page.
            this.I2CHandler.SetAICMemoryBook(book);
            this.I2CHandler.SetAICMemoryPage(page);


            // One byte per register, so 0x10-0x12 gives three bytes shown as, for example,
            // '0A-0B-0C'.
            byte[] res = new byte[1 + (regEnd - regBegin)];


            for (int i = regBegin; i <= regEnd; i++)
            {
                var register = (byte)i;
                var tempData = new byte[1];
                // Each register is read with its own one-byte read, and the register number is
                // truncated to a byte.
                readStatus = this.I2CHandler.I2C.Read(register, 1, ref tempData);
                res[i - regBegin] = tempData[0];
            }
            // The box shows the bytes even when a read failed.
            mebAICData.Text = BitConverter.ToString(res);
            if (readStatus != I2CStatus.I2CNoError)
            {
                this.DeactivateGui();
                this.UpdateDemoGUIOutput(string.Format("Read Unsuccessful: {0}.", readStatus), true);
                ControlConsoleGUI.MainForm.Disconnect();
                return "";
            }
            return BitConverter.ToString(res);
        }

        /// <summary>
        /// Same as the overload above, but the USB type, default address and device type are given
        /// by the caller instead of read from properties.
        /// </summary>
        public string I2CReadHelper(byte book, byte page, int regBegin, int regEnd, string usbType, int defaultI2C, string deviceString)
        {
            
            if (regBegin < 0)
            {
                MessageBox.Show(string.Format("The Register must be between {0} and {1}.", 0, 24), "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                return "";
            }

             I2CStatus readStatus = I2CStatus.I2CNoError;
            if (!IsRangeValid(regBegin, regEnd)) return "";
            
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), (byte)defaultI2C, deviceString);
            this.I2CHandler.SetAICMemoryBook(book);
            this.I2CHandler.SetAICMemoryPage(page);

            var res = new byte[1 + (regEnd - regBegin)];
            
            
            for (var i = regBegin; i <= regEnd; i++)
            {
                var register = (byte)i;
                var tempData = new byte[1];
                readStatus = this.I2CHandler.I2C.Read(register, 1, ref tempData);
                res[i - regBegin] = tempData[0];
            }
            mebAICData.Text = BitConverter.ToString(res);
            if (readStatus != I2CStatus.I2CNoError)
            {
                this.DeactivateGui();
                this.UpdateDemoGUIOutput(string.Format("Read Unsuccessful: {0}.", readStatus), true);
                ControlConsoleGUI.MainForm.Disconnect();
                return "";
            }
            return BitConverter.ToString(res);
        }

        /// <summary>
        /// Reads the book from the editable combo text rather than the selection, and uses 0xFF
        /// when it is empty.
        /// </summary>
        private void BtnAICWriteClick(object sender, RoutedEventArgs e)
        {
            try
            {
                byte book;
                if(string.IsNullOrEmpty(cbAICBook.Text))
                    book = 0xFF;
                else
                    book = (byte)ParseDecimalOrHexValue(cbAICBook.Text);

                byte page = (byte)ParseDecimalOrHexValue(txtAICPage.Text);
                int beginReg = (int)ParseDecimalOrHexValue(txtAICMinRegister.Text);
                int endReg = (int)ParseDecimalOrHexValue(txtAICMaxRegister.Text);

                I2CWriteHelper(book, page, beginReg, endReg, mebAICData.Text);


            }
            catch (Exception ex)
            {
                this.DeactivateGui();
                UpdateDemoGUIOutput(ex.Message, true);
                ControlConsoleGUI.MainForm.Disconnect();
            }
        }

        /// <summary>
        /// Writes dataString, dash-separated hex such as '01-02', one byte per register from
        /// beginReg through endReg, each as a separate one-byte Write. For 0x20-0x21 with '01-02',
        /// register 0x20 gets 0x01 and 0x21 gets 0x02. Fewer segments leave the later registers
        /// written as zero, and more segments throw.
        /// </summary>
        public void I2CWriteHelper(byte book, byte page, int beginReg, int endReg, string dataString)
        {
            byte[] strVal = new byte[(1)];
            I2CStatus writeStatus = I2CStatus.I2CNoError;
            
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));

            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
            this.I2CHandler.SetAICMemoryBook(book);
            this.I2CHandler.SetAICMemoryPage(page);
            // The data box is updated first, so a script call shows the text being written.
            mebAICData.Text = dataString;

            var data = new byte[endReg - beginReg + 1];

            string[] strArr = dataString.Split('-');

            for (int i = 0; i < strArr.Length; i++)
            {
                data[i] = FromHex(strArr[i]);
            }
            int count = 0;
            for (int i = beginReg; i < endReg + 1; i++)
            {
                var register = (byte)i;
                 // A single one-byte buffer is reused for every write.
                 strVal[0] = data[count];
                 writeStatus = this.I2CHandler.I2C.Write(false, register, 1, strVal);
                count++;
            }

            if (writeStatus != I2CStatus.I2CNoError)
            {
                this.DeactivateGui();
                this.UpdateDemoGUIOutput(string.Format("Write Unsuccessful: {0}.", writeStatus), true);
                ControlConsoleGUI.MainForm.Disconnect();
                return;
            }
            UpdateDemoGUIOutput(string.Format("Write Successful - {0}.", mebAICData.Text), false);
        }
        
        /// <summary>
        /// Leaving the min box revalidates the mask.
        /// </summary>
        private void TxtAICMinRegisterLostFocus(object sender, RoutedEventArgs e)
        {
            AICValidation();
        }
        /// <summary>
        /// Typing a min copies it to max, so the range collapses to one register until max is
        /// edited. That copy raises TxtAICMaxRegisterTextChanged and so resizes the mask.
        /// </summary>
        private void TxtAICMinRegisterTextChanged(object sender, TextChangedEventArgs e)
        {
            txtAICMaxRegister.Text = txtAICMinRegister.Text;
        }
    

        /// <summary>
        /// On leaving max, an empty box takes the min value. The mask and the 1-24 range are then
        /// checked, with a warning on a bad range.
        /// </summary>
        private void TxtAICMaxRegisterLostFocus(object sender, RoutedEventArgs e)
        {
            if (txtAICMaxRegister.Text == "")
                txtAICMaxRegister.Text = txtAICMinRegister.Text;
            AICValidation();
            this.IsRangeValid();
        }
        private void TxtAICMaxRegisterTextChanged(object sender, TextChangedEventArgs e)
        {
            AICValidation();
        }

        /// <summary>
        /// Range check on the text boxes; text that does not parse counts as invalid without a
        /// message.
        /// </summary>
        private bool IsRangeValid()
        {
            try
            {
                return IsRangeValid((int)ParseDecimalOrHexValue(txtAICMinRegister.Text), (int)ParseDecimalOrHexValue(txtAICMaxRegister.Text));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A range is max - min + 1 registers and must be 1-24. For example, 0x10 to 0x27 is 24 and
        /// allowed, while 0x10 to 0x28 is 25 and refused. On refusal a warning is shown and both
        /// boxes are reset to 0.
        /// </summary>
        private bool IsRangeValid(int min, int max)
        {
            try
            {
                var range = max - min + 1;
                if (range < 1 || range > 24)
                {
                    MessageBox.Show("The range between registers cannot be less than 1 or greater than 24.", "Invalid Number", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtAICMinRegister.Text = "0";
                    txtAICMaxRegister.Text = "0";
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Resizes the AIC data mask to the register range. Boxes that do not parse return quietly
        /// so partial typing is allowed, and ranges outside 1-24 leave the mask as it was.
        /// </summary>
        private void AICValidation()
        {
            try
            {
                var min = 0;
                try
                {
                    min = (int)ParseDecimalOrHexValue(txtAICMinRegister.Text);
                }
                catch (Exception) { return; }

                var max = 0;
                try
                {
                    max = (int)ParseDecimalOrHexValue(txtAICMaxRegister.Text);
                }
                catch (Exception) { return; }


                var range = max - min + 1;
                if (range > 0 && range <= 24)
                {
                    mebAICData.Mask = CreateMask(range);
                }

            }
            catch (Exception ex)
            {
                UpdateDemoGUIOutput(ex.Message, true);
            }

        }

        /// <summary>
        /// The page must be 0-255. Out-of-range values warn and reset to 0, and text that does not
        /// parse is left alone.
        /// </summary>
        private void TxtAICPageTextChanged(object sender, TextChangedEventArgs e)
        {
            int i;
            if (SDS_NumUtils.TryParseIntOrHex(txtAICPage.Text, out i))
            {
                if (i < 0 || i > 255)
                {
                    MessageBox.Show("The Page must be between 0 and 255.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtAICPage.Text = "0";
                }
            }
        }

        private void TxtBurstTextChanged(object sender, TextChangedEventArgs e)
        {
            int i;
            // Accepts 1-256, and anything else resets to 1.
            if (SDS_NumUtils.TryParseIntOrHex(txtBurst.Text, out i))
            {
                if (i < 1 || i > 256)
                {
                    MessageBox.Show("The Page must be between 1 and 256.", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                    txtBurst.Text = "1";
                }
            }
        }

        /// <summary>
        /// Fills the book list with fixed decimal book numbers and selects the first, so reads
        /// start at book 0. Only called for AIC targets.
        /// </summary>
        private void InitializeBook()
        {

                cbAICBook.Items.Clear();
                cbAICBook.Items.Add("0");
                cbAICBook.Items.Add("20");
                cbAICBook.Items.Add("40");
                cbAICBook.Items.Add("60");
                cbAICBook.Items.Add("80");
                cbAICBook.Items.Add("82");
                cbAICBook.Items.Add("100");
                cbAICBook.Items.Add("120");
                cbAICBook.Items.Add("140");
                cbAICBook.Items.Add("160");
                cbAICBook.Items.Add("180");
                cbAICBook.Items.Add("200");
                cbAICBook.Items.Add("220");
                cbAICBook.Items.Add("240");
                


                cbAICBook.Visibility = Visibility.Visible;
                lbAICBook.Visibility = Visibility.Visible;
                cbAICBook.SelectedIndex = 0;

        }
        #endregion AICController

        /// <summary>
        /// Same key filter as MebTASDataKeyUp, applied to the AIC data box.
        /// </summary>
        private void MebAICDataKeyUp(object sender, KeyEventArgs e)
        {
            bool allowed = (Keyboard.Modifiers != ModifierKeys.None && Keyboard.Modifiers != ModifierKeys.Shift) ||
                ((e.Key == Key.Back) || (e.Key == Key.Delete) || (e.Key == Key.Insert) || (e.Key == Key.Down) || (e.Key == Key.Left) || (e.Key == Key.Right) || (e.Key == Key.Up) || (e.Key == Key.Tab) || (e.Key == Key.Next) ||
                (e.Key == Key.Prior) || (e.Key == Key.Return) || (e.Key == Key.Return) || (e.Key == Key.Escape) || (e.Key == Key.Home) || (e.Key == Key.End));
            if ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) && (e.Key < Key.A || e.Key > Key.F) && !allowed)
                e.Handled = true;
        }



		 		#region RegDump
        /// <summary>
        /// Starts a register dump from the GUI. fromScript is cleared so the dump runs on a
        /// BackgroundWorker unless the main form is in scripting mode.
        /// </summary>
        private void BtnRegisterDumpClick(object sender, RoutedEventArgs e)
        {

            firstTime = true;
            fromScript = false;
            // Burst is decimal or hex text, as the box accepts it. A value above 1 turns on
            // grouped output, and BurstCnt starts equal to Burst so the first register opens a group.
            Burst =  SDS_NumUtils.ParseIntOrHex32(txtBurst.Text);
            burstConst = Burst;
            if (Burst > 1)
            {
                bBurstMode = true;
                BurstCnt = Burst;
            }
            else
                bBurstMode = false;
            // For file output a save dialog picks the name. The default case covers index 0 and no
            // selection, both giving the CFG format, and cancelling the dialog dumps nothing.
            if (cbDestination.SelectedItem != null && cbDestination.SelectedItem.ToString() == "File")
            {
                var fileDialog = new System.Windows.Forms.SaveFileDialog();
                string format;
                switch (cbDumpFormat.SelectedIndex)
                {
                    default:
                        fileDialog.Filter = "Configuration (*.cfg)|*.cfg";
                        fileDialog.DefaultExt = "CFG";
                        fileDialog.Title = "Save path of the file to be exported";
                        format = "TI CFG";
                        break;
                    case 1:
                        fileDialog.Filter = "MTK (*.mtk)|*.mtk";
                        fileDialog.DefaultExt = "MTK";
                        fileDialog.Title = "Save path of the file to be exported";
                        format = "MTK";
                        break;
                    case 2:
                        fileDialog.Filter = ".h (*.h)|*.h";
                        fileDialog.DefaultExt = ".h";
                        fileDialog.Title = "Save path of the file to be exported";
                        format = ".h";
                        break;
                }

                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    DumpMemoryToFile(fileDialog.FileName, GetSelection(), format);
                }
            }
            else
            {
                // For the output window each index passes its own format; with no format selected
                // nothing is dumped.
                switch (cbDumpFormat.SelectedIndex)
                {
                    case 0:
                        DumpMemoryToOutputWindow(GetSelection(), "TI CFG");
                        break;
                    case 1:
                        DumpMemoryToOutputWindow(GetSelection(), "MTK");
                        break;
                    case 2:
                        DumpMemoryToOutputWindow(GetSelection(), ".h");
                        break;
                }
            }
        }

        /// <summary>
        /// Turns the selected list entry into the key TryGetSelectFile expects: 'ALL COEFFICIENTS',
        /// 'OTHER', or the uppercased .reg file name, so 'Gain.reg' gives 'GAIN.REG'.
        /// </summary>
        private string GetSelection()
        {
            switch (cbRDSelection.SelectedItem.ToString().ToUpper())
            {
                case ("ALL COEFFICIENTS"):
                    return ("ALL COEFFICIENTS");
                case ("OTHER..."):
                    return ("OTHER");
            }
            return cbRDSelection.SelectedItem.ToString().ToUpper();
        }

        /// <summary>
        /// Resolves the key to a .reg file and returns its non-blank lines. OTHER asks the user for
        /// a file and returns false on cancel, and any other key names a file in the target folder.
        /// A read error is reported and returns false with an empty list.
        /// </summary>
        private bool TryGetSelectFile(string file, out List<string> fileCommands)
        {
            fileCommands = new List<string>();
            try
            {
                if (file.ToUpper() == "OTHER")
                {
                    var OF1 = new OpenFileDialog
                    {
                        Filter = "Definition (*.reg)|*.reg",
                        DefaultExt = "REG",
                        Title = "Open register dump definition file."
                    };
                    if (OF1.ShowDialog() != true)
                        return false;
                    file = OF1.FileName;
                }
                else
                {
                    if (file.ToUpper() == "ALL COEFFICIENTS")
                        file = "All Coefficients.reg";
					// The key was uppercased by GetSelection; the default Windows file system
					// ignores case, so the uppercased name still finds the file.
					file = Path.Combine(targetDir, file);
                    
                }

                using (var sr = new StreamReader(file))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Trim() == "") continue;
                        fileCommands.Add(line);
                       
                    }
                }
                return true;
            }
            catch (Exception)
            {
                UpdateOutputWindow(string.Format("Failed reading file {0}", file), true);
            }
            return false;
        }

        /// <summary>
        /// Dumps the selected definition to fileName in the given format; nothing happens when the
        /// definition cannot be read.
        /// </summary>
        private void DumpMemoryToFile(string fileName, string selection, string format)
        {
            List<string> fileCommands;
            if (!TryGetSelectFile(selection, out fileCommands))
                return;

            DumpMemoryFromReg(fileCommands, fileName, format);
        }

        private void DumpMemoryToOutputWindow(string selection, string format)
        {
            List<string> fileCommands;
            if (!TryGetSelectFile(selection, out fileCommands))
                return;

            DumpMemoryFromReg(fileCommands, format);
        }
        /// <summary>
        /// File dump: wraps the commands in a MemoryDumpInfo marked for file output. If starting
        /// fails, the running flag is cleared and the error shown.
        /// </summary>
        private void DumpMemoryFromReg(List<string> fileCommand, string fileName, string format)
        {
            try
            {
                DumpMemoryStart(new MemoryDumpInfo(true, fileCommand, fileName, format));
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.SlVM.I2CProcessRunning = false;
                UpdateOutputWindow(ex.Message, true);
            }
        }

        /// <summary>
        /// Output-window dump: same as the overload above, with file output off and an empty file
        /// name.
        /// </summary>
        private void DumpMemoryFromReg(List<string> fileCommand, string format)
        {
            try
            {
                DumpMemoryStart(new MemoryDumpInfo(false, fileCommand, String.Empty, format));
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.SlVM.I2CProcessRunning = false;
                UpdateOutputWindow(ex.Message, true);
            }
        }

        /// <summary>
        /// Prepares and launches a dump. It marks the main form busy, sets the progress bar to one
        /// step per command line (DumpReg advances it once per line), runs disable.cfg from the
        /// target folder when present, opens the wait dialog, then starts DumpReg.
        /// BgWorkerCompleted undoes each of these and runs enable.cfg when present.
        /// </summary>
        private void DumpMemoryStart(MemoryDumpInfo mdi)
        {
            try
            {
                ControlConsoleGUI.MainForm.SlVM.I2CProcessRunning = true;
                pbMemoryDump.Visibility = Visibility.Visible;
                pbMemoryDump.Maximum = mdi.FileCommand.Count;
                pbMemoryDump.Value = 0;

                if (File.Exists(System.IO.Path.Combine(targetDir, "disable.cfg")))
                {
                    string[] disableData = File.ReadAllLines(System.IO.Path.Combine(targetDir, "disable.cfg"));
                    UpdateOutputWindow("Halting processor ...", false);
                    ControlConsoleGUI.MainForm.ConnectionHelper.CFGExecute(disableData);
                    UpdateOutputWindow("Processor halted.", false);
                }

                UpdateOutputWindow("Memory Dump Started...", false);

                ControlConsoleGUI.MainForm.StartWait("Memory Dump", "Dumping registers");

                StartBackgroundWorker(mdi);
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.SlVM.I2CProcessRunning = false;
                UpdateOutputWindow(ex.Message, true);
            }
        }
        
        /// <summary>
        /// In scripting mode, or for a dump a script asked for, the dump runs on the calling
        /// thread. Otherwise a new BackgroundWorker runs it, and DumpReg must then reach the UI
        /// only through the Dispatcher.
        /// </summary>
        private void StartBackgroundWorker(MemoryDumpInfo mdi)
        {
            // Completion is called directly here because no worker will raise RunWorkerCompleted.
            if (ControlConsoleGUI.MainForm.ScriptingMode || fromScript)
            {
                // Run the main function directly, in foreground
                DumpReg(mdi);

                this.BgWorkerCompleted(null, null);
                return;
            }
            // A new worker is made for each dump. RunWorkerCompleted is raised on the thread that
            // started it, here the UI thread, so BgWorkerCompleted may touch controls.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork +=
                new DoWorkEventHandler(BgWorkerDumpReg);

            bgWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(BgWorkerCompleted);

            // Begin the background operation
            bgWorker.RunWorkerAsync(mdi);

        }

        /// <summary>
        /// Writes the C header preamble for .h dumps. It defines a two-byte cfg_reg entry read
        /// either as offset/value or as command/param, three meta command codes and a commented
        /// example loop, and opens registers[], which DumpReg closes with '};'. In the example, a
        /// CFG_META_BURST entry with param 5 sends 5 bytes starting at the next entry and skips (5
        /// + 1) / 2 = 3 entries, matching how the formatters pair burst bytes.
        /// </summary>
        private void WriteHeadFileInfo(MemoryDumpInfo mdi)
        {
            OutputMemoryDump("typedef unsigned char cfg_u8;", mdi);
            OutputMemoryDump("typedef union {", mdi);
            OutputMemoryDump("    struct {", mdi);
            OutputMemoryDump("        cfg_u8 offset;", mdi);
            OutputMemoryDump("        cfg_u8 value;", mdi);
            OutputMemoryDump("    };", mdi);
            OutputMemoryDump("    struct {", mdi);
            OutputMemoryDump("        cfg_u8 command;", mdi);
            OutputMemoryDump("        cfg_u8 param;", mdi);
            OutputMemoryDump("    };", mdi);
            OutputMemoryDump("} cfg_reg;", mdi);
            OutputMemoryDump("", mdi);
            OutputMemoryDump("#define CFG_META_SWITCH (255)", mdi);
            OutputMemoryDump("#define CFG_META_DELAY  (254)", mdi);
            OutputMemoryDump("#define CFG_META_BURST  (253)", mdi);
            OutputMemoryDump("", mdi);
            OutputMemoryDump("/* Example C code */", mdi);
            OutputMemoryDump("/*", mdi);
            OutputMemoryDump("    // Externally implemented function that can write n-bytes to the device", mdi);
            // The note is added only when TargetNeedsIncrementBit is true for the current slave
            // address.
            if (Enums.TargetNeedsIncrementBit(I2CHandler.I2C.GetSlaveAddress()))
            {
                OutputMemoryDump("    // PCM51xx and TAS5766 targets require the high bit (0x80) of the I2C register to be set on multiple writes.", mdi);
                OutputMemoryDump("    // Refer to the device data sheet for more information.", mdi);
            }
            OutputMemoryDump("    extern int i2c_write(unsigned char *data, int n);", mdi);
            OutputMemoryDump("    // Externally implemented function that delays execution by n milliseconds", mdi);
            OutputMemoryDump("    extern int delay(int n);", mdi);
            OutputMemoryDump("    // Example implementation.  Call like:", mdi);
            OutputMemoryDump("    //     transmit_registers(registers, sizeof(registers)/sizeof(registers[0]));", mdi);
            OutputMemoryDump("    void transmit_registers(cfg_reg *r, int n)", mdi);
            OutputMemoryDump("    {", mdi);
            OutputMemoryDump("        int i = 0;", mdi);
            OutputMemoryDump("        while (i < n) {", mdi);
            OutputMemoryDump("            switch (r[i].command) {", mdi);
            OutputMemoryDump("            case CFG_META_SWITCH:", mdi);
            OutputMemoryDump("                // Used in legacy applications.  Ignored here.", mdi);
            OutputMemoryDump("                break;", mdi);
            OutputMemoryDump("            case CFG_META_DELAY:", mdi);
            OutputMemoryDump("                delay(r[i].param);", mdi);
            OutputMemoryDump("                break;", mdi);
            OutputMemoryDump("            case CFG_META_BURST:", mdi);
            OutputMemoryDump("                i2c_write((unsigned char *)&r[i+1], r[i].param);", mdi);
            OutputMemoryDump("                i += (r[i].param + 1)/2;", mdi);
            OutputMemoryDump("                break;", mdi);
            OutputMemoryDump("            default:", mdi);
            OutputMemoryDump("                i2c_write((unsigned char *)&r[i], 2);", mdi);
            OutputMemoryDump("                break;", mdi);
            OutputMemoryDump("            }", mdi);
            OutputMemoryDump("            i++;", mdi);
            OutputMemoryDump("        }", mdi);
            OutputMemoryDump("    }", mdi);
            OutputMemoryDump(" */", mdi);
            OutputMemoryDump("", mdi);
            OutputMemoryDump("cfg_reg registers[] = {", mdi);
        }

        private bool IsOdd(int num)
        {
            return !(num%2 == 0);
        }



        /// <summary>
        /// Worker entry point. The MemoryDumpInfo comes from RunWorkerAsync, and a null or
        /// wrong-type argument makes DumpReg return at once.
        /// </summary>
        private void BgWorkerDumpReg(object sender, DoWorkEventArgs e)
        {
            var mdi = e.Argument as MemoryDumpInfo;
            DumpReg(mdi);
        }
 
        /// <summary>
        /// Walks the definition lines in order and writes one formatted output line per register,
        /// or per group in bursts. Matching lines with data XX read the device, other data is
        /// formatted as given without touching the device, and non-matching lines are copied
        /// through. Errors are reported with the line's 1-based position in FileCommand and the
        /// dump moves on. I2C logging is switched off for the dump and restored at the end, so dump
        /// traffic is not logged.
        /// </summary>
        private void DumpReg(MemoryDumpInfo mdi)
        {
            if (mdi == null) return;

            string componentString = propAccess.GetFrameworkComponent();
            Enums.USBType type = Enums.USBTypeFromString(propAccess.GetPropertyValue(componentString, "USBType"));
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
            string sTargetType = propAccess.GetPropertyValue(componentString, "TargetType");
            this.I2CHandler.I2C = ConfigFactory.GetII2C(type, i2cDefault, deviceString);
            bool logging = this.I2CHandler.I2C.I2CLogging;
            if(logging) this.I2CHandler.I2C.I2CLogging = false;
            
            // The header comes first: the C preamble for .h, or, for CFG, a comment note when the
            // target needs the increment bit.
            if (mdi.Format == ".h")
                WriteHeadFileInfo(mdi);
            else if (mdi.Format == "TI CFG" && Enums.TargetNeedsIncrementBit(I2CHandler.I2C.GetSlaveAddress()))
            {
                OutputMemoryDump("#PCM51xx and TAS5766 targets require the high bit (0x80) of the I2C register to be set on multiple writes.", mdi);
                OutputMemoryDump("#Refer to the device data sheet for more information.", mdi);
            }

            string cmd;

            // AIC branch: '#' starts a comment, book and page come from the line, and reads are
            // always one byte per register.
            if (Enums.TargetTypeFromString(sTargetType) == Enums.TargetType.AIC)
            {
                

                int line = 0;
                // Book and page start at 0 for each dump. A book or page given on a line stays in
                // effect for later lines that omit it.
                this.I2CHandler.SetAICMemoryBook(0);
                this.I2CHandler.SetAICMemoryPage(0);
                foreach (string str in mdi.FileCommand)
                {
                    // Burst may have been shrunk for the previous line's short final group, so
                    // each line starts again from the requested size.
                    Burst = burstConst;
                    // On a worker thread the progress bar must be updated through the Dispatcher.
                    if (!this.Dispatcher.CheckAccess())
                    {
                        this.Dispatcher.Invoke(new Action(() => UpdateProgressBar()));
                    }
                    else
                    {
                        UpdateProgressBar();
                    }

                    line++;
                    if (str.StartsWith("#"))
                    {
                        string newLine = str;
                        if (mdi.Format == ".h")
                        {
                           // In C header output a '#' comment becomes a '//' comment, so '#gain'
                           // becomes '//gain'.
                           newLine = "//" + str.Remove(0,1);
                        }
                        OutputMemoryDump(newLine, mdi);
                        continue;
                    }

                    if (str.Trim() == "") continue;

                   {

                        try
                        {
                            Match myMatch = xCmdConfig.Match(str);

                            if (myMatch.Success)
                            {

                                // A malformed book or page skips the whole line with an error.
                                string strBook = (myMatch.Groups["book"]).ToString();
                                if (!String.IsNullOrEmpty(strBook))
                                {
                                    int book;
                                    if (!SDS_NumUtils.TryParseIntOrHex(strBook, out book))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Book is not in the correct format"), true);
                                        continue;
                                    }
                                    this.I2CHandler.SetAICMemoryBook(book);
                                }

                                string strPage = (myMatch.Groups["page"]).ToString();
                                if (!String.IsNullOrEmpty(strPage))
                                {
                                
                                    int page;
                                    if (!SDS_NumUtils.TryParseIntOrHex(strPage, out page))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Page is not in the correct format"), true);
                                        continue;
                                    }

                                    this.I2CHandler.SetAICMemoryPage(page);
                                }
                                var strRead = (myMatch.Groups["address"]).ToString();
                                var strData = (myMatch.Groups["data"]).ToString();

                                int beginReg;
                                int endReg;
                                // An address such as '0x10-0x12' is split into begin and end; a
                                // single address gives a one-register range.
                                if (strRead.Contains("-"))
                                {
                                    var strAddrSplitList = strRead.Split('-');

                                    if (!SDS_NumUtils.TryParseIntOrHex(strAddrSplitList[0], out beginReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                    if (!SDS_NumUtils.TryParseIntOrHex(strAddrSplitList[1], out endReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (!SDS_NumUtils.TryParseIntOrHex(strRead, out beginReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                    endReg = beginReg;
                                }

                                // An end below the begin makes this loop run zero times, so the
                                // line produces nothing.
                                for (var cnt = beginReg; cnt <= endReg; cnt++)
                                {
                                    if (strData.ToUpper() == "XX")
                                    {
                                        var tempData = new byte[1];
                                        this.I2CHandler.I2C.Read((byte)cnt, 1, ref tempData);
                                        bool finish = (cnt == endReg);
                                        if (cnt !=  endReg || bBurstMode)
                                        {
                                            if (!bBurstMode)
                                                cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, false,0);
                                            else
                                            {
                                                // A group opens when BurstCnt equals Burst. With at
                                                // least Burst registers left it opens a full group,
                                                // with one left it writes a plain line, and
                                                // otherwise Burst and BurstCnt shrink to the number
                                                // left. For burst 4 over 0x10-0x15 in CFG, the
                                                // output is 'w .. 10 ..' and three '>' lines, then
                                                // 'w .. 14 ..' and one '>' line.
                                                if (BurstCnt == Burst)
                                                {
                                                    int num = endReg - cnt + 1;
                                                    if (num >= Burst)
                                                        cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, true,Burst);
                                                    else
                                                    {
                                                        if(num == 1)
                                                            cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, false,0);            
                                                        else
                                                        {

                                                            BurstCnt = num;
                                                            Burst = num;
                                                            cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, true,num); 
                                                        }
                                                    }
                                                }
                                                    
                                                else
                                                    cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, true, 0);
                                            }
                                        }
                                        else
                                        {
                                            cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, false, 0);
                                        }
                                        // In C header bursts the formatter returns an empty string
                                        // while it holds a byte to pair, so nothing is written for
                                        // that register.
                                        if (!string.IsNullOrEmpty(cmd))
                                            OutputMemoryDump(cmd, mdi);
                                        
                                    }
                                    else
                                    {
                                        // Non-XX data is not sent to the device. It is parsed as a
                                        // single value and formatted as a plain write line for
                                        // each register in the range.
                                        int writeByte;
                                        if (!SDS_NumUtils.TryParseIntOrHex(strData, out writeByte))
                                        {
                                            UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Data is not in the correct format"), true);
                                            continue;
                                        }
                                        else
                                        {
                                            bool finish = (cnt == endReg);
                                            cmd = GetStringFromFormat(mdi.Format, cnt, writeByte, type, finish, false, 0,null);
                                            if (!string.IsNullOrEmpty(cmd))
                                                OutputMemoryDump(cmd, mdi);

                                            
                                        }
                                    }
                                }
                            }

                            else
                            {
                                // Lines that do not match the pattern are copied through, prefixed
                                // with '//' in C header output.
                                string newLine = str;
                                if (mdi.Format == ".h")
                                {
                                    newLine = string.Format("//{0}",str);
                                }
                                OutputMemoryDump(newLine, mdi);
                            }
                        }
                        catch (Exception ex)
                        {
                            UpdateOutputWindow(string.Format("Exception on line {0} - {1} ", line, ex.Message), true);
                        }
                    }
                }
            }
            else
            {
                // Non-AIC branch: '!' starts a comment, and read lengths come from the address
                // table except on page 0.
                int line = 0;
                bool page0 = false;
                // The three checkbox devices start each dump on page 0, where every register is
                // read as one byte.
                if (deviceString == "TAS5739" || deviceString == "TAS5735" || deviceString == "TAS5745")
                {
                    page0 = true;
                    this.I2CHandler.SetMemoryPage((byte)0);

                }
                foreach (string str in mdi.FileCommand)
                {
                    if (!this.Dispatcher.CheckAccess())
                    {
                        this.Dispatcher.Invoke(new Action(() => UpdateProgressBar()));
                    }
                    else
                    {
                        UpdateProgressBar();
                    }

                    line++;
                    if (str.StartsWith("!"))
                    {
                        string newLine = str;
                        if (mdi.Format == ".h")
                        {
                           newLine = "//" + str.Remove(0,1);
                        }
                        OutputMemoryDump(newLine, mdi);
                        continue;
                    }

                    if (str.Trim() == "") continue;

                   {

                        try
                        {
                            Match myMatch = xCmdConfig.Match(str);

                            if (myMatch.Success)
                            {                            
                                // Only these devices honour the page field, and only pages 0 and
                                // 1; other devices ignore book and page entirely.
                                if (deviceString == "TAS5739" || deviceString == "TAS5735" || deviceString == "TAS5745")
                                {
                                    string strPage = (myMatch.Groups["page"]).ToString();
                                    if (!String.IsNullOrEmpty(strPage))
                                    {
                                    
                                        int page;
                                        if (!SDS_NumUtils.TryParseIntOrHex(strPage, out page))
                                        {
                                            UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Page is not in the correct format"), true);
                                            continue;
                                        }
                                        if (page == 0)
                                        {
                                            page0 = true;
                                        }
                                        else if (page == 1)
                                        {
                                            page0 = false;
                                        }
                                        else
                                        {
                                            UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Only page 0 and 1 are supported"), true);
                                            continue;
                                        }
                                        this.I2CHandler.SetMemoryPage((byte)page);
                                    }
                                }
                                
                                var strRead = (myMatch.Groups["address"]).ToString();
                                var strData = (myMatch.Groups["data"]).ToString();

                                int beginReg;
                                int endReg;
                                if (strRead.Contains("-"))
                                {
                                    var strAddrSplitList = strRead.Split('-');

                                    if (!SDS_NumUtils.TryParseIntOrHex(strAddrSplitList[0], out beginReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                    if (!SDS_NumUtils.TryParseIntOrHex(strAddrSplitList[1], out endReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                }
                                else
                                {
                                    if (!SDS_NumUtils.TryParseIntOrHex(strRead, out beginReg))
                                    {
                                        UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line, "Address is not in the correct format"), true);
                                        continue;
                                    }
                                    endReg = beginReg;
                                }

                                for (var cnt = beginReg; cnt <= endReg; cnt++)
                                {
                                    if (strData.ToUpper() == "XX")
                                    {
                                        
                                        int len;
                                        // On page 0 every read is one byte; elsewhere the byte
                                        // count comes from the address table entry for the
                                        // register.
                                        if (page0) //always have length 1
                                            len = 1;
                                        else
                                            len = (int)ParseDecimalOrHexValue(i2CAddressTable[cnt].ToString(CultureInfo.InvariantCulture));
                                        
                                        var tempData = new byte[len];
                                        this.I2CHandler.I2C.Read((byte)cnt, len, ref tempData);
                                        bool finish = (cnt == endReg);
                                        cmd = GetStringFromFormat(mdi, cnt, tempData, type, this.I2CHandler.I2C.GetSlaveAddress(), finish, false, 0);
                                        if (!string.IsNullOrEmpty(cmd))
                                            OutputMemoryDump(cmd, mdi);

                                    }
                                    else
                                    {
                                        // Data may list several values, such as '0x20 = 01 02 03
                                        // 04', and Split with a null separator splits on
                                        // whitespace. A single value that does not parse is an
                                        // error. Several values pass even though the whole string
                                        // does not parse as one number, because the formatter then
                                        // uses the split values.
                                        string[] strs = strData.Split((char[])null);
                                        int writeByte;
                                        bool parsed = SDS_NumUtils.TryParseIntOrHex(strData, out writeByte);
                                        if (strs.Length == 1 && !parsed)
                                        {
                                            UpdateOutputWindow(string.Format("Error on line {0} - {1} ", line,
                                                                             "Data is not in the correct format"), true);
                                            continue;
                                        }
                                        else
                                        {
                                            bool finish = (cnt == endReg);
                                            cmd = GetStringFromFormat(mdi.Format, cnt, writeByte, type, finish, false, 0, strs);
                                            if (!string.IsNullOrEmpty(cmd))
                                                OutputMemoryDump(cmd, mdi);

                                        }
                                    }
                                }

                            }

                            else
                            {
                                
                                // Non-matching lines are copied through unchanged, even in C
                                // header output.
                                OutputMemoryDump(str, mdi);
                                
                            }
                        }

                        catch (Exception ex)
                        {
                            UpdateOutputWindow(string.Format("Exception on line {0} - {1} ", line, ex.Message), true);
                        }

                    }
                }
            }
            // Closes the registers[] array opened by WriteHeadFileInfo.
            if (mdi.Format == ".h")
                OutputMemoryDump("};", mdi);
            // Restores the logging state saved at the start.
            this.I2CHandler.I2C.I2CLogging = logging;
        }

        /// <summary>
        /// Formats one read result. For the USBHID adapter each call handles one byte and may join
        /// a burst. A CFG burst opens with a 'w slave addr data' line and continues with '&gt;
        /// data' lines, while a C header burst emits a CFG_META_BURST entry and then pairs bytes
        /// into entries, holding an odd byte in hData. Other adapters format all bytes of a read in
        /// one line. BurstCnt and hData change as side effects, so calls must come in register
        /// order.
        /// </summary>
        private string GetStringFromFormat(MemoryDumpInfo mdi, int address, byte[] data, Enums.USBType usbType, int slaveAddress, bool finish, bool bBurst, int range)
        {
            int range1;
            string str;
            switch (usbType)
            {
                case Enums.USBType.USBHID:
                    {
                        if (mdi.Format == "MTK")
                        {
                            // aud.io.adac.aw line with the slave address and register as two hex
                            // digits, then the byte, such as 'aud.io.adac.aw 98 10 0x0A'.
                            return string.Format("{0} {1:X2} {2:X2} {3}", "aud.io.adac.aw", slaveAddress, address, string.Format("0x{0}", data[0].ToString("X").PadLeft(2, '0')));
                        }
                        if (mdi.Format == "TI CFG")
                        {
                            // A plain line when burst is off for the dump or for this call, such
                            // as 'w 98 10 0A'.
                            if (!bBurstMode || !bBurst)
                                return string.Format("{0} {1:X2} {2:X2} {3}", "w", slaveAddress, address, data[0].ToString("X").PadLeft(2, '0'));
                            else
                            {
                                // The group's first register (BurstCnt equals Burst), or a call
                                // whose range equals the countdown, writes a full 'w' line; only
                                // the first case counts down.
                                if (BurstCnt == Burst || range == BurstCnt)
                                {
                                    if (BurstCnt == Burst) BurstCnt -= 1;
                                    return string.Format("{0} {1:X2} {2:X2} {3}", "w", slaveAddress, address, data[0].ToString("X").PadLeft(2, '0'));
                                }
                                // Later registers write '> data'. The countdown resets to
                                // burstConst after the group's last register or the range's last
                                // register.
                                if (BurstCnt == 1 || finish)
                                    BurstCnt = burstConst;
                                else
                                    BurstCnt -= 1;
                                return string.Format("> {0}", data[0].ToString("X").PadLeft(2, '0'));

                            }
                        }
                        if (!bBurstMode || !bBurst)
                            return string.Format("    {{ 0x{0:X2}, 0x{1} }},", address, data[0].ToString("X").PadLeft(2, '0'));
                        else
                        {
                            // Opens a C header burst. The count is BurstCnt after the decrement
                            // plus 2, that is the group size plus 1 for the address byte: burst 4
                            // gives BurstCnt 3 and count 0x05, followed by the entry {address,
                            // first byte}.
                            if (range > 0) // burst
                            {
                                BurstCnt -= 1;
                                range1 = BurstCnt + 2;
                                return string.Format("    {{ CFG_META_BURST, 0x{0} }},\r\n        {{ 0x{1:X2}, 0x{2} }},",
                                                     range1.ToString("X2"), address, data[0].ToString("X").PadLeft(2, '0'));
                            }
                            else
                            {
                                // The last byte of a group or range closes the entry, paired with
                                // a held byte or alone with 0x00 padding. Continuing the burst-4
                                // example, bytes b, c, d give an empty return holding b, then {b,
                                // c}, then {d, 0x00}.
                                if (BurstCnt == 1 || finish)
                                {
                                    BurstCnt = burstConst;
                                    if (String.IsNullOrEmpty(hData))
                                        str = string.Format("        {{ 0x{0}, 0x00 }},", data[0].ToString("X").PadLeft(2, '0'));
                                    else
                                    {
                                        str = string.Format("        {{ {0}, 0x{1} }},", hData, data[0].ToString("X").PadLeft(2, '0'));
                                        hData = "";
                                    }
                                    return str;
                                }

                                if (String.IsNullOrEmpty(hData))
                                {
                                    BurstCnt -= 1;
                                    hData = string.Format("0x{0}", data[0].ToString("X").PadLeft(2, '0'));
                                    return "";
                                }
                                else
                                {
                                    BurstCnt -= 1;
                                    str = string.Format("        {{ {0}, 0x{1} }},", hData, data[0].ToString("X").PadLeft(2, '0'));
                                    hData = "";
                                    return str;
                                }
                            }
                        }
                        
                    }
                // Other adapters: a read may return several bytes, and all of them go on one line.
                default:
                    {
                        if (mdi.Format == "MTK")
                        {
                            // All bytes run together after one 0x, so bytes 12 34 at register 0x10
                            // give 'aud.io.adac.aw 0x10 0x1234'.
                            return string.Format("{0}{1} {2}", "aud.io.adac.aw ", string.Format("0x{0}", address.ToString("X").PadLeft(2, '0')), BitToHex(data));

                        }
                        if (mdi.Format == "TI CFG")
                        {
                            // For example, bytes 12 34 at register 0x10 give 'X10 12 34'.
                            return string.Format("{0}{1} {2}", "X", address.ToString("X").PadLeft(2, '0'), BitConverter.ToString(data).Replace('-', ' '));
                        }
                        if (data.Length == 1)
                        {
                            return string.Format("    {{ 0x{0:X2}, 0x{1} }},", address, data[0].ToString("X").PadLeft(2, '0'));
                        }
                        else
                        {
                            // Multi-byte C header output. It writes a CFG_META_BURST entry with
                            // count equal to the data length + 1 (for the address byte), then
                            // {address, first byte}, then pairs, padding an odd last byte with
                            // 0x00. Four bytes a b c d at 0x10 give count 0x05 and {0x10, a}, {b,
                            // c}, {d, 0x00}.
                            int plus = data.Length + 1;
                            string reg = string.Format("    {{ CFG_META_BURST, 0x{0} }},\n", plus.ToString("X2"));
                            for (int i = 0; i < data.Length; i++)
                            {
                                if (i == 0)
                                {
                                    reg += string.Format("        {{ {0}, 0x{1} }},\n", string.Format("0x{0}", address.ToString("X").PadLeft(2, '0')), data[i].ToString("X").PadLeft(2, '0'));
                                }
                                else
                                {
                                    if ((i + 2) < (data.Length))
                                    {
                                        // data[++i] consumes the second byte of the pair, so the
                                        // loop's own i++ moves on to the next pair.
                                        reg += string.Format("        {{ 0x{0}, 0x{1} }},\n", data[i].ToString("X").PadLeft(2, '0'), data[++i].ToString("X").PadLeft(2, '0'));
                                    }
                                    else if ((i + 2) == data.Length)
                                    {
                                        reg += string.Format("        {{ 0x{0}, 0x{1} }},", data[i].ToString("X").PadLeft(2, '0'), data[++i].ToString("X").PadLeft(2, '0'));
                                    }
                                    else
                                    {
                                        reg += string.Format("        {{ 0x{0}, 0x00 }},", data[i].ToString("X").PadLeft(2, '0'));
                                    }
                                }
                            }
                            return reg;
                        }
                    }
            }


        }
        
        /// <summary>
        /// Formats a value taken from the definition line rather than read from the device, using
        /// the same layouts as the byte-array overload. The slave address comes from I2CHandler and
        /// is written as lowercase hex. For non-USBHID adapters, arrValues holds the line's
        /// whitespace-separated values and takes the place of data; null means the single value in
        /// data.
        /// </summary>
        private string GetStringFromFormat(string format, int address, int data, Enums.USBType usbType, bool finish, bool bBurst, int range, string[] arrValues)
        {
            int range1;
            string str;
            int i;
            switch (usbType)
            {
                case  Enums.USBType.USBHID:
                    {
                        if (format == "MTK")
                        {
                            // For example, slave 0x98, register 0x10 and data 0x0A give
                            // 'aud.io.adac.aw 98 0x10 0x0A'.
                            return string.Format("{0} {1:x2} {2} {3}", "aud.io.adac.aw", I2CHandler.I2C.GetSlaveAddress(), string.Format("0x{0}", address.ToString("X").PadLeft(2, '0')), string.Format("0x{0}", data.ToString("X").PadLeft(2, '0')));

                        }
                        if (format == "TI CFG")
                        {
                            if (!bBurstMode || !bBurst)
                                return string.Format("{0} {1:x2} {2} {3}", "w", I2CHandler.I2C.GetSlaveAddress(), address.ToString("X").PadLeft(2, '0'), data.ToString("X").PadLeft(2, '0'));
                            else
                            {
                                if (BurstCnt == Burst || range ==  BurstCnt)
                                {
                                    BurstCnt -= 1;
                                    if (finish)
                                        return string.Format("{0} {1:x2} {2} {3}", "w", I2CHandler.I2C.GetSlaveAddress(), address.ToString("X").PadLeft(2, '0'), data.ToString("X").PadLeft(2, '0'));

                                    return string.Format("{0} {1:x2} {2} {3}", "w", I2CHandler.I2C.GetSlaveAddress(), address.ToString("X").PadLeft(2, '0'), data.ToString("X").PadLeft(2, '0'));
                                }
                                
                                // Unlike the byte-array overload, the countdown here resets to
                                // Burst rather than burstConst.
                                if (BurstCnt == 1 || finish)
                                    BurstCnt = Burst;
                                else
                                    BurstCnt -= 1;
                                
                                return string.Format("> {0}", data.ToString("X").PadLeft(2, '0'));

                            }
                        }

                        if (!bBurstMode || !bBurst)
                            return string.Format("    {{ 0x{0:X2}, 0x{1} }},", address, data.ToString("X").PadLeft(2, '0'));
                        else
                        {
                            if (range > 0) // burst
                            {
                                BurstCnt -= 1;
                                range1 = BurstCnt + 2;
                                return string.Format("    {{ CFG_META_BURST, 0x{0} }},\r\n        {{ 0x{1:X2}, 0x{2} }},",
                                                     range1.ToString("X2"), address, data.ToString("X").PadLeft(2, '0'));
                            }
                            else
                            {
                                if (BurstCnt == 1 || finish)
                                {
                                    BurstCnt = Burst;
                                    if (String.IsNullOrEmpty(hData))
                                        str = string.Format("        {{ 0x{0}, 0x00 }},", data.ToString("X").PadLeft(2, '0'));
                                    else
                                    {
                                        str = string.Format("        {{ {0}, 0x{1} }},", hData, data.ToString("X").PadLeft(2, '0'));
                                        hData = "";
                                    }
                                    return str;
                                }

                                if (String.IsNullOrEmpty(hData))
                                {
                                    BurstCnt -= 1;
                                    hData = string.Format("0x{0}", data.ToString("X").PadLeft(2, '0'));
                                    return "";
                                }
                                else
                                {
                                    BurstCnt -= 1;
                                    str = string.Format("        {{ {0}, 0x{1} }},", hData, data.ToString("X").PadLeft(2, '0'));
                                    hData = "";
                                    return str;
                                }
                            }
                        }
                    }
                default:
                    {
                        if (format == "MTK")
                        {
                            str = string.Format("{0}{1}", "aud.io.adac.aw ", string.Format("0x{0}", address.ToString("X").PadLeft(2, '0')));
                            // Null arrValues means one value. Otherwise each value is appended
                            // with a 0x prefix, so '01 02' at 0x20 gives 'aud.io.adac.aw 0x20 0x01
                            // 0x02'.
                            if (arrValues == null)
                                return string.Format("{0} {1}", str, string.Format("0x{0}", data.ToString("X").PadLeft(2, '0')));
                            
                            for (i = 0; i < arrValues.Length; i++)
                            {
                                str = string.Format("{0} {1}", str, string.Format("0x{0}", arrValues[i].ToUpper()));
                            }
                            return str;

                        }
                        if (format == "TI CFG")
                        {
                            
                            // CFG line: 'X' and the register, followed by each value uppercased
                            // after a space.
                            str = string.Format("{0}{1} ", "X", address.ToString("X").PadLeft(2, '0'));
                            if (arrValues == null)
                                return string.Format("{0}{1}", str, data.ToString("X").PadLeft(2, '0'));

                            for (i = 0; i < arrValues.Length; i++)
                            {
                                str = string.Format("{0} {1}", str, string.Format("{0}", arrValues[i].ToUpper()));
                            }
                            return str;
                        }

                        if (arrValues == null)
                            return string.Format("    {{ 0x{0:X2}, 0x{1} }},", address, data.ToString("X").PadLeft(2, '0'));
                        
                        // C header burst from listed values. The count is the number of values +
                        // 1, the first value pairs with the address, the rest pair up, and an odd
                        // last value gets 0x00. Values 01 02 03 04 at 0x20 give count 0x05 and
                        // {0x20, 0x01}, {0x02, 0x03}, {0x04, 0x00}.
                        range1 = arrValues.Length + 1;
                        str = string.Format(
                            "    {{ CFG_META_BURST, 0x{0} }},\n" +
                            "        {{ 0x{1:X2}, 0x{2} }},\n", range1.ToString("X2"), address, arrValues[0].ToUpper());

                        for (i = 1; i < arrValues.Length; i++)
                        {
                            if ((i + 1) == arrValues.Length)
                            {
                                return string.Format("{0}" +
                                                     "        {{ 0x{1}, 0x00 }},", str, arrValues[i]);
                            }
                            if ((i + 2) == arrValues.Length)
                            {
                               return string.Format("{0}" +
                                                 "        {{ 0x{1}, 0x{2} }},\n", str, arrValues[i].ToUpper(), arrValues[++i].ToUpper());
                            }
                            str = string.Format("{0}" +
                                                 "        {{ 0x{1}, 0x{2} }},\n", str, arrValues[i].ToUpper(), arrValues[++i].ToUpper());
                        }
                        return str;
                    }
            }
        }

        /// <summary>
        /// Joins the bytes as one hex number after '0x', so {0x12, 0x34} gives '0x1234'; an empty
        /// array gives '0x'.
        /// </summary>
        private string BitToHex(byte[] data)
        {
            string[] hexValuesSplit = BitConverter.ToString(data).Split('-');
            string result = "0x";

            return hexValuesSplit.Aggregate<string, string>(result, (current, hex) => current + hex);
        }

        /// <summary>
        /// Output the line from the memory dump to the mdi structure.  This gives the
        /// opportunity to send it to the OutputWindow or to a file.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="mdi"></param>
        private void OutputMemoryDump(string line, MemoryDumpInfo mdi)
        {

            // File output: the first line of a dump overwrites the file and later lines append,
            // with the file opened and closed for each line. Window output is marshalled to the UI
            // thread when called from the worker.
            if (mdi.IsToFile)
            {
                if (firstTime)
                {
                    StreamWriter sv = new StreamWriter(mdi.FileName);
                    sv.WriteLine(line);
                    sv.Close();

                }
                else
                {
                    StreamWriter sv = new StreamWriter(mdi.FileName, true);
                    sv.WriteLine(line);
                    sv.Close();
                }

            }
            else if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke((Action)(() => UpdateOutputWindow(line, false)));
            }
            else
            {
                UpdateOutputWindow(line, false);
            }

            // If there is logging to a tree level file, always include the information.
            if (!String.IsNullOrEmpty(OutputLogFile))
            {
                // Appends each line with a CRLF ending; SetOutputFile deleted any earlier log when
                // it named this file.
                File.AppendAllText(Path.GetFullPath(OutputLogFile), 
                	string.Format("{0}\r\n", line)
                	);
            }

            // Cleared after any line, so only the first line of a dump truncates the file.
            firstTime = false;
        }

        /// <summary>
        /// Finishes a dump on the UI thread. It hides the progress bar, clears the busy flag, runs
        /// enable.cfg from the target folder when present, and closes the wait dialog. It is called
        /// directly with null arguments after a synchronous dump.
        /// </summary>
        private void BgWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            pbMemoryDump.Visibility = Visibility.Collapsed;

            ControlConsoleGUI.MainForm.SlVM.I2CProcessRunning = false;
            UpdateOutputWindow("Memory Dump Finished", false);

            if (File.Exists(System.IO.Path.Combine(targetDir, "enable.cfg")))
            {
                string[] enableData = File.ReadAllLines(System.IO.Path.Combine(targetDir, "enable.cfg"));
                UpdateOutputWindow("Starting Processor ...", false);
                ControlConsoleGUI.MainForm.ConnectionHelper.CFGExecute(enableData);
                UpdateOutputWindow("Processor Started.", false);
            }

            ControlConsoleGUI.MainForm.StopWait();
            
        }

        #endregion RegDump

        #region General
        /// <summary>
        /// Enables the action buttons; the firmware and firmware ID buttons stay disabled in
        /// simulation mode.
        /// </summary>
        private void ActivateGui()
        {
            this.btnTASWrite.IsEnabled = true;
            this.btnTASRead.IsEnabled = true;
            this.btnRegisterDump.IsEnabled = true;
            this.btnExecuteCommand.IsEnabled = true;
            this.btnReadSampleRate.IsEnabled = true;
            this.btnWriteSampleRate.IsEnabled = true;
            this.cbTASI2CMode.IsEnabled = true;
            if (!ControlConsoleGUI.MainForm.SimulationMode)
            {
                this.btnFirmware.IsEnabled = true;
                this.btnEVMFwid.IsEnabled = true;
            }
            this.btnAICWrite.IsEnabled = true;
            this.btnAICRead.IsEnabled = true;


        }

        /// <summary>
        /// Disables every action button, including the firmware ones, until the next ActivateGui.
        /// </summary>
        public void DeactivateGui()
        {
            this.btnTASWrite.IsEnabled = false;
            this.btnTASRead.IsEnabled = false;
            this.btnRegisterDump.IsEnabled = false;
            this.btnExecuteCommand.IsEnabled = false;
            this.btnReadSampleRate.IsEnabled = false;
            this.btnWriteSampleRate.IsEnabled = false;
            this.cbTASI2CMode.IsEnabled = false;
            this.btnFirmware.IsEnabled = false;
            this.btnEVMFwid.IsEnabled = false;
            this.btnAICWrite.IsEnabled = false;
            this.btnAICRead.IsEnabled = false;



        }



        /// <summary>
        /// Prefixes the instance name and sends the message to the main form's error or message
        /// output, not to this tab's window.
        /// </summary>
        private void UpdateDemoGUIOutput(string message, bool error)
        {
            message = string.Format("{0} - {1}", this.InstanceName, message);
            if (string.IsNullOrEmpty(message)) return;
            if (error)
                ControlConsoleGUI.MainForm.PrintOutputError(message);
            else
                ControlConsoleGUI.MainForm.PrintOutputMessage(message);

        }

        #endregion General

        #region Sample Rate Stuff
        /// <summary>
        /// Shows the board's sample rate as text, such as '48kHz', unless the I2C object is in test
        /// mode. An unknown rate leaves the box empty.
        /// </summary>
        private void BtnReadSampleRateClick(object sender, RoutedEventArgs e)
        {

            
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");
            
            this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);

            if (!this.I2CHandler.I2C.TestMode)
            {
                this.txtReadSampleRate.Text = GetSampleRateTextFromInt((int)this.I2CHandler.I2C.GetBoardSamplingRate());
            }
        }

        /// <summary>
        /// Stores the selected rate's text as the SampleRate property; nothing is written to the
        /// device here.
        /// </summary>
        private void BtnWriteSampleRateClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue(propAccess.GetFrameworkComponent(), "SampleRate", cmbWriteSampleRate.SelectedItem.ToString());
        }

        /// <summary>
        /// Compares the value against each supported rate in turn and returns its label; no match
        /// gives an empty string.
        /// </summary>
        private static string GetSampleRateTextFromInt(int nSampleRate)
        {

            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate8) == nSampleRate) return "8kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate11) == nSampleRate) return "11kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate16) == nSampleRate) return "16kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate22) == nSampleRate) return "22kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate24) == nSampleRate) return "24kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate32) == nSampleRate) return "32kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate44) == nSampleRate) return "44.1kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate48) == nSampleRate) return "48kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate88) == nSampleRate) return "88.2kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate96) == nSampleRate) return "96kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate176) == nSampleRate) return "176.4kHz";
            if (SampleRateSupport.GetRateValue(SampleRateSupport.SampleRate.Rate192) == nSampleRate) return "192kHz";

            return "";
        }

        #endregion Sample Rate Stuff

        /// <summary>
        /// Replaces the clipboard content with its own text in plain-text form.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            
                Clipboard.SetText(Clipboard.GetText(), TextDataFormat.Text);
            
        }

        /// <summary>
        /// Saves the output window as RTF when the chosen name ends in .rtf, in any letter case,
        /// and as plain text otherwise.
        /// </summary>
        private void BtnSaveOuputClick(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "*.rtf"; // Default file extension
            dlg.Filter = "RTF Files (*.rtf)|*.rtf|TXT Files (*.txt)|*.txt"; // Filter files by extension
            if (dlg.ShowDialog() == true)
            {
                if (dlg.FileName.Length > 0)
                {
                    using (Stream fileStream = dlg.OpenFile())
                    {
                        TextRange documentTextRange = new TextRange(rtOutput.Document.ContentStart, rtOutput.Document.ContentEnd);
                        string extension = Path.GetExtension(dlg.FileName);
                        documentTextRange.Save(fileStream, extension != null && extension.ToLower() == ".rtf" ? DataFormats.Rtf : DataFormats.Text);

                    }
                }
            }
        }

        private void BtnClearOuputClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to clear the ouput?", "Clear Ouput", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                
                this.OutputParagraph.Inlines.Clear();
            }
        }
        /// <summary>
        /// Appends a line to the output window, red for errors and black otherwise, then scrolls to
        /// it and focuses the window. Errors are also appended to the main form's output file. From
        /// other threads it waits on Dispatcher.Invoke, so lines keep their order.
        /// </summary>
        private void UpdateOutputWindow(string message, bool error)
        {

            if (string.IsNullOrEmpty(message))
                return;
            if (!this.Dispatcher.CheckAccess())
            {

                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                    {
                        this.OutputParagraph.Inlines.Add(new Run(message) { Foreground = error ? Brushes.Red : Brushes.Black });
                        this.OutputParagraph.Inlines.Add(new LineBreak());
                        this.rtOutput.ScrollToEnd();
                        this.rtOutput.Focus();
                        if (error)
                        {
                            ControlConsoleGUI.MainForm.AppendToOutputFile(message);
                        }
                        return null;
                    }), null);
                return;
            }
            this.OutputParagraph.Inlines.Add(new Run(message) { Foreground = error ? Brushes.Red : Brushes.Black });
            this.OutputParagraph.Inlines.Add(new LineBreak());
            this.rtOutput.ScrollToEnd();
            this.rtOutput.Focus();
            if (error)
            {
                ControlConsoleGUI.MainForm.AppendToOutputFile(message);
            }

        }
        #region CommandBuffer
        /// <summary>
        /// Replaces the command buffer with the chosen file's text as one black run; only argument
        /// errors are caught here.
        /// </summary>
        private void BtnLoadCommandClick(object sender, RoutedEventArgs e)
        {
            
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "cfg";
            dlg.Filter = "I²C Command Files|*.cfg|All files|*.*";
            if (dlg.ShowDialog() == true)
            {
                string fileName = dlg.FileName;

                if (fileName.Trim().Length == 0 || !File.Exists(fileName))
                {
                    this.UpdateOutputWindow(string.Format("Please select a file to execute."), true);
                    return;
                }

                
                try
                {
                    string filename = Path.GetFileName(fileName);
                    this.UpdateOutputWindow(string.Format("Loading {0}...", filename), false);

                    string text = File.ReadAllText(fileName);
                    rtCommandBuffer.Document.Blocks.Clear();
                    Paragraph paragraph1 = new Paragraph();
                    Run run = new Run(text) { Name = "CommandBufferParagraph", Foreground = Brushes.Black }; ;
                    paragraph1.Inlines.Add(run);
                    rtCommandBuffer.Document.Blocks.Add(paragraph1);
                    UpdateOutputWindow("Command file loaded.", false);
                }
                catch (ArgumentException ex)
                {
                    this.UpdateDemoGUIOutput(ex.Message, true);
                }


            }
        }

        private void BtnSaveCommandClick(object sender, RoutedEventArgs e)
        {
            var dlg = new SaveFileDialog();
            dlg.DefaultExt = "*.rtf"; // Default file extension
            dlg.Filter = "RTF Files (*.rtf)|*.rtf|TXT Files (*.txt)|*.txt"; // Filter files by extension
            if (dlg.ShowDialog() == true)
            {
                if (dlg.FileName.Length > 0)
                {
                    using (Stream fileStream = dlg.OpenFile())
                    {
                        var documentTextRange = new TextRange(rtCommandBuffer.Document.ContentStart, rtCommandBuffer.Document.ContentEnd);
                        string extension = Path.GetExtension(dlg.FileName);
                        documentTextRange.Save(fileStream, extension != null && extension.ToLower() == ".rtf" ? DataFormats.Rtf : DataFormats.Text);
                    }
                }
            }
        }

        /// <summary>
        /// Splits the buffer into lines on CRLF, which TextRange.Text places between paragraphs,
        /// and runs them through the connection helper on a worker. The wait dialog closes on
        /// completion, and the catch only covers starting the worker.
        /// </summary>
        private void BtnExecuteCommandClick(object sender, RoutedEventArgs e)
        {
            string text = new TextRange(rtCommandBuffer.Document.ContentStart, rtCommandBuffer.Document.ContentEnd).Text;
            string[] lines = Regex.Split(text, "\r\n");
            ControlConsoleGUI.MainForm.StartWait("Executing", "Executing Configuration. Please wait...");
            try
            {
                var worker = new BackgroundWorker();
                worker.DoWork += (s, args) =>
                {
                    ControlConsoleGUI.MainForm.ConnectionHelper.CFGExecute(lines);
                };
                worker.RunWorkerCompleted += (s, args) =>
                {
                    ControlConsoleGUI.MainForm.StopWait();
                };
                worker.RunWorkerAsync();
            }
            catch (Exception)
            {
                ControlConsoleGUI.MainForm.StopWait();
            }
        }

        private void BtnClearCommandClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to clear the history?", "Clear History", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                this.BufferHistoryParagraph.Inlines.Clear();
            }
        }
        /// <summary>
        /// Advances the dump progress bar by one step from any thread.
        /// </summary>
        public void UpdateProgressBar()
        {
            if (!this.Dispatcher.CheckAccess())
            {

                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                    {
                        this.pbMemoryDump.Value += 1;
                        return null;
                    }), null);
                return;
            }
            this.pbMemoryDump.Value += 1;
        }
        /// <summary>
        /// Hides the dump progress bar from any thread.
        /// </summary>
        public void HideProgressBar()
        {
            if (!this.Dispatcher.CheckAccess())
            {

                this.Dispatcher.Invoke(
                    DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                    {
                        this.pbMemoryDump.Visibility = Visibility.Collapsed;
                        
                        return null;
                    }), null);
                return;
            }
            this.pbMemoryDump.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Ctrl+A with no other modifier selects from the start of the first block to the end of
        /// the last; other keys pass through.
        /// </summary>
        private void RtCommandBuffer_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Handled ctrl-A
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                TextPointer start = FdCommandBuffer.Blocks.FirstBlock.ContentStart;
                TextPointer end = FdCommandBuffer.Blocks.LastBlock.ContentEnd;
                rtCommandBuffer.Selection.Select(start, end);
                e.Handled =true;
            }
            
                    
        }

        /// <summary>
        /// Logs I2C traffic to the history window. 'S' events log the address as 'Sxx', and 'W'
        /// events log the write in the format chosen by logFormat, with AIC targets including the
        /// slave address. Other event kinds are not logged.
        /// </summary>
        private void I2CLoggingChange(object sender, LoggingChangeEventArgs data)
        {
            byte[] I2CData;
            if(data.ReadWrite.ToString(CultureInfo.InvariantCulture).ToUpper() == "S")
            {
                UpdateLoggingHistoryWindow(string.Format("S{0}", data.Address.ToString("X").PadLeft(2, '0')), false);
            }
            else if (data.ReadWrite.ToString(CultureInfo.InvariantCulture).ToUpper() == "W")
            {
                try
                {
                    // Copies the payload into a byte array for the formatters.
                    I2CData = new byte[data.Data.Length];
                    for (int i = 0; i < data.Data.Length; i++)
                    { I2CData[i] = (data.Data)[i]; }

                    string componentString = propAccess.GetFrameworkComponent();
                    string sTargetType = propAccess.GetPropertyValue(componentString, "TargetType");
                    if (sTargetType.ToUpper() == "AIC3XXX")
                    {
                        if (logFormat == "MTK")
                        {
                            UpdateLoggingHistoryWindow(string.Format("{0} {1:X2} {2} {3}", "aud.io.adac.aw",
                                this.I2CHandler.I2C.GetSlaveAddress(), string.Format("0x{0}", data.Address.ToString("X").PadLeft(2, '0')),
                                BitToHex(I2CData)), false);
                        }
                        else if (logFormat == "TI CFG")
                        {
                            // For example, a write of 01 02 to 0x10 on slave 0x98 gives 'w 98 10
                            // 01 02'.
                            UpdateLoggingHistoryWindow(string.Format("{0} {1:X2} {2} {3}", "w",
                                         this.I2CHandler.I2C.GetSlaveAddress(), data.Address.ToString("X").PadLeft(2, '0'),
                                         BitConverter.ToString(I2CData).Replace('-', ' ')), false);
                        }
                        else
                        {
                            UpdateLoggingHistoryWindow(string.Format("    {{ {0}, 0x{1} }},",
                                    string.Format("0x{0}", data.Address.ToString("X").PadLeft(2, '0')), BitToHex(I2CData)), false);
                        }

                    }
                    else
                    {
                        if (logFormat == "MTK")
                        {
                            UpdateLoggingHistoryWindow(string.Format("{0}{1} {2}", "aud.io.adac.aw ",
                                                                     string.Format("0x{0}", data.Address.ToString("X").PadLeft(2, '0')), BitToHex(I2CData)), false);

                        }
                        else if (logFormat == "TI CFG")
                        {
                        // For example, a write of 01 02 to 0x10 gives 'X10 01 02'.
                        UpdateLoggingHistoryWindow(string.Format("{0}{1} {2}", "X", 
                                data.Address.ToString("X2"),BitConverter.ToString(I2CData).Replace('-', ' ')), false);
                        }
                        else
                        {
                        UpdateLoggingHistoryWindow(string.Format("    {{ {0}, 0x{1} }},",
                            string.Format("0x{0}", data.Address.ToString("X").PadLeft(2, '0')), BitToHex(I2CData)), false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.UpdateDemoGUIOutput(ex.Message, true);

                }
            }
        }

        /// <summary>
        /// Appends a line to the history window. Off the UI thread it queues the update with
        /// BeginInvoke and returns without waiting.
        /// </summary>
        private void UpdateLoggingHistoryWindow(string message, bool error)
        {
            if (string.IsNullOrEmpty(message))
                return;
            if (!this.Dispatcher.CheckAccess())
            {
                
                this.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                    {
                        
                        this.BufferHistoryParagraph.Inlines.Add(new Run(message) { Foreground = error ? Brushes.Red : Brushes.Black });
                        this.BufferHistoryParagraph.Inlines.Add(new LineBreak());
                        this.rtBufferHistory.ScrollToEnd();
                        this.rtBufferHistory.Focus();
                        return null;
                    }), null);
                return;
            }
            this.BufferHistoryParagraph.Inlines.Add(new Run(message) { Foreground = error ? Brushes.Red : Brushes.Black });
            this.BufferHistoryParagraph.Inlines.Add(new LineBreak());
            this.rtBufferHistory.ScrollToEnd();
            this.rtBufferHistory.Focus();
         
        }

        /// <summary>
        /// Turns logging on for each I2C object the tab may use. That is one object per *.CCREG
        /// file in the target folder that the main form has a register list for, the USBHID and
        /// USB1020B objects with device 'None', and the current device when no register list
        /// matched it. Each object comes from ConfigFactory and gets I2CLoggingChange attached.
        /// CbI2CLoggingUnchecked walks the same set to turn logging off.
        /// </summary>
        private void CbI2CLoggingChecked(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            bool bDevice = false;
            // A separate handler holds each object in turn, so this tab's I2CHandler changes only
            // when the current device has to be added.
            II2CHandler i2cHandler = new II2CHandler();
            foreach (string file in Directory.GetFiles(targetDir, "*.CCREG"))
            {

                RegList reg = ControlConsoleGUI.MainForm.GetRegisterList(Path.GetFileName(file));
                if (reg != null)
                {
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(reg.USBType), (byte)reg.DefaultI2C, reg.DeviceType);
                    i2cHandler.I2C.I2CLogging = true;
                    i2cHandler.I2C.LoggingChange += I2CLoggingChange;
                    if (usbString == reg.USBType && deviceString == reg.DeviceType) bDevice = true;
                }
            }

            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.USBHID, i2cDefault, "None");
            i2cHandler.I2C.I2CLogging = true;
            i2cHandler.I2C.LoggingChange += I2CLoggingChange;
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.USB1020B, i2cDefault, "None");
            i2cHandler.I2C.I2CLogging = true;
            i2cHandler.I2C.LoggingChange += I2CLoggingChange;

            

            if (!bDevice)
            {
                this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
                this.I2CHandler.I2C.I2CLogging = true;
                this.I2CHandler.I2C.LoggingChange += I2CLoggingChange;
            }
        }

        /// <summary>
        /// Mirror of CbI2CLoggingChecked: disables logging and detaches the handler on the same set
        /// of I2C objects.
        /// </summary>
        private void CbI2CLoggingUnchecked(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            string usbString = propAccess.GetPropertyValue(componentString, "USBType");
            byte i2cDefault = (byte)Int32.Parse(propAccess.GetPropertyValue(componentString, "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue(componentString, "DeviceType");

            bool bDevice = false;
            II2CHandler i2cHandler = new II2CHandler();
            foreach (string file in Directory.GetFiles(targetDir, "*.CCREG"))
            {

                RegList reg = ControlConsoleGUI.MainForm.GetRegisterList(Path.GetFileName(file));
                if (reg != null)
                {
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(reg.USBType), (byte)reg.DefaultI2C, reg.DeviceType);
                    i2cHandler.I2C.I2CLogging = false;
                    i2cHandler.I2C.LoggingChange -= I2CLoggingChange;
                    if (usbString == reg.USBType && deviceString == reg.DeviceType) bDevice = true;
                }
            }

            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.USBHID, i2cDefault, "None");
            i2cHandler.I2C.I2CLogging = false;
            i2cHandler.I2C.LoggingChange -= I2CLoggingChange;
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.USB1020B, i2cDefault, "None");
            i2cHandler.I2C.I2CLogging = false;
            i2cHandler.I2C.LoggingChange -= I2CLoggingChange;

            if (!bDevice)
            {
                this.I2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbString), i2cDefault, deviceString);
                this.I2CHandler.I2C.I2CLogging = false;
                this.I2CHandler.I2C.LoggingChange -= I2CLoggingChange;
            }
        }


        #endregion CommandBuffer

        /// <summary>
        /// Keeps logFormat in step with the combo's selected value.
        /// </summary>
        private void CbFormatSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
                logFormat = comboBox.SelectedValue.ToString();
        }

        /// <summary>
        /// Opens the firmware ID popup modally, owned by the main form; the TabCall 'FWID' request
        /// reuses this handler.
        /// </summary>
        private void btnEVMFwid_Click(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            this.evmFwid = new EvmFwidPopup(this, this.propAccess, propAccess.GetPropertyValue(componentString, "DeviceType"))
            {
                Owner = ControlConsoleGUI.MainForm,
            };
            this.evmFwid.ShowDialog();
        }

        /// <summary>
        /// Opens the firmware popup modally, owned by the main form.
        /// </summary>
        private void btnFirmware_Click(object sender, RoutedEventArgs e)
        {
            string componentString = propAccess.GetFrameworkComponent();
            this.evmFirmware = new EvmFirmwarePopup(this, this.propAccess, propAccess.GetPropertyValue(componentString, "DeviceType"))
            {
                Owner = ControlConsoleGUI.MainForm,
            };
            this.evmFirmware.ShowDialog();            
        }

        /// <summary>
        /// The aud.io.adac.aw format has no burst form, so burst is forced to 1 and locked. Any
        /// other format re-enables burst only for AIC targets.
        /// </summary>
        private void cbDumpFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbDumpFormat.SelectedValue.ToString() == "MTK")
            {
                txtBurst.Text = "1";
                txtBurst.IsEnabled = false;
            }
            else
            {
                string componentString = propAccess.GetFrameworkComponent();
                if (propAccess.GetPropertyValue(componentString, "TargetType").ToUpper() == "AIC3XXX")
                {
                    txtBurst.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Clears the command buffer after confirmation and leaves one empty paragraph, so the
        /// document still has a first and last block for the Ctrl+A handler.
        /// </summary>
        private void btnCommandClear_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to clear the buffer?", "Clear Buffer", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) == MessageBoxResult.OK)
            {
                rtCommandBuffer.Document.Blocks.Clear();
                Paragraph paragraph1 = new Paragraph();
                Run run = new Run("") { Name = "CommandBufferParagraph", Foreground = Brushes.Black }; ;
                paragraph1.Inlines.Add(run);
                rtCommandBuffer.Document.Blocks.Add(paragraph1);
            }
        }

        #endregion I2C
    }

}
