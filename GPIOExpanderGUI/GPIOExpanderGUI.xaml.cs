/*
 * Shows and edits the 24 pins of an I2C I/O expander at address 0x44: each pin has a direction
 * toggle, a value label and Read, Set and Clear buttons. On load, ConnectedHelper dims the window
 * behind a wait screen and runs ConnectionHelperThread on a BackgroundWorker, which fills
 * readGPIOs with directions and readGPIOs2 with levels. WorkerOnRunWorkerCompleted then copies
 * both lists into the controls on the UI thread and closes the wait screen. A user toggle goes
 * through IOSetup, which rewrites that pin's configuration bit, rereads its level and swaps the
 * buttons shown, while the Read, Set and Clear buttons read or write single bits. Each hardware
 * method builds its own handler from the USBType, DefaultI2C and DeviceType properties and, after
 * a successful connect, points it back at the configured bus and device. The static SkipUpdating
 * flag is raised whenever code sets toggles, so IOSetup does not write those changes back to the
 * device.
 */
using System;
using System.Windows;
using CalteZa.Common;
using Syncfusion;
using Syncfusion.Windows.Tools.Controls;
using Microsoft.Win32;
using System.Collections.Generic;
using CalteZa.Gde;
using System.ComponentModel;
using System.Windows.Controls;
using System.Globalization;


namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for GPIO Expander GUI
    /// </summary>
    public partial class GPIOExpanderGUI : RibbonWindow
    {

         #region Class Fields

        /// <summary>
        /// Opacity values applied by SetHidden: 1 for a shown element and 0 for a hidden one. Only
        /// opacity changes, so a hidden element keeps its place in the layout.
        /// </summary>
        private const double OpEnable = 1;
        private const double OpHidden = 0;
        /// <summary>
        /// Supplies the configuration properties that every hardware method reads. It is set once
        /// by the constructor and dereferenced without a null check.
        /// </summary>
        private IPropertyAccess pAccess = null;
        /// <summary>
        /// Pin directions filled on the worker thread by ConnectionHelperThread, where index 0 is
        /// pin 1 and true means the configuration bit is set (input). It is read by
        /// WorkerOnRunWorkerCompleted and is empty when the configuration read fails.
        /// </summary>
        private List<Boolean> readGPIOs = null;
        /// <summary>
        /// Per-pin levels, each 0 or 1, taken from the input byte for input pins and from the
        /// output byte for output pins. Indexed the same way as readGPIOs.
        /// </summary>
        private List<byte> readGPIOs2 = null;
        /// <summary>
        /// Wait screen shown by StartWait and closed and cleared by StopWait. It is null whenever
        /// no wait is in progress.
        /// </summary>
        private WaitScreen ws = null;
        /// <summary>
        /// Raised while code, not the user, sets toggle states, so IOSetup ignores the toggle
        /// events that result. Being static, it is shared by every open instance of this window.
        /// </summary>
        private static bool SkipUpdating = false;

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the property source before InitializeComponent, so it is in place when Loaded
        /// later triggers the first device read.
        /// </summary>
        public GPIOExpanderGUI(IPropertyAccess pA)
        {
            pAccess = pA;
            InitializeComponent();
        }
        #endregion

        #region Events

        /// <summary>
        /// Starts the background read of directions and levels once the controls exist. IOSetup
        /// also checks IsLoaded, so toggle events that arrive before this point are ignored.
        /// </summary>
        private void RibbonWindowLoaded(object sender, RoutedEventArgs e)
        {
            ConnectedHelper();
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RibbonWindowClosing(object sender, CancelEventArgs e)
        {
        }

        #endregion

        #region Perform actions

        /// <summary>
        /// Each of the 24 toggle handlers passes its 1-based pin number and the toggle state to
        /// IOSetup, with a null IsChecked counting as false, that is, output. IOSetup decides from
        /// IsLoaded and SkipUpdating whether the change reaches the device.
        /// </summary>
        private void TsIo1Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(1, tsIO_1.IsChecked.HasValue && tsIO_1.IsChecked.Value);
        }

        private void TsIo2Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(2, tsIO_2.IsChecked.HasValue && tsIO_2.IsChecked.Value);
        }

        private void TsIo3Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(3, tsIO_3.IsChecked.HasValue && tsIO_3.IsChecked.Value);
        }

        private void TsIo4Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(4, tsIO_4.IsChecked.HasValue && tsIO_4.IsChecked.Value);
        }

        private void TsIo5Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(5, tsIO_5.IsChecked.HasValue && tsIO_5.IsChecked.Value);
        }

        private void TsIo6Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(6, tsIO_6.IsChecked.HasValue && tsIO_6.IsChecked.Value);
        }

        private void TsIo7Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(7, tsIO_7.IsChecked.HasValue && tsIO_7.IsChecked.Value);
        }

        private void TsIo8Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(8, tsIO_8.IsChecked.HasValue && tsIO_8.IsChecked.Value);
        }

        private void TsIo9Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(9, tsIO_9.IsChecked.HasValue && tsIO_9.IsChecked.Value);
        }

        private void TsIo10Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(10, tsIO_10.IsChecked.HasValue && tsIO_10.IsChecked.Value);
        }

        private void TsIo11Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(11, tsIO_11.IsChecked.HasValue && tsIO_11.IsChecked.Value);
        }

        private void TsIo12Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(12, tsIO_12.IsChecked.HasValue && tsIO_12.IsChecked.Value);
        }

        private void TsIo13Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(13, tsIO_13.IsChecked.HasValue && tsIO_13.IsChecked.Value);
        }

        private void TsIo14Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(14, tsIO_14.IsChecked.HasValue && tsIO_14.IsChecked.Value);
        }

        private void TsIo15Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(15, tsIO_15.IsChecked.HasValue && tsIO_15.IsChecked.Value);
        }

        private void TsIo16Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(16, tsIO_16.IsChecked.HasValue && tsIO_16.IsChecked.Value);
        }

        private void TsIo17Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(17, tsIO_17.IsChecked.HasValue && tsIO_17.IsChecked.Value);
        }

        private void TsIo18Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(18, tsIO_18.IsChecked.HasValue && tsIO_18.IsChecked.Value);
        }

        private void TsIo19Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(19, tsIO_19.IsChecked.HasValue && tsIO_19.IsChecked.Value);
        }

        private void TsIo20Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(20, tsIO_20.IsChecked.HasValue && tsIO_20.IsChecked.Value);
        }

        private void TsIo21Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(21, tsIO_21.IsChecked.HasValue && tsIO_21.IsChecked.Value);
        }

        private void TsIo22Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(22, tsIO_22.IsChecked.HasValue && tsIO_22.IsChecked.Value);
        }

        private void TsIo23Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(23, tsIO_23.IsChecked.HasValue && tsIO_23.IsChecked.Value);
        }

        /// <summary>
        /// Pin 24 is the last bit of the third byte: index 23, byte 23 / 8 = 2, bit 23 % 8 = 7.
        /// </summary>
        private void TsIo24Checked(object sender, RoutedEventArgs e)
        {
            IOSetup(24, tsIO_24.IsChecked.HasValue && tsIO_24.IsChecked.Value);
        }

        /// <summary>
        /// Runs on the BackgroundWorker thread and touches only the device, never the controls. It
        /// fills both lists through ref so the results land in readGPIOs and readGPIOs2 for the
        /// completion handler. It splits the three configuration bytes into 24 directions, writes
        /// these back through SetConfigGPIOs, then reads the seven port bytes and takes each pin's
        /// bit from its input or output byte.
        /// </summary>
        public void ConnectionHelperThread(ref List<Boolean> GPIOs, ref List<byte> GPIOs2)
        {
            // Raised here and lowered only in WorkerOnRunWorkerCompleted, so it stays up until the
            // toggles have been set from the new lists.
            SkipUpdating = true;
            // Fresh lists replace any from an earlier load, so a failed read leaves them empty
            // rather than stale, and the completion handler's count check then skips the UI
            // update.
            GPIOs = new List<Boolean>();
            GPIOs2 = new List<byte>();

            // Read TCA6424 configuration register
            byte[] confValues = ReadGPIOConfigs();
            // Any result other than exactly three bytes, including null after a connect or parse
            // failure, leaves the direction list empty.
            if (confValues != null && confValues.Length == 3)
            {
                for (int i = 0; i < 24; i++)
                {
                    // Pin index i lives in byte i / 8 at bit i % 8; for example, i = 10 gives byte
                    // 1, bit 2.
                    byte port = confValues[i / 8];
                    int k = i % 8;
                    // Isolates bit k as 0 or 1 and compares its text with "1", so the result is
                    // true exactly when the bit is set. Example: port 0xA5 with k = 2 gives (0xA5
                    // & 0x04) >> 2 = 1, an input.
                    bool isInput = ((byte)((port & (1 << k)) >> k)).ToString(CultureInfo.InvariantCulture) == "1";
                    GPIOs.Add(isInput);
                }
            }

            // Writes the decoded directions back to the configuration registers. With an empty
            // list, the indexing inside throws on the first pin and its catch swallows the
            // exception before any write.
            this.SetConfigGPIOs(GPIOs);

            byte[] inputValues = ReadGPIOs();
            // Needs all seven bytes read from registers 0x00 to 0x06; indices 0 to 2 are used as
            // input bytes and 4 to 6 as output bytes.
            if (inputValues != null && inputValues.Length == 7)
            {
                for (int i = 0; i < 24; i++)
                {
                    // If the direction list is empty while the port read succeeded, this indexing
                    // throws inside the worker. BackgroundWorker passes the exception on to the
                    // completion handler, whose count check then skips the update.
                    bool isInput = GPIOs[i];
                    // Input pins report the input byte and output pins the output byte four
                    // registers later; pin index 13 as an output reads byte 4 + 13 / 8 = 5 at bit
                    // 5.
                    byte port = isInput ? inputValues[i / 8] : inputValues[4 + i / 8];
                    int k = i % 8;
                    byte b = (byte)((port & (1 << k)) >> k);
                    GPIOs2.Add(b);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread after the worker ends, whether or not it threw, and copies the two
        /// lists into the toggles, labels and buttons.
        /// </summary>
        void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            try
            {
                // These five lists pair controls by position, so index i is pin i + 1. Adding a
                // pin means extending every list here and in RefreshHelper, as well as the fixed
                // 24 used by the loops elsewhere.
                List<ToggleSwitch> toggles = new List<ToggleSwitch> { tsIO_1, tsIO_2, tsIO_3, tsIO_4, tsIO_5, tsIO_6, tsIO_7, tsIO_8, tsIO_9, tsIO_10, tsIO_11, tsIO_12,
                    tsIO_13, tsIO_14, tsIO_15, tsIO_16, tsIO_17, tsIO_18, tsIO_19, tsIO_20, tsIO_21, tsIO_22, tsIO_23, tsIO_24 };
                List<Label> lbls = new List<Label> { lblValue1, lblValue2, lblValue3, lblValue4, lblValue5, lblValue6, lblValue7, lblValue8, lblValue9, lblValue10, lblValue11, lblValue12,
                    lblValue13, lblValue14, lblValue15, lblValue16, lblValue17, lblValue18, lblValue19, lblValue20, lblValue21, lblValue22, lblValue23, lblValue24 };
                List<Button> btnsRead = new List<Button> { btnRead1, btnRead2, btnRead3, btnRead4, btnRead5, btnRead6, btnRead7, btnRead8, btnRead9, btnRead10, btnRead11, btnRead12,
                    btnRead13, btnRead14, btnRead15, btnRead16, btnRead17, btnRead18, btnRead19, btnRead20, btnRead21, btnRead22, btnRead23, btnRead24 };
                List<Button> btnsSet = new List<Button> { btnSet1, btnSet2, btnSet3, btnSet4, btnSet5, btnSet6, btnSet7, btnSet8, btnSet9, btnSet10, btnSet11, btnSet12,
                    btnSet13, btnSet14, btnSet15, btnSet16, btnSet17, btnSet18, btnSet19, btnSet20, btnSet21, btnSet22, btnSet23, btnSet24 };
                List<Button> btnsClear = new List<Button> { btnClear1, btnClear2, btnClear3, btnClear4, btnClear5, btnClear6, btnClear7, btnClear8, btnClear9, btnClear10,
                    btnClear11, btnClear12, btnClear13, btnClear14, btnClear15, btnClear16, btnClear17, btnClear18, btnClear19, btnClear20, btnClear21, btnClear22, btnClear23, btnClear24 };

                // Both lists must hold at least 24 entries; after a failed read one of them is
                // short, and every control keeps its old state.
                if (readGPIOs.Count >= toggles.Count && readGPIOs2.Count >= toggles.Count)
                {
                    for (int i = 0; i < toggles.Count; i++)
                    {
                        // Setting IsChecked can raise the toggle events, but SkipUpdating is still
                        // true, so IOSetup returns without touching the device.
                        toggles[i].IsChecked = readGPIOs[i];
                        lbls[i].Content = readGPIOs2[i];
                        // Input pins show only Read and output pins show only Set and Clear, the
                        // same rule that IOSetup applies.
                        if (readGPIOs[i])
                        {
                            SetHidden(btnsRead[i], false);
                            SetHidden(btnsSet[i], true);
                            SetHidden(btnsClear[i], true);
                        }
                        else
                        {
                            SetHidden(btnsRead[i], true);
                            SetHidden(btnsSet[i], false);
                            SetHidden(btnsClear[i], false);
                        }
                    }
                }
            }
            finally
            {
                // Lowered and the wait screen closed even if a control update throws, so the
                // window is not left dimmed and disabled.
                SkipUpdating = false;
                StopWait();
            }
        }
        
        public void SetOpacity(double op)
        {
            Opacity = op;
        }
        public void SetEnabled(bool en)
        {
            IsEnabled = en;
        }

        /// <summary>
        /// Creates a wait screen only when none exists, so an existing screen keeps its old header
        /// and description. The window is dimmed to half opacity and disabled until StopWait
        /// restores it.
        /// </summary>
        public void StartWait(string title, string message)
        {
            if (ws == null)
            {
                ws = new WaitScreen();
                ws.Owner = this;
                ws.LoadBI.Header = title;
                ws.LoadBI.LoadingDescription = message;
            }

            SetOpacity(0.5);
            SetEnabled(false);
            // Show returns at once, so the caller carries on while the screen stays up.
            ws.Show();
        }

        /// <summary>
        /// When no wait screen exists, only the window's full opacity and enabled state are
        /// restored.
        /// </summary>
        public void StopWait()
        {
            if (ws != null)
            {
                // Clearing the reference makes the next StartWait build a new screen, because a
                // closed WPF window cannot be shown again.
                ws.Close();
                ws = null;
            }

            SetOpacity(1);
            SetEnabled(true);
        }


        /// <summary>
        /// Shows the wait screen, then runs the device read on a BackgroundWorker whose completion
        /// handler updates the controls and closes the screen. The catch covers only starting the
        /// worker; failures inside the worker reach WorkerOnRunWorkerCompleted instead.
        /// </summary>
        public void ConnectedHelper()
        {
            try
            {
                StartWait("GPIO Expander GUI", "Initializing...");
                BackgroundWorker worker = new BackgroundWorker();
                // The lambda passes the fields by ref, so the new lists from
                // ConnectionHelperThread are stored straight into readGPIOs and readGPIOs2.
                worker.DoWork += (s, args) => ConnectionHelperThread(ref readGPIOs, ref readGPIOs2);
                // Created on the UI thread, the worker raises RunWorkerCompleted back on that
                // thread, which lets the handler set controls directly.
                worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
                worker.RunWorkerAsync();
            }
            catch
            {
                StopWait();
                SkipUpdating = false;
            }
        }

        private void BtnRefreshClick(object sender, RoutedEventArgs e)
        {
            RefreshHelper();
        }

        /// <summary>
        /// Rereads directions and levels synchronously on the UI thread, with no wait screen. It
        /// sets only toggles and labels, leaving button opacities as they were.
        /// </summary>
        public void RefreshHelper()
        {
            try
            {
                // Stops the toggle assignments below from reaching IOSetup and rewriting the
                // configuration.
                SkipUpdating = true;

                // Read TCA6424 configuration register
                byte[] confValues = ReadGPIOConfigs();
                // Uses the same positional pairing as WorkerOnRunWorkerCompleted, and both loops
                // below index these lists by pin index.
                List<ToggleSwitch> toggles = new List<ToggleSwitch> { tsIO_1, tsIO_2, tsIO_3, tsIO_4, tsIO_5, tsIO_6, tsIO_7, tsIO_8, tsIO_9, tsIO_10, tsIO_11, tsIO_12,
                    tsIO_13, tsIO_14, tsIO_15, tsIO_16, tsIO_17, tsIO_18, tsIO_19, tsIO_20, tsIO_21, tsIO_22, tsIO_23, tsIO_24 };
                List<Label> lbls = new List<Label> { lblValue1, lblValue2, lblValue3, lblValue4, lblValue5, lblValue6, lblValue7, lblValue8, lblValue9, lblValue10, lblValue11, lblValue12,
                    lblValue13, lblValue14, lblValue15, lblValue16, lblValue17, lblValue18, lblValue19, lblValue20, lblValue21, lblValue22, lblValue23, lblValue24 };
                // When the configuration read fails, the toggles keep their current states and the
                // level loop below uses those.
                if (confValues != null && confValues.Length == 3)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        ToggleSwitch tg = toggles[i];
                        byte port = confValues[i / 8];
                        int k = i % 8;
                        bool isInput = ((byte)((port & (1 << k)) >> k)).ToString(CultureInfo.InvariantCulture) == "1";
                        tg.IsChecked = isInput;
                    }
                }

                byte[] inputValues = ReadGPIOs();
                if (inputValues != null && inputValues.Length == 7)
                {
                    for (int i = 0; i < 24; i++)
                    {
                        ToggleSwitch tg = toggles[i];
                        // Direction comes from the toggle just set rather than from a second
                        // register read; a null IsChecked counts as output.
                        bool isInput = (tg.IsChecked.HasValue && tg.IsChecked.Value);
                        // Example: pin 20 (index 19) as an input reads byte 19 / 8 = 2 at bit 3;
                        // as an output it reads byte 6 at bit 3.
                        byte port = isInput ? inputValues[i / 8] : inputValues[4 + i / 8];
                        int k = i % 8;
                        byte b = (byte)((port & (1 << k)) >> k);
                        lbls[i].Content = b;
                    }
                }
            }
            finally
            {
                // Lowered even if a control update above throws, so later toggle events are
                // handled again.
                SkipUpdating = false;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Hides or shows an element by opacity alone, and a null element is ignored in both
        /// branches. When called from a thread other than the window's, the change is marshalled to
        /// the UI thread.
        /// </summary>
        private void SetHidden(UIElement e, bool isHidden)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the opacity is set, so the change is in
                // place before the caller continues.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Windows.Threading.DispatcherOperationCallback(delegate { if (e != null) e.Opacity = isHidden ? OpHidden : OpEnable; return null; }), null);
            }
            else
            {
                if (e != null)
                    e.Opacity = isHidden ? OpHidden : OpEnable;
            }
        }

        /// <summary>
        /// Applies a user's change to one pin's direction: it writes the pin's configuration bit,
        /// rereads its level into its label and swaps the buttons. It returns early before Loaded
        /// and whenever code is setting toggles under SkipUpdating. A pin outside 1 to 24 matches
        /// no case and does nothing.
        /// </summary>
        private void IOSetup(int pin, bool isInput)
        {
            if (!IsLoaded || SkipUpdating)
                return;

            switch (pin)
            {
                case 1:
                    // The configuration bit is written before the read, so ReadGPIO reads the
                    // register for the new direction; for pin 1 that is input register 0x00 or
                    // output register 0x04, bit 0.
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue1);
                    // An input shows Read and hides Set and Clear; an output does the reverse.
                    if (isInput)
                    {
                        SetHidden(btnRead1, false);
                        SetHidden(btnSet1, true);
                        SetHidden(btnClear1, true);
                    }
                    else
                    {
                        SetHidden(btnRead1, true);
                        SetHidden(btnSet1, false);
                        SetHidden(btnClear1, false);
                    }
                    break;
                case 2:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue2);
                    if (isInput)
                    {
                        SetHidden(btnRead2, false);
                        SetHidden(btnSet2, true);
                        SetHidden(btnClear2, true);
                    }
                    else
                    {
                        SetHidden(btnRead2, true);
                        SetHidden(btnSet2, false);
                        SetHidden(btnClear2, false);
                    }
                    break;
                case 3:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue3);
                    if (isInput)
                    {
                        SetHidden(btnRead3, false);
                        SetHidden(btnSet3, true);
                        SetHidden(btnClear3, true);
                    }
                    else
                    {
                        SetHidden(btnRead3, true);
                        SetHidden(btnSet3, false);
                        SetHidden(btnClear3, false);
                    }
                    break;
                case 4:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue4);
                    if (isInput)
                    {
                        SetHidden(btnRead4, false);
                        SetHidden(btnSet4, true);
                        SetHidden(btnClear4, true);
                    }
                    else
                    {
                        SetHidden(btnRead4, true);
                        SetHidden(btnSet4, false);
                        SetHidden(btnClear4, false);
                    }
                    break;
                case 5:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue5);
                    if (isInput)
                    {
                        SetHidden(btnRead5, false);
                        SetHidden(btnSet5, true);
                        SetHidden(btnClear5, true);
                    }
                    else
                    {
                        SetHidden(btnRead5, true);
                        SetHidden(btnSet5, false);
                        SetHidden(btnClear5, false);
                    }
                    break;
                case 6:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue6);
                    if (isInput)
                    {
                        SetHidden(btnRead6, false);
                        SetHidden(btnSet6, true);
                        SetHidden(btnClear6, true);
                    }
                    else
                    {
                        SetHidden(btnRead6, true);
                        SetHidden(btnSet6, false);
                        SetHidden(btnClear6, false);
                    }
                    break;
                case 7:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue7);
                    if (isInput)
                    {
                        SetHidden(btnRead7, false);
                        SetHidden(btnSet7, true);
                        SetHidden(btnClear7, true);
                    }
                    else
                    {
                        SetHidden(btnRead7, true);
                        SetHidden(btnSet7, false);
                        SetHidden(btnClear7, false);
                    }
                    break;
                case 8:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue8);
                    if (isInput)
                    {
                        SetHidden(btnRead8, false);
                        SetHidden(btnSet8, true);
                        SetHidden(btnClear8, true);
                    }
                    else
                    {
                        SetHidden(btnRead8, true);
                        SetHidden(btnSet8, false);
                        SetHidden(btnClear8, false);
                    }
                    break;
                // Pin 9 is the first pin of the second byte: configuration register 0x0D, bit 0,
                // and level register 0x01 or 0x05.
                case 9:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue9);
                    if (isInput)
                    {
                        SetHidden(btnRead9, false);
                        SetHidden(btnSet9, true);
                        SetHidden(btnClear9, true);
                    }
                    else
                    {
                        SetHidden(btnRead9, true);
                        SetHidden(btnSet9, false);
                        SetHidden(btnClear9, false);
                    }
                    break;
                case 10:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue10);
                    if (isInput)
                    {
                        SetHidden(btnRead10, false);
                        SetHidden(btnSet10, true);
                        SetHidden(btnClear10, true);
                    }
                    else
                    {
                        SetHidden(btnRead10, true);
                        SetHidden(btnSet10, false);
                        SetHidden(btnClear10, false);
                    }
                    break;
                case 11:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue11);
                    if (isInput)
                    {
                        SetHidden(btnRead11, false);
                        SetHidden(btnSet11, true);
                        SetHidden(btnClear11, true);
                    }
                    else
                    {
                        SetHidden(btnRead11, true);
                        SetHidden(btnSet11, false);
                        SetHidden(btnClear11, false);
                    }
                    break;
                case 12:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue12);
                    if (isInput)
                    {
                        SetHidden(btnRead12, false);
                        SetHidden(btnSet12, true);
                        SetHidden(btnClear12, true);
                    }
                    else
                    {
                        SetHidden(btnRead12, true);
                        SetHidden(btnSet12, false);
                        SetHidden(btnClear12, false);
                    }
                    break;
                case 13:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue13);
                    if (isInput)
                    {
                        SetHidden(btnRead13, false);
                        SetHidden(btnSet13, true);
                        SetHidden(btnClear13, true);
                    }
                    else
                    {
                        SetHidden(btnRead13, true);
                        SetHidden(btnSet13, false);
                        SetHidden(btnClear13, false);
                    }
                    break;
                case 14:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue14);
                    if (isInput)
                    {
                        SetHidden(btnRead14, false);
                        SetHidden(btnSet14, true);
                        SetHidden(btnClear14, true);
                    }
                    else
                    {
                        SetHidden(btnRead14, true);
                        SetHidden(btnSet14, false);
                        SetHidden(btnClear14, false);
                    }
                    break;
                case 15:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue15);
                    if (isInput)
                    {
                        SetHidden(btnRead15, false);
                        SetHidden(btnSet15, true);
                        SetHidden(btnClear15, true);
                    }
                    else
                    {
                        SetHidden(btnRead15, true);
                        SetHidden(btnSet15, false);
                        SetHidden(btnClear15, false);
                    }
                    break;
                case 16:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue16);
                    if (isInput)
                    {
                        SetHidden(btnRead16, false);
                        SetHidden(btnSet16, true);
                        SetHidden(btnClear16, true);
                    }
                    else
                    {
                        SetHidden(btnRead16, true);
                        SetHidden(btnSet16, false);
                        SetHidden(btnClear16, false);
                    }
                    break;
                // Pin 17 is the first pin of the third byte: configuration register 0x0E, bit 0,
                // and level register 0x02 or 0x06.
                case 17:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue17);
                    if (isInput)
                    {
                        SetHidden(btnRead17, false);
                        SetHidden(btnSet17, true);
                        SetHidden(btnClear17, true);
                    }
                    else
                    {
                        SetHidden(btnRead17, true);
                        SetHidden(btnSet17, false);
                        SetHidden(btnClear17, false);
                    }
                    break;
                case 18:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue18);
                    if (isInput)
                    {
                        SetHidden(btnRead18, false);
                        SetHidden(btnSet18, true);
                        SetHidden(btnClear18, true);
                    }
                    else
                    {
                        SetHidden(btnRead18, true);
                        SetHidden(btnSet18, false);
                        SetHidden(btnClear18, false);
                    }
                    break;
                case 19:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue19);
                    if (isInput)
                    {
                        SetHidden(btnRead19, false);
                        SetHidden(btnSet19, true);
                        SetHidden(btnClear19, true);
                    }
                    else
                    {
                        SetHidden(btnRead19, true);
                        SetHidden(btnSet19, false);
                        SetHidden(btnClear19, false);
                    }
                    break;
                case 20:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue20);
                    if (isInput)
                    {
                        SetHidden(btnRead20, false);
                        SetHidden(btnSet20, true);
                        SetHidden(btnClear20, true);
                    }
                    else
                    {
                        SetHidden(btnRead20, true);
                        SetHidden(btnSet20, false);
                        SetHidden(btnClear20, false);
                    }
                    break;
                case 21:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue21);
                    if (isInput)
                    {
                        SetHidden(btnRead21, false);
                        SetHidden(btnSet21, true);
                        SetHidden(btnClear21, true);
                    }
                    else
                    {
                        SetHidden(btnRead21, true);
                        SetHidden(btnSet21, false);
                        SetHidden(btnClear21, false);
                    }
                    break;
                case 22:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue22);
                    if (isInput)
                    {
                        SetHidden(btnRead22, false);
                        SetHidden(btnSet22, true);
                        SetHidden(btnClear22, true);
                    }
                    else
                    {
                        SetHidden(btnRead22, true);
                        SetHidden(btnSet22, false);
                        SetHidden(btnClear22, false);
                    }
                    break;
                case 23:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue23);
                    if (isInput)
                    {
                        SetHidden(btnRead23, false);
                        SetHidden(btnSet23, true);
                        SetHidden(btnClear23, true);
                    }
                    else
                    {
                        SetHidden(btnRead23, true);
                        SetHidden(btnSet23, false);
                        SetHidden(btnClear23, false);
                    }
                    break;
                // Pin 24 is bit 7 of configuration register 0x0E and of level register 0x02 or
                // 0x06.
                case 24:
                    SetConfigGPIO(pin, isInput);
                    ReadGPIO(pin, isInput, lblValue24);
                    if (isInput)
                    {
                        SetHidden(btnRead24, false);
                        SetHidden(btnSet24, true);
                        SetHidden(btnClear24, true);
                    }
                    else
                    {
                        SetHidden(btnRead24, true);
                        SetHidden(btnSet24, false);
                        SetHidden(btnClear24, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads registers 0x00 to 0x06 one byte at a time into a seven-byte array whose index
        /// equals the register number. It returns null when the handler cannot be created or
        /// connected, or when any step throws, for example when int.Parse rejects the DefaultI2C
        /// value.
        /// </summary>
        private byte[] ReadGPIOs()
        {
            try
            {
                // Get the usbtype from the configuration file.
                string className = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(className, "USBType");
                // DefaultI2C is parsed as an int and then narrowed to a byte without a range
                // check, so a value of 300 becomes 44.
                byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                // The handler is built for the expander at 0x44; bus and deviceType serve only to
                // point the handler back at the configured device afterwards.
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

                if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
                {
                    byte[] result1 = new byte[1];
                    byte[] result = new byte[7];
                    // One one-byte buffer is reused for every register and copied out straight
                    // after each read, so each slot of result holds its own register.
                    i2cHandler.I2C.Read(0x00, 1, ref result1);
                    result[0] = result1[0];
                    i2cHandler.I2C.Read(0x01, 1, ref result1);
                    result[1] = result1[0];
                    i2cHandler.I2C.Read(0x02, 1, ref result1);
                    result[2] = result1[0];
                    i2cHandler.I2C.Read(0x03, 1, ref result1);
                    result[3] = result1[0];
                    i2cHandler.I2C.Read(0x04, 1, ref result1);
                    result[4] = result1[0];
                    i2cHandler.I2C.Read(0x05, 1, ref result1);
                    result[5] = result1[0];
                    i2cHandler.I2C.Read(0x06, 1, ref result1);
                    result[6] = result1[0];

                    // Points the handler back at the configured bus and device once the reads are
                    // done; after a failed connect the method returns before this step.
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);
                    return result;
                }
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads one pin's level and shows it as 0 or 1 in the given label. isInput picks an input
        /// register (0x00 to 0x02) or an output register (0x04 to 0x06). With no try block, a parse
        /// or bus exception reaches the caller, and after a failed connect the label keeps its old
        /// content.
        /// </summary>
        private void ReadGPIO(int pin, bool isInput, Label l)
        {
            // Get the usbtype from the configuration file.
            string className = pAccess.GetFrameworkComponent();
            string usbtype = pAccess.GetPropertyValue(className, "USBType");
            byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

            if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
            {
                // Example: pin 13 gives j = 12, so register 0x01 as an input or 0x05 as an output,
                // with k = 4, and the label shows (value & 0x10) >> 4.
                int j = pin - 1;

                byte addr = 0x00;
                if (isInput)
                    addr = (byte)(0 + (j / 8));
                else
                    addr = (byte)(4 + (j / 8));
                int k = j % 8;

                byte[] result1 = new byte[1];
                i2cHandler.I2C.Read(addr, 1, ref result1);

                // Switch back to an external I2C.
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);

                // The label receives a byte, so it displays 0 or 1.
                byte b = (byte)((result1[0] & (1 << k)) >> k);
                l.Content = b;
            }
        }

        /// <summary>
        /// Writes 24 directions into configuration registers 0x0C to 0x0E, where true sets the bit.
        /// It expects at least 24 entries; a shorter list throws inside the loop, and the catch
        /// drops the exception before anything is written.
        /// </summary>
        private void SetConfigGPIOs(List<Boolean> isinputs)
        {
            try
            {
                // Get the usbtype from the configuration file.
                string className = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(className, "USBType");
                byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

                if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
                {
                    // Edit the configuration registers
                    byte[] result = new byte[3];
                    byte[] result1 = new byte[1];
                    i2cHandler.I2C.Read(0x0C, 1, ref result1);
                    result[0] = result1[0];
                    i2cHandler.I2C.Read(0x0D, 1, ref result1);
                    result[1] = result1[0];
                    i2cHandler.I2C.Read(0x0E, 1, ref result1);
                    result[2] = result1[0];
                    for (int i = 0; i < 24; i++)
                    {
                        // Clears bit i % 8 of byte i / 8, then ORs in the new direction. Example:
                        // i = 10 with input true gives mask 0xFF ^ 0x04 = 0xFB, so byte 1 becomes
                        // (byte1 & 0xFB) | 0x04.
                        result[i / 8] = (byte)((result[i / 8] & (byte)(0xFF ^ (1 << (i % 8)))) | ((isinputs[i] ? 1 : 0) << (i % 8)));
                    }
                    // Each byte goes to its own register through the handler's write call rather
                    // than through I2C directly.
                    i2cHandler.I2CWrite(0, 0x0C, 1, new byte[] { result[0] });
                    i2cHandler.I2CWrite(0, 0x0D, 1, new byte[] { result[1] });
                    i2cHandler.I2CWrite(0, 0x0E, 1, new byte[] { result[2] });

                    // Switch back to an external I2C.
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Changes one configuration bit by read-modify-write, so the other seven pins that share
        /// the register keep their directions. Every exception is caught and ignored, and the
        /// caller is not told whether the write took place.
        /// </summary>
        private void SetConfigGPIO(int pin, bool isInput)
        {
            try
            {
                // Get the usbtype from the configuration file.
                string className = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(className, "USBType");
                byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

                if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
                {
                    // Edit the configuration register of the pin's port
                    int j = pin - 1;
                    // Configuration registers start at 12 (0x0C); pin 9 gives j = 8, register 13
                    // (0x0D) and k = 0.
                    byte addr = (byte)(12 + (j / 8));
                    int k = j % 8;
                    byte[] result = new byte[1];
                    i2cHandler.I2C.Read(addr, 1, ref result);
                    // Clears bit k and sets it again only for an input; for k = 3 and an output
                    // this is (x & 0xF7) | 0.
                    result[0] = (byte)(((result[0] & (byte)(0xFF ^ (1 << k))) | ((isInput ? 1 : 0) << k)));
                    i2cHandler.I2CWrite(0, addr, 1, result);

                    // Switch back to an external I2C.
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Returns the three configuration bytes from 0x0C to 0x0E, with index 0 covering pins 1 to
        /// 8. It returns null after a failed connect or any exception.
        /// </summary>
        private byte[] ReadGPIOConfigs()
        {
            try
            {
                // Get the usbtype from the configuration file.
                string className = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(className, "USBType");
                byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

                if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
                {
                    // Read the configuration registers
                    byte[] result1 = new byte[1];
                    byte[] result = new byte[3];
                    i2cHandler.I2C.Read(0x0C, 1, ref result1);
                    result[0] = result1[0];
                    i2cHandler.I2C.Read(0x0D, 1, ref result1);
                    result[1] = result1[0];
                    i2cHandler.I2C.Read(0x0E, 1, ref result1);
                    result[2] = result1[0];

                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);
                    return result;
                }
                else return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Sets one pin's output bit in registers 0x04 to 0x06 by read-modify-write, leaving the
        /// other seven bits of that byte as read. Because value is shifted in without a mask,
        /// callers pass only 0 or 1, as the Set and Clear handlers do. Every exception is caught
        /// and ignored.
        /// </summary>
        private void WriteGPIO(int pin, int value)
        {
            try
            {
                // Get the usbtype from the configuration file.
                string className = pAccess.GetFrameworkComponent();
                string usbtype = pAccess.GetPropertyValue(className, "USBType");
                byte bus = (byte)int.Parse(pAccess.GetPropertyValue(className, "DefaultI2C"));
                string deviceType = pAccess.GetPropertyValue(className, "DeviceType");
                II2CHandler i2cHandler = new II2CHandler();
                i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), 0x44, "TCA6424");

                if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.Success)
                {
                    // Edit output.
                    int j = pin - 1;

                    // Example: pin 24 gives j = 23, register 4 + 2 = 0x06 and k = 7.
                    byte addr = (byte)(4 + (j / 8));
                    int k = j % 8;
                    byte[] result = new byte[1];
                    i2cHandler.I2C.Read(addr, 1, ref result);
                    // With value 1 and k = 7, the byte becomes (x & 0x7F) | 0x80; with value 0,
                    // just x & 0x7F.
                    result[0] = (byte)((result[0] & (byte)(0xFF ^ (1 << k))) | (value << k));
                    i2cHandler.I2CWrite(0, addr, 1, result);

                    // Switch back to an external I2C.
                    i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbtype), bus, deviceType);
                }
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        /// <summary>
        /// Read reads the input register, matching the pins for which IOSetup shows it; for pin 1
        /// that is register 0x00, bit 0.
        /// </summary>
        private void BtnRead1Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(1, true, lblValue1);
        }

        /// <summary>
        /// Set writes 1 to the output bit, then reads the output register back, so the label shows
        /// the value now held there.
        /// </summary>
        private void BtnSet1Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(1, 1);
            ReadGPIO(1, false, lblValue1);
        }

        /// <summary>
        /// Clear does the same with 0; pins 1 to 8 all share output register 0x04.
        /// </summary>
        private void BtnClear1Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(1, 0);
            ReadGPIO(1, false, lblValue1);
        }

        private void BtnRead2Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(2, true, lblValue2);
        }

        private void BtnSet2Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(2, 1);
            ReadGPIO(2, false, lblValue2);
        }

        private void BtnClear2Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(2, 0);
            ReadGPIO(2, false, lblValue2);
        }

        private void BtnRead3Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(3, true, lblValue3);
        }

        private void BtnSet3Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(3, 1);
            ReadGPIO(3, false, lblValue3);
        }

        private void BtnClear3Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(3, 0);
            ReadGPIO(3, false, lblValue3);
        }

        private void BtnRead4Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(4, true, lblValue4);
        }

        private void BtnSet4Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(4, 1);
            ReadGPIO(4, false, lblValue4);
        }

        private void BtnClear4Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(4, 0);
            ReadGPIO(4, false, lblValue4);
        }

        private void BtnRead5Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(5, true, lblValue5);
        }

        private void BtnSet5Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(5, 1);
            ReadGPIO(5, false, lblValue5);
        }

        private void BtnClear5Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(5, 0);
            ReadGPIO(5, false, lblValue5);
        }

        private void BtnRead6Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(6, true, lblValue6);
        }

        private void BtnSet6Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(6, 1);
            ReadGPIO(6, false, lblValue6);
        }

        private void BtnClear6Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(6, 0);
            ReadGPIO(6, false, lblValue6);
        }

        private void BtnRead7Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(7, true, lblValue7);
        }

        private void BtnSet7Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(7, 1);
            ReadGPIO(7, false, lblValue7);
        }

        private void BtnClear7Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(7, 0);
            ReadGPIO(7, false, lblValue7);
        }

        /// <summary>
        /// Pin 8 is bit 7 of registers 0x00 and 0x04, the last pin of the first byte.
        /// </summary>
        private void BtnRead8Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(8, true, lblValue8);
        }

        private void BtnSet8Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(8, 1);
            ReadGPIO(8, false, lblValue8);
        }

        private void BtnClear8Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(8, 0);
            ReadGPIO(8, false, lblValue8);
        }

        private void BtnRead9Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(9, true, lblValue9);
        }

        private void BtnSet9Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(9, 1);
            ReadGPIO(9, false, lblValue9);
        }

        private void BtnClear9Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(9, 0);
            ReadGPIO(9, false, lblValue9);
        }

        private void BtnRead10Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(10, true, lblValue10);
        }

        private void BtnSet10Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(10, 1);
            ReadGPIO(10, false, lblValue10);
        }

        private void BtnClear10Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(10, 0);
            ReadGPIO(10, false, lblValue10);
        }

        private void BtnRead11Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(11, true, lblValue11);
        }

        private void BtnSet11Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(11, 1);
            ReadGPIO(11, false, lblValue11);
        }

        private void BtnClear11Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(11, 0);
            ReadGPIO(11, false, lblValue11);
        }

        private void BtnRead12Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(12, true, lblValue12);
        }

        private void BtnSet12Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(12, 1);
            ReadGPIO(12, false, lblValue12);
        }

        private void BtnClear12Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(12, 0);
            ReadGPIO(12, false, lblValue12);
        }

        private void BtnRead13Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(13, true, lblValue13);
        }

        private void BtnSet13Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(13, 1);
            ReadGPIO(13, false, lblValue13);
        }

        private void BtnClear13Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(13, 0);
            ReadGPIO(13, false, lblValue13);
        }

        private void BtnRead14Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(14, true, lblValue14);
        }

        private void BtnSet14Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(14, 1);
            ReadGPIO(14, false, lblValue14);
        }

        private void BtnClear14Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(14, 0);
            ReadGPIO(14, false, lblValue14);
        }

        private void BtnRead15Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(15, true, lblValue15);
        }

        private void BtnSet15Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(15, 1);
            ReadGPIO(15, false, lblValue15);
        }

        private void BtnClear15Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(15, 0);
            ReadGPIO(15, false, lblValue15);
        }

        /// <summary>
        /// Pin 16 is bit 7 of the second byte, in registers 0x01 and 0x05.
        /// </summary>
        private void BtnRead16Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(16, true, lblValue16);
        }

        private void BtnSet16Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(16, 1);
            ReadGPIO(16, false, lblValue16);
        }

        private void BtnClear16Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(16, 0);
            ReadGPIO(16, false, lblValue16);
        }

        private void BtnRead17Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(17, true, lblValue17);
        }

        private void BtnSet17Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(17, 1);
            ReadGPIO(17, false, lblValue17);
        }

        private void BtnClear17Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(17, 0);
            ReadGPIO(17, false, lblValue17);
        }

        private void BtnRead18Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(18, true, lblValue18);
        }

        private void BtnSet18Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(18, 1);
            ReadGPIO(18, false, lblValue18);
        }

        private void BtnClear18Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(18, 0);
            ReadGPIO(18, false, lblValue18);
        }

        private void BtnRead19Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(19, true, lblValue19);
        }

        private void BtnSet19Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(19, 1);
            ReadGPIO(19, false, lblValue19);
        }

        private void BtnClear19Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(19, 0);
            ReadGPIO(19, false, lblValue19);
        }

        private void BtnRead20Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(20, true, lblValue20);
        }

        private void BtnSet20Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(20, 1);
            ReadGPIO(20, false, lblValue20);
        }

        private void BtnClear20Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(20, 0);
            ReadGPIO(20, false, lblValue20);
        }

        private void BtnRead21Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(21, true, lblValue21);
        }

        private void BtnSet21Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(21, 1);
            ReadGPIO(21, false, lblValue21);
        }

        private void BtnClear21Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(21, 0);
            ReadGPIO(21, false, lblValue21);
        }

        private void BtnRead22Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(22, true, lblValue22);
        }

        private void BtnSet22Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(22, 1);
            ReadGPIO(22, false, lblValue22);
        }

        private void BtnClear22Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(22, 0);
            ReadGPIO(22, false, lblValue22);
        }

        private void BtnRead23Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(23, true, lblValue23);
        }

        private void BtnSet23Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(23, 1);
            ReadGPIO(23, false, lblValue23);
        }

        private void BtnClear23Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(23, 0);
            ReadGPIO(23, false, lblValue23);
        }

        /// <summary>
        /// For pin 24, Read takes bit 7 of register 0x02, while Set and Clear work on bit 7 of
        /// 0x06.
        /// </summary>
        private void BtnRead24Click(object sender, RoutedEventArgs e)
        {
            ReadGPIO(24, true, lblValue24);
        }

        private void BtnSet24Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(24, 1);
            ReadGPIO(24, false, lblValue24);
        }

        private void BtnClear24Click(object sender, RoutedEventArgs e)
        {
            WriteGPIO(24, 0);
            ReadGPIO(24, false, lblValue24);
        }

        #endregion

    }
}
