/*
 * Scripted commands for the control console, reached by scripts as cc.{command}, pass work to
 * three collaborators: the Direct I²C tab for register access, the command window for output and
 * script runs, and the property store for component properties. Register reads and writes choose
 * an AIC path or a TAS path from the framework component's TargetType, or from the USB type in one
 * overload. Peek, Poke and the TAS writes build a fresh I2C handle through ConfigFactory from the
 * framework's USBType, DefaultI2C and DeviceType properties. Tab actions are sent by tab name and
 * command string, with a parameter object passed by ref that the tab may replace with a result.
 * Most failures are caught and printed, so scripts keep running and get an empty string or -1
 * back.
 */
#define TRACE
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using CalteZa.Common;
using CalteZa.Gde;
using static CalteZa.Common.Enums;
using System.Runtime.CompilerServices;

namespace ControlConsole
{
    /// <summary>
    /// Facade whose public methods are called from scripts. Output goes both to the command window
    /// and, through the Print helpers, to the main form's output file.
    /// </summary>
    public class ScriptingCC
    {
        #region Member data

        /// <summary>
        /// Tab that owns the I2C handler and the read, write and hex helpers used by the register
        /// commands.
        /// </summary>
        private readonly DirectI2CAccessTab ccGUI;
        private readonly ICommandWindowCC cmd;
        /// <summary>
        /// Component property store. It supplies the framework component's connection settings and
        /// backs the Get/SetProperty commands.
        /// </summary>
        private IPropertyAccess propAccess;
        /// <summary>
        /// Rebuilt on every MemoryDumpToString call, so a table from an earlier dump never carries
        /// over.
        /// </summary>
        private I2CAddressTable i2CAddressTable;
        /// <summary>
        /// Created lazily by MatlabSmartAmp on its first call. It stays null until then.
        /// </summary>
        private FilterDataWrapper matlab;
        private bool matlab_initialized = false;

        /// <summary>
        /// Opacity values that GetOpacityStatus maps to Enabled, Disabled and Hidden. They are
        /// compared exactly, so only these three values get a name.
        /// </summary>
        private const double OpEnable = 1.0;
        private const double OpDisable = 0.2;
        private const double OpHidden = 0.0;

        #endregion

        #region Constructor

        public ScriptingCC(DirectI2CAccessTab cc, ICommandWindowCC cmd, IPropertyAccess pAccess)
        {
            ccGUI = cc;
            this.cmd = cmd;
            propAccess = pAccess;

            // Any load failure is swallowed, so construction succeeds without the wrapper library.
            // The wrapper type is used only by MatlabSmartAmp.
            try
            {
                Assembly.LoadFrom("TargetLibrary\\PCM5151_SmartAmpv3\\DLLs\\FilterDataWrapper.dll");
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Scripting Commands

        /// <summary>
        /// The console copy gets a leading carriage return. The output file gets the raw text.
        /// PrintWarning follows the same pattern.
        /// </summary>
        public void PrintError(string error)
        {
            cmd.PrintCommandWindowStdErr("\r" + error);
            ControlConsoleGUI.MainForm.AppendToOutputFile(error);
        }

        public void PrintWarning(string warning)
        {
            cmd.PrintCommandWindowStdWarning("\r" + warning);
            ControlConsoleGUI.MainForm.AppendToOutputFile(warning);
        }

        /// <summary>
        /// Unlike the error and warning helpers, adds no carriage-return prefix.
        /// </summary>
        public void PrintMessage(string msg)
        {
            cmd.PrintCommandWindowOutput(msg);
            ControlConsoleGUI.MainForm.AppendToOutputFile(msg);
        }

        /// <summary>
        /// The command list is fixed text. A new public command shows up here only if a line is
        /// added for it.
        /// </summary>
        public void Help()
        {
            cmd.FlushOutput();
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("The following scripting commands are available as cc.{command}");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("Help()\t\t\t\t\t- Display this help");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("OpenCCDEF(fileName)\t\t\t- Open CCDEF File");
            cmd.PrintCommandWindowOutput("SaveCCDEF(fileName)\t\t\t- Save CCDEF File");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("GetTabNames()\t\t\t\t- Lists all of the tab names");
            cmd.PrintCommandWindowOutput("BeginUpdate(component)\t\t\t- Begins update for properties");
            cmd.PrintCommandWindowOutput("EndUpdate()\t\t\t\t- Ends update for all components");
            cmd.PrintCommandWindowOutput("GetProperty(component, prop)\t\t- Gets the property");
            cmd.PrintCommandWindowOutput("SetProperty(component, prop, val)\t\t- Sets the property");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("I2CRead(reg, length)\t\t\t- Read the specified I2C address");
            cmd.PrintCommandWindowOutput("I2CRead(page, reg, length)\t\t\t- Read the specified I2C address");
            cmd.PrintCommandWindowOutput("I2CRead(book, page, reg, length)\t\t- Read the specified I2C address");
            cmd.PrintCommandWindowOutput("I2CWrite(reg, length)\t\t\t- Write the specified I2C address");
            cmd.PrintCommandWindowOutput("I2CWrite(page, reg, length)\t\t\t- Write the specified I2C address");
            cmd.PrintCommandWindowOutput("I2CWrite(book, page, reg, length)\t\t- Write the specified I2C address");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("PrintMessage(message)\t\t\t- Prints a message");
            cmd.PrintCommandWindowOutput("PrintWarning(message)\t\t\t- Prints a warning message message in orange");
            cmd.PrintCommandWindowOutput("PrintError(message)\t\t\t- Prints an error message in red");
            cmd.PrintCommandWindowOutput("RunScript(path)\t\t\t\t- Runs the specified script");
            cmd.PrintCommandWindowOutput("SetWorkingDir(path)\t\t\t- Sets the working directory");
            cmd.PrintCommandWindowOutput("GetWorkingDir()\t\t\t\t- Gets the working directory");
            cmd.PrintCommandWindowOutput("RunCFGFile(path)\t\t\t\t- Runs the specified .cfg file");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("Peek(processor, memory, address)\t\t- Obtains value at specified location");
            cmd.PrintCommandWindowOutput("Poke(processor, memory, addr, value)\t- Places value at sepcified location");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("IsControlEnabled(control)\t\t\t- Checks to see whether a control is currently enabled");
            cmd.PrintCommandWindowOutput("GetStateOfAllControls()\t\t\t- Checks every control to see if it is in enabled");
            cmd.PrintCommandWindowOutput("OpenGUI(Tab, Component, GUI)\t\t- Open the GUI for the component on the tab");
            cmd.PrintCommandWindowOutput("CloseGUI(Tab)\t\t\t\t- Close all GUIs related to tab");
            cmd.PrintCommandWindowOutput("ApplyGUI(Tab, GUI)\t\t\t- Apply the settings of the GUI from the tab");
            cmd.PrintCommandWindowOutput("");
            cmd.PrintCommandWindowOutput("Connect(mode)\t\t\t\t- Connects to the selected mode. USE: usb, simulation/sim");
            cmd.PrintCommandWindowOutput("SelectTab(Tab)\t\t\t\t- Selects the current tab to be active");
        }

        /// <summary>
        /// Maps a processor name and a memory name to the memory select passed to the peeker.
        /// Example: ("miniDSP_D", "data") gives RAM_B. Matching is exact and case-sensitive. An
        /// unknown name throws ArgumentException, which Peek and Poke catch and print.
        /// </summary>
        private AICMemorySelect GetMemorySelect(string processor, string memory)
        {
            switch(processor)
            {
                case "miniDSP_A":
                    switch(memory)
                    {
                        case "coeff":
                            return AICMemorySelect.COEF_A;

                        case "data":
                            return AICMemorySelect.RAM_A;

                        case "instr":
                            return AICMemorySelect.INSTR_A;

                        default:
                            throw new ArgumentException(string.Format("The memory {0} does not exist", memory));
                    }

                case "miniDSP_D":
                    switch(memory)
                    {
                        case "coeff":
                            return AICMemorySelect.COEF_B;

                        case "data":
                            return AICMemorySelect.RAM_B;

                        case "instr":
                            return AICMemorySelect.INSTR_B;

                        default:
                            throw new ArgumentException(string.Format("The memory {0} does not exist", memory));
                    }

                default:
                    throw new ArgumentException(string.Format("The processor {0} does not exist", processor));
            }
        }

        /// <summary>
        /// Exact equality means an in-between opacity such as 0.5 reports "Unknown value" instead
        /// of the nearest state.
        /// </summary>
        private string GetOpacityStatus(UIElement control)
        {
            if(control.Opacity.Equals(OpEnable))
            {
                return "Enabled";
            }

            if(control.Opacity.Equals(OpDisable))
            {
                return "Disabled";
            }

            if(control.Opacity.Equals(OpHidden))
            {
                return "Hidden";
            }

            return "Unknown value";
        }

        /// <summary>
        /// Returns null when the variable is not set.
        /// </summary>
        public string GetEnvVar(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }

        /// <summary>
        /// Script exceptions are printed rather than rethrown, so a failing nested script does not
        /// stop the calling script.
        /// </summary>
        public void RunScript(string pathname)
        {
            try
            {
                cmd.ProcessFile(pathname, true);
            }
            catch(Exception e)
            {
                PrintError(e.Message);
            }
        }

        /// <summary>
        /// A missing directory is written straight to stderr, bypassing PrintError, so the message
        /// does not reach the output file. The current directory is left unchanged.
        /// </summary>
        public void SetWorkingDir(string dir)
        {
            if(Directory.Exists(dir))
            {
                Directory.SetCurrentDirectory(dir);
            }
            else
            {
                cmd.PrintCommandWindowStdErr(string.Format("The directory  {0} does not exist.", dir));
            }
        }

        /// <summary>
        /// Same check as the one-argument overload. When print is set, it echoes the directory
        /// actually in effect after the change.
        /// </summary>
        public void SetWorkingDir(string dir, bool print)
        {
            if(Directory.Exists(dir))
            {

                Directory.SetCurrentDirectory(dir);
                if(print)
                    PrintMessage(Directory.GetCurrentDirectory());
            }
            else
            {
                cmd.PrintCommandWindowStdErr(string.Format("The directory  {0} does not exist.", dir));
            }
        }

        public string GetWorkingDir()
        {
            return Directory.GetCurrentDirectory();
        }

        public string GetWorkingDir(bool print)
        {
            if(print)
                PrintMessage(Directory.GetCurrentDirectory());
            return Directory.GetCurrentDirectory();
        }

        public string GetPyDir()
        {
            return ControlConsoleGUI.MainForm.PyDir;
        }

        /// <summary>
        /// The existence check runs first, so ExecuteFile is never called with a missing path.
        /// </summary>
        public void RunCFGFile(string file)
        {
            if(File.Exists(file))
            {
                ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(file);
            }
            else
            {
                PrintError("File does not exist");
            }
        }

        /// <summary>
        /// Returns "" both when no controller answers and when the query throws. Callers can't tell
        /// these two cases apart from the return value.
        /// </summary>
        public string GetFWID()
        {
            if(ccGUI.I2CHandler.I2C.CheckForController() != I2CStatus.Success)
            {
                PrintError("No device could be located");
                return "";
            }

            try
            {
                string result = ccGUI.I2CHandler.I2C.GetBoardType();

                // For this one board-type answer, a second query with explicit arguments replaces
                // the result.
                if(result == "FWIDCCEVM-D")
                {
                    result = ccGUI.I2CHandler.I2C.GetBoardType(0xA4, 0x1FE0, 0x20);
                }

                return result;
            }
            catch (Exception ex)
            {
                PrintError(ex.Message);
            }

            return "";
        }

        /// <summary>
        /// Returns the word read from DSP memory as an int, or -1 on every failure path: no
        /// controller, unsupported peeker, unknown processor or memory, a failed peek, or an
        /// exception.
        /// </summary>
        public int Peek(string processor, string memory, int address)
        {
            string fc = propAccess.GetFrameworkComponent();
            USBType usbType = USBTypeFromString(propAccess.GetPropertyValue(fc, "USBType"));
            byte slaveI2CAddress = (byte)int.Parse(propAccess.GetPropertyValue(fc, "DefaultI2C"));
            string tiDeviceType = propAccess.GetPropertyValue(fc, "DeviceType");
            // Replaces the handle stored on the tab's I2C handler. GetFWID, GetSlaveAddress and
            // the log helpers read that handle later.
            ccGUI.I2CHandler.I2C = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
            I2CStatus i2CStatus = ccGUI.I2CHandler.I2C.CheckForController();
            if(i2CStatus != I2CStatus.Success)
            {
                PrintError("No device could be located");
                return -1;
            }

            IPeeker peeker = ConfigFactory.GetIPeeker(usbType, slaveI2CAddress, tiDeviceType);
            // Peeking works only for these two peeker types. The check compares full type names as
            // strings, so renaming either type would send every call to the "only supported"
            // message.
            if(peeker.GetType().ToString() == "CalteZa.Common.TASPeeker" ||
                peeker.GetType().ToString() == "CalteZa.Common.AICPeeker")
            {
                try
                {
                    II2C i2c = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
                    // Test mode stays on if either the new handle or the main form already has it
                    // set.
                    i2c.TestMode = i2c.TestMode || ControlConsoleGUI.MainForm.TestMode;
                    i2c.targetState.Device = peeker.DeviceType;
                    i2c.ControllerConnect();

                    AICMemorySelect memSel = GetMemorySelect(processor, memory);
                    if(!peeker.Peek((uint)address, (byte)memSel))
                    {
                        PrintError("Peek failed!");
                        return -1;
                    }

                    // Assembles the bytes big-endian. Example: Data = {0x12, 0x34, 0x56} gives a
                    // first shift of 16, so 0x12<<16 | 0x34<<8 | 0x56 = 0x123456.
                    int res = 0;
                    int readDataSize = peeker.Data.Length;
                    int shiftSize = (readDataSize - 1) * 8;
                    for(int i = 0; i < readDataSize; ++i)
                    {
                        res |= (peeker.Data[i] << shiftSize);
                        shiftSize -= 8;
                    }
                    return res;
                }
                catch(Exception ex)
                {
                    PrintError(ex.Message);
                    return -1;
                }
            }
            else
            {
                PrintMessage("Peek is only supported with MiniDSP controllers. Please use I2CRead() instead");
            }

            return -1;
        }

        /// <summary>
        /// A string address may be decimal or hex. An address that parses as neither is reported
        /// and nothing is written.
        /// </summary>
        public void Poke(string processor, string memory, string addr, string value)
        {
            int address;
            if(!SDS_NumUtils.TryParseIntOrHex(addr, out address))
            {
                cmd.PrintCommandWindowStdErr("Poke failed");
                return;
            }
            Poke(processor, memory, address, value);
        }

        /// <summary>
        /// Splits the value into the target memory's word width and writes it through the peeker.
        /// Errors are printed to stderr, not returned.
        /// </summary>
        public void Poke(string processor, string memory, int address, string value)
        {
            string fc = propAccess.GetFrameworkComponent();
            USBType usbType = USBTypeFromString(propAccess.GetPropertyValue(fc, "USBType"));
            byte slaveI2CAddress = (byte)int.Parse(propAccess.GetPropertyValue(fc, "DefaultI2C"));
            string tiDeviceType = propAccess.GetPropertyValue(fc, "DeviceType");
            ccGUI.I2CHandler.I2C = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
            I2CStatus i2CStatus = ccGUI.I2CHandler.I2C.CheckForController();
            if(i2CStatus != I2CStatus.Success)
            {
                PrintError("No device could be located");
            }

            IPeeker peeker = ConfigFactory.GetIPeeker(usbType, slaveI2CAddress, tiDeviceType);
            if(peeker.GetType().ToString() == "CalteZa.Common.TASPeeker" ||
                peeker.GetType().ToString() == "CalteZa.Common.AICPeeker")
            {
                try
                {
                    MemorySupport ms = new MemorySupport();

                    AICMemorySelect memSel = GetMemorySelect(processor, memory);
                    // The store width comes back in bits. Dividing by 8 gives the byte count, for
                    // example 24 bits gives 3 bytes.
                    int dataWidth = ms.GetMemoryStoreWidth(DeviceTypeFromString(tiDeviceType), GetMemorySelect(processor, memory)) / 8;
                    byte[] dataBytes = new byte[dataWidth];
                    // The value string may be decimal or hex. A value that parses as neither
                    // prints "Poke failed" and writes nothing.
                    if(SDS_NumUtils.TryParseIntOrHex(value, out int valueInteger))
                    {
                        int readDataSize = dataBytes.Length;
                        int shiftSize = (readDataSize - 1) * 8;

                        // Fills the bytes most significant first, the same order Peek reads them.
                        // Example: 3 bytes and value 0x123456 give the shifts 16, 8 and 0 and the
                        // bytes 0x12, 0x34, 0x56. A shift other than 24, 16 or 8 takes the low
                        // byte.
                        for(int i = 0; i < readDataSize; ++i)
                        {
                            if(shiftSize == 24)
                            {
                                dataBytes[i] = (byte)((valueInteger & 0xff000000) >> 24);
                            }
                            else if(shiftSize == 16)
                            {
                                dataBytes[i] = (byte)((valueInteger & 0x00ff0000) >> 16);
                            }
                            else if(shiftSize == 8)
                            {
                                dataBytes[i] = (byte)((valueInteger & 0x0000ff00) >> 8);
                            }
                            else
                            {
                                dataBytes[i] = (byte)(valueInteger & 0x000000ff);
                            }
                            shiftSize -= 8;
                        }

                        // Connects a fresh handle with the peeker's device type before the write,
                        // the same setup Peek does.
                        II2C i2c1 = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
                        i2c1.TestMode = i2c1.TestMode || ControlConsoleGUI.MainForm.TestMode;
                        i2c1.targetState.Device = peeker.DeviceType;
                        i2c1.ControllerConnect();

                        peeker.Poke(false, (uint)address, dataBytes, (byte)memSel);
                    }
                    else
                    {
                        cmd.PrintCommandWindowStdErr("Poke failed");
                    }
                }
                catch(Exception ex)
                {
                    cmd.PrintCommandWindowStdErr(ex.Message);
                }
            }
            else
            {
                PrintMessage("Poke is only supported with MiniDSP controllers. Please use I2CRead() instead");
            }
        }

        /// <summary>
        /// Asks the one tab whose name contains "Process Flow" for the named control. Single()
        /// throws when no such tab exists or more than one does.
        /// </summary>
        public void IsControlEnabled(string controlName)
        {
            object param = controlName;

            var mainForm = ControlConsoleGUI.MainForm;

            var tabNames = mainForm.PrimarySetup.GetTabNames();
            var filteredTabNameByProcessFlow = tabNames.Where(ta => (ta.Contains("Process Flow"))).Single();
            // The tab replaces param with the control, or with null when the name is unknown.
            mainForm.PrimarySetup.SendCallToTab(filteredTabNameByProcessFlow, "ControlEnabled", ref param);

            if(param == null)
            {
                PrintError(controlName + " is not a valid control.");
                return;
            }
            
            var control = (UIElement)param;

            var state = GetOpacityStatus(control);

            PrintMessage(state);
        }

        /// <summary>
        /// Prints one "name: state" line per named control on the Process Flow tab. Prints
        /// "Unavailable" when no such tab exists. SingleOrDefault still throws if several tabs
        /// match.
        /// </summary>
        public void GetStateOfAllControls()
        {
            object param = new object();

            var mainForm = ControlConsoleGUI.MainForm;
            var tabNames = mainForm.PrimarySetup.GetTabNames();
            var filteredTabNameByProcessFlow = tabNames.Where(ta => (ta.Contains("Process Flow"))).SingleOrDefault();

            if(string.IsNullOrEmpty(filteredTabNameByProcessFlow))
            {
                PrintMessage("Unavailable");
                return;
            }

            // The tab replaces param with its List<UIElement>. The cast below relies on that.
            mainForm.PrimarySetup.SendCallToTab(filteredTabNameByProcessFlow, "StateOfAllControls", ref param);

            var controls = (List<UIElement>)param;
            // Controls whose Name is the empty string are dropped so the listing shows only named
            // controls.
            controls.RemoveAll(r => ((string)r.GetValue(FrameworkElement.NameProperty)) == string.Empty);

            foreach(var control in controls)
            {
                PrintMessage(control.GetValue(FrameworkElement.NameProperty) + ": " + GetOpacityStatus(control));
            }
        }

        /// <summary>
        /// Queues a dispatcher shutdown on the main form, then asks the WPF application to shut
        /// down.
        /// </summary>
        public void Close()
        {
            ControlConsoleGUI.MainForm.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The mode is trimmed and upper-cased, so " sim " and "Simulation" both select simulation.
        /// </summary>
        public void Connect(string mode)
        {
            mode = mode.ToUpper().Trim();

            var primarySetup = ControlConsoleGUI.MainForm.PrimarySetup;
            
            // AutoConnect is set before the mode is checked, so it stays true even when the mode
            // is rejected.
            primarySetup.AutoConnect = true;

            if(mode == "SIM" || mode == "SIMULATION")
            {
                ControlConsoleGUI.MainForm.Connect("Simulation");
            }
            else if(mode == "USB")
            {
                ControlConsoleGUI.MainForm.Connect("USB");
            }
            else
            {
                PrintError("Connect mode not supported");
            }
        }

        /// <summary>
        /// Sends any command to any tab. The tab's result in paramObj is discarded.
        /// </summary>
        public void SendTabCall(string tabname, string command, string param)
        {
            object paramObj = param;

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToTab(tabname, command, ref paramObj);
        }

        /// <summary>
        /// Unlike most commands, an unknown tab throws ArgumentException instead of printing, so
        /// the error reaches the script.
        /// </summary>
        public void SelectTab(string tabname)
        {
            var tabNames = ControlConsoleGUI.MainForm.PrimarySetup.GetTabNames();

            if(!tabNames.Contains(tabname))
            {
                throw new ArgumentException(string.Format("Tab name {0} not found", tabname));
            }

            // UpdateLayout runs after the switch so the newly selected tab is laid out right away.
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab(tabname);
            ControlConsoleGUI.MainForm.UpdateLayout();
        }

        public void ShowApp()
        {
            ControlConsoleGUI.MainForm.Show();
            ControlConsoleGUI.MainForm.Activate();
        }

        public void GetConnectOptions()
        {
            foreach(var item in ControlConsoleGUI.MainForm.GetConnectOptions())
            {
                PrintMessage(item);
            }
        }

        /// <summary>
        /// An empty string asks the Direct I²C tab for a dump with its own defaults.
        /// </summary>
        public void MemoryDump()
        {
            object o = "";
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "MemoryDump", ref o);
        }

        public void MemoryDump(string regFile, string cfgfile, string format, int burstSize)
        {
            // Arguments are packed into one comma-separated string for the tab to split. Example:
            // ("a.reg", "b.cfg", "hex", 16) gives "a.reg,b.cfg,hex,16".
            object o = String.Format("{0},{1},{2},{3}", regFile, cfgfile, format, burstSize);
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "MemoryDump", ref o);
        }

        /// <summary>
        /// Same comma packing as MemoryDump, with only the register and cfg file names.
        /// </summary>
        public void MemoryDumpReg(string regFile, string cfgfile)
        {
            object o = String.Format("{0},{1}", regFile, cfgfile);
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "MemoryDumpReg", ref o);
        }

        public void MemoryDumpReg(string regFile)
        {
            object o = regFile;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "MemoryDumpReg", ref o);
        }

        /// <summary>
        /// Fills in connection settings from the "Framework" component. For the two listed device
        /// names it returns an instruction string instead of register data.
        /// </summary>
        public string MemoryDumpToString(int page, int regStart, int regEnd)
        {
            string deviceName = ControlConsoleGUI.MainForm.PrimarySetup.DeviceName;
            if(deviceName == "TAS5760" || deviceName == "TAS55632")
            {
                return "You must specify usbType, defaultI2C and deviceString for this target";
            }

            string usbType = propAccess.GetPropertyValue("Framework", "USBType");
            int defaultI2C = int.Parse(propAccess.GetPropertyValue("Framework", "DefaultI2C"));
            string deviceString = propAccess.GetPropertyValue("Framework", "DeviceType");

            return MemoryDumpToString(page, regStart, regEnd, usbType, defaultI2C, deviceString);
        }

        /// <summary>
        /// Reads registers regStart through regEnd one at a time and returns one line per register.
        /// Example: register 10 gives "0x0A - " followed by the data read.
        /// </summary>
        public string MemoryDumpToString(int page, int regStart, int regEnd, string usbType, int defaultI2C, string deviceString)
        {
            bool addrFound = false;
            i2CAddressTable = new I2CAddressTable();

            // When Default.addr exists in the target DLL folder, its table gives the byte length
            // to read at each register. Otherwise every register is read as one byte.
            string addrFolder = ControlConsoleGUI.MainForm.PrimarySetup.TargetDLLPath;
            if(addrFolder != null)
            {
                string addrFile = Path.Combine(addrFolder, "Default.addr");
                if(File.Exists(addrFile))
                {
                    LoadAddrHelper(addrFile);
                    addrFound = true;
                }
            }

            string result = string.Empty;
            for(int i = regStart; i <= regEnd; i++)
            {
                // For these three devices, the address table is turned off on page 0, so every
                // register there is read as one byte.
                if(deviceString == "TAS5735" || deviceString == "TAS5739" || deviceString == "TAS5745")
                {
                    if(page == 0) addrFound = false;
                }

                int addrSize = 1;
                if(addrFound)
                {
                    // The table entry is turned into a string with the invariant culture and
                    // parsed as int or hex. A parse failure keeps the one-byte default.
                    if(SDS_NumUtils.TryParseIntOrHex(i2CAddressTable[i].ToString(System.Globalization.CultureInfo.InvariantCulture), out int size))
                    {
                        addrSize = size;
                    }
                }
                // Uses the overload that takes explicit connection settings, so the dump does not
                // depend on the framework component's TargetType.
                string data = I2CRead(page, (byte)i, addrSize, usbType, defaultI2C, deviceString);
                result += string.Format("0x{0,2} - {1}\r\n", i.ToString("X2"), data);
            }

            return result;
        }

        /// <summary>
        /// On any read or parse error it prints a message and leaves the caller's empty table in
        /// place, so the dump falls back to one-byte reads.
        /// </summary>
        private void LoadAddrHelper(string addrFile)
        {
            if(!File.Exists(addrFile) || string.IsNullOrEmpty(addrFile))
            {
                return;
            }

            try
            {
                I2CAddressFileReader addrFileReader = new I2CAddressFileReader(new StreamReader(File.OpenRead(addrFile)));
                i2CAddressTable = addrFileReader.GetI2CAddressTable();
            }
            catch(Exception ex)
            {
                PrintMessage(string.Format(".addr file loading Failed - {0}", ex.Message));
            }
        }

        public int GetSlaveAddress()
        {
            return ccGUI.I2CHandler.I2C.GetSlaveAddress();
        }

        /// <summary>
        /// Joins the names with carriage returns. TrimEnd removes the final one. The result is both
        /// printed and returned.
        /// </summary>
        public string GetTabNames()
        {
            var tabNames = ControlConsoleGUI.MainForm.PrimarySetup.GetTabNames();
            string tabFormattedOutput = "";
            foreach(var tabName in tabNames)
            {
                tabFormattedOutput += tabName + "\r";
            }
            //get rid of last \r
            tabFormattedOutput = tabFormattedOutput.TrimEnd();

            PrintMessage(tabFormattedOutput);

            return tabFormattedOutput;
        }

        public string GetProperty(string component, string property)
        {
            return propAccess.GetPropertyValue(component, property);
        }

        /// <summary>
        /// The extra true argument asks the property store for the hex form of the value.
        /// </summary>
        public string GetPropertyHex(string component, string property)
        {
            return propAccess.GetPropertyValue(component, property, true);
        }

        /// <summary>
        /// Returns all properties for given component.
        /// </summary>
        /// <param name="component"></param>
        /// <returns>Comma seperated string list.</returns>
        public string GetAllProperties(string component)
        {
            var issConfigComponent = propAccess.GetComponent(component) as CCComponent;
            string result = "";

            if(issConfigComponent == null)
            {
                return "";
            }

            foreach(var key in issConfigComponent.PropertyList.Keys)
            {
                if(result.Length != 0)
                {
                    result += ",";
                }
                result += key;
            }

            return result;
        }

        /// <summary>
        /// Returns all property values for each respective property in the component property list.
        /// </summary>
        /// <param name="component"></param>
        /// <returns>Comma seperated string list.</returns>
        public string GetAllPropertyValues(string component)
        {
            var issConfigComponent = propAccess.GetComponent(component) as CCComponent;
            string result = "";

            if(issConfigComponent == null)
            {
                return "";
            }

            foreach(var key in issConfigComponent.PropertyList.Keys)
            {
                if(result.Length != 0)
                {
                    result += ",";
                }
                result += GetProperty(component, key);
            }

            return result;
        }

        /// <summary>
        /// Returns all components
        /// </summary>
        /// <returns>Comma seperated string list.</returns>
        public string GetAllComponents()
        {
            // Any result that is not this dictionary type, null included, gives an empty string.
            var allComponents = propAccess.GetAllComponents() as SerializableSortedDictionary<string, CCComponent>;
            string result = "";

            if(allComponents == null)
            {
                return "";
            }

            foreach(var key in allComponents.Keys)
            {
                if(result.Length != 0)
                    result += ",";
                result += key;
            }

            return result;
        }

        public void SetProperty(string component, string property, string value)
        {
            propAccess.SetPropertyValue(component, property, value);
        }

        /// <summary>
        /// Opens a batch of property changes on one component through the store. EndUpdate closes
        /// it and takes no component.
        /// </summary>
        public void BeginUpdate(string component)
        {
            propAccess.BeginUpdate(component);
        }

        public void EndUpdate()
        {
            propAccess.EndUpdate();
        }

        /// <summary>
        /// Each log entry ends in a newline, so a non-empty result ends with one too. Returns ""
        /// when logging has no list.
        /// </summary>
        public string GetI2CLog()
        {
            II2C i2c = ccGUI.I2CHandler.I2C;
            string packets = "";
            List<string> logPackets = i2c.I2CLog;
            if (logPackets != null)
            {
                foreach (string s in logPackets)
                {
                    packets = packets + s + "\n";
                }
            }
            return packets;
        }

        public void ClearI2CLog()
        {
            II2C i2c = ccGUI.I2CHandler.I2C;
            if (i2c.I2CLog != null)
            {
                i2c.I2CLog.Clear();
            }
        }

        /// <summary>
        /// Any non-zero value turns logging on. Zero turns it off.
        /// </summary>
        public void SetI2CLogging(int val)
        {
            II2C i2c = ccGUI.I2CHandler.I2C;
            i2c.I2CLogging = (val != 0);
        }

        /// <summary>
        /// The OR-assignment can only turn test mode on. Passing 0 leaves it as it was.
        /// </summary>
        public void SetI2CTestMode(int val)
        {
            II2C i2c = ccGUI.I2CHandler.I2C;
            i2c.TestMode |= (val != 0);
        }

        /// <summary>
        /// The tab receives a two-element array of component name and GUI name.
        /// </summary>
        public void OpenGUI(string tab, string component, string gui)
        {
            object param = new string[]
            {
                component,
                gui
            };

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToTab(tab, "OpenGUI", ref param);
        }

        /// <summary>
        /// The third element, "false", is what separates this call from OpenGUI on the tab side.
        /// </summary>
        public void OpenGUISilent(string tab, string component, string gui)
        {
            object param = new string[]
            {
                component,
                gui,
                "false"
            };

            var mainForm = ControlConsoleGUI.MainForm;
            
            mainForm.PrimarySetup.SendCallToTab(tab, "OpenGUI", ref param);
        }

        public void SetI2CSlaveAddress(string i2c)
        {
            object param = i2c;

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "SetI2CSlaveAddress", ref param);
        }

        /// <summary>
        /// Uses the component name as both component and GUI name. It opens silently on every tab
        /// first, then sends ApplyGUI to every tab. The open must come first so there is a GUI to
        /// apply.
        /// </summary>
        public void ApplyGUISilent(string component)
        {
            object param = new string[]
            {
                component,
                component,
                "false"
            };

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToAllTabs("OpenGUI", ref param);

            param = component;

            mainForm.PrimarySetup.SendCallToAllTabs("ApplyGUI", ref param);
        }

        /// <summary>
        /// CloseGUI needs no argument, so the tab receives null.
        /// </summary>
        public void CloseGUI(string tab)
        {
            object param = null;

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToTab(tab, "CloseGUI", ref param);
        }

        public void ApplyGUI(string tab, string gui)
        {
            object param = gui;

            var mainForm = ControlConsoleGUI.MainForm;

            mainForm.PrimarySetup.SendCallToTab(tab, "ApplyGUI", ref param);
        }

        /// <summary>
        /// On AIC targets, reads the inclusive range register to register+length-1 with 255 passed
        /// as the book. Example: register 0x10, length 4 reads 0x10..0x13. Other targets use the
        /// TAS helper with a byte count.
        /// </summary>
        public string I2CRead(int register, int length)
        {
            string result = string.Empty;

            try
            {
                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    result = ccGUI.I2CReadHelper(255, 0, register, register + length - 1);
                }
                else
                {
                    // A non-success status becomes an exception so it shares the catch below. The
                    // error is printed and result is returned as it stands.
                    I2CStatus i2cRStatus = ccGUI.TASI2CReadHelper(length, 0, (byte)register, out result);
                    if(i2cRStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error reading, stat=" + i2cRStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Same as the two-argument overload, but with the page passed through to both helpers.
        /// </summary>
        public string I2CRead(int page, int register, int length)
        {
            string result = string.Empty;

            try
            {
                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    result = ccGUI.I2CReadHelper(255, (byte)page, register, register + length - 1);
                }
                else
                {
                    I2CStatus i2cRStatus = ccGUI.TASI2CReadHelper(length, page, (byte)register, out result);
                    if(i2cRStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error reading, stat=" + i2cRStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Takes connection settings as arguments instead of reading them from the property store.
        /// The path is chosen by USB type, not target type: Aardvark uses the range reader,
        /// anything else uses the TAS reader.
        /// </summary>
        public string I2CRead(int page, int register, int length, string usbType, int defaultI2C, string deviceString)
        {
            string result = string.Empty;

            try
            {
                if(USBTypeFromString(usbType) == USBType.Aardvark)
                {
                    result = ccGUI.I2CReadHelper(255, (byte)page, register, register + length - 1, usbType, defaultI2C, deviceString);
                }
                else
                {
                    I2CStatus i2cRStatus = ccGUI.TASI2CReadHelper(length, page, (byte)register, usbType, defaultI2C, deviceString, out result);
                    if(i2cRStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error reading, stat=" + i2cRStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// The book is used only on the AIC path. The TAS path reads by page and ignores it.
        /// </summary>
        public string I2CRead(byte book, byte page, int begin, int length)
        {
            string result = string.Empty;

            try
            {
                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    result = ccGUI.I2CReadHelper(book, page, begin, begin + length - 1);
                }
                else
                {
                    I2CStatus i2cRStatus = ccGUI.TASI2CReadHelper(length, page, (byte)begin, out result);
                    if(i2cRStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error reading, stat=" + i2cRStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// data is hex bytes separated by '-'. Example: "1A-FF-00" gives three bytes, so on AIC
        /// targets the write covers reg through reg+2 on page 0.
        /// </summary>
        public void I2CWrite(byte reg, string data)
        {
            try
            {
                string[] s = data.Split(new char[] { '-' });
                byte[] array = new byte[s.Length];
                for(int i = 0; i < s.Length; i++)
                {
                    // Each token is converted here even on the AIC path. The parsed length sets
                    // the end register, while the AIC helper gets the original string.
                    array[i] = ccGUI.FromHex(s[i]);
                }

                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    ccGUI.I2CWriteHelper(255, 0, reg, reg + array.Length - 1, data);
                }
                else
                {
                    USBType usbType = USBTypeFromString(propAccess.GetPropertyValue(fc, "USBType"));
                    byte slaveI2CAddress = (byte)int.Parse(propAccess.GetPropertyValue(fc, "DefaultI2C"));
                    string tiDeviceType = propAccess.GetPropertyValue(fc, "DeviceType");
                    // TAS targets get a fresh handle built from the framework settings, which
                    // replaces the one on the tab's handler before the write.
                    ccGUI.I2CHandler.I2C = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
                    I2CStatus i2cWriteStatus = ccGUI.I2CHandler.I2CWrite(0, reg, array.Length, array);
                    if(i2cWriteStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error writing, stat=" + i2cWriteStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }
        }

        /// <summary>
        /// Same as the one-register overload, with the page passed to both paths.
        /// </summary>
        public void I2CWrite(byte page, byte reg, string data)
        {
            try
            {
                string[] s = data.Split(new char[] { '-' });
                byte[] array = new byte[s.Length];
                for(int i = 0; i < s.Length; i++)
                {
                    array[i] = ccGUI.FromHex(s[i]);
                }

                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    ccGUI.I2CWriteHelper(255, page, reg, reg + array.Length - 1, data);
                }
                else
                {
                    USBType usbType = USBTypeFromString(propAccess.GetPropertyValue(fc, "USBType"));
                    byte slaveI2CAddress = (byte)int.Parse(propAccess.GetPropertyValue(fc, "DefaultI2C"));
                    string tiDeviceType = propAccess.GetPropertyValue(fc, "DeviceType");
                    ccGUI.I2CHandler.I2C = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
                    I2CStatus i2cWriteStatus = ccGUI.I2CHandler.I2CWrite(page, reg, array.Length, array);
                    if(i2cWriteStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error writing, stat=" + i2cWriteStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }
        }

        /// <summary>
        /// The book is used only on the AIC path. The TAS write goes by page and register alone.
        /// </summary>
        public void I2CWrite(byte book, byte page, byte reg, string data)
        {
            try
            {
                string[] s = data.Split(new char[] { '-' });
                byte[] array = new byte[s.Length];
                for(int i = 0; i < s.Length; i++)
                {
                    array[i] = ccGUI.FromHex(s[i]);
                }

                string fc = propAccess.GetFrameworkComponent();
                string tt = propAccess.GetPropertyValue(fc, "TargetType");
                if(TargetTypeFromString(tt) == TargetType.AIC)
                {
                    ccGUI.I2CWriteHelper(book, page, reg, reg + array.Length - 1, data);
                }
                else
                {
                    USBType usbType = USBTypeFromString(propAccess.GetPropertyValue(fc, "USBType"));
                    byte slaveI2CAddress = (byte)int.Parse(propAccess.GetPropertyValue(fc, "DefaultI2C"));
                    string tiDeviceType = propAccess.GetPropertyValue(fc, "DeviceType");
                    ccGUI.I2CHandler.I2C = ConfigFactory.GetII2C(usbType, slaveI2CAddress, tiDeviceType);
                    I2CStatus i2cWriteStatus = ccGUI.I2CHandler.I2CWrite(page, reg, array.Length, array);
                    if(i2cWriteStatus != I2CStatus.Success)
                    {
                        throw new Exception("Error writing, stat=" + i2cWriteStatus);
                    }
                }
            }
            catch(Exception ex)
            {
                PrintError(ex.Message);
            }
        }

        /// <summary>
        /// Converts a rate name to the library's rate enum, then to its numeric value.
        /// </summary>
        public double GetSampleRateValue(string rateStr)
        {
            SampleRateSupport.SampleRate sampleRate = SampleRateSupport.GetRateFromString(rateStr);
            return SampleRateSupport.GetRateValue(sampleRate);
        }

        /// <summary>
        /// Failure is reported only through the false return of SaveAsFile. No exception is caught
        /// here.
        /// </summary>
        public void SaveCCDEF(string fileName)
        {
            if(!ControlConsoleGUI.MainForm.PrimarySetup.SaveAsFile(fileName))
            {
                PrintError(string.Format("Failed to save {0}", fileName));
            }
        }

        /// <summary>
        /// Checks in order: the name is given, the file exists, and the extension is .ccdef in any
        /// letter case. Each failure prints its own error and opens nothing.
        /// </summary>
        public void OpenCCDEF(string fileName)
        {
            if(string.IsNullOrEmpty(fileName))
            {
                PrintError("Must provide file name.");
            }
            else
            {
                if(!File.Exists(fileName))
                {
                    PrintError(string.Format("File {0} does not exist.", fileName));
                }
                else
                {
                    string ext = Path.GetExtension(fileName);
                    if(ext != null && ext.ToUpper() != ".CCDEF")
                    {
                        PrintError(string.Format("File {0} is not supported by ControlConsole.", fileName));
                    }
                    else
                    {
                        ControlConsoleGUI.MainForm.OpenFile(fileName);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the speaker and tuning string arrays to the filter wrapper, echoes every input to
        /// the console, and returns the wrapper's result string. Every array must be non-null,
        /// since each one is enumerated before the call.
        /// </summary>
        public string MatlabSmartAmp(string[] td_str, string[] td_alignment_str, string[] td_BassLift_str, string[] td_morphing_str, string[] spkrData_str, string[] spkrData_Xmax_str, string[] spkrData_ThermalLimit_str, string[] spkrData_Thermal_str, string sampling_rate, string version_number, string pngPath, string target)
        {
            // Create the MATLAB instance 
            if (!matlab_initialized)
            {
                matlab_initialized = true;
                // An unset MATLABINIT passes 0 to the wrapper. Otherwise its value is converted to
                // an int, which throws if it is not numeric.
                string matlab_init = Environment.GetEnvironmentVariable("MATLABINIT");
                if (matlab_init == null)
                {
                    matlab = new FilterDataWrapper(0);
                }
                else
                {
                    matlab = new FilterDataWrapper(Convert.ToInt32(matlab_init));
                }
                // Sets MATLABINIT to "1" for the process after the first creation, so later
                // instances that read it pass 1.
                Environment.SetEnvironmentVariable("MATLABINIT", "1");
            }

            string s_error = "";

            Console.WriteLine("\n----Start of Test----");
            #region Display Inputs
            Console.WriteLine("\n---Test Input---");

            Console.WriteLine("\t--td_str--");
            foreach(string k in td_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--td_alignment_str--");
            foreach(string k in td_alignment_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--td_BassLift_str--");
            foreach(string k in td_BassLift_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--td_morphing_str--");
            foreach(string k in td_morphing_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--spkrData_str--");
            foreach(string k in spkrData_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--spkrData_Xmax_str--");
            foreach(string k in spkrData_Xmax_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--spkrData_ThermalLimit_str--");
            foreach(string k in spkrData_ThermalLimit_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--spkrData_Thermal_str--");
            foreach(string k in spkrData_Thermal_str)
            {
                Console.WriteLine("\t\t{0}", k);
            }

            Console.WriteLine("\t--sampling_rate--");
            Console.WriteLine("\t\t{0}", sampling_rate);

            Console.WriteLine("\t---version_number--");
            Console.WriteLine("\t\t{0}", version_number);

            Console.WriteLine("\t--pngPath--");
            Console.WriteLine("\t\t{0}", pngPath);

            Console.WriteLine("\t--target--");
            Console.WriteLine("\t\t{0}", target);
            #endregion

            Console.WriteLine("\n---Test Errors---");
            // The current culture name goes to the wrapper as the last argument. The returned
            // string is echoed and returned unchanged.
            s_error = matlab.MatlabSmartAmp(td_str, td_alignment_str, td_BassLift_str, td_morphing_str,
                            spkrData_str, spkrData_Xmax_str, spkrData_ThermalLimit_str, spkrData_Thermal_str,
                            sampling_rate, version_number, pngPath, target,
                            System.Globalization.CultureInfo.CurrentCulture.ToString());

            Console.WriteLine("\n---Test Output---");
            Console.WriteLine("{0}", s_error);
            Console.WriteLine("\n----End of Test----");

            return s_error;
        }

        #endregion
    }
}
