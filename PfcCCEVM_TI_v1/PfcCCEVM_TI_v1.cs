/*
 * Responds to a device's property changes, but only in run mode, by running register configuration
 * files or writing one volume coefficient over I2C. Mute and Input changes pick .cfg files from
 * the active Input source and run them through the GUI's connection helper. Volume changes turn
 * the level into an index into a hex table, poke that entry into DSP coefficient memory and then
 * swap. The table is loaded once, from vollog.txt or from a "vollog" property.
 * RegisterPropertyAccess must run before any run-mode call, because each branch reads properties
 * through the stored accessor.
 */
using System;
using System.Collections;
using CalteZa.Gde;
using CalteZa.Common;
using System.IO;
using System.Text.RegularExpressions;

namespace ControlConsole
{
    public class PfcCCEVM_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Accessor set by RegisterPropertyAccess and used for every property read; while it is
        /// unset, run-mode calls fail on the first read.
        /// </summary>
        private IPropertyAccess pAccess;
        /// <summary>
        /// Matches a table line such as "|12 -6.0 0x7FFFFF": the index, a signed level that must
        /// contain a decimal point, then hex digits after 0x. The match is not anchored, so other
        /// text may surround it. Only the index and bytes groups are read.
        /// </summary>
        private static readonly Regex LineFormat = new Regex(@"
            \|                          # '|'
            (?<index>\d+)               # index
            \s+                         # some whitespace
            (?<db>[-]?\d+\.\d+)         # decibel level
            \s+                         # some whitespace
            0x                          # '0x'
            (?<bytes>[0-9a-fA-F]+)      # capture hexidecimal digits
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// Registers the Property access object
        /// </summary>
        /// <param name="prop">reference to the Property Access object</param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        /// <summary>
        /// Registers the Resource Manager object. (not used)
        /// </summary>
        /// <param name="res">refence to the Resource Manager object.</param>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// This event is called when a property is changed.
        /// </summary>
        /// <param name="component">The component being changed.</param>
        /// <param name="property">The property changed.</param>
        /// <param name="value">The value of the property.</param>
        /// <param name="runMode">Set when running; no updates are made otherwise.</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            //When in design mode do no updates.
            if (!runMode)
            {
                return;
            }

            string myOutput;

            #region Mute

            // The incoming value is replaced with the current Input selection, because the file to
            // run depends on both which mute changed and which source is active. The mute state
            // itself is read back from the property store rather than taken from the argument.
            if (property == "HPMute" || property == "USBMute")
            {
                value = pAccess.GetPropertyValue(component, "Input");
                // All three digital sources run the same files. Only "AIC 1/2" restores the analog
                // files on unmute. An Input value matching no case runs nothing.
                switch (value)
                {
                    case "USB":
                        if (property == "USBMute")
                        {
                            if (pAccess.GetPropertyValue(component, "USBMute") == "true")
                            {
                                ExecuteFile("AIC3262_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_Digital.cfg");
                            }

                        }
                        else if (property == "HPMute")
                        {
                            if (pAccess.GetPropertyValue(component, "HPMute") == "true")
                            {
                                ExecuteFile("AIC3262_HP_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_HP_Digital.cfg");
                            }
                        }
                        break;

                    case "SPDIF OPT":
                        if (property == "USBMute")
                        {
                            if (pAccess.GetPropertyValue(component, "USBMute") == "true")
                            {
                                ExecuteFile("AIC3262_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_Digital.cfg");
                            }

                        }
                        else if (property == "HPMute")
                        {
                            if (pAccess.GetPropertyValue(component, "HPMute") == "true")
                            {
                                ExecuteFile("AIC3262_HP_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_HP_Digital.cfg");
                            }
                        }
                        break;

                    case "SPDIF COAX":
                        if (property == "USBMute")
                        {
                            if (pAccess.GetPropertyValue(component, "USBMute") == "true")
                            {
                                ExecuteFile("AIC3262_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_Digital.cfg");
                            }

                        }
                        else if (property == "HPMute")
                        {
                            if (pAccess.GetPropertyValue(component, "HPMute") == "true")
                            {
                                ExecuteFile("AIC3262_HP_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_HP_Digital.cfg");
                            }
                        }
                        break;

                    case "AIC 1/2":
                        if (property == "USBMute")
                        {
                            if (pAccess.GetPropertyValue(component, "USBMute") == "true")
                            {
                                ExecuteFile("AIC3262_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_Analog.cfg");
                            }

                        }
                        else if (property == "HPMute")
                        {
                            if (pAccess.GetPropertyValue(component, "HPMute") == "true")
                            {
                                ExecuteFile("AIC3262_HP_Mute.cfg");
                            }
                            else
                            {
                                ExecuteFile("AIC3262_HP_Analog.cfg");
                            }
                        }
                        break;
                }
            }
            #endregion

            #region Input
            // Each digital source runs its own PCM9211 file first and then both AIC3262 digital
            // files, the same files the mute branches run on unmute. The analog source runs only
            // the two analog AIC3262 files.
            if (property == "Input")
            {
                switch (value)
                {
                    case "USB":
                        ExecuteFile("PCM9211_Usb.cfg");
                        ExecuteFile("AIC3262_Digital.cfg");
                        ExecuteFile("AIC3262_HP_Digital.cfg");
                        break;

                    case "SPDIF OPT":
                        ExecuteFile("PCM9211_optical.cfg");
                        ExecuteFile("AIC3262_Digital.cfg");
                        ExecuteFile("AIC3262_HP_Digital.cfg");
                        break;

                    case "SPDIF COAX":
                        ExecuteFile("PCM9211_coax.cfg");
                        ExecuteFile("AIC3262_Digital.cfg");
                        ExecuteFile("AIC3262_HP_Digital.cfg");
                        break;

                    case "AIC 1/2":
                        ExecuteFile("AIC3262_Analog.cfg");
                        ExecuteFile("AIC3262_HP_Analog.cfg");
                        break;
                }
            }
            #endregion

            #region Volume
            if (property == "Volume")
            {
                // Any failure in this block (peeker or I2C connection, parsing, table lookup)
                // stops the update at that step, and the empty catch at the end discards it, so
                // the caller sees no error.
                try
                {

                    //Get frameworkcomponents
                    object frameworkComponents = pAccess.GetFrameworkComponent();
                    // The same adapter, address and device name go to both factory calls, so the
                    // peeker and the II2C object address the same device.
                    String deviceName = "AIC3262";
                    String adapterName = "AIC_TUSB1020B";
                    byte deviceAddress = 48;








                    //Check if device is in menudevice list
                    IPeeker ipeek = ConfigFactory.GetIPeeker(Enums.USBTypeFromString(adapterName), deviceAddress, deviceName);
                    if (ipeek == null)
                        throw new ArgumentException("Peeker connection failed");

                    //Create II2C to configure I2C clock settings.
                    II2C ii2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(adapterName), deviceAddress, deviceName);
                    // Simulation mode follows the GUI. TestMode is ORed, so a test mode already
                    // set on the object stays on.
                    ii2c.SimulationMode = ControlConsoleGUI.MainForm.SimulationMode;
                    ii2c.TestMode = ii2c.TestMode || ControlConsoleGUI.MainForm.TestMode;
                    ii2c.AutoWriteState = true;
                    ii2c.AutoWriteStateDelay = 100;

                    ii2c.targetState.Device = ipeek.DeviceType;
                    // Start Control Console Initialization
                    I2CStatus i2csts = ii2c.ControllerConnect();
                    // A failed connect is retried exactly once before giving up.
                    if(i2csts != I2CStatus.Success)
                    {
                        i2csts = ii2c.ControllerConnect();
                        if (i2csts != I2CStatus.Success)
                        {
                            throw new ArgumentException("I2C connection failed");

                        }
                    }

                    if (ipeek.I2C == null)
                        throw new ArgumentException("I2C connection failed");

                    // First write the register values via I2C.
                    ipeek.SetState();

                    // InvariantCulture makes "-10.5" parse with a point as the separator whatever
                    // the machine's locale.
                    float fltVolume = Single.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    int intAccessTableEntry = (int)Math.Round(fltVolume * 2) ;
                    // The level is doubled and rounded, so the index steps once per 0.5. For
                    // example, 6 gives 0, 0 gives 2*0-12 = -12 and so 12, and -10 gives 32. Levels
                    // above 6 fold back through the absolute value: 6.5 gives 13-12 = 1.
                    // Math.Round sends exact halves to the even integer.
                    int intIndex = Math.Abs(intAccessTableEntry - 12);

                    // The table is loaded lazily on the first volume change. ReadTable assigns a
                    // new list before any early return, so a failed load leaves an empty non-null
                    // list that is not reloaded later.
                    if (volumeTable == null)
                    {
                        ReadTable(component);
                    }

                    if (volumeTable != null)
                    {
                        // An index at or past the table's count throws
                        // ArgumentOutOfRangeException. The catch absorbs it, so nothing is poked.
                        string selectedValue = (string)volumeTable[intIndex];

                        // The hex string becomes an int whose low three bytes go big-endian into
                        // elements 1 to 3, while element 0 stays 0. For example, "7FFFFF" gives
                        // {0x00, 0x7F, 0xFF, 0xFF}. Strings longer than eight hex digits overflow
                        // int.Parse and end in the catch.
                        int newDSPValueByte = int.Parse(selectedValue, System.Globalization.NumberStyles.HexNumber);
                        byte[] newDSPValue = new byte[4];
                        newDSPValue[3] = (byte)((newDSPValueByte) & 255);
                        newDSPValue[2] = (byte)((newDSPValueByte & 65280) >> 8);
                        newDSPValue[1] = (byte)((newDSPValueByte & 16711680) >> 16);

                        // The target address comes from the component's property. A missing or
                        // non-numeric value makes uint.Parse throw before any poke.
                        uint intDSPCoef1 = uint.Parse(pAccess.GetPropertyValue(component, "DSPCoefBlockStart1"));

                        ipeek.Poke(true, intDSPCoef1, newDSPValue, 8);
                        // Swap is called right after the Poke.
                        ipeek.Swap();
                    }
                }
                catch(Exception ex)
                {
                }
            }

            #endregion

        }

        /// <summary>
        /// File names are resolved against the primary setup's TargetDLLPath, so every .cfg used
        /// above must sit in that folder.
        /// </summary>
        private void ExecuteFile(string file)
        {
            ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(System.IO.Path.Combine(ControlConsoleGUI.MainForm.PrimarySetup.TargetDLLPath, file));
        }

        /// <summary>
        /// Hex strings indexed by table position. It stays null until the first volume change calls
        /// ReadTable.
        /// </summary>
        private ArrayList volumeTable;
        /// <summary>
        /// Rebuilds volumeTable from scratch, preferring a vollog.txt file in the component's
        /// library folder and falling back to the component's "vollog" property. Lines that do not
        /// match LineFormat are skipped. If neither source exists, the table stays empty.
        /// </summary>
        public void ReadTable(string component)
        {
            // Allocate storage for the table.
            volumeTable = new ArrayList(300);

            // Without a project path the new list stays empty, so volume lookups fail until
            // ReadTable is called again.
            string projectpath = ControlConsoleStaticHelper.GetAppDataProject();
            if (string.IsNullOrEmpty(projectpath))
            {
                return;
            }
            // Path layout: <project>/TargetLibrary/<setup
            // folder>/ComponentLibrary/<component>/vollog.txt.
            string componentlibrarypath = Path.Combine(projectpath, "TargetLibrary", ControlConsoleGUI.MainForm.PrimarySetup.FolderName, "ComponentLibrary");
            string componentpath = Path.Combine(componentlibrarypath, component);
            string componentpathfile = Path.Combine(componentpath, "vollog.txt");

            // If the file exists, copy the volume table from file.
            if (File.Exists(componentpathfile))
            {
                // Open the file to read from.
                System.IO.StreamReader sr = new System.IO.StreamReader(componentpathfile);
                string textLine;

                // Add the lines until we run out of lines.
                while ((textLine = sr.ReadLine()) != null)
                {
                    // Confirm the format.
                    Match match = LineFormat.Match(textLine);
                    // Lines without the expected shape, such as headers or blank lines, are
                    // ignored rather than treated as errors.
                    if (!match.Success)
                    {
                        continue;
                    }

                    // Extract the index and bytes.
                    int index = int.Parse(match.Groups["index"].Value);
                    // ArrayList.Insert shifts later entries up and throws when the index exceeds
                    // the current count. Lines therefore need ascending indices starting at 0 for
                    // each entry to end at its own position.
                    string bytes = match.Groups["bytes"].Value;

                    // Insert Regex table entries to ArrayList - automatically grows if necessary.
                    volumeTable.Insert(index, bytes);
                }
                // Close is reached only when every line parses. An exception from int.Parse leaves
                // the reader to be collected later.
                sr.Close();
            }

            // Else, the file did not exist, so copy from the table.
            else
            {
                // The property is consulted only when the file is absent, so a file on disk
                // overrides the stored table.
                if (pAccess.HasProperty(component, "vollog"))
                {
                    string inString = pAccess.GetPropertyValue(component, "vollog");

                    // Split into individual lines.
                    foreach (string line in inString.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Confirm the format.
                        Match match = LineFormat.Match(line);
                        if (!match.Success)
                        {
                            continue;
                        }

                        // Extract the index and bytes.
                        int index = int.Parse(match.Groups["index"].Value);
                        // The same ordering rule as for file lines applies: indices must run
                        // upward from 0 across the property's lines.
                        string bytes = match.Groups["bytes"].Value;

                        // Insert Regex table entries to ArrayList - automatically grows if necessary.
                        volumeTable.Insert(index, bytes);
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the Input, Output and Volume settings of the EVMIO component.
        /// </summary>
        /// <param name="component">Not used.</param>
        /// <param name="runMode">Passed on to the property change handling.</param>
        public void UpdateComponent(string component, bool runMode)
        {
            //Called from Properties
            OnPropertyChanged("EVMIO", "Input", pAccess.GetPropertyValue("EVMIO", "Input"), runMode);
            // UpdateComponent always targets "EVMIO", whatever component name it receives, and
            // replays each property's current stored value.
            OnPropertyChanged("EVMIO", "Output", pAccess.GetPropertyValue("EVMIO", "Output"), runMode);
            // Volume is replayed last, after the Input call has run its configuration files.
            OnPropertyChanged("EVMIO", "Volume", pAccess.GetPropertyValue("EVMIO", "Volume"), runMode);
        }
    }
}
