/*
 * A WPF tab draws an evaluation board's signal-path block diagram and lets the user pick the input
 * and output, toggle the USB and headphone mutes, set the volume and open device configuration
 * dialogs. All state lives in "EVMIO" properties behind IPropertyAccess: clicks write property
 * values, and the PropertyChange handler re-reads Input, USBMute and HPMute to brighten or dim
 * each diagram element. InitializeInstance must run before anything else, because it stores the
 * property access, subscribes to changes, reads the volume range and creates the tooltip and
 * timer. Volume changes wait for a half-second timer before they are written, and a flag makes the
 * handler ignore change events raised during that write.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CalteZa.Gde;
using Math = System.Math;

namespace ControlConsole
{
    public partial class TAS5721_PPCMBEVMTab : IUserTabControl
    {
        /// <summary>
        /// Opacity for parts of the active path, and for every element while screenshot mode is on.
        /// </summary>
        private const double OpEnable = 1.0;
        /// <summary>
        /// Opacity for dimmed parts that are off the current path.
        /// </summary>
        private const double OpDisable = 0.2;

        /// <summary>
        /// Set in InitializeInstance; every handler below uses it without a null check.
        /// </summary>
        private IPropertyAccess propAccess;

        /// <summary>
        /// Cursor saved on mouse enter over a button and put back on mouse leave.
        /// </summary>
        private Cursor saveCursor;
        /// <summary>
        /// Folder that holds the tab DLL; each CFGExecute dialog is opened with it.
        /// </summary>
        private string pathDir;
        /// <summary>
        /// The single GPIO expander window, reused while it is still loaded.
        /// </summary>
        private GPIOExpanderGUI gpio;
        private DispatcherTimer propTimer;
        /// <summary>
        /// True only while PropTimerElapsed writes Volume, so that ComponentPropertyChanged skips
        /// change events raised during that write.
        /// </summary>
        private bool settingProperty;
        private ToolTip tip;
        /// <summary>
        /// Volume step read from the property; slider values are rounded to a multiple of it before
        /// they are shown or written.
        /// </summary>
        private double delta;

        public TAS5721_PPCMBEVMTab()
        {
            InitializeComponent();
        }

        #region IUserTabControl

        // Instance Name
        public string InstanceName
        {
            get;
            set;
        }

        // Initialization
        public bool InitializeInstance(string deviceName, // examples MyDAC, MyADC
                                        string folderName, // examples PCM3168, TAS5766m
                                        string tabDLLPath,
                                        PopUpGUIManager guiManager,
                                        IPropertyAccess pAccess)
        {
            // The name is fixed; deviceName and folderName are not used. It differs from the
            // TAS5721EVMTab's "TAS5721xx EVM" of the same folder, as tabs are found by name.
            InstanceName = "TAS5721xx PPCMB EVM";

            // Keeps only the folder part of the DLL path, so the configuration dialogs look beside
            // the DLL.
            pathDir = Path.GetDirectoryName(tabDLLPath);

            propAccess = pAccess;

            //Register for value changes from the below object instances
            propAccess.PropertyChange += ComponentPropertyChanged;

            // Sets the mute icons from the current values because no change event has arrived yet;
            // any value other than "true" shows the unmuted icon.
            SetupUSBMute(propAccess.GetPropertyValue("EVMIO", "USBMute") == "true");
            SetupHpMute(propAccess.GetPropertyValue("EVMIO", "HPMute") == "true");

            // Setup volume object
            tip = new ToolTip {PlacementTarget = sVolume};
            sVolume.ToolTip = tip;
            // Numbers are parsed with the invariant culture, so a "." decimal point reads the same
            // in every locale.
            tip.Content = sVolume.Value = double.Parse(propAccess.GetPropertyValue("EVMIO", "Volume"), CultureInfo.InvariantCulture);
            sVolume.Maximum = double.Parse(propAccess.GetPropertyMax("EVMIO", "Volume"), CultureInfo.InvariantCulture);
            sVolume.Minimum = double.Parse(propAccess.GetPropertyMin("EVMIO", "Volume"), CultureInfo.InvariantCulture);
            sVolume.SmallChange = delta = double.Parse(propAccess.GetPropertyDelta("EVMIO", "Volume"), CultureInfo.InvariantCulture);
            // Setting the slider value above can open the tooltip through ShowToolTip, so it is
            // closed once setup ends.
            tip.IsOpen = false;
            // The timer is created only after the slider is set up; value changes during setup
            // find propTimer null and schedule no write.
            propTimer = new DispatcherTimer
                            {
                                Interval = TimeSpan.FromSeconds(0.5) // on delay
                            };
            propTimer.Tick += PropTimerElapsed;

            // Call this to trigger an update
            ComponentPropertyChanged(this, new
                                            PropertyChangeEventArgs("EVMIO", "Input",
                                                                    propAccess.GetPropertyValue("EVMIO", "Input")));

            return true;
        }

        /// <summary>
        /// Null means the tab adds no menu items.
        /// </summary>
        public string[] GetMenuItems()
        {
            return null;
        }
        
        public void MenuItemCall(string menuItemName)
        {
        }

        // Global calls
        public void TabCall(string call, ref object value)
        {
            // Only "Cleanup" and "CloseGUI" are handled; other calls are ignored and value is left
            // unchanged.
            switch (call)
            {
                case "Cleanup":
                    Cleanup(); 
                    break;
                case "CloseGUI":
                    CloseGuis();
                    break;
            }
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Only the GPIO window needs closing; the CFGExecute dialogs are modal and already closed
        /// by the time this can run.
        /// </summary>
        public void CloseGuis()
        {
            // Clean up any open GUIs
            if (gpio != null && gpio.IsLoaded)
                gpio.Close();
        }

        public void OnTabsLoaded()
        {
        }

        public bool CanConnect(ref string error)
        {
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
        }

        /// <summary>
        /// Passes connection completion on to the GPIO window only when it is open.
        /// </summary>
        public void OnConnectionCompleted()
        {
            if (gpio != null && gpio.IsLoaded)
                gpio.ConnectedHelper();
        }

        #endregion

        // Property changed
        private void ComponentPropertyChanged(object sender, PropertyChangeEventArgs data)
        {
            // Set only during PropTimerElapsed, so the tab's own volume write does not come back
            // through this handler.
            if (settingProperty)
                return;

            // Events from other components are ignored; any EVMIO change, including Volume or
            // Output, redraws the whole diagram.
            if (data.ComponentName == "EVMIO")
            {
                // Set or clear Mute colors/visibility
                if (data.PropertyName == "USBMute")
                    Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => SetupUSBMute(data.Value == "true")));
                // Mute icons are set through the Dispatcher at Send priority because the event may
                // come from a non-UI thread; Invoke waits until the icon is set.
                if (data.PropertyName == "HPMute")
                    Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => SetupHpMute(data.Value == "true")));

                // Pipe up for path
                var inProperty = propAccess.GetPropertyValue("EVMIO", "Input");
                // The three values are read again here, not taken from data, so the redraw always
                // uses the current state of all three together.
                var usbMute = propAccess.GetPropertyValue("EVMIO", "USBMute");
                var hpMute = propAccess.GetPropertyValue("EVMIO", "HPMute");

                SetVisible(imgUSB_In, inProperty == "USB");
                SetVisible(aUSBToTAS1020B, inProperty == "USB");

                // The TAS1020B block stays bright while USB is the input or while USB output is
                // unmuted.
                SetVisible(rTAS1020B, usbMute == "false" || inProperty == "USB");
                SetVisible(lblTAS1020B, usbMute == "false" || inProperty == "USB");

                SetVisible(aTAS1020BToPCM9211, inProperty == "USB");

                // imgSPDIF1 is set again below and that later call decides, so it ends bright only
                // for "SPDIF OPT".
                SetVisible(imgSPDIF1, inProperty == "SPDIF COAX" || inProperty == "SPDIF OPT");
                // Example: Input "SPDIF COAX" brightens imgCOAX1, aCOAXoPCM9211, this arrow and
                // btnPCM9211, and dims every USB, PSIA, Mic and line-in input item.
                SetVisible(aPCM9211ToAIC3262, inProperty == "USB" || inProperty == "SPDIF COAX" || inProperty == "SPDIF OPT");

                SetVisible(imgSPDIF1, inProperty == "SPDIF OPT");
                SetVisible(aSPDIFInToPCM9211, inProperty == "SPDIF OPT");
                SetVisible(aSPDIFIntoOCM9211X_2, inProperty == "SPDIF OPT");

                SetVisible(imgCOAX1, inProperty == "SPDIF COAX");
                SetVisible(aCOAXoPCM9211, inProperty == "SPDIF COAX");

                SetVisible(imgPSIA, inProperty == "PSIA");
                SetVisible(aSPIAToAIC3262, inProperty == "PSIA");

                SetVisible(imgMICIN, inProperty == "Mic IN");
                SetVisible(aMICINToAIC3262_1, inProperty == "Mic IN");

                SetVisible(imgLINEIN1, inProperty == "AIC 1/2");
                SetVisible(aLineLeftToPMC3168A_1, inProperty == "AIC 1/2");
                SetVisible(aLineLeftToPMC3168A_2, inProperty == "AIC 1/2");
                SetVisible(aPCM3168AToAIC3262_2, inProperty == "AIC 1/2" || inProperty == "AIC 3/4");

                SetVisible(aPCM3168AToConnector_2, false);

                SetVisible(aPCM3168AToAIC3262_1, inProperty == "AIC 1/2" || inProperty == "AIC 3/4");
                SetVisible(btnPCM3268A, inProperty == "AIC 1/2" || inProperty == "AIC 3/4");
                SetVisible(imgLINEIN2, inProperty == "AIC 3/4");
                SetVisible(aLineRightToPMC3168A, inProperty == "AIC 3/4");

                // Connection to TAS5721xx
                SetVisible(btnAIC3262, true);


                // Compared with "false", so any USBMute value other than "false" dims the USB
                // output items.
                SetVisible(aAIC3262ToConnector, usbMute == "false");
                SetVisible(aAIC3262ToConnector_1, true);

                SetVisible(btnTAS5548, true);
                SetVisible(aTAS5548ToConnector, true);
                SetVisible(aAIC3262ToTAS5548, true);
                SetVisible(aConnectorToTAS5760W, true);
                SetVisible(aConnectorToTAS5760C, true);
                SetVisible(btnTAS5721, true);

                // Disble un-wanted items
                SetVisible(aAIC3262ToPCM3168A_2, false);
                SetVisible(aAIC3262ToPCM3168A_1, false);
                SetVisible(aPCM3168AToConnector_1, false);

                // USB Out
                SetVisible(aTAS1020BToUSB, usbMute == "false");
                SetVisible(imgUSB_Out, usbMute == "false");
                SetVisible(aAIC3262ToTAS1020B, usbMute == "false");
                SetVisible(aAIC3262ToTAS1020B_1, usbMute == "false");

                SetVisible(imgHPOUT, hpMute == "false");
                SetVisible(aAIC3262ToHPOUT_2, hpMute == "false");

                // Not used
                SetVisible(imgSPDIF2, false);
                SetVisible(aPCM9211ToSPDIF, false);

                SetVisible(btnPCM9211, inProperty == "USB" || inProperty == "SPDIF COAX" || inProperty == "SPDIF OPT");
            }
        }

        // Set visibility of Path objects
        private void SetVisible(UIElement e, bool vis)
        {
            // Runs the change on the UI thread when called from another thread; Invoke blocks
            // until the opacity is set.
            if (!Dispatcher.CheckAccess())
            {
                // Invoke on UI thread
                Dispatcher.Invoke(DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
                {
                    // Screenshot mode overrides
                    e.Opacity = ControlConsoleGUI.MainForm.ScreenShotMode ? OpEnable : vis ? OpEnable : OpDisable;
                    return null;
                }), null);
            }
            else
            {
                // Screenshot mode overrides
                e.Opacity = ControlConsoleGUI.MainForm.ScreenShotMode ? OpEnable : vis ? OpEnable : OpDisable;
            }
        }

        /// <summary>
        /// Switches the main window to the tab with this exact name.
        /// </summary>
        private void BtnTAS5721Click(object sender, EventArgs e)
        {
            // Switch to block diagram tab
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("TAS5721xx Block Diagram");
        }

        /// <summary>
        /// The cursor saved here is put back in BtnMouseLeave, so enter must come before leave.
        /// </summary>
        private void BtnMouseEnter(object sender, EventArgs e)
        {
            saveCursor = this.Cursor;
            this.Cursor = Cursors.Hand;
        }

        private void BtnMouseLeave(object sender, EventArgs e)
        {
            this.Cursor = saveCursor;
        }


        /// <summary>
        /// Each click builds a new modal dialog for the named device in pathDir; ShowDialog blocks
        /// until the user closes it.
        /// </summary>
        private void BtnPCM9211Click(object sender, RoutedEventArgs e)
        {
            var evm = new CFGExecute(pathDir, "PCM9211") {Owner = ControlConsoleGUI.MainForm};
            evm.ShowDialog();
        }

        private void BtnPCM3268AClick(object sender, RoutedEventArgs e)
        {
            var evm = new CFGExecute(pathDir, "PCM3168A") { Owner = ControlConsoleGUI.MainForm };
            evm.ShowDialog();
        }

        private void BtnAIC3262Click(object sender, RoutedEventArgs e)
        {
            var evm = new CFGExecute(pathDir, "AIC3262") { Owner = ControlConsoleGUI.MainForm };
            evm.ShowDialog();
        }

        private void BtnTAS5548Click(object sender, RoutedEventArgs e)
        {
            var evm = new CFGExecute(pathDir, "TAS5548") { Owner = ControlConsoleGUI.MainForm };
            evm.ShowDialog();
        }

        /// <summary>
        /// Opens a new GPIO window only when none exists or the last one has been closed; otherwise
        /// the loaded one is shown again.
        /// </summary>
        private void BtnTca6424Click(object sender, RoutedEventArgs e)
        {
            if (gpio == null || !gpio.IsLoaded)
                gpio = new GPIOExpanderGUI(propAccess);
            gpio.Show();
        }


        /// <summary>
        /// Input clicks only write the property; the diagram changes when the resulting
        /// PropertyChange event reaches ComponentPropertyChanged.
        /// </summary>
        private void ImgPsiaClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "PSIA");
        }
        private void ImgUSBClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "USB");
        }
        /// <summary>
        /// Output is written, but the diagram redraw reads only Input, USBMute and HPMute.
        /// </summary>
        private void ImgUSBOutClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Output", "USB");
        }
        private void ImgSpdifInClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "SPDIF OPT");
        }
        private void ImgCoaxInClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "SPDIF COAX");
        }
        private void ImgSpdifOutClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Output", "SPDIF OPT");
        }
        private void ImgHpoutClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Output", "HP OUT");
        }
        private void ImgMicinClick(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "Mic IN");
        }
        private void ImgLinein1Click(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "AIC 1/2");
        }
        private void ImgLinein2Click(object sender, RoutedEventArgs e)
        {
            propAccess.SetPropertyValue("EVMIO", "Input", "AIC 3/4");
        }

        /// <summary>
        /// Flips USBMute; any value other than "true" counts as unmuted, so the click then mutes.
        /// The icon changes at once, and the write's change event redraws the USB output path.
        /// </summary>
        private void BtnUSBMuteClick(object sender, RoutedEventArgs e)
        {
            if (propAccess.GetPropertyValue("EVMIO", "USBMute") == "true")
            {
                SetupUSBMute(false);
                propAccess.SetPropertyValue("EVMIO", "USBMute", "false");
            }
            else
            {
                SetupUSBMute(true);
                propAccess.SetPropertyValue("EVMIO", "USBMute", "true");
            }
        }

        // Setup colors/visibility
        private void SetupUSBMute(bool mute)
        {
            // Mute
            iUSBMute.Source = mute
                                  ? new BitmapImage(new Uri("pack://application:,,,/TAS5721_PPCMBEVMTab;component/Images/mute.png"))
                                  : new BitmapImage(new Uri("pack://application:,,,/TAS5721_PPCMBEVMTab;component/Images/unmute.png"));

        }

        /// <summary>
        /// Same toggle as the USB mute, for HPMute and the headphone icon and path.
        /// </summary>
        private void BtnHpMuteClick(object sender, RoutedEventArgs e)
        {
            if (propAccess.GetPropertyValue("EVMIO", "HPMute") == "true")
            {
                SetupHpMute(false);
                propAccess.SetPropertyValue("EVMIO", "HPMute", "false");
            }
            else
            {
                SetupHpMute(true);
                propAccess.SetPropertyValue("EVMIO", "HPMute", "true");
            }
        }
        // Setup colors/visibility
        private void SetupHpMute(bool mute)
        {
            // Mute
            iHPMute.Source = mute
                                 ? new BitmapImage(new Uri("pack://application:,,,/TAS5721_PPCMBEVMTab;component/Images/mute.png"))
                                 : new BitmapImage(new Uri("pack://application:,,,/TAS5721_PPCMBEVMTab;component/Images/unmute.png"));
        }

        /// <summary>
        /// Shows the rounded value right away but leaves the Volume write to the timer tick, half a
        /// second later.
        /// </summary>
        private void SVolumeValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ShowToolTip();

            if (propTimer != null)
                propTimer.Start();
        }

        public void ShowToolTip()
        {
            if (tip == null) return;
            // Rounds to the nearest multiple of delta: with delta 0.5 and a value of 3.3, 3.3/0.5
            // = 6.6 rounds to 7, giving 3.5.
            tip.Content = Math.Round(sVolume.Value/delta)*delta;
            tip.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            tip.IsOpen = true;
        }

        public void HideToolTip()
        {
            if (tip != null)
                tip.IsOpen = false;
        }

        private void PropTimerElapsed(object sender, EventArgs e)
        {
            // The flag wraps the write, so change events raised during it are skipped and do not
            // act on the slider while it is in use.
            settingProperty = true;
            propAccess.SetPropertyValue("EVMIO", "Volume",
                                    (Math.Round(sVolume.Value / delta) * delta).ToString(CultureInfo.InvariantCulture));
            settingProperty = false;

            // Stopping the timer makes it one write per start; the next slider change starts it
            // again.
            propTimer.Stop();
        }

        private void SVolumeMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Focus lets the keyboard move the slider, using SmallChange, which was set to delta.
            sVolume.Focus();
            ShowToolTip();
        }

        private void SVolumeMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HideToolTip();
        }
    }
}
