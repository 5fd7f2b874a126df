/*
 * Carries I2C register reads and writes to a target device through a USB driver wrapper. Slave and
 * master addresses are kept in the registry, and reads and writes retry, can be logged, and can
 * skip hardware in a test mode. ControllerConnect, the retry paths and SetTargetIP call the
 * driver's Init only while holding a machine-wide named mutex, so setup from separate processes
 * never overlaps. The wrapper sits in a static field shared by every instance, and Connect or
 * CheckForController must create it before methods such as SetSlaveAddress or GetBoardType touch
 * it. In test mode with SimulationMode set, reads and writes go to an in-memory 256-row table
 * instead of the bus.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Microsoft.Win32;
using System.Text;
using static CalteZa.Common.Enums;

namespace CalteZa.Common
{
    public class TAS1020I2C : II2C
    {

        #region Variable Declarations
        /// <summary>
        /// Used when the registry holds no "I2C Slave Address" value.
        /// </summary>
        private const byte DEFAULT_SLAVE_ADDRESS = 0x68;
        /// <summary>
        /// Used when the registry holds no "I2C Master Address" value, both at construction and on
        /// every read of I2CMasterAddress.
        /// </summary>
        private const byte DEFAULT_MASTER_ADDRESS = 0xA0;
        private const string I2C_SUCCESS = "success";
        /// <summary>
        /// Tried first. The Wow6432Node path below is only consulted when this subkey does not
        /// open.
        /// </summary>
        private const string PPS_REGISTRY_SUBKEY = @"SOFTWARE\CalteZa\PurePath Studio";
        private const string PPS_WIN7_REGISTRY_SUBKEY = @"SOFTWARE\Wow6432Node\CalteZa\PurePath Studio";
        private const string MASTER_ADDRESS_KEYNAME = "I2C Master Address";
        private const string SLAVE_ADDRESS_KEYNAME = "I2C Slave Address";

        /// <summary>
        /// The "Global\" prefix makes the named mutex visible across all sessions on the machine,
        /// so driver initialization in other processes using the same name is serialized with this
        /// one.
        /// </summary>
        private const string MutexId = @"Global\{PPS}";

        /// <summary>
        /// Number of extra attempts after the first. Because the loops test r++ &lt;= RetryCount, a
        /// value of 8 allows up to 10 attempts in total.
        /// </summary>
        private int retryCount;
        /// <summary>
        /// Static, so turning logging on or off through one instance affects every instance.
        /// </summary>
        private static bool i2CLogging;
        private bool testMode;
        private bool simMode;
        private List<string> i2clog;
        private byte slaveAddress;
        private byte masterAddress;
        private Enums.DeviceType deviceType;
        private string deviceString;
        /// <summary>
        /// Simulated register memory: one 64-byte row per register address. Row index is the
        /// (possibly page-shifted) address, and column index is the byte offset within a multi-byte
        /// access.
        /// </summary>
        private byte[][] TASMemory;
        /// <summary>
        /// Simulated page register for the TAS57xx device strings handled in Read and Write. A
        /// nonzero page moves accesses into rows 0x80 and up.
        /// </summary>
        private byte TASPage;

        /// <summary>
        /// FinishI2CCommunication is a delegate that takes an argument type of I2CStatus.
        /// FinishI2CCommunication delegate decouples the controller transaction from the 
        /// I2C communication, this is because the gui still needs to know if an i2c transaction
        /// is successful or not, finish is invoking a delegate that would have to be added
        /// programatically in order to mean .net frame work 2.0 compatability
        /// </summary>
        public event FinishI2CCommunication Finish;

        /// <summary>
        /// A delegate that takes an argument type of LoggingChangeEventArgs.
        /// </summary>
        public event LoggingChangeHandler LoggingChange;
        /// <summary>
        /// Set through I2CLoggingComment. Held here alongside the file path that I2CLogger writes
        /// to.
        /// </summary>
        private string i2cLoggingComment = string.Empty;
        /// <summary>
        /// Target file for I2CLogger. Every logged read or write appends three lines to it.
        /// </summary>
        private string filepath = string.Empty;
        #endregion variable_declarations

        #region Wrapper Functions
        //the string the usb interface returns corresponding to i2cstatus
        private readonly List<string> StatusStrings = new List<string>();

        public TAS1020I2C()
        {
            // The order of these strings matters: StringToStatus turns a string's index into an
            // I2CStatus value, so index 0 must be success, index 1 generalFailure, and so on.
            StatusStrings.Add(I2C_SUCCESS);
            StatusStrings.Add("generalFailure");
            StatusStrings.Add("invalidAddress");
            StatusStrings.Add("invalidRegister");
            StatusStrings.Add("invalidLength");
            StatusStrings.Add("invalidResponse");
            StatusStrings.Add("driverError");
            StatusStrings.Add("deviceNotFound");
            StatusStrings.Add("unsupportedFeature");

            // A null from the registry helper, meaning no key or no value, falls back to the
            // default through ??.
            slaveAddress = GetRegistryValueAsByte(SLAVE_ADDRESS_KEYNAME) ?? DEFAULT_SLAVE_ADDRESS;
            masterAddress = GetRegistryValueAsByte(MASTER_ADDRESS_KEYNAME) ?? DEFAULT_MASTER_ADDRESS;
            // 8 retries means one first attempt plus up to 9 more in Read and Write.
            RetryCount = 8;

            if (I2CLog == null)
            {
                this.I2CLog = new List<string>();
            }
        }

        /// <summary>
        /// Opens the subkey read-only, trying the plain path before the Wow6432Node path. Returns
        /// null when neither key exists or the named value is absent.
        /// </summary>
        private static byte? GetRegistryValueAsByte(string value)
        {
            var key = Registry.LocalMachine.OpenSubKey(PPS_REGISTRY_SUBKEY, false);
            if (key == null)
            {
                key = Registry.LocalMachine.OpenSubKey(PPS_WIN7_REGISTRY_SUBKEY, false);
            }

            Registry.LocalMachine.Close();

            if (key != null)
            {
                var val = key.GetValue(value);

                if (val != null)
                {
                    // Convert.ToByte throws OverflowException for a stored number above 255, and
                    // FormatException for a string that is not numeric.
                    return Convert.ToByte(val);
                }
            }

            return null;
        }

        /// <summary>
        /// Opens the subkey writable, trying the same two paths as the reader. When neither opens,
        /// nothing is saved and the in-memory address still applies.
        /// </summary>
        private static void SetRegistryValue(string keyname, byte value)
        {
            RegistryKey key;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(PPS_REGISTRY_SUBKEY, true);
                if (key == null)
                {
                    key = Registry.LocalMachine.OpenSubKey(PPS_WIN7_REGISTRY_SUBKEY, true);
                }
            }
            catch (System.Security.SecurityException)
            {
                // Without administrator rights the machine-wide key can't be opened for writing;
                // the address is then used without being saved.
                key = null;
            }
            Registry.LocalMachine.Close();

            if (key != null)
            {
                // Stored as a DWord, so the reader gets back an int that Convert.ToByte narrows.
                key.SetValue(keyname, value, RegistryValueKind.DWord);
            }
        }

        public Enums.DeviceType DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

        public string DeviceString
        {
            get { return deviceString; }
            set { deviceString = value; }
        }

        public byte I2CDeviceAddress
        {
            get { return slaveAddress; }
            // Every assignment also writes the registry, so SetSlaveAddress(int) persists the
            // address on each call.
            set { slaveAddress = value;
            SetRegistryValue(SLAVE_ADDRESS_KEYNAME, slaveAddress);
            }
        }
        public byte I2CMasterAddress
        {
            // The getter rereads the registry each time and overwrites the cached field, so a
            // value saved elsewhere takes effect here.
            get { return masterAddress = GetRegistryValueAsByte(MASTER_ADDRESS_KEYNAME) ?? DEFAULT_MASTER_ADDRESS; }
            set { masterAddress = value;
            SetRegistryValue(MASTER_ADDRESS_KEYNAME, masterAddress);
            }
        }
        public int RetryCount
        {
            get { return retryCount; }
            set { retryCount = value; }
        }

        /// <summary>
        /// Paging is not offered by this interface. Both accessors throw.
        /// </summary>
        public int I2CPage
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public bool I2CLogging
        {
            get { return i2CLogging; }
            set { i2CLogging = value; }
        }
        public List<string> I2CLog
        {
            get { return i2clog; }
            set { i2clog = value; }
        }

        /// <summary>
        /// Static table shared by all instances. I2CLogger scans its rows to label logged
        /// addresses.
        /// </summary>
        private static I2COverviewBindingListView<I2CRow> i2cOverview = new I2COverviewBindingListView<I2CRow>();

        public I2COverviewBindingListView<I2CRow> I2CLoggingOverviewTable
        {
            set { i2cOverview = value; }
        }

        public string I2CLoggingComment
        {
            set { i2cLoggingComment = value; }
        }

        public string I2CLoggingFilePath
        {
            set { filepath = value; }
        }

        public bool TestMode
        {
            get { return testMode; }
            set { testMode = value; }
        }
        public bool SimulationMode
        {
            get { return simMode; }
            set { simMode = value; }
        }

        public bool AutoWriteState
        {
            set { }
        }
        public int AutoWriteStateDelay
        {
            set { }
        }

        public TargetState targetState
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void ResetTimer()
        {
        }

        public void StopTimer()
        {
        }

        public void StartTimer()
        {
        }

        /// <summary>
        /// In simulation mode it reports success without touching a driver. Otherwise it creates
        /// the shared wrapper if needed, without the mutex and without calling Init, and maps the
        /// wrapper's check to success or driverError.
        /// </summary>
        public I2CStatus CheckForController()
        {
            // hack for the test mode and simulation mode
            if (simMode == true)
                return I2CStatus.success;
            if (usb == null)
                usb = new UsbDriverWrapper();
            if (usb.CheckForController() == true)
                return I2CStatus.success;
            else
                return I2CStatus.driverError;
        }
        /// <summary>
        /// In test mode only the slave address is recorded and logged. Otherwise the machine-wide
        /// mutex is held while the shared wrapper is created, initialized and given the slave
        /// address. An Init result other than 0 yields driverError, a refused address yields
        /// failure, and any exception yields driverError.
        /// </summary>
        public I2CStatus ControllerConnect()
        {
            if (testMode == true)
            {
                SetSlaveAddress(I2CDeviceAddress);
                return I2CStatus.success;
            }
            
            // WaitOne below has no timeout, so this call blocks until any other holder releases
            // the mutex.
            var m_mutex = new Mutex(false, MutexId);
            try
            {
                bool mutexSucceeded = false;
                try
                {
                    try
                    {
                        // An abandoned mutex throws, but ownership still passes to this thread.
                        // For that reason mutexSucceeded is set in that case too, so the mutex
                        // is released in the finally block.
                        mutexSucceeded = m_mutex.WaitOne();
                        if (!mutexSucceeded)
                            return I2CStatus.driverError;
                    }
                    catch (AbandonedMutexException)
                    {
                        mutexSucceeded = true;
                        SDS_Debug.Print("Mutex was abandoned by another process");
                        //this is fine, we own it now
                    }
                    try
                    {
                        if (usb == null)
                            usb = new UsbDriverWrapper();
                        usb.Init();
                        // Init reports errors through m_LastResult rather than by throwing, so a
                        // nonzero value is checked here.
                        if (usb == null || usb.m_LastResult != 0)
                        {
                            return I2CStatus.driverError;
                        }
                        // For most cases you should not need to change the following call:
                        if (!SetSlaveAddress(I2CDeviceAddress))
                        {
                            // Returning inside the try still runs both finally blocks, so the
                            // mutex is released and then disposed.
                            return I2CStatus.failure;
                        }
                    }
                    catch (Exception)
                    {
                        return I2CStatus.driverError;
                    }
                }
                finally
                {
                    // The mutex is released only when this thread owns it. Releasing a mutex
                    // that is not owned would throw.
                    if (mutexSucceeded)
                        m_mutex.ReleaseMutex();
                }
            }
            finally
            {
                // The disposal runs after the inner finally, so the mutex is released before its
                // handle is closed.
                if (m_mutex != null)
                    m_mutex.Dispose();
            }
            return I2CStatus.success;
        }

        /// <summary>
        /// Returns docked when there is no driver or the last driver call failed. Otherwise it
        /// probes with a one-byte read of register 0 and returns that read's status, retries
        /// included.
        /// </summary>
        public I2CStatus DeviceConnect()
        {
            // test mode
            if (testMode == true)
                return I2CStatus.success;

            if (  usb == null || usb.m_LastResult != 0)
            {
                return I2CStatus.docked;
            }
            byte[] comm_control = new byte[1];

            //Address 0 needs to work on TAS1020
            I2CStatus i = Read(0, 1, ref comm_control);
            // The status is still returned unchanged. Only a debug message is added here.
            if( i != I2CStatus.success )
            {
                SDS_Debug.Print( "DeviceConnect Failed : I2C Communication Error" );
            }
            
            return i;
        }

        /// <summary>
        /// Same path as Connect, which goes to ControllerConnect.
        /// </summary>
        public I2CStatus ResetInterface()
        {
            return Connect();
        }

        public I2CStatus Connect()
		{
            return ControllerConnect();
        }

        /// <summary>
        /// This overload never connects and always reports driverError.
        /// </summary>
        public I2CStatus Connect( string boardFWID )
        {
            return I2CStatus.driverError;
        }

        /// <summary>
        /// SetTargetIP runs before the wrapper is dropped. When no wrapper exists, SetTargetIP
        /// briefly builds one under the mutex to clear the settings. Setting the static field to
        /// null disconnects every instance.
        /// </summary>
        public void Disconnect()
        {
			//Clear the network settings
			SetTargetIP( false, false, "", 0 );
			//Release the firmware object
			usb = null;
        }

        /// <summary>
        /// Connects first if there is no driver or its last call failed. It then probes register 0,
        /// and if that fails it reconnects once and probes again. Since each Read can make up to
        /// RetryCount+2 attempts, a failing device costs up to two such series.
        /// </summary>
        public bool VerifyConnection()
        {
            // test mode
            if (testMode == true)
                return true;

            if (usb == null || usb.m_LastResult != 0)
            {
                I2CStatus st = Connect();
                if (st != I2CStatus.success)
                {
                    return false;
                }
            }
            byte[] comm_control = new byte[1];

            if (Read(0, 1, ref comm_control) == I2CStatus.success)
            {
                return true;
            }
            else
            {
                // The result of this reconnect is not checked. The second read decides the
                // outcome.
                Connect();
                if (Read(0, 1, ref comm_control) == I2CStatus.success)
                {
                    return true;
                }
                SDS_Debug.Print("DeviceConnect Failed : I2C Communication Error" );
                return false;
            }
        }
        /// <summary>
        /// Uses the stored I2CDeviceAddress and passes 1 as the wrapper's second argument, where
        /// the int overload passes 0. Outside test mode the shared wrapper must already exist.
        /// </summary>
        public bool SetSlaveAddress()
        {
            if (testMode == true)
            {
                if (i2CLogging == true)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    I2CLog.Add(String.Format("SetSlaveAddress called for address 0x{0:X}\r\n", I2CDeviceAddress));
                }

                return true;
            }

            // On success a LoggingChange event tagged 'S' is raised along with the text log. On
            // failure only the text log line is written.
            if (usb.SetSlaveAddr(I2CDeviceAddress, 1) == true)
            {
                if (i2CLogging == true)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    I2CLog.Add(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }
            else
            {
                if (i2CLogging == true)
                {
                    I2CLog.Add(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
                }
                return false;
            }
        }
        /// <summary>
        /// Stores the address first, which also writes the registry, then either logs it in test
        /// mode or hands it to the driver. The cast keeps only the low 8 bits, so 0x168 becomes
        /// 0x68.
        /// </summary>
        public bool SetSlaveAddress(int slaveAddr)
        {
            I2CDeviceAddress = (byte)slaveAddr;

            if (testMode == true)
            {
                if (i2CLogging == true)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    I2CLog.Add(String.Format("SetSlaveAddress called for address 0x{0:X}\r\n", I2CDeviceAddress));
                }

                return true;
            }

            if (usb.SetSlaveAddr(I2CDeviceAddress,0) == true)
            {
                if (i2CLogging == true)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    I2CLog.Add(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }
            else
            {
                if (i2CLogging == true)
                {
                    I2CLog.Add(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
                }
                return false;
            }
        }

		/// <summary>
		/// In test mode it returns the stored address without asking the driver. Otherwise it
		/// returns what the wrapper reports, which can differ from I2CDeviceAddress.
		/// </summary>
		public int GetSlaveAddress()
		{
            if (testMode == true)
            {
                if (i2CLogging == true)
                {
                    I2CLog.Add(String.Format("SetSlaveAddress called for address 0x{0:X}\r\n", I2CDeviceAddress));
                }

                return slaveAddress;
            }

			int addr = usb.GetSlaveAddr();
            if (i2CLogging == true)
            {
                I2CLog.Add(String.Format("I2C slave address is currently set to 0x{0:X}\r\n", addr));
            }
			return addr;
		}

        /// <summary>
        /// Reads length bytes starting at register addr into data, which must hold at least length
        /// bytes. Outside test mode it retries with re-initialization until success or RetryCount
        /// is exhausted. It logs once and raises Finish with the final status.
        /// </summary>
        public I2CStatus Read(byte addr, int length, ref byte[] data)
        {
            I2CStatus status;
            int r = 0;
            if (testMode == true)
            {
                //the idea here is that you read off the address and length and use an xml field to look up the byte value
                if (i2CLogging == true)
                {
                    I2CLogger(addr, data, length, 'r');
                }

                // Finish is raised before the simulated memory is copied, and it always reports
                // success in test mode.
                if (Finish != null)
                    Finish(I2CStatus.success);

                // Without SimulationMode, test mode returns success and leaves data untouched.
                if (simMode == true)
                {
                    if (TASMemory == null)
                    {
                        InitTASMemory();
                    }

                    // DeviceString must be non-null here, or Equals throws. Only these four
                    // strings use the page register.
                    if (DeviceString.Equals("TAS5725") ||
                        DeviceString.Equals("TAS5735") ||
                        DeviceString.Equals("TAS5739") ||
                        DeviceString.Equals("TAS5745"))
                    {
                        if (addr == 0x7E)
                        {
                            data[0] = TASPage;
                        }
                        // A nonzero page moves the access into the upper half. For example, addr
                        // 0x10 on page 1 reads row 0x90. Because addr is a byte, 0x90 on page 1
                        // wraps to row 0x10.
                        if (TASPage != 0)
                        {
                            addr += 0x80;
                        }
                    }

                    // length must not exceed 64, the row width. This copy also overwrites the page
                    // value placed in data[0] with the byte stored for that row.
                    for (int i = 0; i < length; i++)
                    {
                        data[i] = TASMemory[addr][i];
                    }
                }
                return I2CStatus.success;
            }

            // The first attempt uses the driver as it is. Every later attempt re-runs Init under
            // the mutex first. With RetryCount 8 that is up to 10 attempts and 9
            // re-initializations.
            do
            {
                if (r > 0)
                {
                    using (var m_mutex = new Mutex(false, MutexId))
                    {
                        bool mutexSucceeded = false;
                        try
                        {
                            try
                            {
                                mutexSucceeded = m_mutex.WaitOne();
                                if (!mutexSucceeded)
                                    return I2CStatus.driverError;
                            }
                            catch (AbandonedMutexException)
                            {
                                mutexSucceeded = true;
                                SDS_Debug.Print("Mutex was abandoned by another process");
                                //this is fine, we own it now
                            }

                            // Only Init is guarded by the mutex. The read itself runs after the
                            // mutex is released.
                            usb.Init();
                        }
                        finally
                        {
                            if (mutexSucceeded)
                            {
                                m_mutex.ReleaseMutex();
                            }
                        }
                    }
                }

                try
                {
                    // Single bytes use the wrapper's scalar read. Longer reads take the array the
                    // wrapper returns and copy its first length bytes into data.
                    if (length == 1)
                    {
                        data[0] = usb.Read(addr);
                        // A nonzero driver result is reported as writeError even for reads, and it
                        // triggers another attempt.
                        status = (usb.m_LastResult == 0) ? I2CStatus.success : I2CStatus.writeError;
                    }
                    else
                    {
                        byte[] dataTemp = new byte[256];
                        dataTemp = usb.Read(addr, length);
                        status = (usb.m_LastResult == 0) ? I2CStatus.success : I2CStatus.writeError;
                        // Array.Copy throws if the driver returns fewer than length bytes or if
                        // data is shorter than length.
                        Array.Copy(dataTemp, data, length);
                    }
                }
                catch (AccessViolationException)
                {
                    // An access violation from the native driver counts as a failed attempt and is
                    // retried like any other failure.
                    status = I2CStatus.writeError;
                }

            } while (status != I2CStatus.success && r++ <= RetryCount);

            // Logged once, after the final attempt, with whatever data holds at that point.
            if (i2CLogging == true)
            {
                I2CLogger(addr, data, length, 'r');
            }

            if (Finish != null)
                Finish(status);

            return status;
        }

        /// <summary>
        /// Writes length bytes from data starting at register addr. Test mode returns success on
        /// the first pass, storing into simulated memory when SimulationMode is set. Otherwise
        /// failed attempts are retried with re-initialization, and Finish gets the final status.
        /// </summary>
        public unsafe I2CStatus Write(byte addr, int length, byte[] data)
        {
            I2CStatus status;

            int r = 0;

            do
            {
                // Unlike Read, logging happens inside the loop, so each retry adds another log
                // entry.
                if (i2CLogging == true)
                {
                    I2CLogger(addr, data, length, 'w');
                }
                if (testMode == true)
                {
                    if (Finish != null)
                        Finish(I2CStatus.success);

                    if (simMode == true)
                    {
                        // A zero-length write whose first byte is 0x2A clears all simulated memory
                        // and sets the page back to 0. data must still hold at least one byte for
                        // this check.
                        if (length == 0 && data[0] == 0x2A)
                        {
                            InitTASMemory();
                            TASPage = 0;
                        }
                        else
                        {
                            if (TASMemory == null)
                            {
                                InitTASMemory();
                            }

                            if (DeviceString.Equals("TAS5725") ||
                                     DeviceString.Equals("TAS5735") ||
                                     DeviceString.Equals("TAS5739") ||
                                     DeviceString.Equals("TAS5745"))
                            {
                                // Writing register 0x7E on these devices sets the page. The new
                                // page already applies to this same write, so writing 1 stores
                                // that byte in row 0xFE.
                                if (addr == 0x7E)
                                {
                                    TASPage = data[0];
                                }
                                if (TASPage != 0)
                                {
                                    // The explicit cast wraps modulo 256, matching Read's byte
                                    // arithmetic, so both map the same address to the same row.
                                    addr = (byte)(addr + 0x80);
                                }
                            }

                            for (int i = 0; i < length; i++)
                            {
                                TASMemory[addr][i] = data[i];
                            }
                        }
                    }

                    return I2CStatus.success;
                }

                // Retries re-initialize the driver under the mutex, exactly as Read does.
                if (r > 0)
                {
                    using (var m_mutex = new Mutex(false, MutexId))
                    {
                        bool mutexSucceeded = false;
                        try
                        {
                            try
                            {
                                mutexSucceeded = m_mutex.WaitOne();
                                if (!mutexSucceeded)
                                    return I2CStatus.driverError;
                            }
                            catch (AbandonedMutexException)
                            {
                                mutexSucceeded = true;
                                SDS_Debug.Print("Mutex was abandoned by another process");
                                //this is fine, we own it now
                            }
                            usb.Init();
                        }
                        finally
                        {
                            if (mutexSucceeded)
                                m_mutex.ReleaseMutex();
                        }
                    }
                }

                try
                {
                    if (length == 1)
                    {
                        usb.Write(addr, data[0]);
                    }
                    else
                    {
                        // Pins the array so the garbage collector cannot move it while the native
                        // write uses the pointer.
                        fixed (byte* data_ptr = data)
                        {
                            usb.Write(addr, data_ptr, length);
                        }
                    }
                }
                catch (AccessViolationException)
                {
                    // A native access violation ends the call at once with writeError, with no
                    // further retries.
                    status = I2CStatus.writeError;
                    if( Finish != null )
                        Finish(status);
                    return status;
                }
                // Status comes from the driver's last result, since the write calls return nothing
                // that is checked here.
                status = (usb.m_LastResult == 0) ? I2CStatus.success : I2CStatus.writeError;
            } while (status != I2CStatus.success && r++ <= RetryCount);

            if( Finish != null )
                Finish( status );
            return status;
        }

        /// <summary>
        /// Allocates 256 zeroed rows of 64 bytes, covering every byte address and any page-shifted
        /// address.
        /// </summary>
        public void InitTASMemory()
        {
            TASMemory = new byte[256][];
            for (int i = 0; i < TASMemory.Length; i++)
            {
                TASMemory[i] = new byte[64];
            }
        }

        /// <summary>
        /// The autoWriteState flag has no effect. The call is the same as Write(addr, length,
        /// data).
        /// </summary>
        public I2CStatus Write(bool autoWriteState, byte addr, int length, byte[] data)
        {
            return Write(addr, length, data);
        }

        /// <summary>
        /// For DIX9211 it returns success without reading, leaving data as it was. Every other
        /// device type throws.
        /// </summary>
        public I2CStatus ReadEEPROM(byte addrMSB, byte addrLSB, int length, ref byte[] data)
        {
            if (deviceType == Enums.DeviceType.DIX9211)
                return I2CStatus.success;
            
            throw new NotSupportedException();
        }

        /// <summary>
        /// For DIX9211 nothing is written but success is reported. Other device types throw.
        /// </summary>
        public I2CStatus WriteEEPROM(byte addrMSB, byte addrLSB, int length, byte[] data)
        {
            if (deviceType == Enums.DeviceType.DIX9211)
                return I2CStatus.success;

            throw new NotSupportedException();
        }

        public I2CStatus ResetTarget()
        {
            throw new NotSupportedException();
        }

        public long GetBoardSamplingRate()
        {
            return usb.GetBoardSamplingRate();
        }

        public bool SetBoardSamplingRate(int rate)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Test mode reports a fixed 0x999. Otherwise it connects first when there is no wrapper,
        /// then asks the wrapper.
        /// </summary>
        public long GetFirmwareVersion()
        {
            //CCS test mode
            if (testMode == true)
                return 0x999;
            if (usb == null)
            {
                Connect();
            }

            return usb.GetFirmwareVersion();
        }

        public bool ProgramEEPROM(int nFlowSampleRate, string strPath)
        {
            return usb.ProgramEEPROM(nFlowSampleRate, strPath);
        }

        /// <summary>
        /// Pins the array and passes its pointer and length to the driver. GetLength(0) is the
        /// array's element count.
        /// </summary>
        public unsafe bool SetBoardType(byte[] asciiCode)
        {
            fixed (byte* pAscii = asciiCode)
            {
                return usb.SetBoardType(pAscii, asciiCode.GetLength(0));
            }
        }

        /// <summary>
        /// Same pinning as the overload above, with the slave address, register address and data
        /// length passed through to the driver.
        /// </summary>
        public unsafe bool SetBoardType(byte[] asciiCode, int slaveAddr, int address, int datalen)
        {
            fixed (byte* pAscii = asciiCode)
            {
                return usb.SetBoardType(pAscii, asciiCode.GetLength(0), slaveAddr, address, datalen);
            }
        }

        public string GetBoardType()
        {
            return usb.GetBoardType() ;
        }

        public string GetBoardType(int slaveAddr, int address, int datalen)
        {
            return usb.GetBoardType(slaveAddr, address, datalen);
        }

        public int GetBoardUserId()
        {
            throw new NotSupportedException();
        }

        public int ControlGPIO(byte mask, byte cmd)
        {
            return usb.ControlGPIO(mask, cmd);
        }

        /// <summary>
        /// Uses the shared wrapper when there is one. Otherwise it builds a temporary, initialized
        /// wrapper under the mutex. It returns 0 without calling the driver when WaitOne fails.
        /// </summary>
        public int SetTargetIP(bool enableTCPCommunication, bool enableSPICommunication, string targetIPAddress, ushort targetIPPort)
        {
            var inst = usb;
            if (inst == null)
            {
                var m_mutex = new Mutex(false, MutexId);
                try
                {
                    bool mutexSucceeded = false;
                    try
                    {
                        try
                        {
                            mutexSucceeded = m_mutex.WaitOne();
                            if (!mutexSucceeded)
                                return 0;
                        }
                        catch(AbandonedMutexException)
                        {
                            mutexSucceeded = true;
                            SDS_Debug.Print("Mutex was abandoned by another process");
                            //this is fine, we own it now
                        }
                        // The temporary wrapper is only held in the local variable, so the static
                        // field stays null afterward.
                        inst = new UsbDriverWrapper();
                        inst.Init();
                    }
                    finally
                    {
                        if (mutexSucceeded)
                        {
                            m_mutex.ReleaseMutex();
                        }
                    }
                }
                finally
                {
                    if(m_mutex!=null)
                        m_mutex.Dispose();
                }
            }
            return inst.SetTargetIP(enableTCPCommunication, targetIPAddress, targetIPPort);
        }

        /// <summary>
        /// Does nothing when no wrapper exists. Unlike SetTargetIP, it never creates one.
        /// </summary>
        public void SetTargetSPI(bool enableSPICommunication)
        {
            var inst = usb;
            if( inst != null )
                inst.SetTargetSPI( enableSPICommunication );
        }

        /// <summary>
        /// Sleeps msec first, then every 100 ms reconnects and verifies until verification succeeds
        /// or the time runs out. timeout is in milliseconds and integer division turns it into
        /// whole seconds, so 2500 allows 2.
        /// </summary>
        bool WaitForReady(int msec, int timeout)
        {
            System.Threading.Thread.Sleep(msec);
            DateTime dt = DateTime.Now;
            TimeSpan timedif = DateTime.Now - dt;
            // TimeSpan.Seconds is the seconds component, from 0 to 59, compared against the
            // whole-second limit.
            while (timedif.Seconds < timeout / 1000)
            {
                System.Threading.Thread.Sleep(100);
                Connect();
                if (VerifyConnection())
                {
                    return true;
                }
                timedif = DateTime.Now - dt;
            }
            return false;
        }
        #endregion

        #region utility
        /// <summary>
        /// Maps a driver status string to I2CStatus by its position in StatusStrings. For example,
        /// "invalidLength" at index 4 becomes (I2CStatus)4. A string not in the list gives
        /// deviceNotFound, and test mode always gives success.
        /// </summary>
        internal I2CStatus StringToStatus(string str)
        {
            if (testMode == true)
            {
                return I2CStatus.success;
            }

            for (int i = 0; i < StatusStrings.Count; i++)
            {
                if (StatusStrings[i] == str)
                {
                    return (I2CStatus)((byte)i);
                }
            }
            return I2CStatus.deviceNotFound;
        }

        /// <summary>
        /// Raises LoggingChange, then labels addr from the overview table rows that match it. It
        /// appends a comment line, an address-and-data line and a blank line to the log file, and
        /// in test mode also adds a line to I2CLog.
        /// </summary>
        internal void I2CLogger(byte addr, byte[] data, int len, char rW)
        {

            OnPropertyChange(this, new LoggingChangeEventArgs(addr, data, len, rW));

            StringBuilder comment = new StringBuilder("//");
            string str = "";

            string dataDescription = "";

            foreach (I2CRow row in i2cOverview)
            {
                // Addresses may be written as hex with a 0x prefix or as decimal. Any row that
                // parses as neither makes the whole log call throw FormatException.
                string address = row.I2CAddress.TrimStart().TrimEnd();
                uint i2caddress;

                if (address.StartsWith("0x"))
                {
                    if (!uint.TryParse(address.Substring(2), NumberStyles.AllowHexSpecifier, null, out i2caddress))
                    {
                        throw new FormatException("Improper hex value");
                    }
                }
                else
                {
                    if (!uint.TryParse(address, NumberStyles.Number, null, out i2caddress))
                    {
                        throw new FormatException("Improper decimal value.  Use 0x for hex.");
                    }
                }
                // Convert.ToByte throws OverflowException for a table address above 255.
                byte i2cAdress = Convert.ToByte(i2caddress);
                // Every matching row adds its InstanceId. The description kept is from the last
                // match.
                if (addr == i2cAdress)
                {
                    comment.AppendFormat("{0}, ", row.InstanceId);
                    dataDescription = row.Description;
                }
            }

            // Removes the comma from the final ", " so the list ends with a single space. For
            // example, "//A, B, " becomes "//A, B " before " : " and the description are appended.
            if (comment.ToString().Contains(","))
            {
                comment.Remove(comment.Length - 2, 1);
            }

            if (String.IsNullOrEmpty(comment.ToString()))
            {
                comment.Append("//Unknown");
            }
            else
            {
                comment.Append(String.Format(" : {0}", dataDescription));
            }

            // Prints every element of data, not only len of them, as lowercase hex separated by ",
            // ".
            for (int i = 0; i < data.Length; i++)
            {
                str += String.Format("0x{0:x}", data[i]);
                if (i != data.Length - 1)
                {
                    str += ", ";
                }
            }

            SDS_FileUtils.AppendToFile(filepath, String.Format("{0}\r\n", comment.ToString()));
            // The slave address is doubled, so 0x68 prints as 0XD0. ToUpper also turns each "0x"
            // into "0X".
            SDS_FileUtils.AppendToFile(filepath, String.Format("0x{0:x}, 0x{1:x}, {2}\r\n", (slaveAddress * 2), addr, str).ToUpper());
            SDS_FileUtils.AppendToFile(filepath, "\r\n");

            if (TestMode == true)
            {
                // The r/w/S tag is uppercased along with the rest, so reads are logged as "R0X..."
                // lines.
                I2CLog.Add(String.Format(rW + "0x{0:x}, {1}\r\n", addr, str).ToUpper());
            }
        }

        /// <summary>
        /// A single driver wrapper shared by all instances. Creating it, re-initializing it and
        /// clearing it in Disconnect affect every instance.
        /// </summary>
        private static UsbDriverWrapper usb = null;
        #endregion utility

        /// <summary>
        /// Forwards to LoggingChange subscribers, with this instance as the sender whatever sender
        /// is passed in. It is a no-op when no subscriber is attached.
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
