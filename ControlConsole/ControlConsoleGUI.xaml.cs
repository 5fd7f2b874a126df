using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using CalteZa.Common;
using Microsoft.Win32;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    /// <summary>
    /// The console's main window. Tabs, popups and helpers reach it through MainForm, which is set
    /// before anything else is built. It holds the loaded setup (PrimarySetup), the tab control
    /// and quick-access tool bar the setup's tabs fill, the connection (ConnectionHelper, SlVM and
    /// the status lights), the output window, the splash and wait screens.
    /// </summary>
    public partial class ControlConsoleGUI : RibbonWindow
    {
        /// <summary>
        /// Connection modes offered when the setup names none.
        /// </summary>
        private static readonly string[] DefaultConnectModes = { "USB", "Simulation" };

        private readonly OutputWindow outputWindow;
        private readonly MRUData mruData;
        private readonly string mruFile;
        private readonly List<RibbonCheckBox> viewItems = new List<RibbonCheckBox>();
        private SplashScreen splash;
        private WaitScreen waitScreen;
        private DispatcherTimer statusTimer;
        private string connectMode;
        private bool connecting;
        private bool lastConnected;
        private int outputErrorMessages;
        private int outputWarnMessages;
        private int outputMessages;

        public ControlConsoleGUI()
        {
            MainForm = this;
            this.InitializeComponent();
            this.Cch = new ControlConsoleHelper();
            this.SlVM = new StatusLightsVM();
            this.outputWindow = new OutputWindow();
            this.mruFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ControlConsoleStaticHelper.ProjectName, "MRU.xml");
            this.mruData = MRUData.Load(this.mruFile);
            this.PyDir = Directory.GetCurrentDirectory();
            this.SlVM.LinkedPropertyChange += () => this.Dispatcher.BeginInvoke(new Action(() => this.linkLight.Fill = this.SlVM.Linkedimage ?? System.Windows.Media.Brushes.Gray));
            this.SlVM.EWImagePropertyChange += () => this.Dispatcher.BeginInvoke(new Action(() => this.ewLight.Fill = this.SlVM.EWImage ?? System.Windows.Media.Brushes.Gray));
            this.SlVM.IsConnectionCompletedPropertyChange += this.SlVMIsConnectionCompletedPropertyChange;
        }

        #region Members the tabs, popups and helpers use

        /// <summary>
        /// The one main window.
        /// </summary>
        public static ControlConsoleGUI MainForm { get; private set; }

        /// <summary>
        /// The loaded setup: its tabs, its PropertyAccess and its file.
        /// </summary>
        public ControlConsoleSetup PrimarySetup { get; set; }

        /// <summary>
        /// The connection to the board of the loaded setup; null until a setup is loaded.
        /// </summary>
        public ConnectionHelper ConnectionHelper { get; set; }

        /// <summary>
        /// The connection state the status lights show.
        /// </summary>
        public StatusLightsVM SlVM { get; set; }

        /// <summary>
        /// The console's folders and names, handed to the popups.
        /// </summary>
        public ControlConsoleHelper Cch { get; set; }

        /// <summary>
        /// Every I²C instance reports success without a board.
        /// </summary>
        public bool TestMode { get; set; }

        /// <summary>
        /// Connected to the I²C simulator rather than a board.
        /// </summary>
        public bool SimulationMode { get; set; }

        /// <summary>
        /// One-shot: the next connection check runs neither the init configuration nor the PFCs.
        /// </summary>
        public bool ConnectDebugMode { get; set; }

        /// <summary>
        /// A script is running: errors go to the output, not to message boxes.
        /// </summary>
        public bool ScriptingMode { get; set; }

        /// <summary>
        /// Every panel shows all its parts enabled, for screen shots.
        /// </summary>
        public bool ScreenShotMode { get; set; }

        /// <summary>
        /// The default simulated devices have been added once in this run.
        /// </summary>
        public bool simulatorInitialized;

        /// <summary>
        /// A knob has hidden the mouse pointer while it is dragged.
        /// </summary>
        public bool MouseHidden { get; set; }

        /// <summary>
        /// A tab to select once the setup's tabs are loaded.
        /// </summary>
        public string OverrideStartupTabName { get; set; }

        /// <summary>
        /// The folder of the script the console was started with, or the working folder.
        /// </summary>
        public string PyDir { get; set; }

        public int OutputErrorMessages
        {
            get { return this.outputErrorMessages; }
            set { this.outputErrorMessages = value; this.ShowOutputCount(); }
        }

        public int OutputWarnMessages
        {
            get { return this.outputWarnMessages; }
            set { this.outputWarnMessages = value; this.ShowOutputCount(); }
        }

        public int OutputMessages
        {
            get { return this.outputMessages; }
            set { this.outputMessages = value; this.ShowOutputCount(); }
        }

        public void PrintOutputError(string message)
        {
            this.outputWindow.PrintOutputWindow(message, OutputType.Error);
            this.OutputErrorMessages++;
        }

        public void PrintOutputMessage(string message)
        {
            this.outputWindow.PrintOutputWindow(message, OutputType.Info);
            this.OutputMessages++;
        }

        /// <summary>
        /// Adds a line to the output the user can save (scripts and popups log here).
        /// </summary>
        public void AppendToOutputFile(string message)
        {
            this.outputWindow.PrintOutputWindow(message, OutputType.Info);
        }

        /// <summary>
        /// Shows the message on the splash screen; false when no splash is up (the Direct I2C tab
        /// then prints it to the output window).
        /// </summary>
        public bool SplashScreenStatusUpdate(string message)
        {
            bool shown = false;
            this.OnUIThread(() =>
            {
                if (this.splash != null)
                {
                    this.splash.text.Text = message;
                    // Loading runs on this thread: let the splash draw the new line now.
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
                    shown = true;
                }
            });
            return shown;
        }

        public void StopSplash()
        {
            this.OnUIThread(() =>
            {
                if (this.splash != null)
                {
                    this.splash.Close();
                    this.splash = null;
                }
            });
        }

        /// <summary>
        /// Shows the wait screen; a second call while it shows only changes its text.
        /// </summary>
        public void StartWait(string title, string message)
        {
            this.OnUIThread(() =>
            {
                if (this.waitScreen == null)
                {
                    this.waitScreen = new WaitScreen();
                    if (this.IsLoaded)
                    {
                        this.waitScreen.Owner = this;
                    }

                    this.waitScreen.Show();
                }

                this.waitScreen.Title = title;
                this.waitScreen.LoadBI.Header = title;
                this.waitScreen.LoadBI.LoadingDescription = message;
            });
        }

        public void StopWait()
        {
            this.OnUIThread(() =>
            {
                if (this.waitScreen != null)
                {
                    this.waitScreen.Close();
                    this.waitScreen = null;
                }
            });
        }

        /// <summary>
        /// Follows the connection state: the lights, and a poll that notices a board going away.
        /// </summary>
        public void StartStatusLights()
        {
            this.linkLight.Fill = this.SlVM.Linkedimage ?? System.Windows.Media.Brushes.Gray;
            this.ewLight.Fill = this.SlVM.EWImage ?? System.Windows.Media.Brushes.Gray;
            if (this.statusTimer == null)
            {
                this.statusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                this.statusTimer.Tick += this.StatusTimerTick;
                this.statusTimer.Start();
            }
        }

        /// <summary>
        /// Saves the setup to its file, or asks for one when it has none.
        /// </summary>
        public bool SaveSetupXML()
        {
            if (this.PrimarySetup == null)
            {
                return false;
            }

            bool res = this.PrimarySetup.HasFileName ? this.PrimarySetup.SaveFile() : this.SaveSetupAs();
            if (res)
            {
                this.PrimarySetup.Modified = false;
                this.mruData.Add(this.PrimarySetup.FileName);
            }

            return res;
        }

        /// <summary>
        /// Opens a setup file (.ccdef) in place of the loaded one.
        /// </summary>
        public bool OpenFile(string fileName)
        {
            if (this.connectMode != null && this.ConnectionHelper != null)
            {
                this.Disconnect();
            }

            this.ClosePopupGuis();
            this.PrimarySetup = new ControlConsoleSetup();
            return this.LoadSetup(fileName);
        }

        public void ClosePopupGuis()
        {
            if (this.PrimarySetup != null)
            {
                this.PrimarySetup.ClosePopUpGuis();
            }
        }

        /// <summary>
        /// Offers the loaded setup's connection modes.
        /// </summary>
        public void SetupConnectOptions()
        {
            this.cbConnectMode.ItemsSource = this.GetConnectOptions();
            this.cbConnectMode.SelectedIndex = 0;
        }

        public List<string> GetConnectOptions()
        {
            if (this.PrimarySetup != null && this.PrimarySetup.ConnectModes != null && this.PrimarySetup.ConnectModes.Count > 0)
            {
                return this.PrimarySetup.ConnectModes;
            }

            return DefaultConnectModes.ToList();
        }

        /// <summary>
        /// Connects in the given mode ("USB" or "Simulation") for a script (cc.Connect): the check
        /// has run when it returns, so the script's next call finds the connection.
        /// </summary>
        public void Connect(string mode)
        {
            this.Connect(mode, true);
        }

        /// <summary>
        /// Connects in the given mode. The tabs hear the result through OnConnectionChanged and
        /// OnConnectionCompleted once the check has run: before returning when sync, else in the
        /// background (the Connect button).
        /// </summary>
        private void Connect(string mode, bool sync)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() => this.Connect(mode, sync)));
                return;
            }

            if (this.ConnectionHelper == null || this.PrimarySetup == null)
            {
                this.PrintOutputError("No setup is loaded.");
                return;
            }

            string error = string.Empty;
            if (!this.PrimarySetup.CanConnect(ref error))
            {
                this.PrintOutputError(error);
                return;
            }

            if (this.connectMode != null)
            {
                this.Disconnect();
            }

            this.connectMode = mode;
            this.SimulationMode = string.Equals(mode, "Simulation", StringComparison.OrdinalIgnoreCase);
            try
            {
                if (this.SimulationMode)
                {
                    this.ConnectionHelper.SimulationInit();
                }
            }
            catch (Exception e)
            {
                this.PrintOutputError(string.Format("Simulation could not start - {0}", e.Message));
            }

            this.connecting = true;
            this.ConnectionHelper.Connect(sync);
        }

        public void Disconnect()
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(this.Disconnect));
                return;
            }

            if (this.ConnectionHelper == null)
            {
                return;
            }

            string mode = this.connectMode ?? string.Empty;
            this.connectMode = null;
            this.connecting = false;
            try
            {
                this.ConnectionHelper.Disconnect();
                if (this.SimulationMode)
                {
                    this.ConnectionHelper.SimulationShutdown();
                }
            }
            catch (Exception e)
            {
                this.PrintOutputError(string.Format("Disconnect failed - {0}", e.Message));
            }

            this.SimulationMode = false;
            this.lastConnected = false;
            this.PrimarySetup.OnConnectionChanged(mode, false);
        }

        /// <summary>
        /// The register list of a .CCREG file in the loaded target's folder; null when it can't be read.
        /// </summary>
        public RegList GetRegisterList(string fileName)
        {
            string path = Path.Combine(Path.Combine(this.PrimarySetup.DemoGUISetupDir, this.PrimarySetup.FolderName), fileName);
            RegList list = RegList.Load(path);
            if (list == null)
            {
                this.PrintOutputError(string.Format("Could not read register file {0}.", fileName));
            }

            return list;
        }

        #endregion

        /// <summary>
        /// The start: arguments, splash, the target or setup to load.
        /// Arguments: a .ccdef setup file to open instead of choosing a target, a .py script to run
        /// once loaded, -test (no board needed) and -screenshot.
        /// </summary>
        public void Start(string[] args)
        {
            string setupFile = null;
            string script = null;
            foreach (string arg in args)
            {
                string lower = arg.ToLowerInvariant();
                if (lower == "-test" || lower == "/test")
                {
                    this.TestMode = true;
                }
                else if (lower == "-screenshot" || lower == "/screenshot")
                {
                    this.ScreenShotMode = true;
                }
                else if (lower.EndsWith(".ccdef"))
                {
                    setupFile = Path.GetFullPath(arg);
                }
                else if (lower.EndsWith(".py"))
                {
                    script = Path.GetFullPath(arg);
                    this.PyDir = Path.GetDirectoryName(script);
                }
            }

            II2CHandler.TestMode = this.TestMode;
            this.splash = new SplashScreen();
            this.splash.Show();
            this.SplashScreenStatusUpdate("Starting ...");
            if (setupFile != null)
            {
                this.OpenFile(setupFile);
            }
            else
            {
                this.SelectTarget();
            }

            this.StopSplash();
            if (script != null && this.PrimarySetup != null)
            {
                // As for evminit.py: dialogs stay quiet while the script runs.
                this.ScriptingMode = true;
                object value = script;
                this.PrimarySetup.SendCallToTab("Direct I²C Access", "RunScriptSync", ref value);
                this.ScriptingMode = false;
            }
        }

        /// <summary>
        /// Lets the user pick a target (or a recent setup) and loads its default setup.
        /// </summary>
        private void SelectTarget()
        {
            var selection = new TargetSelection(this.mruData);
            if (this.IsLoaded)
            {
                selection.Owner = this;
            }

            if (this.splash != null)
            {
                this.splash.Hide();
            }

            ControlConsoleSetup previous = this.PrimarySetup;
            bool? chosen = selection.ShowDialog();
            if (this.splash != null)
            {
                this.splash.Show();
            }

            if (chosen == true && this.PrimarySetup != null && this.PrimarySetup != previous)
            {
                // A target's default setup is a starting point: saving it asks for a new file.
                string file = Path.Combine(this.PrimarySetup.TargetDLLPath, "DefaultSetup.ccdef");
                if (this.LoadSetup(file))
                {
                    this.PrimarySetup.FileName = null;
                }
            }

            this.mruData.Save(this.mruFile);
        }

        /// <summary>
        /// Loads a setup file into PrimarySetup (already set, SetupXML reads it while loading) and
        /// puts its tabs, their view check boxes and its connection in the window.
        /// </summary>
        private bool LoadSetup(string fileName)
        {
            if (this.connectMode != null && this.ConnectionHelper != null)
            {
                this.Disconnect();
            }

            this.tabControlExt.Items.Clear();
            foreach (RibbonCheckBox item in this.viewItems)
            {
                this.viewMenu.Items.Remove(item);
            }

            this.viewItems.Clear();
            while (this.quickAccess.Items.Count > 1)
            {
                this.quickAccess.Items.RemoveAt(1);
            }

            this.ConnectionHelper = null;
            if (!this.PrimarySetup.OpenFile(fileName))
            {
                return false;
            }

            foreach (ControlConsoleTabInfo info in this.PrimarySetup.DemoGUITabInfoList)
            {
                this.viewItems.Add(info.ViewMenuItem);
                this.viewMenu.Items.Add(info.ViewMenuItem);
            }

            this.ConnectionHelper = new ConnectionHelper(this.SlVM, this.PrimarySetup.PropAccess);
            // The connection check talks to the setup's device until the Direct I²C tab sets another.
            int address;
            string framework = this.PrimarySetup.PropAccess.GetFrameworkComponent();
            if (int.TryParse(this.PrimarySetup.PropAccess.GetPropertyValue(framework, "DefaultI2C"), out address))
            {
                this.SlVM.SlaveAddress = (byte)address;
            }

            this.SetupConnectOptions();
            this.PrimarySetup.Modified = false;
            if (this.PrimarySetup.AutoConnect)
            {
                this.Connect(this.GetConnectOptions()[0], false);
            }

            return true;
        }

        private bool SaveSetupAs()
        {
            var dialog = new SaveFileDialog
            {
                Filter = "PurePath Console Default Setup files (*.ccdef)|*.ccdef",
                DefaultExt = "ccdef",
                Title = "Save Setup As"
            };
            if (dialog.ShowDialog(this) != true)
            {
                return false;
            }

            return this.PrimarySetup.SaveAsFile(dialog.FileName);
        }

        /// <summary>
        /// Runs f on the window's thread; helpers call in from worker threads.
        /// </summary>
        private void OnUIThread(Action f)
        {
            if (this.Dispatcher.CheckAccess())
            {
                f();
            }
            else
            {
                this.Dispatcher.Invoke(f);
            }
        }

        private void ShowOutputCount()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.btnOutput.Content = this.outputErrorMessages > 0 || this.outputWarnMessages > 0
                    ? string.Format("Output ({0} errors, {1} warnings)", this.outputErrorMessages, this.outputWarnMessages)
                    : "Output";
            }));
        }

        /// <summary>
        /// After each connection check: the first result of a Connect goes to the tabs as changed
        /// and completed; later polls tell them only when the link comes or goes.
        /// </summary>
        private void SlVMIsConnectionCompletedPropertyChange()
        {
            if (!this.SlVM.IsConnectionCompleted)
            {
                return;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.connectMode == null || this.PrimarySetup == null)
                {
                    return;
                }

                bool connected = this.SlVM.ConnectedToDSP;
                if (this.connecting)
                {
                    this.connecting = false;
                    this.lastConnected = connected;
                    this.PrimarySetup.OnConnectionChanged(this.connectMode, connected);
                    this.PrimarySetup.OnConnectionCompleted();
                    if (!connected)
                    {
                        this.PrintOutputError(string.Format("Could not connect ({0}).", this.connectMode));
                    }
                }
                else if (connected != this.lastConnected)
                {
                    this.lastConnected = connected;
                    this.PrimarySetup.OnConnectionChanged(this.connectMode, connected);
                }
            }));
        }

        private void StatusTimerTick(object sender, EventArgs e)
        {
            // While the link is up a poll only checks it: ConnectDebugMode keeps it from rerunning
            // the init configuration and the PFCs. A board that comes back gets them again.
            if (this.connectMode != null && !this.connecting && this.ConnectionHelper != null && this.SlVM.IsConnectionCompleted)
            {
                this.ConnectDebugMode = this.lastConnected;
                this.ConnectionHelper.Connect(false);
            }
        }

        private void TabControlExtSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != this.tabControlExt || this.PrimarySetup == null)
            {
                return;
            }

            ControlConsoleTabInfo info = this.PrimarySetup.DemoGUITabInfoList.FirstOrDefault(t => t.TabControlContainer == this.tabControlExt.SelectedItem);
            if (info != null)
            {
                info.CreateMenuItem();
            }
        }

        private void TabControlExtTabItemsReordered(object sender, EventArgs e)
        {
            if (this.PrimarySetup != null)
            {
                this.PrimarySetup.TabOrderChanged();
                this.PrimarySetup.Modified = true;
            }
        }

        private void MenuTargetClick(object sender, RoutedEventArgs e)
        {
            this.SelectTarget();
        }

        private void MenuOpenClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog
            {
                Filter = "PurePath Console Default Setup files (*.ccdef)|*.ccdef",
                DefaultExt = "ccdef",
                Title = "Open Setup"
            };
            if (dialog.ShowDialog(this) == true && this.ConfirmDiscard() && this.OpenFile(dialog.FileName))
            {
                this.mruData.Add(dialog.FileName);
                this.mruData.Save(this.mruFile);
            }
        }

        private void MenuSaveClick(object sender, RoutedEventArgs e)
        {
            this.SaveSetupXML();
        }

        private void MenuSaveAsClick(object sender, RoutedEventArgs e)
        {
            if (this.PrimarySetup != null && this.SaveSetupAs())
            {
                this.PrimarySetup.Modified = false;
                this.mruData.Add(this.PrimarySetup.FileName);
            }
        }

        private void MenuExitClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void MenuAboutClick(object sender, RoutedEventArgs e)
        {
            new About { Owner = this }.ShowDialog();
        }

        private void BtnOutputClick(object sender, RoutedEventArgs e)
        {
            this.outputWindow.Owner = this;
            this.outputWindow.Show();
            this.outputWindow.Activate();
        }

        private void BtnConnectClick(object sender, RoutedEventArgs e)
        {
            string mode = this.cbConnectMode.SelectedItem as string;
            if (mode != null)
            {
                this.Connect(mode, false);
            }
        }

        private void BtnDisconnectClick(object sender, RoutedEventArgs e)
        {
            this.Disconnect();
        }

        /// <summary>
        /// Asks to save an unsaved or changed setup; false when the user cancels.
        /// </summary>
        private bool ConfirmDiscard()
        {
            if (this.PrimarySetup == null || (this.PrimarySetup.HasFileName && !this.PrimarySetup.Modified))
            {
                return true;
            }

            switch (MessageBox.Show("You have not saved your current setup. Do you want to save?", "PurePath Console", MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    return this.SaveSetupXML();
                case MessageBoxResult.No:
                    return true;
                default:
                    return false;
            }
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            if (!this.ConfirmDiscard())
            {
                e.Cancel = true;
                return;
            }

            if (this.statusTimer != null)
            {
                this.statusTimer.Stop();
            }

            if (this.connectMode != null)
            {
                this.Disconnect();
            }

            this.ClosePopupGuis();
            this.mruData.Save(this.mruFile);
            Application.Current.Shutdown();
        }
    }
}
