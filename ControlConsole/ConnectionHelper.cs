using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.IO;
using System.Text;
using CalteZa.Common;
using CalteZa.Gde;
using System.Text.RegularExpressions;
using System.Threading;
using System.ComponentModel;
using static ControlConsole.ControlConsoleGUI;

namespace ControlConsole
{
    /// <summary>
    /// Helper class for establishing a connection between the PC and the EVM via TCP or USB.
    /// This will handle switching between TCP or USB, establishing the desired connection,
    /// and executing configuration files on the EVM.
    /// </summary>
    public class ConnectionHelper
    {
        #region Variables

        /// <summary>
        /// Number of reads an f (flag wait) line makes when it gives no retry count. With the
        /// default read delay this allows 512 × 32 = 16384 ms of sleeping before the line stops
        /// waiting and execution simply moves on.
        /// </summary>
        private const int DefaultRetryCount = 512;

        /// <summary>
        /// Milliseconds slept between reads of an f line that gives no inter-read delay. A delay
        /// written on the line is parsed as hex, so "20" on a line also means 32 ms.
        /// </summary>
        private const int DefaultReadDelay = 32;

        /// <summary>
        /// Holds the result of the last I2C operation.
        /// </summary>
        private I2CStatus stat;

        /// <summary>
        /// Interface to access data from external components.
        /// </summary>
        private IPropertyAccess propAccess;

        /// <summary>
        /// This variable is used in configuration file parsing for Ws` in config files.
        /// </summary>
        private int wait = 0;

        /// <summary>
        /// Folder searched for evminit.cfg, evminit.py and *.CCREG files. It is built once in the
        /// constructor from the primary setup's GUI setup directory and folder name, so later
        /// changes to those settings do not reach this instance.
        /// </summary>
        private string targetDir = null;

        #endregion
        #region Properties

        /// <summary>
        /// Contains all bindable properties which are accessible by the view (WPF UI),
        /// or otherwise need to be handled as a property.
        /// </summary>
        public StatusLightsVM Model { get; set; }
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Constructor for this helper, which requires a ViewModel.
        /// </summary>
        /// <param name="vm">Main ViewModel for the Connection Status User Control</param>
        public ConnectionHelper(Object vm, IPropertyAccess pAccess)
        {
            // The as-cast leaves Model null when vm is not a StatusLightsVM. Disconnect and both
            // Connect methods dereference Model directly and would then throw
            // NullReferenceException.
            Model = vm as StatusLightsVM;
            // propAccess supplies the framework component's USBType, DefaultI2C, DeviceType and
            // InitCFG properties. The methods below read these again on every call instead of
            // caching them.
            propAccess = pAccess;
            targetDir = Path.Combine(MainForm.PrimarySetup.DemoGUISetupDir, MainForm.PrimarySetup.FolderName);
        }

        /// <summary>
        /// Disconnect to the EVM currently being used
        /// </summary>
        public void Disconnect()
        {
            // Clear the user tab
            Object sender = "";
            // Tells the Direct I²C Access tab to disconnect before the device itself is
            // disconnected. SendCallToTab takes its argument by reference, so an object variable
            // is needed even for this empty argument.
            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "Disconnect", ref sender);

            String fcomponent = propAccess.GetFrameworkComponent();
            String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
            // DefaultI2C is parsed as a decimal int and cast to byte in the default unchecked
            // context, so the stored value must be plain decimal. For example, "48" gives 0x30,
            // "300" wraps to 44, and a hex form such as "0x30" makes int.Parse throw
            // FormatException. The same three properties and this cast recur wherever an II2C is
            // built from the configuration.
            byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
            String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
            // ConfigFactory builds the II2C for the configured USB type, default address and
            // device type. The same lookup is repeated in Connect, ConnectHelper, SimulationInit,
            // SimulationShutdown, CFGExecute and RunEVMInitCfg.
            II2C tempI2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);

            tempI2C.Disconnect();

            // Clearing both flags and the failure counter and painting the link red puts the
            // status lights into their disconnected state. ConnectHelper's catch block sets the
            // same flags and colour but leaves FailedConnectCount unchanged.
            Model.ConnectedTo1020B = false;
            Model.ConnectedToDSP = false;
            Model.FailedConnectCount = 0;
            Model.Linkedimage = Brushes.Red;
        }

        /// <summary>
        /// This method will handle the connection from the UI and switching to TCP Controller.
        /// </summary>
        /// <param name="ip">IP Address of the found I2C Controller</param>
        /// <param name="port">Port being used by the TCP Controller</param>
        public void Connect(string ip, ushort port)
        {
            String fcomponent = propAccess.GetFrameworkComponent();
            String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
            byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
            String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
            II2C currentII2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);

            // Target new IP
            switch (currentII2C.SetTargetIP(true,false,ip, port))
            {
                // SetTargetIP returns 0 on success, and only then are the new IP and port recorded
                // in the model. -2 is reported as server not found; -1, -3, -4 and -5 share a
                // generic message, and each of them clears ConnectedToTCP. Any other value falls
                // to default and leaves the TCP fields as they were. In every case the method then
                // starts an asynchronous Connect(false), so the lights are re-evaluated against
                // the newly targeted controller.
                case 0:
                    Model.ConnectedToTCP = true;
                    Model.IP = ip;
                    Model.Port = port;
                    break;
                case -1:
                    MainForm.PrimarySetup.DisplayError("Error connecting");
                    Model.ConnectedToTCP = false;
                    break;
                case -2:
                    MainForm.PrimarySetup.DisplayError("Error connecting - Server not found");
                    Model.ConnectedToTCP = false;
                    break;
                case -3:
                    MainForm.PrimarySetup.DisplayError("Error connecting");
                    Model.ConnectedToTCP = false;
                    break;
                case -4:
                    MainForm.PrimarySetup.DisplayError("Error connecting");
                    Model.ConnectedToTCP = false;
                    break;
                case -5:
                    MainForm.PrimarySetup.DisplayError("Error connecting");
                    Model.ConnectedToTCP = false;
                    break;
                default:
                    break;
            }

            // After switching, check the connection status
            Connect(false);
        }

        /// <summary>
        /// Establishes a connection between this device and the EVM.
        /// </summary>
        /// <param name="sync">Determines whether method runs asynchronous or synchronous</param>
        public void Connect(bool sync)
        {
            #region Pre-Thread Methods
            // With sync true the whole check runs on the calling thread, and IsConnectionCompleted
            // brackets it. A caller such as a wait screen therefore blocks until the lights have
            // been updated.
            if (sync) // Call routine synchronously (when called from waitscreen or  console window)
            {
                Model.IsConnectionCompleted = false;
                ConnectHelper();
                Model.IsConnectionCompleted = true;
                return;
            }
            #endregion
                /* Create Thread for the routine method */
            else
            {
                // Asynchronous path: IsConnectionCompleted goes false now and only returns to true
                // in BwRunWorkerCompleted, after ConnectHelper has finished on a thread-pool
                // thread. Each call creates its own BackgroundWorker, and nothing here waits for a
                // worker started by an earlier call.
                Model.IsConnectionCompleted = false;
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += delegate { ConnectHelper(); };
                bw.RunWorkerCompleted += BwRunWorkerCompleted;
                bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs when the worker finishes, also when DoWork threw. BackgroundWorker raises this
        /// event on the synchronization context that was current when RunWorkerAsync was called,
        /// which for a call from the WPF UI thread is that thread.
        /// </summary>
        void BwRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Model.IsConnectionCompleted = true;
        }

        /// <summary>
        /// Contains the actual connection establishment logic
        /// </summary>
        public void ConnectHelper()
        {
            // A connection check is skipped while the sample rate is changing or while CFGExecute
            // has I2CProcessRunning set, so polling does not mix its I2C traffic into a running
            // script. ConnectDebugMode is still cleared here, as on every exit from this method.
            // That makes it a one-pass flag: it only suppresses the init configurations for the
            // next check.
            if (Model.SampleRateChanging || Model.I2CProcessRunning)
            {
                MainForm.ConnectDebugMode = false;
                return;
            }
            try
            {
            // Establish connection using usb
            //
                II2CHandler iHelper = new II2CHandler();
                String fcomponent = propAccess.GetFrameworkComponent();
                String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
                byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
                String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
                iHelper.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);

                // If in test mode, report the EVM as connected
                iHelper.I2C.TestMode |= MainForm.TestMode;
                // TestMode on the device is OR-ed with the application's TestMode, so either
                // source puts the check into test mode. The board is then reported fully connected
                // with a lime link and no controller traffic. RunInitCfg and FirePFC still run
                // unless ConnectDebugMode is set.
                if (iHelper.I2C.TestMode)
                {
                    Model.ConnectedTo1020B = true;
                    Model.ConnectedToDSP = true;
                    // Keeps PrevConnectedTo1020B in step with the new value, because the test path
                    // returns before the normal path records the previous state.
                    Model.PrevConnectedTo1020B = Model.ConnectedTo1020B;
                    Model.Linkedimage = Brushes.Lime;
                    // Only run configurations if changing connection status.
                    if (!ControlConsoleGUI.MainForm.ConnectDebugMode)
                    {
                        RunInitCfg();
                        FirePFC();
                    }
                    MainForm.ConnectDebugMode = false;
                    return;
                }

                // Check for 1020B Controller connection
                Model.PrevConnectedTo1020B = Model.ConnectedTo1020B;
                // PrevConnectedTo1020B now holds the state from the previous pass, and it decides
                // below whether the DSP connect is attempted again. The model's slave address is
                // applied to the device before CheckForController runs.
                iHelper.I2C.I2CDeviceAddress = Model.SlaveAddress;
                stat = iHelper.I2C.CheckForController();
                // When the controller answers, RunEVMInitCfg runs evminit.cfg and evminit.py on
                // every such pass that is neither in simulation mode nor in ConnectDebugMode,
                // before the DSP is touched.
                if (stat == I2CStatus.NO_ERROR)
                {
                    // Run evminit.cfg and evminit.py files.
                    if (!iHelper.I2C.SimulationMode)
                    {
                        if (!MainForm.ConnectDebugMode)
                        {
                            RunEVMInitCfg();
                        }
                    }
                    // ConnectedTo1020B becomes true only after the init files have run, so during
                    // RunEVMInitCfg the model still shows the previous controller state.
                    Model.ConnectedTo1020B = true;
                    // Connect to DSP
                    if (!Model.PrevConnectedTo1020B || !Model.ConnectedToDSP)
                    {
                        // Controller and device connects are attempted only when the controller
                        // was not connected on the previous pass or the DSP is not yet connected.
                        // For example, the first successful pass has Prev false, so a connect is
                        // attempted. A later pass with the DSP already connected skips it.
                        stat = iHelper.I2C.ControllerConnect();
                        if (stat == I2CStatus.NO_ERROR)
                        {
                            try
                            {
                                // A failed DeviceConnect increments FailedConnectCount and clears
                                // ConnectedToDSP, and a successful one resets the count to 0. An
                                // exception from DeviceConnect is swallowed and leaves both values
                                // as they were. A failed ControllerConnect changes neither.
                                stat = iHelper.I2C.DeviceConnect();
                                if (stat == I2CStatus.NO_ERROR)
                                {
                                    Model.FailedConnectCount = 0;
                                    Model.ConnectedToDSP = true;
                                }
                                else
                                {
                                    Model.FailedConnectCount += 1;
                                    Model.ConnectedToDSP = false;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else
                {
                    // Controller not found: both flags drop to false. MainForm.SlVM's
                    // ConnectedTo1020B is also cleared, but only when the previous pass had the
                    // controller connected.
                    Model.ConnectedTo1020B = false;
                    Model.ConnectedToDSP = false;
                    if (Model.PrevConnectedTo1020B)
                    {
                        MainForm.SlVM.ConnectedTo1020B = false;
                    }
                }
                // Update view based on connection conditions
                SolidColorBrush ewStatus = Brushes.Gray;
                // The link colour encodes the connection level: red for no controller, yellow for
                // controller only, and lime once the DSP is connected. The DSP test comes second,
                // so lime overrides yellow. The error light stays gray unless the error register
                // is read successfully below.
                SolidColorBrush linkStatus = Brushes.Red;

                if (Model.ConnectedTo1020B)
                {
                    linkStatus = Brushes.Yellow;
                }
                if (Model.ConnectedToDSP)
                {
                    linkStatus = Brushes.Lime;
                }

                Model.Linkedimage = linkStatus;

                if (Model.ConnectedToDSP)
                {
                    // RunInitCfg and FirePFC run on every pass that ends with the DSP connected,
                    // not only on the first one, unless ConnectDebugMode is set for this pass.
                    if (!MainForm.ConnectDebugMode)
                    {
                        RunInitCfg();
                        FirePFC();
                    }

                    // A negative ErrorRegister disables the error light. Otherwise one byte is
                    // read from that register. BitConverter.ToString renders a single byte as two
                    // uppercase hex digits, so 0x00 gives "00" and a lime light, while 0x04 gives
                    // "04" and red. A failed read leaves the light gray.
                    if (Model.ErrorRegister >= 0)
                    {
                        byte[] errorBytes = new byte[1];
                        stat = iHelper.I2CRead(0, (byte)Model.ErrorRegister, 1, ref errorBytes);
                        if (stat == I2CStatus.NO_ERROR)
                        {
                            string errorString = BitConverter.ToString(errorBytes);
                            ewStatus = errorString == "00" ?
                                Brushes.Lime : Brushes.Red;
                            Model.Linkedimage = Brushes.Lime;
                        }
                    }
                }
                // EWImage is written at the end of every pass that does not throw, so a pass that
                // does not read the register resets the light to gray.
                Model.EWImage = ewStatus;
            }
            catch (Exception)
            {
                // Any exception in the pass, such as a bad DefaultI2C value or a controller call
                // throwing, marks both links down and paints the link red. EWImage keeps its
                // previous value because it is only set at the end of the try block.
                Model.ConnectedTo1020B = false;
                Model.ConnectedToDSP = false;
                Model.Linkedimage = Brushes.Red;
            }
            finally
            {
                MainForm.ConnectDebugMode = false;
            }
        }

        /// <summary>
        /// This method is used to initialize the i2c simulator. This method also looks for .ccreg files
        /// in the current directory and will initialize those devices as well. If we were to add a GUI/WPF
        /// method, we can always append to this string outside of the .ccreg files.
        /// </summary>
        public void SimulationInit()
        {
            // The configured device is disconnected and put into simulation mode first. Next come
            // the register lists from the .CCREG files in targetDir. The default AIC3254 and
            // TAS3103 devices follow only while MainForm.simulatorInitialized is false.
            II2CHandler testI2CHandler = new II2CHandler();
            String fcomponent = propAccess.GetFrameworkComponent();
            String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
            byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
            String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
            testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);
            testI2CHandler.I2C.Disconnect();
            InitI2CSimulation(testI2CHandler.I2C);

            // Check for .ccreg files and initialize devices specified in the file
            string[] ccregFiles = Directory.GetFiles(targetDir, "*.CCREG");
            // Directory.GetFiles above throws DirectoryNotFoundException when targetDir does not
            // exist, and that exception leaves this method before the default devices are set up.
            // On Windows the *.CCREG pattern matches file names regardless of case.
            foreach (String file in ccregFiles)
            {
                // Register lists are looked up by file name only, not by full path, and a null
                // result skips the file.
                RegList regList = MainForm.GetRegisterList(Path.GetFileName(file));
                if (regList != null)
                {
                    // Each register list carries its own USB type, default address and device
                    // type, so every file gets its own simulated device.
                    testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(regList.USBType), (byte)regList.DefaultI2C, regList.DeviceType);
                    testI2CHandler.I2C.Disconnect();
                    InitI2CSimulation(testI2CHandler.I2C);
                    foreach (KeyValuePair<int, RegisterDes> reg in regList.Regs)
                    {
                        // The initial contents take the first entry of each RegValue. For example,
                        // Bytes entries whose RegValue start with 0x12 and 0x34 give the array
                        // {0x12, 0x34}.
                        byte[] byteArray = new byte[reg.Value.Bytes.Count];
                        for (int i = 0; i < reg.Value.Bytes.Count; ++i)
                        {
                            byteArray[i] = reg.Value.Bytes[i].RegValue[0];
                        }
                        // One Write per register seeds the simulated device. regAddr and the
                        // number of Bytes entries are cast to byte, so a register address above
                        // 255 wraps.
                        testI2CHandler.I2C.Write((byte)reg.Value.regAddr, (byte)(reg.Value.Bytes.Count), byteArray);
                    }
                }
            }

            // Initialize the default ICs if the simulator has not been initialized yet.
            if (!MainForm.simulatorInitialized)
            {
                // The two default simulated devices use the configured DefaultI2C address with
                // device type "None". Setting simulatorInitialized keeps later calls from
                // initializing them again.
                testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.AIC3254, defaulti2c, "None");
                testI2CHandler.I2C.Disconnect();
                InitI2CSimulation(testI2CHandler.I2C);
                testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.TAS3103, defaulti2c, "None");
                testI2CHandler.I2C.Disconnect();
                InitI2CSimulation(testI2CHandler.I2C);
                MainForm.simulatorInitialized = true;
            }
        }

        /// <summary>
        /// This initializes a device (that is in simulation mode) to an arbitrary value to make sure that it
        /// will test read the correct device type.
        /// </summary>
        public void InitI2CSimulation(II2C i2C)
        {
            // TestMode and SimulationMode are both set before ControllerConnect, so the connect
            // and the following write happen with the device already in simulation mode. The write
            // passes a one-byte buffer with register and count arguments both 0.
            i2C.TestMode = true;
            i2C.SimulationMode = true;
            i2C.ControllerConnect();
            byte[] hw_nil = new byte[1];
            hw_nil[0] = 0x2A;
            i2C.Write(0, 0, hw_nil);
        }

        /// <summary>
        /// This method will shutdown the I2C Simulator and clean off all devices left behind by the .ccreg file
        /// command. This is used when the simulation mode has been turned off and TCP or DataCapture windows
        /// have detected the simulation will not be used again.
        /// </summary>
        public void SimulationShutdown()
        {
            // Nothing is written or connected here. Each device is only disconnected, gets
            // TestMode restored from MainForm.TestMode, and has SimulationMode cleared. The order
            // is the .CCREG devices, then the default AIC3254 and TAS3103 devices, then the
            // configured device.
            II2CHandler testI2CHandler = new II2CHandler();
            
            // Check for .ccreg files and reset devices specified in the file
            string[] ccregFiles = Directory.GetFiles(targetDir, "*.CCREG");
            foreach (String file in ccregFiles)
            {
                RegList regList = MainForm.GetRegisterList(Path.GetFileName(file));
                if (regList != null)
                {
                    testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(regList.USBType), (byte)regList.DefaultI2C, regList.DeviceType);
                    testI2CHandler.I2C.Disconnect();
                    testI2CHandler.I2C.TestMode = MainForm.TestMode;
                    testI2CHandler.I2C.SimulationMode = false;
                }
            }
            {
                // The bare block only scopes these locals. The property values are needed just for
                // the configured device at the end, while the two default devices reuse DefaultI2C
                // as SimulationInit does.
                String fcomponent = propAccess.GetFrameworkComponent();
                String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
                byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
                String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
                testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.AIC3254, defaulti2c, "None");
                testI2CHandler.I2C.Disconnect();
                testI2CHandler.I2C.TestMode = MainForm.TestMode;
                testI2CHandler.I2C.SimulationMode = false;

                testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBType.TAS3103, defaulti2c, "None");
                testI2CHandler.I2C.Disconnect();
                testI2CHandler.I2C.TestMode = MainForm.TestMode;
                testI2CHandler.I2C.SimulationMode = false;

                testI2CHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);
                testI2CHandler.I2C.Disconnect();
                testI2CHandler.I2C.TestMode = MainForm.TestMode;
                testI2CHandler.I2C.SimulationMode = false;
            }
        }

        /// <summary>
        /// Run initialization CFG
        /// </summary>
        public void RunInitCfg()
        {
            // Does nothing when the framework component has no InitCFG property. Otherwise the
            // property text is split into lines and run through CFGExecute under a wait screen.
            // "Done." is reported whenever CFGExecute returns, also after it has reported a failed
            // line itself, because CFGExecute reports most failures to the tab instead of
            // throwing.
            String fcomponent = propAccess.GetFrameworkComponent();
            List<String> initCFGLines = new List<string>();
            if (propAccess.HasProperty(fcomponent, "InitCFG"))
            {
                try
                {
                    object msg = string.Format("Loading init cfg...");
                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);

                    // Load suggested configuration
                    String lines = propAccess.GetPropertyValue(fcomponent, "InitCFG");
                    // The property stores line breaks as the two characters backslash and n; they
                    // become real line feeds here, and the lines are split on LF or CRLF.
                    lines = lines.Replace("\\n", "\n");
                    // Example: a stored value of w 30 00 01\nd 10 yields the two lines "w 30 00
                    // 01" and "d 10".
                    String[] cfglines = System.Text.RegularExpressions.Regex.Split(lines, @"\r?\n");
                    initCFGLines.AddRange(cfglines);

                    // Execute configuration 
                    MainForm.StartWait("Initializing", "Loading initial EVM configuration...");
                    {
                        // StopWait is called on both the success path and the exception path, so
                        // the wait screen opened above always closes. The exception's message goes
                        // to the tab's error output.
                        try
                        {
                            SDS_Debug.Print("Started init.cfg execution");
                            CFGExecute(initCFGLines.ToArray());
                            MainForm.StopWait();
                            msg = "Done.";
                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
                            SDS_Debug.Print("Finished init.cfg execution");
                        }
                        catch (Exception ex)
                        {
                            MainForm.StopWait();
                            msg = ex.Message;
                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                        }
                    }
                }
                catch (ArgumentException ex)
                {
                    // Reached only for an ArgumentException thrown by the steps before the inner
                    // try. Other exception types from those steps propagate to the caller.
                    object msg = ex.Message;
                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                }
            }
        }
       
        /// <summary>
        /// This method takes the given string array as an argument and attempts to parse/format all
        /// of the elements in the string array to match the .cfg file syntax. Once the command is successfully
        /// constructed, this method will perform I2C operations to execute the command.
        /// </summary>
        /// <param name="lines">Takes an array of type string to specify the .cfg file syntax.</param>
        public void CFGExecute(Object lines)
        {
            object msg;
            // Interprets cfg lines one at a time. Each line is tried against the patterns in a
            // fixed order: > array data, b…b break, i, w, m, r, f, t, d, then the TAS forms S, X,
            // D and W. The first match is executed and the rest are skipped. A line matching none
            // is thrown as ArgumentException and ends execution. The patterns are case sensitive:
            // lowercase w writes registers while uppercase W is a TAS wait, and lowercase d sleeps
            // decimal milliseconds while uppercase D sleeps hex seconds.
            II2CHandler iHelper = new II2CHandler();
            String fcomponent = propAccess.GetFrameworkComponent();
            Enums.USBType utype = Enums.USBTypeFromString(propAccess.GetPropertyValue(fcomponent, "USBType"));
            byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
            String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
            II2C currentII2C = ConfigFactory.GetII2C(utype, defaultI2C, dType);
            iHelper.I2C = currentII2C;
            // saddr tracks the slave address the current controller object was set up for,
            // starting at the configured default. The w, r, f, t and S lines compare against it to
            // decide whether a new controller object is needed.
            byte saddr = defaultI2C;
            currentII2C.I2CDeviceAddress = defaultI2C;
            // If the configured controller cannot be connected, execution stops before any line is
            // read and before I2CProcessRunning is set, so that flag is left untouched.
            if (currentII2C.ControllerConnect() != I2CStatus.NO_ERROR)
            {
                msg = string.Format("Unable to connect to I2C controller: {0}.", stat);
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                msg = "Config execution failed.";
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);

                return;
            }

            try
            {
                string[] strLines = lines as string[];
                // I2CProcessRunning stays true until the finally block below, which runs on every
                // return from inside this try. ConnectHelper checks the flag and skips connection
                // polling meanwhile.
                ControlConsoleGUI.MainForm.ConnectionHelper.Model.I2CProcessRunning = true;
                int lineNumber = 0;
                msg = string.Format("Executing Command...");
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
                // len and addr describe the pending array-data buffer: len bytes of output wait to
                // be written starting at register addr. They are flushed when more than 47 bytes
                // are pending at the start of a line, when the 64-byte buffer is full, before any
                // non-array command, and after the last line.
                byte len = 0;
                byte addr = 0x00;
                // Buffer for array data
                byte[] output = new byte[64]; 
                string fullstring = "";
                // processerror and processloop implement the t command's skip: after a failed
                // communication check, the next processloop lines are skipped whatever they
                // contain.
                bool processerror = false;
                int processloop = 0;
                // gpiomode is set by an i line. While it is set, w lines drive GPIO and m lines do
                // nothing, until i i2cfast switches back.
                bool gpiomode = false;

                if (strLines != null)
                {
                    //Regular Expressions
                    foreach (String line in strLines)
                    {
                        // templine is the line with any trailing # or ! comment removed, while
                        // line keeps the raw text used in error messages. lineNumber counts every
                        // line, including comments, blank lines and skipped lines, so reported
                        // numbers match positions in the input.
                        String templine = line;
                        try // Global try/catch of any exceptions reading the command files
                        {
                            // Line number
                            lineNumber++;
                            fullstring = fullstring + "\n" + line;

                            // Cancel processing
                            if (processerror)
                            {
                                // Skip lines until count reaches 0, then resume.
                                processloop--;
                                // Skipped lines are counted before comments and blank lines are
                                // recognized, so they use up the count too. For example, t 30 3
                                // with a failed read skips the next three input lines. A count of
                                // 0 decrements to -1 and never reaches 0 again, so every remaining
                                // line is skipped.
                                if (processloop == 0)
                                {
                                    processerror = false;
                                }
                                continue;
                            }

                            // Skip comments
                            if (line.StartsWith("#"))
                                continue;
                            // Lines beginning with ! are comments too, as are blank or
                            // whitespace-only lines. None of them flushes pending array data.
                            if (line.StartsWith("!"))
                                continue;
                            if (line.Trim() == "")
                                continue;

                            // Remove comments
                            if (line.Contains("#"))
                                templine = line.Remove(line.IndexOf("#"));
                            // Trailing comments are cut at the marker, so w 30 10 AA # note
                            // becomes "w 30 10 AA " before matching.
                            if (line.Contains("!"))
                                templine = line.Remove(line.IndexOf("!"));

                            // Buffer limit => flush it right away
                            if (len > 47)
                            {
                                // More than 47 pending bytes are flushed before the next line is
                                // parsed. After the write, addr moves past the bytes just sent so
                                // further data continues at the next register. For example, 50
                                // bytes pending at 0x10 are written and addr becomes 0x42. addr is
                                // a byte, so it wraps past 0xFF.
                                stat = currentII2C.Write(false, addr, len, output);
                                if (stat != I2CStatus.NO_ERROR)
                                {
                                    msg = string.Format("Write failed: Line: {0} Register: {1}.", lineNumber, addr);
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    msg = string.Format("Config execution failed.");
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    return;
                                }
                                addr += len;
                                len = 0;
                            }

                            // Array data
                            Match gtrCmdAIC_Match = gtrCmdAIC.Match(templine);
                            if (gtrCmdAIC_Match.Success)
                            {
                                // A > line appends hex bytes to the pending buffer without writing
                                // them. The bytes go to consecutive registers starting at addr,
                                // which a preceding w line leaves just after its last register.
                                // For example, w 30 10 AA BB followed by > CC DD writes CC and DD
                                // to registers 0x12 and 0x13 at the next flush.
                                String data = gtrCmdAIC_Match.Groups["data"].ToString();
                                byte[] hex = new byte[1];
                                foreach (String stM in data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    // Bytes must be separated by spaces. > AABB matches the
                                    // pattern, but the split yields the single token AABB, and
                                    // byte.Parse throws OverflowException, so the line is reported
                                    // as invalid.
                                    hex[0] = byte.Parse(stM, System.Globalization.NumberStyles.HexNumber);
                                    // A full buffer is flushed before the byte is added.
                                    if (len == output.Length)
                                    {
                                        stat = currentII2C.Write(false, addr, len, output);
                                        if (stat != I2CStatus.NO_ERROR)
                                        {
                                            msg = string.Format("Write failed: Line: {0} Register: {1}.", lineNumber, addr);
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            msg = string.Format("Config execution failed.");
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            return;
                                        }
                                        addr += len;
                                        len = 0;
                                    }
                                    output[len++] = hex[0];
                                }
                                continue;
                            }

                            // Flush the data regardless of the command
                            if (len > 0)
                            {
                                // Any line that is not array data flushes the pending bytes first,
                                // so a run of > lines ends at the next command and the writes
                                // reach the device in input order.
                                stat = currentII2C.Write(false, addr, len, output);
                                if (stat != I2CStatus.NO_ERROR)
                                {
                                    msg = string.Format("Write failed: Line: {0} Register: {1}.", lineNumber, addr);
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    msg = string.Format("Config execution failed.");
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    return;
                                }
                                addr += len;
                                len = 0;
                            }

                            // Wait command
                            if (templine.StartsWith("b") && templine.EndsWith("b"))
                            {
                                // A line that starts and ends with b after comment removal,
                                // including a lone "b", pauses with a modal message box until OK
                                // is pressed. Trailing spaces count: "b " is not a break and,
                                // matching nothing else, is rejected as invalid.
                                MessageBox.Show("Press ok to continue...", string.Format("Line {0}: Break", lineNumber), MessageBoxButton.OK, MessageBoxImage.Warning);
                                continue;
                            }

                            // Change mode command
                            Match iCmdAIC_Match = iCmdAIC.Match(templine);
                            if (iCmdAIC_Match.Success)
                            {
                                String bus = iCmdAIC_Match.Groups["bus"].ToString();

                                // The bus name is compared in lower case, so i I2CFAST and i
                                // i2cfast are the same. Any other name, such as spi, stops
                                // execution with an error. An i line only switches gpiomode and
                                // does not touch the controller.
                                bus = bus.ToLower();

                                switch (bus)
                                {
                                    case "i2cfast":
                                        {
                                            gpiomode = false;
                                            break;
                                        }

                                    case "gpio":
                                        {
                                            gpiomode = true;
                                            break;
                                        }

                                    default:
                                        {
                                            msg = string.Format("Line {0}: Interface bus {1} is not currently supported.", lineNumber, bus);
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            msg = "Executing Failed";
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            MainForm.PrintOutputError(string.Format("Config execution failed."));
                                            return;
                                        }
                                }
                                continue;
                            }

                            Match wCmdAIC_Match = wCmdAIC.Match(templine);
                            if (wCmdAIC_Match.Success) // Write file command
                            {
                                // Format w dd rr vv…: dd is the slave address, rr the first
                                // register, then one or more data pairs. A changed slave address
                                // creates a new controller object. The configured USB and device
                                // types are used only when the address equals DefaultI2C; any
                                // other address gets an AIC3254 object with device type "None".
                                // Test and simulation mode follow MainForm.SimulationMode, and
                                // CheckForController and ControllerConnect must both succeed or
                                // execution stops.
                                byte writeAddr = byte.Parse(wCmdAIC_Match.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                //If Slave Address is different, update controller slave devices
                                if (writeAddr != saddr)
                                {
                                    saddr = writeAddr;
                                    currentII2C = saddr == defaultI2C ?
                                        ConfigFactory.GetII2C(utype, writeAddr, dType) :
                                        ConfigFactory.GetII2C(Enums.USBType.AIC3254, writeAddr, "None");
                                    currentII2C.TestMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.I2CDeviceAddress = writeAddr;
                                    stat = currentII2C.CheckForController();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("USB controller not found  Line: {0} : Status: {1}", lineNumber, stat);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                    stat = currentII2C.ControllerConnect();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Failed to connect to controller.  Line: {0} : Status: {1}", lineNumber, stat);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                }
                                else if (currentII2C.I2CDeviceAddress != saddr)
                                {
                                    //Parsing for I2CDeviceAddress (For I2C Common to work with multiple I2C Addresses)
                                    saddr = writeAddr;
                                    // Same address as saddr, but the current object points at
                                    // another address, as happens after an m line changed
                                    // I2CDeviceAddress. Execution returns to the original
                                    // configured object from iHelper with the requested address
                                    // and reconnects.
                                    currentII2C = iHelper.I2C;
                                    currentII2C.I2CDeviceAddress = writeAddr;
                                    stat = currentII2C.ControllerConnect();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Failed to connect to controller.  Line: {0} : Status: {1}", lineNumber, stat);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                }

                                // Register address
                                byte addressA = byte.Parse(wCmdAIC_Match.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Array data
                                string data = wCmdAIC_Match.Groups["data"].ToString();
                                string[] dataBytes = data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                byte[] hex = new byte[1];

                                if (!gpiomode)
                                {
                                    // In I2C mode every data byte is a separate one-byte write,
                                    // and the register advances by one each time. addr follows the
                                    // register, so a later > line continues after it. A failed
                                    // write reports the register in decimal because it is
                                    // formatted without a hex specifier: 0x1A appears as 26.
                                    foreach (String stM in dataBytes)
                                    {
                                        hex[0] = byte.Parse(stM, System.Globalization.NumberStyles.HexNumber);
                                        stat = currentII2C.Write(false, addressA, 1, hex);
                                        if (stat != I2CStatus.NO_ERROR)
                                        {
                                            msg = string.Format("Write failed: Line: {0} Register: {1}.", lineNumber, addressA);
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            msg = string.Format("Config execution failed.");
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            return;
                                        }
                                        addressA += 1;
                                        addr = addressA;
                                    }
                                }
                                else
                                {
                                    // In GPIO mode only the first data byte is used, passed with
                                    // the register value to ControlGPIO. The call is made only
                                    // when the controller is not in test mode and a fresh
                                    // ControllerConnect succeeds; otherwise the line is accepted
                                    // with no effect.
                                    hex[0] = byte.Parse(dataBytes[0], System.Globalization.NumberStyles.HexNumber);
                                    if (!currentII2C.TestMode && (currentII2C.ControllerConnect() == CalteZa.Common.I2CStatus.NO_ERROR))
                                    {
                                        currentII2C.ControlGPIO(hex[0], addressA);
                                    }
                                }
                                continue;
                            }

 
                            Match mCmdAIC_Match = mCmdAIC.Match(templine);
                            // Block mask write command
                            if (mCmdAIC_Match.Success)
                            {
                                // Format m dd rr vv mm: the value comes before the mask on the
                                // line. The register is read, the masked bits are replaced, and
                                // the byte is written back. For example, a read of 0xF0 with data
                                // 0x05 and mask 0x0F gives (0xF0 & ~0x0F) | (0x05 & 0x0F) = 0xF5.
                                // The whole line is ignored in GPIO mode.
                                if (!gpiomode)
                                {
                                    // Slave address
                                    byte slaveaddr = byte.Parse(mCmdAIC_Match.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    // A different slave address is applied to the current object
                                    // with SetSlaveAddress, without creating a new object or
                                    // updating saddr. A later w, r or f line for saddr then sees
                                    // the mismatch and switches back.
                                    if (slaveaddr != currentII2C.I2CDeviceAddress)
                                    {
                                        currentII2C.I2CDeviceAddress = slaveaddr;
                                        currentII2C.SetSlaveAddress();
                                    }

                                    // Register address
                                    byte regaddr = byte.Parse(mCmdAIC_Match.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                    // Mask
                                    int mask = int.Parse(mCmdAIC_Match.Groups["mask"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                    // Data
                                    int data = int.Parse(mCmdAIC_Match.Groups["data"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                    // Start Executing
                                    byte[] bdata = new byte[1];
                                    currentII2C.Read(regaddr, 1, ref bdata);
                                    int tempdata = Convert.ToInt32(bdata[0]);
                                    tempdata = tempdata & ~mask;
                                    tempdata = tempdata | (data & mask);
                                    bdata[0] = (byte)(255 & (tempdata));
                                    currentII2C.Write(regaddr, 1, bdata);
                                }
                                continue;
                            }

                            Match rCmdAIC_Match = rCmdAIC.Match(templine);
                            // Block read command
                            if (rCmdAIC_Match.Success)
                            {
                                // If Slave Address is different, update controller slave devices
                                // Otherwise, keep same controller info
                                byte readAddr = byte.Parse(rCmdAIC_Match.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                // Format r dd rr ll [vv…]: ll is a hex count of one or two digits,
                                // so "10" means 16 reads. The slave address switch works like the
                                // one for w, except that only ControllerConnect has to succeed,
                                // not CheckForController.
                                if (readAddr != saddr)
                                {
                                    saddr = readAddr;
                                    currentII2C = saddr == defaultI2C ?
                                        ConfigFactory.GetII2C(utype, readAddr, dType) :
                                        ConfigFactory.GetII2C(Enums.USBType.AIC3254, readAddr, "None");
                                    currentII2C.TestMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.I2CDeviceAddress = readAddr;
                                    
                                    stat = currentII2C.ControllerConnect();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Failed to connect to controller.  Line: {0}", lineNumber);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                }
                                else if (currentII2C.I2CDeviceAddress != saddr)
                                {
                                    saddr = readAddr;
                                    currentII2C = iHelper.I2C;
                                    currentII2C.I2CDeviceAddress = readAddr;
                                    stat = currentII2C.ControllerConnect();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Failed to connect to controller.  Line: {0} : Status: {1}", lineNumber, stat);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                }

                                // Register address
                                byte addressA = byte.Parse(rCmdAIC_Match.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Length
                                int length = int.Parse(rCmdAIC_Match.Groups["length"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Checking data
                                String vData = rCmdAIC_Match.Groups["data"].ToString();
                                byte[] hexs = null;
                                // Expected bytes are optional. When they are given, the i-th read
                                // is compared with the i-th value and the first mismatch stops
                                // execution; reads beyond the expected list are not compared. For
                                // example, r 30 10 03 AA BB reads 0x10, 0x11 and 0x12, checks the
                                // first two against AA and BB, and accepts any value at 0x12.
                                if (vData != "")
                                {
                                    hexs = new byte[vData.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length];
                                    for (int i = 0; i < vData.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length; i++)
                                    {
                                        hexs[i] = byte.Parse(vData.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[i], System.Globalization.NumberStyles.HexNumber);
                                    }
                                }

                                // Executing...
                                for (int i = 0; i < length; i++)
                                {
                                    // Read
                                    byte[] hex = new byte[1];
                                    // Each register is read with its own one-byte read. addressA
                                    // is a byte, so reading past 0xFF wraps to 0x00. An r line
                                    // never changes the pending-buffer address addr.
                                    stat = currentII2C.Read(addressA, 1, ref hex);
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Read failed: Line: {0} Register: {1}.", lineNumber, addressA);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }

                                    // Verify
                                    if (hexs != null && hexs.Length > 0 && i < hexs.Length)
                                    {
                                        if (hexs[i] != hex[0])
                                        {
                                            // Values are printed with the X format and no width,
                                            // so 0x0A appears as A in the mismatch message.
                                            msg = string.Format("Line {0}: {1} did not match {2} at Register {3}",
                                                                lineNumber, hexs[i].ToString("X"), hex[0].ToString("X"), addressA.ToString("X"));
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            msg = "Executing Failed";
                                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                            return;
                                        }
                                    }
                                    addressA += 1;
                                }                 
                                continue;
                            }
 
                            Match fCmdAIC_Match = fCmdAIC.Match(templine);
                            // Wait if flag matches
                            if (fCmdAIC_Match.Success)
                            {
                                // Slave address
                                byte slaveaddr = byte.Parse(fCmdAIC_Match.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                // If Slave Address is different, update controller slave devices
                                // Otherwise, keep same controller info
                                if (slaveaddr != saddr)
                                {
                                    // Format f dd rr mask [delay] [retries]: on an address change
                                    // the new object only receives the address through
                                    // SetSlaveAddress. Unlike w and r, there is no
                                    // ControllerConnect and no status check here.
                                    saddr = slaveaddr;
                                    currentII2C = saddr == defaultI2C ?
                                        ConfigFactory.GetII2C(utype, slaveaddr, dType) :
                                        ConfigFactory.GetII2C(Enums.USBType.AIC3254, slaveaddr, "None");
                                    currentII2C.TestMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.I2CDeviceAddress = slaveaddr;
                                    currentII2C.SetSlaveAddress();
                                }
                                else if (currentII2C.I2CDeviceAddress != saddr)
                                {
                                    saddr = slaveaddr;
                                    currentII2C = iHelper.I2C;
                                    currentII2C.I2CDeviceAddress = slaveaddr;
                                    stat = currentII2C.ControllerConnect();
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        msg = string.Format("Failed to connect to controller.  Line: {0} : Status: {1}", lineNumber, stat);
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        msg = string.Format("Config execution failed.");
                                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                        return;
                                    }
                                }


                                // I2C register to check
                                byte i2creg = byte.Parse(fCmdAIC_Match.Groups["i2creg"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                string readDelay_Status = fCmdAIC_Match.Groups["inter_read_delay"].ToString();
                                // The inter-read delay is read as hex milliseconds and the retry
                                // count as hex. For example, f 30 10 1xxx 64 A reads up to 10
                                // times with 100 ms between reads. With only one number after the
                                // mask, that number is taken as the delay, because the delay group
                                // comes first in the pattern.
                                int readDelay = readDelay_Status.Equals(String.Empty) ? DefaultReadDelay : int.Parse(readDelay_Status, System.Globalization.NumberStyles.HexNumber);

                                // Retry Count
                                string retryCount_Status = fCmdAIC_Match.Groups["retry_count"].ToString();
                                int retryCount = retryCount_Status.Equals(String.Empty) ? DefaultRetryCount : int.Parse(retryCount_Status, System.Globalization.NumberStyles.HexNumber);
                                
                                // Each retry reads the register once and sleeps readDelay ms only
                                // after a mismatch. When the count runs out, the loop just ends
                                // and execution continues with the next line without reporting
                                // anything. A retry count of 0 makes no read at all.
                                for (int retry = 0; retry < retryCount; retry++)
                                {
                                    // Flag mask
                                    String flM = fCmdAIC_Match.Groups["flagmask"].ToString();
                                    // The mask is padded on the left with x to eight characters,
                                    // so a short mask constrains the low bits: "1" becomes
                                    // xxxxxxx1 and only bit 0 is checked. Positions holding
                                    // lowercase x are filled with the read bits, and the result is
                                    // compared with the read value as an eight-character binary
                                    // string.
                                    char[] flm = flM.PadLeft(8, 'x').ToCharArray();

                                    // Start executing
                                    byte[] hex = new byte[1];
                                    
                                    // Read
                                    currentII2C.Read(i2creg, 1, ref hex);
                                    
                                    // Example: mask 1x0 pads to xxxxx1x0. A read of 0x86 is
                                    // 10000110; filling the x positions yields 10000110, which
                                    // matches, so the wait ends. A read of 0x82 (10000010) has 0
                                    // where the mask has 1, so the loop sleeps and reads again.
                                    if (hex != null)
                                    {
                                        // The byte goes through a hex string and back to an int
                                        // only to get its binary digits: 0x05 becomes "5", then
                                        // "101", then the padded "00000101".
                                        string hexstring = hex[0].ToString("X");
                                        string bhex = Convert.ToString(Convert.ToInt32(hexstring, 16), 2);

                                        bhex = bhex.PadLeft(8, '0');

                                        // Adding X flags to flm
                                        for (int i1 = 0; i1 < flm.Length; i1++)
                                        {
                                            if (flm[i1].Equals('x'))
                                            {
                                                flm[i1] = bhex[i1];
                                            }
                                        }

                                        flM = new String(flm);
                                        // Stop waiting if the read data matches the mask
                                        if (flM.Equals(bhex))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // Sleep before retry
                                            Thread.Sleep(readDelay);
                                        }
                                    }
                                }
                                continue;
                            }

                            Match tCmdAIC_Match = tCmdAIC.Match(templine);
                            // Cancel processing if error
                            if (tCmdAIC_Match.Success)
                            {
                                // Slave address
                                byte slaveaddr = byte.Parse(tCmdAIC_Match.Groups["slaveaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Data
                                processloop = int.Parse(tCmdAIC_Match.Groups["data"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Check for communication
                                saddr = slaveaddr;
                                // Format t dd nn: always builds a fresh controller object for dd,
                                // with the type chosen as for w, and tests communication by
                                // connecting and reading register 0. If either step fails,
                                // processerror makes the loop skip the next nn lines, where nn is
                                // up to four hex digits. On success nothing is skipped. saddr is
                                // updated either way, so later commands use this object.
                                currentII2C = saddr == defaultI2C ?
                                   ConfigFactory.GetII2C(utype, slaveaddr, dType) :
                                   ConfigFactory.GetII2C(Enums.USBType.AIC3254, slaveaddr, "None");
                                currentII2C.TestMode = ControlConsoleGUI.MainForm.SimulationMode;
                                currentII2C.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                                currentII2C.I2CDeviceAddress = slaveaddr;
                                stat = currentII2C.ControllerConnect();

                                if (stat == I2CStatus.NO_ERROR)
                                {
                                    byte[] hex = new byte[1];
                                    stat = currentII2C.Read(0, 1, ref hex);
                                    if (stat != I2CStatus.NO_ERROR)
                                    {
                                        processerror = true;
                                    }
                                }
                                else
                                {
                                    processerror = true;
                                }
                                continue;
                            }

                            Match dCmdAIC_Match = dCmdAIC.Match(templine);
                            // Delay
                            if (dCmdAIC_Match.Success)
                            {
                                // Lowercase d takes a decimal count of milliseconds, so d 250
                                // sleeps 250 ms on the thread running the script.
                                int delay = int.Parse(dCmdAIC_Match.Groups["delay"].ToString(), System.Globalization.NumberStyles.Integer);
                                Thread.Sleep(delay);
                                continue;
                            }

                            // TAS
                            //////////////////////////////////////////////////////////////////////
                            Match sCmdTAS_Match = sCmdTAS.Match(templine);
                            // Check Access
                            if (sCmdTAS_Match.Success)
                            {
                                // Slave address
                                byte slaveaddr = byte.Parse(sCmdTAS_Match.Groups["slaveaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);

                                // Check for communication
                                if (slaveaddr != saddr)
                                {
                                    // S nn selects a TAS slave. A new object is made only when the
                                    // address changes, using the configured type for DefaultI2C
                                    // and TAS3103 otherwise. The address is applied and
                                    // ControllerConnect runs on every S line, and a failure stops
                                    // execution. The hex address may have any number of digits but
                                    // must fit a byte, so S 100 throws OverflowException and is
                                    // reported as an invalid line.
                                    saddr = slaveaddr;
                                    currentII2C = saddr == defaultI2C ?
                                        ConfigFactory.GetII2C(utype, slaveaddr, dType) :
                                        ConfigFactory.GetII2C(Enums.USBType.TAS3103, slaveaddr, "None");
                                    currentII2C.TestMode = ControlConsoleGUI.MainForm.SimulationMode;
                                    currentII2C.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                                }
                                currentII2C.I2CDeviceAddress = slaveaddr;
                                stat = currentII2C.ControllerConnect();
                                if (stat != I2CStatus.NO_ERROR)
                                {
                                    msg = string.Format("Unable to connect to I2C controller: {0}.", stat);
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    msg = "Config execution failed.";
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    return;
                                }
                                continue;
                            }

                            // Write
                            Match xCmdTAS_Match = xCmdTAS.Match(templine);
                            // The Regex.Replace adds a space after every hex pair, so packed data
                            // such as X10AABBCC becomes AA BB CC and goes out in one multi-byte
                            // Write at address 0x10. X must be followed directly by the address,
                            // so X 10 AA does not match and is rejected. Unlike the other
                            // patterns, this one also requires the data to run to the end of the
                            // line.
                            if (xCmdTAS_Match.Success)
                            {
                                // Address
                                byte address = byte.Parse(xCmdTAS_Match.Groups["address"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                // Array data
                                String data = Regex.Replace(xCmdTAS_Match.Groups["data"].ToString(), @"([a-fA-F0-9]{2})\s*", "$1 ");
                                byte[] datas = new byte[data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length];
                                for (int i = 0; i < data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length; i++)
                                {
                                    datas[i] = byte.Parse(data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[i], System.Globalization.NumberStyles.HexNumber);
                                }
                                // Before each write the thread sleeps for the wait field as
                                // milliseconds. wait is an instance field that starts at 0 and
                                // holds the value of the last W line, from this run or an earlier
                                // one.
                                Thread.Sleep(wait);
                                I2CStatus temp = currentII2C.Write(address, datas.Length, datas);

                                if (temp != I2CStatus.NO_ERROR)
                                {
                                    msg = string.Format("Writing I²C Failed - {0}, at line number {1}", temp, lineNumber);
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    msg = string.Format("Config execution failed.");
                                    MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                                    return;
                                }

                                // Fill the 'format items' for string formatter
                                // "datas[i] "
                                StringBuilder sb = new StringBuilder();
                                foreach (string s1 in data.Trim().Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    sb.AppendFormat(" {0}", s1);
                                }
                                continue;
                            }

                            // Delay
                            Match dCmdTAS_Match = dCmdTAS.Match(templine);
                            if (dCmdTAS_Match.Success)
                            {
                                // Uppercase D reads its delay as hex seconds, so D 0A sleeps 10
                                // seconds.
                                int delay = int.Parse(dCmdTAS_Match.Groups["delay"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                Thread.Sleep(delay * 1000);
                                continue;
                            }

                            // Wait command
                            Match wCmdTAS_Match = wCmdTAS.Match(templine);
                            if (wCmdTAS_Match.Success)
                            {
                                // W parses its value as hex into the wait field and then sleeps
                                // that many seconds at once; the value also stays for later X
                                // lines. int.Parse with HexNumber reads eight digits as a
                                // two's-complement value, so W FFFFFFFF yields -1, which is
                                // clamped to 0.
                                wait = int.Parse(wCmdTAS_Match.Groups["wait"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                if (wait < 0)
                                {
                                    wait = 0;
                                }
                                Thread.Sleep(wait*1000);
                                continue;
                            }

                            // A line that no pattern accepted reaches this point. The exception is
                            // caught just below and reported as an invalid line, which ends the
                            // whole execution.
                            throw new ArgumentException();
                        }
                        catch (Exception ex) // All exceptions in the config files will be thrown on the message window
                        {
                            // Any exception on a line, such as a parse overflow, a controller call
                            // throwing or an unknown command, is reported with the line number and
                            // raw text, and the method returns. The outer finally still clears
                            // I2CProcessRunning, but the pending buffer is not flushed and the
                            // default slave address is not restored.
                            msg = string.Format("Line {0} is invalid: {1}.  {2} Execution failed.", lineNumber, line, ex.Message);
                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);                            
                            msg = "Executing Failed";
                            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                            return;
                        }
                    }
                }

                // If still some data to be sent, send it to the device before closing
                //
                if (len > 0)
                {
                    // Bytes still pending after the last line are written here. A failure is
                    // reported, and the method still goes on to restore the address and print
                    // Executing Finished.
                    stat = currentII2C.Write(false, addr, len, output);
                    if (stat != I2CStatus.NO_ERROR)
                    {
                        msg = string.Format("Write failed: Line: {0} Register: {1}.",
                                            lineNumber, (byte)addr);
                        MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Handles exceptions thrown outside the per-line handler, such as from the final
                // flush.
                msg = "Executing Failed - " + ex.Message;
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                msg = "Config execution failed.";
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
                return;
            }
            finally
            {
                ControlConsoleGUI.MainForm.ConnectionHelper.Model.I2CProcessRunning = false;
            }

            // After a normal run, the object last used gets its address set back to DefaultI2C
            // with SetSlaveAddress, so the next user of that controller starts at the default
            // device. None of the early returns reach this step.
            currentII2C.I2CDeviceAddress = defaultI2C;
            currentII2C.SetSlaveAddress();
            msg = string.Format("Executing Finished");
            MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
        }

        /// <summary>
        /// This method will second all commands executed from this method inside a GUI window. Barrier
        /// to avoid executing commands before user input or busy I2C lines (Blocking Method).
        /// </summary>
        /// <param name="lines">Takes an array of type string to specify the .cfg file syntax.</param>
        public void ExecuteString(string[] lines)
        {
            // Wraps CFGExecute in a wait screen. An exception is swallowed after the screen
            // closes; line errors have already been reported to the tab by CFGExecute.
            MainForm.StartWait("Executing", "Loading Configuration...");
            
            try
            {
                CFGExecute(lines);
                MainForm.StopWait();
            }
            catch (Exception)
            {
                MainForm.StopWait();
            }
        }

        /// <summary>
        /// Runs the property layer's FireAllPFCs under a wait screen, with start and done messages
        /// on the Direct I²C Access tab. Any exception closes the wait screen and is reported on
        /// the tab rather than thrown. ConnectHelper calls this right after RunInitCfg whenever the
        /// init configurations run.
        /// </summary>
        private void FirePFC()
        {
            try
            {
                MainForm.StartWait("Loading", "Initializing...");
                object msg = "Starting RunAllPFCs.";
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
                SDS_Debug.Print("Starting RunAllPFCs");
                propAccess.FireAllPFCs();
                MainForm.StopWait();
                SDS_Debug.Print("Finished RunAllPFCs");
                msg = "Done.";
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
            }
            catch (Exception ex)
            {
                MainForm.StopWait();
                object msg = ex.Message;
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
            }
        }

        /// <summary>
        /// This method reads the given .cfg file and passes its lines onto CFGExecute as string[] for I2C Operations.
        /// </summary>
        /// <param name="file">Takes a string as an input as the file path.</param>
        public void ExecuteFile(string file) // Executes configuration from the file
        {
            // A missing file returns silently, with no message on the tab.
            if (!File.Exists(file))
                return;

            List<String> lines = new List<string>();
            try
            {
                object msg = string.Format("Loading {0}...", file);
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);

                // The whole file is read into memory before execution starts, one entry per line
                // without line terminators.
                System.IO.StreamReader fstream = File.OpenText(file);
                string input;
                while ((input = fstream.ReadLine()) != null)
                {
                    lines.Add(input);
                }
                fstream.Close();

                MainForm.StartWait("Executing", "Loading Configuration...");
                {
                    try
                    {
                        // Exceptions from CFGExecute are ignored here, so "Done." below is printed
                        // after any run.
                        CFGExecute(lines.ToArray());
                    }
                    catch (Exception)
                    {
                    }

                    MainForm.StopWait();
                }

                msg = "Done.";
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputMessage", ref msg);
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is handled. For example, an IOException from
                // File.OpenText propagates to the caller.
                object msg = ex.Message;
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "OutputError", ref msg);
            }
        }

        /// <summary>
        /// Runs evminit.cfg and then evminit.py from targetDir, each only if the file exists.
        /// ConnectHelper calls this whenever the controller check succeeds outside simulation and
        /// debug modes.
        /// </summary>
        public void RunEVMInitCfg()
        {            
            II2CHandler iHelper = new II2CHandler();
            String fcomponent = propAccess.GetFrameworkComponent();
            String USBType = propAccess.GetPropertyValue(fcomponent, "USBType");
            byte defaulti2c = (byte)int.Parse(propAccess.GetPropertyValue(fcomponent, "DefaultI2C"));
            String dType = propAccess.GetPropertyValue(fcomponent, "DeviceType");
            iHelper.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);
            String cfg = Path.Combine(targetDir, "evminit.cfg");
            if (File.Exists(cfg))
            {
                RunCfg(cfg);
                iHelper.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), defaulti2c, dType);
                iHelper.I2C.TestMode |= MainForm.TestMode;
            }

            // ScriptingMode is true for the duration of the script call, and it is set even when
            // no evminit.py exists. RunScriptSync hands the script path to the Direct I²C Access
            // tab.
            MainForm.ScriptingMode = true;
            String py = Path.Combine(targetDir, "evminit.py");
            if (File.Exists(py))
            {
                object msg = py;
                MainForm.PrimarySetup.SendCallToTab("Direct I²C Access", "RunScriptSync", ref msg);
            }
            MainForm.ScriptingMode = false;
        }

        /// <summary>
        /// Checks that the file exists and delegates to ExecuteFile, which checks again and reports
        /// progress on the tab.
        /// </summary>
        public void RunCfg(String cfg)
        {
            if (File.Exists(cfg))
            {
                ExecuteFile(cfg);
            }
        }

        /**********************************************************
         * TAS .cfg Regular Expressions                           *   
         * ********************************************************/
        static Regex xCmdTAS = new Regex(@"
            ^
            X(?<address>[a-fA-F0-9]{2})
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            (!.*|$)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        

        /// <summary>
        /// The TAS D pattern needs only the letter and at least one hex digit at the start of the
        /// line. Nothing anchors the end, so text after the digits is not examined.
        /// </summary>
        static Regex dCmdTAS = new Regex(@"
            ^
            D\s*(?<delay>[a-fA-F0-9]+)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// The S pattern accepts any number of hex digits, so the byte range is only enforced when
        /// CFGExecute parses the address.
        /// </summary>
        static Regex sCmdTAS = new Regex(@"
            ^
            S\s*(?<slaveaddr>[a-fA-F0-9]+)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// The W pattern has the same shape as D, and its digits become the wait field. With
        /// RegexOptions.Compiled each of these static patterns is built once for the type and
        /// shared by all instances.
        /// </summary>
        static Regex wCmdTAS = new Regex(@"
            ^
            W\s*(?<wait>[a-fA-F0-9]+)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);


        /**********************************************************
         * AIC3254/ADS1298/TAS5086 .cfg Regular Expressions         *   
         * ********************************************************/
        // Flag
        // Default slave address not supported if not declared
        static Regex fCmdAIC = new Regex(@"^
            f\s*
            (?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<i2creg>[a-fA-F0-9]{2})
            \s*
            (?<flagmask>[01xX]{1,8})
            \s*
            (?<inter_read_delay>[a-fA-F0-9]*)
            \s*
            (?<retry_count>[a-fA-F0-9]*)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Write
        // Default slave address not supported if not declared
        static Regex wCmdAIC = new Regex(@"^
            w\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Mask Write
        // Default slave address not supported if not declared
        static Regex mCmdAIC = new Regex(@"^
            m\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<data>([a-fA-F0-9]{2}))
            \s*
            (?<mask>([a-fA-F0-9]{2}))
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Read
        // Default slave address not supported if not declared
        static Regex rCmdAIC = new Regex(@"^
            r\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<length>([a-fA-F0-9]{1,2}))
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)*)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);


        // Delay
        static Regex dCmdAIC = new Regex(@"^
            d\s*(?<delay>[0-9]+)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Change Communication Bus
        static Regex iCmdAIC = new Regex(@"^
            i\s*(?<bus>\w+)
            \s*
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Array data
        static Regex gtrCmdAIC = new Regex(@"^
            >\s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);


        // Target slave address check 
        static Regex tCmdAIC = new Regex(@"^
            t\s*(?<slaveaddr>[a-fA-F0-9]{2})
            \s*
            (?<data>([a-fA-F0-9]{1,4}))
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);


        #endregion
    }
}
