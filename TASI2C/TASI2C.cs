/*
 * Drives I2C reads and writes to a target device through a PMBus_Transport object, as an
 * implementation of II2C. Connect creates and registers the transport once. Read, Write and the
 * EEPROM variants retry each transfer and map the transport's status string to I2CStatus through
 * StatusStrings; Read and Write also raise Finish. Target and master addresses live in fields
 * loaded from the registry and are halved before use. When I2CLogging is on, Read and Write go
 * through I2CLogger, which raises LoggingChange, labels the register from the shared overview
 * table and appends lines to a file, while TestMode makes these methods skip the bus and report
 * success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using CalteZa.Common;
using Microsoft.Win32;

namespace CalteZa.Common
{
    /// <summary>
    /// Addresses, retries and modes are per instance, but the logging switch and the overview table
    /// are static, so every instance shares them.
    /// </summary>
    public class TASI2C : II2C
    {
        #region Defined constants

        /// <summary>
        /// Used when the registry holds no slave address; transfers halve it, so it reaches the
        /// transport as 0x34.
        /// </summary>
        private const Byte DEFAULT_SLAVE_ADDRESS = 0x68;
        /// <summary>
        /// Fallback master address; ReadEEPROM and WriteEEPROM halve it to 0x50.
        /// </summary>
        private const Byte DEFAULT_MASTER_ADDRESS = 0xA0;
        /// <summary>
        /// Transport calls return strings; this one ends each retry loop and is entry 0 of
        /// StatusStrings.
        /// </summary>
        private const String I2C_SUCCESS = "success";

        #endregion

        #region Event Definitions
        /// <summary>
        /// Raised by Read and Write with the final status, in test mode as well; the EEPROM methods
        /// do not raise it.
        /// </summary>
        public event FinishI2CCommunication Finish;
        #endregion

        #region variables
        /// <summary>
        /// Created lazily by Connect and dropped by Disconnect; outside TestMode the transfer and
        /// reset methods call it directly, so a successful Connect must come first.
        /// </summary>
        private PMBus_Transport bus = null;
        #endregion

        #region Properties
        /// <summary>
        /// enabling/disabling output to file of I2C write commands
        /// </summary>
        private static bool logI2C = false;
        private string i2cLoggingComment = String.Empty;
        /// <summary>
        /// Destination that I2CLogger appends to on every logged transfer; set through
        /// I2CLoggingFilePath.
        /// </summary>
        private string filepath = String.Empty;
        public event LoggingChangeHandler LoggingChange;
        /// <summary>
        /// testMode makes the bus methods report success without using the transport; simMode is
        /// only stored and returned here.
        /// </summary>
        bool testMode, simMode;
        List<string> i2clog;

        /// <summary>
        /// Transfers read these fields directly; the address properties refresh them from the
        /// registry on each get.
        /// </summary>
        Byte slaveAddress, masterAddress;
        Enums.DeviceType deviceType;
        string deviceString;
        int retryCount;

        /// <summary>
        /// Static, so a table assigned through I2CLoggingOverviewTable on one instance labels the
        /// logs of all instances.
        /// </summary>
        static I2COverviewBindingListView<I2CRow> i2cOverview = new I2COverviewBindingListView<I2CRow>();
        /// <summary>
        /// Position matters: StringToStatus casts the index of a matching entry to I2CStatus.
        /// </summary>
        readonly List<string> StatusStrings = new List<string>();

        #endregion

        public TASI2C()
        {
            // StringToStatus returns the list index as I2CStatus, so this order must follow that
            // enum's order; inserting or reordering entries changes the statuses callers receive.
            StatusStrings.Add(I2C_SUCCESS);
            StatusStrings.Add("generalFailure");
            StatusStrings.Add("invalidAddress");
            StatusStrings.Add("invalidRegister");
            StatusStrings.Add("invalidLength");
            StatusStrings.Add("invalidResponse");
            StatusStrings.Add("driverError");
            StatusStrings.Add("deviceNotFound");
            StatusStrings.Add("unsupportedFeature");

            // A missing key or value falls back to the default constants; a stored value above 255
            // makes Convert.ToByte throw here, inside the constructor.
            slaveAddress = GetRegistryValueAsByte(SLAVE_ADDRESS_KEYNAME) ?? DEFAULT_SLAVE_ADDRESS;
            masterAddress = GetRegistryValueAsByte(MASTER_ADDRESS_KEYNAME) ?? DEFAULT_MASTER_ADDRESS;
            // With eight retries a failing transfer is attempted up to ten times.
            RetryCount = 8;
            // The list is created here so that test-mode logging in I2CLogger can add to it.
            if (I2CLog == null)
                I2CLog = new List<string>();
        }

        /// <summary>
        /// The three timer methods are empty, so calls to them have no effect.
        /// </summary>
        public void ResetTimer()
        {
        }

        public void StopTimer()
        {
        }

        public void StartTimer()
        {
        }

        #region Registry access methods
		private const string PPS_REGISTRY_SUBKEY = @"SOFTWARE\CalteZa\PurePath Studio"; 
        private const string MASTER_ADDRESS_KEYNAME = "I2C Master Address";
        private const string SLAVE_ADDRESS_KEYNAME = "I2C Slave Address";

        /// <summary>
        /// Builds the subkey name from this assembly's version, major plus minor padded to two
        /// digits, so version 3.5 looks under a name ending in "DAP 3.05". It opens the native path
        /// first, then the Wow6432Node path, both read-only, and returns null when the key or the
        /// value is absent.
        /// </summary>
        private static byte? GetRegistryValueAsByte(string value)
        {
            Assembly a = Assembly.GetAssembly(typeof(TASI2C));
            Version currentVersion = a.GetName().Version;
            string assemblyMinorVersion = String.Format("{0:00}", currentVersion.Minor);

            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalteZa Inc\PurePath Studio (Home Audio) DAP " +
                                                        currentVersion.Major + "." + assemblyMinorVersion, false);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\CalteZa Inc\PurePath Studio (Home Audio) DAP " +
                                                                 currentVersion.Major + "." + assemblyMinorVersion, false);
            Registry.LocalMachine.Close();

            if (key != null)
            {
                object obj = key.GetValue(value);
                if (obj != null)
                {
                    // A DWORD written by SetRegistryValue converts back here; a stored value above
                    // 255 throws OverflowException.
                    return Convert.ToByte(obj);
                }
            }
            return null;
        }

        /// <summary>
        /// Opens the same versioned subkey as GetRegistryValueAsByte, but with write access, and
        /// stores the byte as a DWORD.
        /// </summary>
        private static void SetRegistryValue(string keyname, byte value)
        {
            Assembly a = Assembly.GetAssembly(typeof(TASI2C));
            Version currentVersion = a.GetName().Version;
            string assemblyMinorVersion = String.Format("{0:00}", currentVersion.Minor);

            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalteZa Inc\PurePath Studio (Home Audio) DAP " +
                                                                currentVersion.Major + "." + assemblyMinorVersion, true);
            if (key == null)
                key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\CalteZa Inc\PurePath Studio (Home Audio) DAP " +
                                                                 currentVersion.Major + "." + assemblyMinorVersion, true);
            Registry.LocalMachine.Close();

            if (key != null)
            {
                // Nothing is written if neither key exists, and no error is reported; the
                // property then keeps the value in its field.
                key.SetValue(keyname, value, RegistryValueKind.DWord);
            }
        }
        #endregion

        #region Connection Methods
        /// <summary>
        /// Controller detection and the two connect variants below are not done by this class;
        /// callers get unsupportedFeature.
        /// </summary>
        public I2CStatus CheckForController()
        {
            return I2CStatus.unsupportedFeature;
        }

        public I2CStatus ControllerConnect() { return I2CStatus.unsupportedFeature; }

        public I2CStatus DeviceConnect() { return I2CStatus.unsupportedFeature; }

        /// <summary>
        /// Re-establishes the connection to the bus transport
        /// </summary>
        /// <returns></returns>
        public I2CStatus ResetInterface()
        {
            // Because Connect reuses an existing transport, this builds a new one only after
            // Disconnect or before the first connect.
            return Connect();
        }

        /// <summary>
        /// In TestMode no transport is created. Otherwise the transport is created and registered
        /// on the first call; later calls return success without touching it, so Disconnect must
        /// come first to get a fresh one.
        /// </summary>
        public I2CStatus Connect()
        {
            if (testMode) return I2CStatus.success;

            if (bus == null)
            { 
                bus = new PMBus_Transport();
                
                if (bus == null)
                {
                    return 	I2CStatus.deviceNotFound;
                }
                bus.register();
            }

            return I2CStatus.success;        
        }

        /// <summary>
        /// The board-ID overload never connects and always reports deviceNotFound.
        /// </summary>
        public I2CStatus Connect(string boardFWID)
        {
            return I2CStatus.deviceNotFound;
        }

        public void Disconnect()
        {
            // Dropping the reference is the whole disconnect; the next Connect builds and
            // registers a new transport.
            bus = null;
        }

        /// <summary>
        /// Checks the link with a 4-byte read of register 0x00, each Read running its own retry
        /// loop and raising Finish. On deviceNotFound the transport is re-initialised. Any failed
        /// first read leads to Connect and one more read; a second failure is printed to debug
        /// output and returns false.
        /// </summary>
        public bool VerifyConnection()
        {
            if (testMode) return true;
            if (bus == null)
            {
                I2CStatus status = Connect();
                if (status != I2CStatus.success)
                {
                    return false;
                }
            }

            Byte[] newdata = new Byte[4];

            I2CStatus i2cstatus = Read(0x00, 4, ref newdata);

            if (i2cstatus == I2CStatus.success)
            {
                return true;
            }
            else if (i2cstatus == I2CStatus.deviceNotFound)
            {
                // Init runs only for deviceNotFound; other failures go straight to the reconnect
                // and second read.
                if (bus != null)
                    bus.Init();
            }
            // Builds a transport only if none exists; an existing one is left as it is.
            Connect();
            i2cstatus = Read(0x00, 4, ref newdata);
            if (i2cstatus == I2CStatus.success)
            {
                return true;
            }
            else
                SDS_Debug.Print("VerifyConnection Failed : I2C Communication Error");
            return false;
        }

        #endregion

        #region Getters and Setters
        /// <summary>
        /// identify the i2c controller
        /// </summary>
        public Enums.DeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }
        /// <summary>
        /// string identifier for a particular controller
        /// </summary>
        public string DeviceString
        {
            get { return deviceString; }
            set { deviceString = value; }
        }

        /// <summary>
        /// cached value of the I2C device address of the target
        /// </summary>
        public Byte I2CDeviceAddress
        {
            get
            {
                // Each get reloads from the registry; while the key is missing the value last set
                // stands.
                return slaveAddress = GetRegistryValueAsByte(SLAVE_ADDRESS_KEYNAME) ?? slaveAddress;
            }
            set
            {
                // Read and Write use this field directly, so a new address applies at the next
                // transfer without reading the property back.
                slaveAddress = value;
                SetRegistryValue(SLAVE_ADDRESS_KEYNAME, slaveAddress);
            }
        }

        /// <summary>
        /// cached value of the I2C master address
        /// </summary>
        public Byte I2CMasterAddress
        {
            get
            {
                // Same reload rule as I2CDeviceAddress.
                return masterAddress = GetRegistryValueAsByte(MASTER_ADDRESS_KEYNAME) ?? masterAddress;
            }
            set
            {
                // ReadEEPROM and WriteEEPROM use this field directly.
                masterAddress = value;
                SetRegistryValue(MASTER_ADDRESS_KEYNAME, masterAddress);
            }
        }

        /// <summary>
        /// number of times to retry an I2C communication (read/write) before returning an error
        /// call method before I2C read/write command.  Default is 8.
        /// </summary>
        [Description("number of times to retry an I2C communication (read/write) before returning an error"),
        Category("I2C Retry")]
        public int RetryCount
        {
           get { return retryCount; }
           set { retryCount = value; }
        }

        public bool AutoWriteState
        {
            set
            {
            }
        }

        public int AutoWriteStateDelay
        {
            set
            {
            }
        }

        public int I2CPage
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool I2CLogging
        {
            get
            {
                return logI2C;
            }
            set
            {
                // Writes the static flag, so logging turns on or off for all instances at once.
                logI2C = value;
            }
        }

        /// <summary>
        /// list of I2C log commands
        /// </summary>
        public List<string> I2CLog
        {
            get
            {
                return i2clog;
            }
            set
            {
                i2clog = value;
            }
        }

        public I2COverviewBindingListView<I2CRow> I2CLoggingOverviewTable
        {
            set
            {
                // Replaces the static table that I2CLogger scans on every logged transfer; each
                // row's I2CAddress must parse as 0x-prefixed hex or as decimal, or logging throws.
                i2cOverview = value;
            }
        }

        public string I2CLoggingComment
        {
            set { i2cLoggingComment = value; }
        }

        public string I2CLoggingFilePath
        {
            set { filepath = value; }
        }

        [Description("enable test mode which disables I2C target reads and returns success"),
        Category("I2C Test Status")]
        public bool TestMode
        {
            get
            {
                return testMode;
            }
            set
            {
                // Besides skipping the bus, this makes StringToStatus return success for any
                // string and makes I2CLogger add entries to I2CLog.
                testMode = value;
            }
        }

        public bool SimulationMode
        {
            get
            {
                return simMode;
            }
            set
            {
                simMode = value;
            }
        }

        public TargetState targetState
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion

        ///------------------------------------------------------
        /// i2c methods
        ///------------------------------------------------------

        #region i2c methods

        public bool SetSlaveAddress()
        {
            throw new NotImplementedException();
        }

        public bool SetSlaveAddress(int slaveAddr)
        {
            throw new NotImplementedException();
        }

        public int GetSlaveAddress()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Generic I2C Read
        /// </summary>
        /// <param name="addr">register address on the target</param>
        /// <param name="length">number of bytes to read</param>
        /// <param name="data">buffer receiving the read bytes</param>
        /// <returns>i2c status of the read</returns>
        public I2CStatus Read(byte addr, int length, ref byte[] data)
        {
            string status;

            // This local shadows the retryCount field; the loop compares it against the RetryCount
            // property.
            int retryCount = 0;

            // Returns before any bus call; with logging on, the caller's buffer is logged exactly
            // as passed in.
            if (testMode) // if in testmode
            {
                if (I2CLogging)  // output log if enabled
                {
                    I2CLogger(addr, data, length, 'r');
                }

                if (Finish != null) Finish(I2CStatus.success); // output success
                return I2CStatus.success;
            }

            do
            {
                // The stored address is halved, so the default 0x68 goes out as 0x34. The
                // post-increment test repeats the call while the counter before incrementing is at
                // most RetryCount: with 8, attempts continue through a counter of 8, giving up to
                // 10 calls.
                status = bus.ReadIICData((byte)(slaveAddress / 2), addr, length, ref data);
            } while ((status != I2C_SUCCESS) && (retryCount++ <= RetryCount));
            
            // Logged once after the retries, with whatever the last attempt left in data.
            if (I2CLogging)  // output to log file if enabled
            {
                I2CLogger(addr, data, length, 'r');
            }

            // Listeners get the same converted status that is returned; the string is converted
            // twice.
            if (Finish != null) Finish(StringToStatus(status));
            return StringToStatus(status);
        }

        /// <summary>
        /// Generic I2C Write
        /// </summary>
        /// <param name="addr">register address on the target</param>
        /// <param name="data">bytes to write</param>
        /// <returns>i2c status of the write</returns>
        public I2CStatus Write(byte addr, int length, byte[] data)
        {
            string status;
            
            int retryCount = 0;

            do
            {
                // Logging sits inside the loop, so each retry appends another copy of the same
                // write to the file; in test mode the write is logged once before the early
                // return.
                if (I2CLogging)  // output to log file if enabled
                {
                    I2CLogger(addr, data, length, 'w');
                }
                
                if (testMode) // if in testmode
                {
                    if (Finish != null) Finish(I2CStatus.success); // output success
                    return I2CStatus.success;
                }
                
                // Same address halving and retry bound as Read.
                status = bus.WriteIICData((byte)(slaveAddress / 2), addr, length, data);
            } while ((status != I2C_SUCCESS) && (retryCount++ <= RetryCount));
            
            if (Finish != null) Finish(StringToStatus(status));
            return StringToStatus(status);
        }

        public I2CStatus Write(bool autoWriteState, byte addr, int length, byte[] data)
        {
            // The autoWriteState flag is ignored; this is a plain Write.
            return Write(addr, length, data);
        }

        /// <summary>
        /// EEPROM Read
        /// </summary>
        /// <param name="addrMSB"></param>
        /// <param name="addrLSB"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public I2CStatus ReadEEPROM(byte addrMSB, byte addrLSB, int length, ref byte[] data)
        {
            string status;

            int retryCount = 0;

            // No logging and no Finish event in this method, in test mode or otherwise.
            if (testMode)
            {
                return StringToStatus(I2C_SUCCESS);
            }

            do
            {
                // Uses the master address halved, so 0xA0 becomes 0x50, and a location split into
                // MSB and LSB bytes; the retry bound matches Read.
                status = bus.ReadIICData((byte)(masterAddress / 2), addrMSB, addrLSB, length, ref data);
            } while ((status != I2C_SUCCESS) && (retryCount++ <= RetryCount));

            return StringToStatus(status);
        }

        /// <summary>
        /// EEPROM Write
        /// </summary>
        /// <param name="addrMSB"></param>
        /// <param name="addrLSB"></param>
        /// <param name="length"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public I2CStatus WriteEEPROM(byte addrMSB, byte addrLSB, int length, byte[] data)
        {
            string status;
            int retryCount = 0;

            if (testMode)
            {
                return StringToStatus(I2C_SUCCESS);
            }

            do
            {
                // Same addressing and retry bound as ReadEEPROM.
                status = bus.WriteIICData((byte)(masterAddress / 2), addrMSB, addrLSB, length, data);
            } while ((status != I2C_SUCCESS) && (retryCount++ <= RetryCount));

            return StringToStatus(status);
        }

        /// <summary>
        /// Reset the target device by pulsing the reset line and setting the GPIO outputs.
        /// Reinitializes the i2c communication with the target
        /// </summary>
        /// <returns> i2c status: success, timeout, etc.</returns>
        public I2CStatus ResetTarget()
        {
            // Test mode returns before the transport is used; otherwise Connect must already have
            // created it.
            if (testMode) return I2CStatus.success;
            bus.ResetPulse();
            bus.gpioSet(0xFF);
            
            // Waits 2 s, then keeps reconnecting and verifying for roughly 6 s more; running out
            // of time is reported as deviceNotFound.
            if (!WaitForReady(2000, 6000)) 
                return I2CStatus.deviceNotFound;

            return I2CStatus.success;
        }

        public int ControlGPIO(byte mask, byte cmd)
        {
            // No GPIO is changed; 0 is returned for any mask and command.
            return 0;
        }

        public Int64 GetBoardSamplingRate()
        {
            throw new NotImplementedException();
        }

        public bool SetBoardSamplingRate(int rate)
        {
            throw new NotImplementedException();
        }

        public Int64 GetFirmwareVersion()
        {
            throw new NotImplementedException();
        }

        public bool ProgramEEPROM(int nFlowSampleRate, string strPath)
        {
            throw new NotImplementedException();
        }

        public bool SetBoardType(byte[] asciiCode)
        {
            throw new NotImplementedException();
        }

        public bool SetBoardType(byte[] asciiCode, int slaveAddr, int address, int datalen)
        {
            throw new NotImplementedException();
        }

        public string GetBoardType(int slaveAddr, int address, int datalen)
        {
            throw new NotImplementedException();
        }

        public string GetBoardType()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not Implemented.
        /// </summary>
        /// <returns></returns>
        public int GetBoardUserId()
        {
            throw new NotImplementedException();
        }

        public int SetTargetIP(bool EnableTCPCommunication, string TargetIPAddress, UInt16 TargetIPPort)
        {
            // Both SetTargetIP overloads ignore their arguments and return 0.
            return 0;
        }

        public int SetTargetIP(bool enableTCPCommunication, bool enableSPICommunication, string targetIPAddress, UInt16 targetIPPort)
        {
            return 0;
        }

        public void SetTargetSPI(bool enableSPICommunication)
        {
        }
        
        /// <summary>
        /// Method to attempt to open the connection multiple times over timeout 
        /// </summary>
        /// <param name="msec">initial delay</param>
        /// <param name="timeout">timeout in milliseconds</param>
        /// <returns></returns>
        private bool WaitForReady(int msec, int timeout)
        {
            // The initial delay runs in full before the first attempt.
            Thread.Sleep(msec);

            DateTime start = DateTime.Now;
            TimeSpan dwElapsed = DateTime.Now - start;
            // Compares the Seconds part of the elapsed time with timeout / 1000 in integer
            // division: 6000 gives 6, while any timeout below 1000 gives 0, and the method then
            // returns false without an attempt.
            while (dwElapsed.Seconds < (timeout / 1000))
            {
                Thread.Sleep(100);
                // Connect only creates a transport if none exists. VerifyConnection does its own
                // reads and reconnect, each with the full retry loop, so one pass can last far
                // longer than the 100 ms sleep.
                Connect();
                if (VerifyConnection())
                {
                    return true;
                }
                // Elapsed time is measured after verification, so a slow pass counts toward the
                // timeout.
                dwElapsed = DateTime.Now - start;
            }
            return false;
        }
        #endregion ///< i2c methods

        /// <summary>
        /// convert an i2c return from a string to an i2c status
        /// </summary>
        /// <param name="str">String i2c status returned from v2 dll api</param>
        /// <returns>I2CStatus enum return value corrisponding to string value if there is a match</returns>
        internal I2CStatus StringToStatus(string str)
        {
            // In test mode every string maps to success, failure strings included.
            if (testMode)
                return I2CStatus.success;

            // Exact, case-sensitive match on the text; for example "driverError" sits at index 6
            // and is returned as (I2CStatus)6.
            for (int i = 0; i < StatusStrings.Count; i++)
            {
                if (StatusStrings[i] == str)
                    return (I2CStatus)i;
            }
            // Any text not in the list, null included, becomes unsupportedFeature.
            return I2CStatus.unsupportedFeature;
        }

        /// <summary>
        /// method to log i2c comms to file
        /// </summary>
        /// <param name="addr">register address for target i2c read/write</param>
        /// <param name="data">data payload of i2c comms (can me multiple entries)</param>
        /// <param name="len">length in bytes of  'data' byte[] structure</param>
        /// <param name="rW">'r' for a read, 'w' for a write</param>
        internal void I2CLogger(byte addr, byte[] data, int len, char rW)
        {
            // Listeners are told before the table is parsed, so they still get the event if a bad
            // row later throws.
            OnPropertyChange(this, new LoggingChangeEventArgs(addr, data, len, rW));

            StringBuilder strBldr = new StringBuilder("//");
            string commentText = "";
            string valueHex = "";

            // Every row is parsed on every call; the first row whose trimmed address is neither
            // 0x-prefixed hex nor decimal aborts logging with FormatException.
            foreach (I2CRow row in i2cOverview)
            {
                string trimmedAddress = row.I2CAddress.TrimStart().TrimEnd();

                uint iAddr;

                // If address includes hex specifier, remove it and parse using HEX
                if (trimmedAddress.StartsWith("0x"))
                {
                    if (!uint.TryParse(trimmedAddress.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out iAddr))
                    {
                        throw new FormatException("Improper hex value");
                    }
                }
                else
                {
                    if (!uint.TryParse(trimmedAddress, System.Globalization.NumberStyles.Number, null, out iAddr))
                    {
                        throw new FormatException("Improper decimal value.  Use 0x for hex.");
                    }
                }

                // Convert.ToByte throws OverflowException for parsed values above 255, so table
                // addresses must fit in a byte.
                byte addrInt = Convert.ToByte(iAddr);
                // Each matching row adds its InstanceId; commentText keeps only the Description of
                // the last matching row.
                if (addr == addrInt)
                {
                    strBldr.AppendFormat("{0}, ", row.InstanceId);
                    commentText = row.Description;
                }
            }

            if (strBldr.ToString().Contains(","))
            {
                // Removes only the comma of the trailing ", ", leaving a space: rows A and B give
                // "//A, B " at this point.
                strBldr.Remove(strBldr.Length - 2, 1);
            }

            // With no match the text is still "//" and becomes "//Unknown"; otherwise " : " and
            // the description follow, giving "//A, B  : desc".
            if (strBldr.ToString() == "//")
            {
                strBldr.Append("Unknown");
            }
            else
            {
                strBldr.Append(String.Format(" : {0}", commentText));
            }

            // The whole buffer is formatted whatever len says, and bytes get no padding, so {5,
            // 255} becomes "0x5, 0xff".
            for (int i = 0; i < data.Length; ++i)
            {
                valueHex += String.Format("0x{0:x}", data[i]);
                if (!(i == data.Length - 1))
                {
                    valueHex += ", ";
                }
            }
            
            SDS_FileUtils.AppendToFile(filepath, String.Format("{0}\r\n", strBldr));
            // ToUpper also capitalises the x, so slave 0x68, register 5 and data {10, 255} are
            // written as "0X68, 0X5, 0XA, 0XFF"; the unhalved slaveAddress field is logged.
            SDS_FileUtils.AppendToFile(filepath, String.Format("0x{0:x}, 0x{1:x}, {2}\r\n", slaveAddress, addr, valueHex).ToUpper());
            SDS_FileUtils.AppendToFile(filepath, "\r\n");

            if (TestMode)
            {
                // Test-mode entries put the r or w flag first and omit the slave address, so the
                // same read is stored as "R0X5, 0XA, 0XFF" followed by CRLF.
                I2CLog.Add(String.Format(rW + "0x{0:x}, {1}\r\n", addr, valueHex).ToUpper());
            }
        }

        /// <summary>
        /// Raises LoggingChange with this instance as the sender, whatever sender was passed in.
        /// </summary>
        public void OnPropertyChange(object sender, LoggingChangeEventArgs data)
        {
            if (LoggingChange != null)
            {
                LoggingChange(this, data);
            }
        }
    }
}
