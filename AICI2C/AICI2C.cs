/*
 * Drives register reads and writes to a target device over a USB I2C adapter, and offers a test
 * mode that never touches hardware plus an optional simulated register memory. Connect scans
 * adapter indices, picks one by dialog or by board-type string, and then aligns the adapter's
 * slave address with I2CDeviceAddress. Read and Write move the bytes and retry on failure; before
 * each retry they re-initialise the adapter under a machine-wide named mutex. Each transfer can be
 * logged to a file and an in-memory list, annotated from an overview table, raised as a
 * LoggingChange event and reported through Finish. Transfers to registers 0 and 127 update
 * targetState, and qualifying writes restart a one-shot timer that asks the peeker to swap.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Timers;


namespace CalteZa.Common
{
    public class AICI2C : II2C
    {
        #region Variables

        /// <summary>
        /// Backing delegate for Finish. Read and Write invoke it with the final status of a
        /// transfer once its retries are over.
        /// </summary>
        private FinishI2CCommunication _Finish = null;
        private LoggingChangeHandler Change = null;
        /// <summary>
        /// Static, so every instance shares one adapter: connecting, disconnecting or calling
        /// ResetInterface through any instance changes it for all of them. Null means no adapter is
        /// selected; VerifyConnection reacts to that by calling Connect.
        /// </summary>
        private static UsbDriverWrapper usb = null;
        /// <summary>
        /// The Global\ prefix puts the Windows mutex in the machine-wide namespace, so processes in
        /// different sessions serialise adapter initialisation on it. It guards discovery and Init
        /// calls only, not ordinary single transfers.
        /// </summary>
        const string MutexId = @"Global\{PPS}";
        /// <summary>
        /// Holds the last page and book seen by CheckForStateChanges. It is reachable both as this
        /// public field and through the explicit II2C property.
        /// </summary>
        public TargetState targetState = new TargetState(); //Interface property
        /// <summary>
        /// Static and shared by all instances. InitAutoWriteState replaces it with a new timer, and
        /// only that replacement has the Elapsed handler attached.
        /// </summary>
        private static System.Timers.Timer timerWriteState = new System.Timers.Timer();
        private MemorySupport memorySupport = new MemorySupport();

        private byte i2CDeviceAddress;
        private int i2CPage;
        /// <summary>
        /// Counts retries, not attempts. The loop condition count++ &lt;= RetryCount allows
        /// RetryCount + 2 attempts, so the default of 4 gives 6 attempts.
        /// </summary>
        private int retryCount;
        private bool i2CLogging;
        /// <summary>
        /// Rows searched by I2CLogger to find a description for the register and page of a logged
        /// transfer.
        /// </summary>
        private I2COverviewBindingListView<I2CRow> i2cOverview;
        /// <summary>
        /// Holds a one-shot comment. I2CLogger uses it for the next logged transfer and then clears
        /// it to "".
        /// </summary>
        private string i2CLoggingComment;
        private string i2CLoggingFilePath;
        /// <summary>
        /// Receives one line per logged transfer, but only while TestMode is on.
        /// </summary>
        private List<string> i2clog = null;
        /// <summary>
        /// Must be true, together with the caller's usingAutoWriteState flag, before a successful
        /// write restarts timerWriteState.
        /// </summary>
        private bool autoWriteState = false;
        private bool testMode = false;
        private bool simMode = false;
        private int autoWriteStateDelay = 0;
        /// <summary>
        /// Set by StopTimer so that an Elapsed event that still fires is ignored. StartTimer clears
        /// it.
        /// </summary>
        private bool timerOverride = false;
        /// <summary>
        /// True only while a Connect call is running. A nested Connect call, such as
        /// VerifyConnection calling back into Connect, returns success at once and does not rescan.
        /// </summary>
        public bool hasUSB = false;
        private Enums.DeviceType deviceType;
        private string deviceString;
        /// <summary>
        /// Simulated registers indexed as [book][page][register]. Read and Write always use book 0,
        /// and the array is created lazily on first use.
        /// </summary>
        private byte[][][] AICMemory;
        /// <summary>
        /// The current simulated page. Write only stores values below 0xFE into it, so it always
        /// indexes one of the 254 page arrays.
        /// </summary>
        private byte AICPage;
        #endregion

        #region Event delegates

        public event FinishI2CCommunication Finish
        {
            add { _Finish += value; }
            remove { _Finish -= value; }
        }

        /// <summary>
        /// Supplies the dimensions for the simulated memory built by Init5151Memory.
        /// </summary>
        class PCM515xTargetData
        {
            /// <summary>
            /// Used as the array length, so each simulated page has 255 registers, indexed 0 to
            /// 254.
            /// </summary>
            public static byte numRegisters = 0xFF;
            /// <summary>
            /// Only the length of this array is used. One element gives one simulated book.
            /// </summary>
            public static byte[] BookMapping = { 0};
        }

        public event LoggingChangeHandler LoggingChange
        {
            add { Change += value; }
            remove { Change -= value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Starts disconnected, with a retry count of 4, a default device address and an empty log
        /// list.
        /// </summary>
        public AICI2C() : base()
        {
            hasUSB = false;
            retryCount = 4;

            i2CDeviceAddress = 0x30;
            if (I2CLog == null)
            {
                I2CLog = new List<string>();
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Explicit II2C implementation that reads and writes the same targetState field as the
        /// public member.
        /// </summary>
        TargetState II2C.targetState { get { return targetState; } set { targetState = value; } }

        public Enums.DeviceType DeviceType { get { return deviceType; } set { deviceType = value; } }

        public string DeviceString { get { return deviceString; } set { deviceString = value; } }

        #region I2C Controller
        public byte I2CDeviceAddress 
        { 
            get { return i2CDeviceAddress; } 
            set { i2CDeviceAddress = value; } 
        }

        /// <summary>
        /// Read only by I2CLogger when it matches overview rows. Transfers to register 0 update
        /// targetState.Page, not this value.
        /// </summary>
        public int I2CPage 
        { 
            get { return i2CPage; } 
            set { i2CPage = value; } 
        }

        public int RetryCount 
        { 
            get { return retryCount; } 
            set { retryCount = value; } 
        }
        #endregion

        #region I2C Logging
        /// <summary>
        /// Toggle logging on and off.
        /// </summary>
        public bool I2CLogging
        {
            get { return this.i2CLogging; }
            set { this.i2CLogging = value; }
        }

        /// <summary>
        /// The I2CLog contains the data written/read from the device.
        /// </summary>
        public List<string> I2CLog
        {
            get { return i2clog; }
            set { i2clog = value; }
        }
        /// <summary>
        /// Write-only settings consumed by I2CLogger. A null overview table skips the row lookup.
        /// </summary>
        public I2COverviewBindingListView<I2CRow> I2CLoggingOverviewTable { set { this.i2cOverview = value; } }
        /// <summary>
        /// Overrides the row lookup for exactly one logged transfer.
        /// </summary>
        public string I2CLoggingComment { set { this.i2CLoggingComment = value; } }
        /// <summary>
        /// A null or empty path disables every file append in I2CLogger and AddI2CLoggerComment.
        /// </summary>
        public string I2CLoggingFilePath { set { this.i2CLoggingFilePath = value; } }
        #endregion

        public bool TestMode
        {
            get { return testMode; }
            set
            {
                testMode = value;
                //Invalidate the stored state to match the current mode
                targetState.Page = 0xFF;
                targetState.Book = 0xFF;
            }
        }

        /// <summary>
        /// CheckForController checks this flag on its own. Read and Write check it only inside
        /// their test-mode branches, so with TestMode off every transfer goes to the adapter
        /// whatever its value.
        /// </summary>
        public bool SimulationMode { get { return simMode; } set { simMode = value; } }
        /// <summary>
        /// Only stores the flag; the timer is not rebuilt here.
        /// </summary>
        public bool AutoWriteState { set { autoWriteState = value; } }
        public int AutoWriteStateDelay
        {
            set
            {
                autoWriteStateDelay = value;
                // Rebuilds the shared timer with the new interval and the current auto-write flag.
                // A delay of zero or less makes the Timer.Interval setter throw ArgumentException.
                InitAutoWriteState(autoWriteState, autoWriteStateDelay);
            }
        }

        #endregion

        #region I2C Communication Methards
        /// <summary>
        /// Check for one USB controller. This should be called first to verify that
        /// there is one and only one USB controller.
        /// </summary>
        /// <returns>If true: USB controller detected</returns>
        public I2CStatus CheckForController()
        {
            // Simulation mode reports a controller without creating or querying a USB wrapper.
            if (simMode)
            {
                return I2CStatus.I2C_NO_ERROR;
            }
            if (usb == null)
            {
                // Creates a default wrapper lazily; later calls reuse the same static instance.
                usb = new UsbDriverWrapper();
            }
            if (usb.CheckForController())
            {
                return I2CStatus.I2C_NO_ERROR;
            }
            return I2CStatus.I2C_DEVICE_NOT_FOUND;
        }

        /// <summary>
        /// This function initializes the USB controller
        /// </summary>
        /// <returns>Status of the operation</returns>
        public I2CStatus ControllerConnect()
        {
            // Test mode only records the address and logs it. No mutex is taken and no adapter is
            // touched.
            if (testMode)
            {
                SetSlaveAddress((int)I2CDeviceAddress);
                return I2CStatus.I2C_NO_ERROR;
            }

            using (Mutex mutex = new Mutex(false, MutexId))
            {
                bool haveMutex = false;
                try
                {
                    try
                    {
                        // WaitOne with no timeout blocks until another holder releases the mutex.
                        haveMutex = mutex.WaitOne();
                        if (!haveMutex)
                        {
                            return I2CStatus.I2C_DEVICE_NOT_FOUND;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        // An abandoned Windows mutex still passes ownership to this thread, so the
                        // code carries on and marks it as held so that finally releases it.
                        haveMutex = true;
                        SDS_Debug.Print("Mutex was abandoned by another process");
                    }

                    try
                    {
                        if (usb == null)
                        {
                            usb = new UsbDriverWrapper();
                        }
                        // Init reports its outcome through m_LastResult rather than a return
                        // value, so the field is checked right after the call.
                        usb.Init();
                        if ((usb == null) || (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR))
                        {
                            return I2CStatus.I2C_DEVICE_NOT_FOUND;
                        }

                        // The int overload stores the address first and then programs it into the
                        // adapter.
                        if (!SetSlaveAddress((int)I2CDeviceAddress))
                        {
                            return I2CStatus.I2U_IO_ERROR;
                        }
                    }
                    catch (Exception)
                    {
                        return I2CStatus.I2C_DEVICE_NOT_FOUND;
                    }
                }
                finally
                {
                    if (haveMutex)
                    {
                        // Released only when owned, because ReleaseMutex throws
                        // ApplicationException for a thread that doesn't own the mutex.
                        mutex.ReleaseMutex();
                    }
                }
            }

            return I2CStatus.I2C_NO_ERROR;
        }

        /// <summary>
        /// This function initializes the I2C communication for the first time. 
        /// We send I2C commands to the targt in order to receive a response from
        /// the target I2C interface. We use this response to configure the target
        /// controller.
        /// </summary>
        /// <returns>Status of the operation</returns>
        public I2CStatus DeviceConnect()
        {
            if (testMode)
            {
                return I2CStatus.I2C_NO_ERROR;
            }

            // Needs a prior successful ControllerConnect or Connect, which leaves usb set with a
            // zero m_LastResult.
            if ((usb == null) || (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR))
            {
                return I2CStatus.I2C_DEVICE_NOT_INITIALIZED;
            }

            byte[] data = new byte[1];

            // A one-byte read of register 0 serves as the probe. Read already retries internally
            // and raises Finish with the result.
            I2CStatus status = this.Read((byte)0x00, 1, ref data);
            if (status != I2CStatus.I2C_NO_ERROR)
            {
                SDS_Debug.Print("DeviceConnect Failed : I2C Communication Error");
                return status;
            }
            return status;
        }

        /// <summary>
        /// Selects and initialises an adapter unless VerifyConnection shows that the current one
        /// still answers. Any exception clears usb and returns I2C_DEVICE_NOT_FOUND.
        /// </summary>
        public I2CStatus Connect()
        {
            // Guard against re-entry while a Connect call is still running.
            if (hasUSB)
                return I2CStatus.I2C_NO_ERROR;

            hasUSB = true;

            if (testMode)
            {
                hasUSB = false;
                return I2CStatus.I2C_NO_ERROR;
            }

            try
            {
                if (usb != null)
                {
                    // If the current adapter still answers a read of register 0, it is kept
                    // without a rescan.
                    if (VerifyConnection())
                    {
                        hasUSB = false;
                        return I2CStatus.I2C_NO_ERROR;
                    }
                }

                using (Mutex mutex = new Mutex(false, MutexId))
                {
                    bool haveMutex = false;
                    try
                    {
                        try
                        {
                            haveMutex = mutex.WaitOne();
                            if (!haveMutex)
                            {
                                return I2CStatus.I2C_DEVICE_NOT_FOUND;
                            }
                        }
                        catch (AbandonedMutexException)
                        {
                            haveMutex = true;
                            SDS_Debug.Print("Mutex was abandoned by another process");
                        }

                        /* Checking all the boards connected to the PC
                         * Fetch all connected device
                         * Count the number of devices,
                         * If greater than 1, prompt user to select device
                         * else use the first device.
                         */

                        List<UsbDriverWrapper> foundAdapters = new List<UsbDriverWrapper>();

                        // Search 10 USB ports
                        for (int j = 0; j < 10; ++j)
                        {
                            // Each index gets a fresh wrapper, and the first index whose Init
                            // fails ends the scan. For example, if adapters answer at 0 and 1 and
                            // index 2 fails, two are found. At most ten indices are tried.
                            usb = new UsbDriverWrapper(j);
                            usb.Init();
                            if (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR)
                            {
                                break;
                            }
                            foundAdapters.Add(usb);
                        }

                        if (foundAdapters.Count == 0)
                        {
                            // Clears the wrapper left over from the failed last probe so that usb
                            // means "not connected".
                            usb = null;
                            hasUSB = false;
                            return I2CStatus.I2C_DEVICE_NOT_FOUND;
                        }

                        // With more than one adapter, the user picks one by board type in a modal
                        // dialog. DeviceNumber indexes foundAdapters in the order they were found.
                        if (foundAdapters.Count > 1)
                        {
                            // Board types are added in scan order, so the dialog's DeviceNumber
                            // maps directly to foundAdapters.
                            DeviceSelect dialog = new DeviceSelect();
                            foreach (UsbDriverWrapper foundAdapter in foundAdapters)
                            {
                                string boardType = foundAdapter.GetBoardType();
                                dialog.cmbDevice.Items.Add(boardType);
                            }
                            dialog.ShowDialog();
                            usb = foundAdapters[dialog.DeviceNumber];
                            /* Set the device to the selected device */
                        }
                        else
                        {
                            /* If only 1 device is in we will select the first device*/
                            usb = foundAdapters[0];

                            // Re-checks the chosen adapter's last result before using it.
                            if ((usb == null) || (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR))
                            {
                                hasUSB = false;
                                usb = null; // To make sure we are back in the original state.
                                return I2CStatus.I2C_DEVICE_NOT_FOUND;
                            }
                        }
                    }
                    finally
                    {
                        if (haveMutex)
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                AddI2CLoggerComment(String.Format("Target Connected\n"));
                // now, just check that the slave address is correct

                int addr = usb.GetSlaveAddr();
                // The log message treats -1 from GetSlaveAddr as firmware that cannot report its
                // address, so no alignment is attempted.
                if (addr == -1)
                {
                    AddI2CLoggerComment(String.Format("Legacy EVM firmware - cannot set or get slave address.\r\n"));
                }
                else
                {
                    AddI2CLoggerComment(String.Format("Found slave address 0x{0:X}\r\n", addr));

                    // Only a mismatch triggers a set, and a failed set aborts the connect with
                    // I2U_IO_ERROR.
                    if (addr != I2CDeviceAddress)
                    {
                        if (SetSlaveAddress())
                        {
                            AddI2CLoggerComment(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                        }
                        else
                        {
                            hasUSB = false;
                            AddI2CLoggerComment(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
                            return I2CStatus.I2U_IO_ERROR;
                        }
                    }

                }
            }
            catch (Exception)
            {
                // Any exception during scanning, selection or alignment leaves the instance
                // disconnected.
                usb = null;
                hasUSB = false;
                return I2CStatus.I2C_DEVICE_NOT_FOUND;
            }
            // Clears the re-entry guard on the success path.
            hasUSB = false;
            return I2CStatus.I2C_NO_ERROR;
        }

        /// <summary>
        /// Same as Connect(), except that no dialog is shown: the adapter is chosen by matching its
        /// reported board type.
        /// </summary>
        public I2CStatus Connect(string boardFWID)
        {
            if (hasUSB)
                return I2CStatus.I2C_NO_ERROR;

            hasUSB = true;

            if (testMode)
            {
                hasUSB = false;
                return I2CStatus.I2C_NO_ERROR;
            }

            try
            {
                if (usb != null)
                {
                    if (VerifyConnection())
                    {
                        hasUSB = false;
                        return I2CStatus.I2C_NO_ERROR;
                    }
                }

                using (Mutex mutex = new Mutex(false, MutexId))
                {
                    bool haveMutex = false;
                    try
                    {
                        try
                        {
                            haveMutex = mutex.WaitOne();
                            if (!haveMutex)
                            {
                                return I2CStatus.I2C_DEVICE_NOT_FOUND;
                            }
                        }
                        catch (AbandonedMutexException)
                        {
                            haveMutex = true;
                            SDS_Debug.Print("Mutex was abandoned by another process");
                        }

                        /* Checking all the boards connected to the PC
                         * Fetch all connected device
                         * Count the number of devices,
                         * If greater than 1, prompt user to select device
                         * else use the first device.
                         */
                        List<UsbDriverWrapper> foundAdapters = new List<UsbDriverWrapper>();

                        // Search 10 USB ports
                        for (int j = 0; j < 10; ++j)
                        {
                            usb = new UsbDriverWrapper(j);
                            usb.Init();
                            if (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR)
                            {
                                break;
                            }
                            foundAdapters.Add(usb);
                        }

                        if (foundAdapters.Count == 0)
                        {
                            usb = null;
                            hasUSB = false;
                            return I2CStatus.I2C_DEVICE_NOT_FOUND;
                        }


                        int deviceSelected = 0;
                        foreach (UsbDriverWrapper foundAdapter in foundAdapters)
                        {
                            string boardType = foundAdapter.GetBoardType();
                            // Uses an exact, case-sensitive string comparison, and the first match
                            // wins. For example, with reported types A, B, C and boardFWID B,
                            // deviceSelected stops at 1.
                            if (boardType == boardFWID)
                            {
                                usb = foundAdapters[deviceSelected];
                                /* Set the device to the selected device */
                                break;
                            }

                            ++deviceSelected;
                        }

                        // The counter reaches Count only when no adapter matched.
                        if (deviceSelected == foundAdapters.Count)
                        {
                            usb = null;
                            hasUSB = false;
                            return I2CStatus.I2C_DEVICE_NOT_FOUND;
                        }

                    }
                    finally
                    {
                        if (haveMutex)
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
                AddI2CLoggerComment(String.Format("Target Connected\n"));
                // now, just check that the slave address is correct

                int addr = usb.GetSlaveAddr();
                if (addr == -1)
                {
                    AddI2CLoggerComment(String.Format("Legacy EVM firmware - cannot set or get slave address.\r\n"));
                }
                else
                {
                    AddI2CLoggerComment(String.Format("Found slave address 0x{0:X}\r\n", addr));

                    if (addr != I2CDeviceAddress)
                    {
                        if (SetSlaveAddress())
                        {
                            AddI2CLoggerComment(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                        }
                        else
                        {
                            hasUSB = false;
                            AddI2CLoggerComment(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
                            return I2CStatus.I2U_IO_ERROR;
                        }
                    }

                }
            }
            catch (Exception)
            {
                usb = null;
                hasUSB = false;
                return I2CStatus.I2C_DEVICE_NOT_FOUND;
            }
            hasUSB = false;
            return I2CStatus.I2C_NO_ERROR;
        }

        /// <summary>
        /// Turns off TCP and SPI routing on the adapter before dropping the shared static wrapper.
        /// </summary>
        public void Disconnect()
        {
            this.SetTargetIP(false, false, "", 0);
            hasUSB = false;
            usb = null;
        }

        /// <summary>
        /// Probes with a read of register 0. On failure it resets the link, reconnects and probes
        /// once more, returning true only if a probe succeeds.
        /// </summary>
        public bool VerifyConnection()
        {
            if (testMode)
            {
                return true;
            }

            using (Mutex mutex = new Mutex(false, MutexId))
            {
                bool haveMutex = false;
                try
                {
                    try
                    {
                        haveMutex = mutex.WaitOne();
                        if (!haveMutex)
                        {
                            return false; // Could not acquire mutex, return false!
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        haveMutex = true;
                        SDS_Debug.Print("Mutex was abandoned by another process");
                    }

                    try
                    {
                        if (usb == null)
                        {
                            // Connect opens the same named mutex again; a Windows mutex can be
                            // reacquired by the thread that owns it, so this nested call does not
                            // block.
                            I2CStatus ret = Connect();
                            if (ret != I2CStatus.I2C_NO_ERROR)
                            {
                                SetTargetIP(false, false, "", 0);
                                return false;
                            }
                        }

                        // do a simple register read

                        byte[] buf = new byte[1];
                        I2CStatus status = Read((byte)0x00, 1, ref buf);
                        if (status == I2CStatus.I2C_NO_ERROR)
                        {
                            return true;
                        }
                        // Clears usb and the guard so that the next Connect call performs a full
                        // rescan.
                        SetTargetIP(false, false, "", 0);
                        usb = null;
                        hasUSB = false;
                        status = Connect();
                        if (status != I2CStatus.I2C_NO_ERROR)
                        {
                            return false;
                        }

                        // try again

                        status = Read((byte)0x00, 1, ref buf);
                        if (status == I2CStatus.I2C_NO_ERROR)
                        {
                            return true;
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        SDS_Debug.Print(ex.Message);
                    }
                }
                finally
                {
                    if (haveMutex)
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            SDS_Debug.Print("VerifyConnection Failed: I2C Communication Error");
            SetTargetIP(false, false, "", 0);
            return false;
        }
        /// <summary>
        /// Call only after Connect has set usb; this forwards straight to the adapter.
        /// </summary>
        public long GetBoardSamplingRate()
        {
            return usb.GetBoardSamplingRate();
        }

        public bool SetBoardSamplingRate(int rate)
        {
            return usb.SetBoardSamplingRate(rate);
        }

        public long GetFirmwareVersion()
        {
            if (testMode)
            {
                // Test mode reports a fixed value without touching hardware.
                return 0x999;
            }

            if (usb == null)
            {
                // Connect may leave usb null, which the following line maps to 0.
                this.Connect();
            }

            // 0 when no adapter could be connected.
            return usb == null ? 0 : usb.GetFirmwareVersion();
        }

        public bool ProgramEEPROM(int nFlowSampleRate, string strPath)
        {
            return usb.ProgramEEPROM(nFlowSampleRate, strPath);
        }

        /// <summary>
        /// fixed pins the array so the pointer passed to the native call stays valid, and the array
        /// length is sent along with it.
        /// </summary>
        public bool SetBoardType(byte[] asciiCode, int slaveAddr, int address, int datalen)
        {
            unsafe
            {
                fixed (byte* ptr = asciiCode)
                {
                    bool tempBool = usb.SetBoardType(ptr, asciiCode.GetLength(0), slaveAddr, address, datalen);
                    return tempBool;
                }
            }
        }
        
        /// <summary>
        /// Same pinning as the overload above, without the slave, address and length arguments.
        /// </summary>
        public bool SetBoardType( byte[] asciiCode )
        {
            unsafe
            {
                fixed (byte* ptr = asciiCode)
                {
                    bool tempBool = usb.SetBoardType(ptr, asciiCode.GetLength(0));
                    return tempBool;
                }
            }
        }

        public string GetBoardType()
        {
            return usb.GetBoardType();
        }
        public string GetBoardType(int slaveAddr, int address, int datalen)
        {
            return usb.GetBoardType(slaveAddr, address, datalen);
        }
        /// <summary>
        /// Programs the stored I2CDeviceAddress into the adapter. When logging is on, it raises an
        /// 'S' logging event and writes a file comment on success.
        /// </summary>
        public bool SetSlaveAddress()
        {
            if (testMode)
            {
                if (i2CLogging)
                {
                    // The 'S' event carries the address and no data, with a length of 0.
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    AddI2CLoggerComment(String.Format("SetSlaveAddress called for address 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }

            // A false result is logged only when logging is on and is returned to the caller.
            if (usb.SetSlaveAddr(I2CDeviceAddress, 0))
            {
                if (i2CLogging)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    AddI2CLoggerComment(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }

            if (i2CLogging)
            {
                AddI2CLoggerComment(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
            }
            return false;
        }

        /// <summary>
        /// The cast keeps only the low byte, so 0x130 is stored as 0x30 before the adapter is
        /// programmed.
        /// </summary>
        public bool SetSlaveAddress(int slaveAddr)
        {
            this.I2CDeviceAddress = (byte)slaveAddr;
            if (testMode)
            {
                if (i2CLogging)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    AddI2CLoggerComment(String.Format("SetSlaveAddress called for address 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }

            if (usb.SetSlaveAddr(I2CDeviceAddress, 0))
            {
                if (i2CLogging)
                {
                    OnPropertyChange(this, new LoggingChangeEventArgs(I2CDeviceAddress, null, 0, 'S'));
                    AddI2CLoggerComment(String.Format("I2C slave address set to 0x{0:X}\r\n", I2CDeviceAddress));
                }
                return true;
            }

            if (i2CLogging)
            {
                AddI2CLoggerComment(String.Format("Attempted I2C slave address set to 0x{0:X} FAILED\r\n", I2CDeviceAddress));
            }
            return false;
        }

        /// <summary>
        /// Test mode returns the stored address; otherwise it asks the adapter, which may return
        /// -1, as Connect's handling shows.
        /// </summary>
        public int GetSlaveAddress()
        {
            if (testMode)
            {
                if (i2CLogging)
                {
                    AddI2CLoggerComment("GetSlaveAddress called");
                }
                return (int)i2CDeviceAddress;
            }
            else
            {
                return usb.GetSlaveAddr();
            }
        }
        /// <summary>
        /// Reads one register from the adapter, retrying with re-initialisation. In test mode it
        /// returns at once and fills data from simulated memory only when simMode is also set.
        /// </summary>
        public I2CStatus Read(byte addr, int length, ref byte[] data)
        {
            I2CStatus result;
            int count = 0;
            do
            {
                if (testMode)
                {
                    if (i2CLogging)
                    {
                        // In test mode the log is written before the simulated values are copied
                        // in, so it shows the caller's buffer contents.
                        I2CLogger(addr, data, length, 'r');
                    }
                    if (simMode)
                    {
                        // Register 0 reads back the current simulated page instead of memory.
                        if (addr == 0)
                        {
                            data[0] = AICPage;
                        }
                        else
                        {
                            if (AICMemory == null)
                            {
                                Init5151Memory();
                            }
                            for (int i = 0; i < length; i++)
                            {
                                // For example, with AICPage 5, reading 2 bytes from register 0x10
                                // returns AICMemory[0][5][0x10] and [0x11]. A register index of
                                // 255 or more would fall outside the 255-register page.
                                data[i] = AICMemory[0][AICPage][addr + i];
                            }

                        }
                    }
                    // This return skips the retry loop, the Finish event and state tracking.
                    return I2CStatus.I2C_NO_ERROR;
                }
                // Only retries re-initialise the adapter under the mutex; the first attempt uses
                // it as it is.
                if (count > 0)
                {
                    using (Mutex mutex = new Mutex(false, MutexId))
                    {
                        bool haveMutex = false;
                        try
                        {
                            try
                            {
                                haveMutex = mutex.WaitOne();
                                if (!haveMutex)
                                {
                                    return I2CStatus.I2C_DEVICE_NOT_FOUND;
                                }
                            }
                            catch (AbandonedMutexException)
                            {
                                haveMutex = true;
                                SDS_Debug.Print("Mutex was abandoned by another process");
                            }
                            if (usb != null)
                            {
                                usb.Init();
                            }
                        }
                        finally
                        {
                            if (haveMutex)
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                    }

                }

                // Checked only after the test-mode branch, so simulated reads may span several
                // bytes but hardware reads must be single-byte.
                if (length != 1)
                {
                    throw new ArgumentException("ReadUsbHid - length larger than 1");
                }
                try
                {
                    if (usb == null)
                    {
                        // A missing adapter is reported as I2C_WRITE_ERROR on this read path, and
                        // the loop retries.
                        result = I2CStatus.I2C_WRITE_ERROR;
                    }
                    else
                    {
                        data[0] = usb.Read((int)addr);
                        if (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR)
                        {
                            result = I2CStatus.I2C_WRITE_ERROR;
                        }
                        else
                        {
                            result = I2CStatus.I2C_NO_ERROR;
                        }
                    }
                }
                catch (System.AccessViolationException)
                {
                    // A native access violation counts as a failed attempt and is retried.
                    result = I2CStatus.I2C_WRITE_ERROR;
                }
                // Success leaves the loop at once; otherwise the while condition decides whether
                // another attempt follows.
                if (result == I2CStatus.I2C_NO_ERROR) break;
            } while (count++ <= this.RetryCount);

            if (i2CLogging)
            {
                // Logs once, after all retries, with the last value read.
                I2CLogger(addr, data, length, 'r');
            }
            if (result == I2CStatus.I2C_NO_ERROR)
            {
                // Page and book tracking uses only data that was actually read back.
                this.CheckForStateChanges(addr, data, 'r');
            }
            if (_Finish != null)
            {
                _Finish(result);
            }
            return result;
        }

        /// <summary>
        /// Writes one or more bytes starting at addr. Test mode updates state and, when simMode is
        /// set, the simulated memory. Otherwise it writes through the adapter with retries and may
        /// restart the auto-write-state timer.
        /// </summary>
        public I2CStatus Write(bool usingAutoWriteState, byte addr, int length, byte[] data)
        {
            I2CStatus result;
            int count = 0;
            do
            {
                if (i2CLogging)
                {
                    // Logged on every attempt, so a write that needs retries appears several times
                    // in the log.
                    I2CLogger(addr, data, length, 'w');
                }
                if (testMode)
                {
                    // In test mode the state is tracked and Finish is raised before the simulated
                    // memory changes.
                    CheckForStateChanges(addr, data, 'w');

                    if (_Finish != null)
                    {
                        _Finish(I2CStatus.I2C_NO_ERROR);
                    }
                    if (simMode)
                    {
                        // A zero-length write with this first byte rebuilds the simulated memory
                        // and selects page 0.
                        if (length == 0 && data[0] == 0x2A)
                        {
                            Init5151Memory();
                            AICPage = 0;
                        }
                        else
                        {
                            if (addr == 0)
                            {
                                // Values of 0xFE and above are ignored, which keeps AICPage inside
                                // the 254 allocated pages.
                                if (data[0] < 0xFE)
                                {
                                    AICPage = data[0];
                                }
                            }
                            else
                            {
                                if (AICMemory == null)
                                {
                                    Init5151Memory();
                                }
                                for (int i = 0; i < length; i++)
                                {
                                    // For example, with AICPage 2, writing {0x11, 0x22} at
                                    // register 0x40 sets AICMemory[0][2][0x40] and [0x41].
                                    AICMemory[0][AICPage][addr + i] = data[i];
                                }
                            }
                        }
                    }
                    return I2CStatus.I2C_NO_ERROR;
                }
                if (count > 0)
                {
                    // As in Read, a retry re-runs adapter initialisation under the named mutex
                    // before writing again.
                    using (Mutex mutex = new Mutex(false, MutexId))
                    {
                        bool haveMutex = false;
                        try
                        {
                            try
                            {
                                haveMutex = mutex.WaitOne();
                                if (!haveMutex)
                                {
                                    return I2CStatus.I2C_DEVICE_NOT_FOUND;
                                }
                            }
                            catch (AbandonedMutexException)
                            {
                                haveMutex = true;
                                SDS_Debug.Print("Mutex was abandoned by another process");
                            }

                            usb.Init();
                        }
                        finally
                        {
                            if (haveMutex)
                            {
                                mutex.ReleaseMutex();
                            }
                        }
                    }
                }
                try
                {
                    if (length == 1)
                    {
                        // A single byte goes through the scalar write call.
                        usb.Write((int)addr, data[0]);
                    }
                    else
                    {
                        //Increment Bit.
                        if (Enums.TargetNeedsIncrementBit(this.i2CDeviceAddress))
                        {
                            // The increment bit is set for multi-byte writes to targets that need
                            // it; for example, register 0x10 becomes 0x90. The changed addr is
                            // kept for retries, the auto-write check and CheckForStateChanges.
                            addr = (byte)(addr | 0x80);
                        }
                        unsafe
                        {
                            fixed (byte* ptr = data)
                            {
                                // The array is pinned only for the duration of the native write.
                                usb.Write((int)addr, ptr, length);
                            }
                        }
                    }
                }
                catch (System.AccessViolationException)
                {
                    // An access violation ends the write with no further retries and no state
                    // tracking.
                    result = I2CStatus.I2C_WRITE_ERROR;
                    if (_Finish != null)
                    {
                        _Finish(result);
                    }
                    return result;
                }
                // The adapter's last-result field decides success for both the scalar and the
                // buffered write.
                if (usb.m_LastResult != (int)I2CStatus.I2C_NO_ERROR)
                {
                    result = I2CStatus.I2C_WRITE_ERROR;
                }
                else
                {
                    result = I2CStatus.I2C_NO_ERROR;
                }
                if (result == I2CStatus.I2C_NO_ERROR) break;
            } while (count++ <= this.RetryCount);


            // The peeker's DoSwap flag stops the timer from being re-armed while a swap request is
            // already pending.
            IPeeker pk = ConfigFactory.GetIPeeker();

            // Only successful, caller-requested writes to a register other than 0 count, and only
            // when auto write state is on. Register 0 writes never touch the timer.
            if (usingAutoWriteState && result == I2CStatus.I2C_NO_ERROR && autoWriteState && !pk.DoSwap && addr != 0)
            {
                // Setting Enabled starts the timer; if it is already running, Stop and Start push
                // the deadline back, so the timer fires once, a full interval after the last such
                // write.
                if (!timerWriteState.Enabled)
                {
                    timerWriteState.Enabled = true;
                }
                else
                {
                    timerWriteState.Stop();
                    timerWriteState.Start();
                }
            }

            if (result == I2CStatus.I2C_NO_ERROR)
            {
                // Tracks the page and book only for data that reached the device.
                this.CheckForStateChanges(addr, data, 'w');
            }
            if (_Finish != null)
            {
                _Finish(result);
            }
            return result;
        }

        /// <summary>
        /// Allocates 1 book × 254 pages × 255 registers, which is 64,770 zeroed bytes, and discards
        /// any earlier simulated contents.
        /// </summary>
        public void Init5151Memory()
        {
            AICMemory = new byte[PCM515xTargetData.BookMapping.Length][][];

            for (int i = 0; i < AICMemory.Length; i++)
            {
                // 254 pages match the guard in Write, which only accepts page values below 0xFE.
                AICMemory[i] = new byte[254][];
                for (int j = 0; j < AICMemory[i].Length; j++)
                {
                    AICMemory[i][j] = new byte[PCM515xTargetData.numRegisters];
                }
            }
        }

        /// <summary>
        /// Plain writes never restart the auto-write-state timer.
        /// </summary>
        public I2CStatus Write(byte addr, int length, byte[] data)
        {
            return this.Write(false, addr, length, data);
        }

        #endregion

        #region Private I2C Methods

        /// <summary>
        /// This function checks the address and data written to see if the a state change has happend
        /// (Book, Page). 
        /// </summary>
        /// <param name="addr">I2C Register.</param>
        /// <param name="data">The data.</param>
        /// <param name="rW">A char that represents if the call is a read or a write.</param>
        private void CheckForStateChanges(byte addr, byte[] data, char rW)
        {
            //Check if this write or read is to a book or page register and if so then fill that state information.
            if (addr == 127 && targetState.Page == 0)
            {
                // The book register counts only while the tracked page is 0. For a read, data[0]
                // is the value just read.
                targetState.Book = data[0];
            }

            if (addr == 0)
            {
                // Any transfer touching register 0, whether read or write, records its first byte
                // as the current page.
                targetState.Page = data[0];
            }


            //Check if the target has a Dec32 processor and if so look up the page based address for that target.
            if (memorySupport.HasProcessor(targetState.Device, Enums.AICTargetProcessor.Dec32))
            {
                int Book, Page, Reg;
                memorySupport.GetBookPageAndRegister(targetState.Device, addr, Enums.AICMemorySelect.Dec32, out Book, out Page, out Reg);
            }

            //Check if the target has a Mart processor and if so look up the page based address for that target.
            if (memorySupport.HasProcessor(targetState.Device, Enums.AICTargetProcessor.Mart))
            {
                int Book, Page, Reg;
                memorySupport.GetBookPageAndRegister(targetState.Device, addr, Enums.AICMemorySelect.Mart, out Book, out Page, out Reg);
            }
        }


        #endregion

        #region Helper Methods

        public int GetBoardUserId()
        {
            // Requires a connected adapter; this forwards directly.
            return usb.GetBoardUserID();
        }

        /// <summary>
        /// Controls the GPIO pins of the board.
        /// </summary>
        /// <param name="mask">Value written to GPIO register. Only bit 0 and bit 1 of the byte are used.
        /// Mask for GPIO pin on dummy board, where bit 0 represents pin J19 and bit 1 represents pin J18.
        /// </param>
        /// <param name="cmd">Can have any one of the two values.
        /// 0x01 : Set the GPIO low state mask [default]. Value applied from the mask.
        /// 0x02 : Resets the GPIO low state mask [mask value is ignored in this case].
        /// </param>
        /// <returns></returns>
        public int ControlGPIO(byte mask, byte cmd)
        {
            // Requires a connected adapter; the adapter's integer result is returned unchanged.
            return usb.ControlGPIO(mask, cmd);
        }


        /// <summary>
        /// Applies the TCP target and SPI setting to the connected adapter, or to a temporary
        /// wrapper if none is connected.
        /// </summary>
        public int SetTargetIP(bool enableTCPCommunication, bool enableSPICommunication, string targetIPAddress, ushort targetIPPort)
        {
            // Works on a local copy so that a wrapper created here is not stored in the shared usb
            // field.
            UsbDriverWrapper device = usb;
            if (device == null)
            {
                using (Mutex mutex = new Mutex(false, MutexId))
                {
                    bool haveMutex = false;
                    try
                    {
                        try
                        {
                            haveMutex = mutex.WaitOne();
                            if (!haveMutex)
                            {
                                // Returns 0 without touching any adapter when the mutex cannot be
                                // acquired.
                                return 0;
                            }
                        }
                        catch (AbandonedMutexException)
                        {
                            haveMutex = true;
                            SDS_Debug.Print("Mutex was abandoned by another process");
                        }
                        // This wrapper is built with the SPI flag as its constructor argument and
                        // initialised under the mutex. It is used only for the two calls below.
                        device = new UsbDriverWrapper(enableSPICommunication);
                        device.Init();
                    }
                    finally
                    {
                        if (haveMutex)
                        {
                            mutex.ReleaseMutex();
                        }
                    }
                }
            }

            int ret = device.SetTargetIP(enableTCPCommunication, targetIPAddress, targetIPPort);
            // Applies the SPI setting after the IP setting; only the IP call's result is returned.
            device.SetTargetSPI(enableSPICommunication);
            return ret;
        }

        public void SetTargetSPI(bool enableSPICommunication)
        {
            // Does nothing when no adapter is connected.
            UsbDriverWrapper device = usb;
            if (device != null)
            {
                device.SetTargetSPI(enableSPICommunication);
            }
        }
        #endregion

        #region Unimplemented Methods
        public byte I2CMasterAddress
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public I2CStatus ReadEEPROM(byte addrMSB, byte addrLSB, int length, ref byte[] data)
        {
            throw new NotImplementedException();
        }

        public I2CStatus WriteEEPROM(byte addrMSB, byte addrLSB, int length, byte[] data)
        {
            throw new NotImplementedException();
        }

        public I2CStatus ResetTarget()
        {
            throw new NotImplementedException();
        }

        public I2CStatus ResetInterface()
        {
            // Dropping the shared wrapper makes the next Connect or VerifyConnection rescan the
            // adapters.
            usb = null;
            return I2CStatus.I2C_NO_ERROR;
        }
        #endregion

        #region Event Methods
        /// <summary>
        /// Called when a communication has to occur on the I2C Bus.  
        /// Writes the I2C log infomation to the log file.
        /// </summary>
        /// <param name="addr">Register address</param>
        /// <param name="data">data</param>
        /// <param name="len">length of data</param>
        /// <param name="rW">Char that defiens if the call is a read 'r' or a write 'w'</param>
        private void I2CLogger(byte addr, byte[] data, int len, char rW)
        {
            // Listeners receive the event before the comment lookup or any file output.
            OnPropertyChange(this, new LoggingChangeEventArgs(addr, data, len, rW));
            #region Look for comment 
            string strFoundComment = "";



            string strDataVal = "";


            if (i2cOverview != null)
            {
                foreach (I2CRow i2cOverviewRow in i2cOverview)
                {
                    // The row lookup runs only when the pending comment is exactly "", so a null
                    // comment skips the lookup and yields //Unknown.
                    if (i2CLoggingComment == "")
                    {
                        //look for a matching register and page for the row.
                        string strRegister = i2cOverviewRow.I2CRegister.TrimStart(new Char[] { }).TrimEnd(new Char[] { });
                        // Trim calls with an empty character array remove whitespace from both
                        // ends.
                        string strPage = i2cOverviewRow.I2CPage.TrimStart(new Char[] { }).TrimEnd(new Char[] { });
                        //Make sure they are hex strings

                        UInt32 UInt32Reg;
                        UInt32 UInt32Page;

                        // The hex-or-decimal choice is made from the register text alone, and the
                        // page text is parsed the same way.
                        if (strRegister.StartsWith("0x"))
                        {
                            // A failed TryParse leaves 0, so unparsable text matches register or
                            // page 0.
                            UInt32.TryParse(strRegister.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out UInt32Reg);
                            UInt32.TryParse(strPage.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null, out UInt32Page);

                        }
                        else
                        {
                            UInt32.TryParse(strRegister, System.Globalization.NumberStyles.Number, null, out UInt32Reg);
                            UInt32.TryParse(strPage, System.Globalization.NumberStyles.Number, null, out UInt32Page);
                        }

                        //Convert from UInt32 to byte.

                        byte CompareAddr = Convert.ToByte(UInt32Reg);
                        // Convert.ToByte throws OverflowException for any parsed value above 255.
                        byte ComparePage = Convert.ToByte(UInt32Page);

                        // Compares with the I2CPage setting, not with the tracked
                        // targetState.Page. The first matching row wins.
                        if (addr == CompareAddr && i2CPage == ComparePage)
                        {
                            //Found row now create comment.
                            strFoundComment = "//" + i2cOverviewRow.InstanceId + " : " + i2cOverviewRow.Description + " ";
                            break;
                        }
                    }
                }
            }

            if (!String.IsNullOrEmpty(i2CLoggingComment))
            {
                // An explicit comment replaces any row match and is used only once.
                strFoundComment = i2CLoggingComment;
                i2CLoggingComment = "";
            }

            if (strFoundComment == "")
            {
                strFoundComment = "//Unknown";
            }
            for (int i = 0; i < len * 1; i += 1)
            {
                // Values are formatted in lower-case hex with no padding, separated by ", ". For
                // example, {0x01, 0xAB} gives "0x1, 0xab". A length of 0 leaves the text empty.
                strDataVal += String.Format("0x{0:x}", data[i]);
                if (i != (len * 1) - 1)
                {
                    strDataVal += ", ";
                }
            }


            if (!String.IsNullOrEmpty(i2CLoggingFilePath))
            {
                // Each transfer adds three lines to the file: the comment, the transfer, and a
                // blank line.
                SDS_FileUtils.AppendToFile(i2CLoggingFilePath, strFoundComment + "\r\n");
                // Upper-casing covers the whole line, including the prefixes. For example, a write
                // of {0x01, 0xAB} to 0x2F becomes "W0X2F, 0X1, 0XAB".
                SDS_FileUtils.AppendToFile(i2CLoggingFilePath, String.Format(rW + "0x{0:x}, {1}\r\n", addr, strDataVal).ToUpper());
                SDS_FileUtils.AppendToFile(i2CLoggingFilePath, "\r\n");
                
            }
            #endregion

            if(TestMode)
            {
                // The in-memory log gets the same upper-cased line, without the line break.
                I2CLog.Add(String.Format(rW + "0x{0:x}, {1}", addr, strDataVal).ToUpper());
            }
        }

        public void OnPropertyChange(object sender, LoggingChangeEventArgs data)
        {
            // Copies nothing and checks for subscribers just before invoking them.
            if (Change != null)
            {
                Change(this, data);
            }
        }

        /// <summary>
        /// AddI2CLoggerComment
        /// Add a comment to the I2C log
        /// </summary>
        public void AddI2CLoggerComment(string str)
        {
            // Text is appended as given, so callers supply their own line breaks.
            if (!String.IsNullOrEmpty(i2CLoggingFilePath))
            {
                SDS_FileUtils.AppendToFile(i2CLoggingFilePath, str);
            }
            
        }

        /// <summary>
        /// Builds a fresh one-shot timer for the shared field; the delay is in milliseconds.
        /// </summary>
        public void InitAutoWriteState(bool autoWS, int delayValue)
        {
            timerWriteState = new System.Timers.Timer();
            // Only timers made here have a handler, so until this runs, starting the shared timer
            // triggers nothing.
            timerWriteState.Elapsed += new ElapsedEventHandler(OnWriteStateEvent);
            // With AutoReset false, each start produces a single Elapsed event.
            timerWriteState.AutoReset = false;
            timerWriteState.Interval = delayValue;
            autoWriteState = autoWS;
        }

        public void ResetTimer()
        {
            // Restarts only a running timer, postponing its single firing by a full interval; an
            // idle timer is left alone.
            if (timerWriteState != null && timerWriteState.Enabled)
            {
                timerWriteState.Stop();
                timerWriteState.Start();
            }
        }


        public void StopTimer()
        {
            if (timerWriteState != null)
            {
                // Raising the flag before stopping also mutes an Elapsed event already on its way
                // to a thread-pool thread.
                timerOverride = true;
                timerWriteState.Stop();
            }
        }
        public void StartTimer()
        {
            if (timerWriteState != null)
            {
                // Starts the countdown even if no write is pending, so the handler runs one
                // interval later.
                timerOverride = false;
                timerWriteState.Start();
            }
        }

        /// <summary>
        /// When the timer has stopped running then tell the I2C_Matrix to start using its swap option
        /// else swap the commands now.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnWriteStateEvent(Object source, ElapsedEventArgs e)
        {
            // Events suppressed by StopTimer end here without contacting the peeker.
            if (timerOverride)
                return;

            IPeeker pk = ConfigFactory.GetIPeeker();
            // If the peeker does not use the flag, the swap happens at once on the timer's thread;
            // otherwise DoSwap is raised for the peeker to act on, which also keeps Write from
            // re-arming the timer.
            if (!pk.UseDoSwapFlag)
            {
                pk.Swap();
            }
            else
            {
                pk.DoSwap = true;
            }
        }
        #endregion


    }
}
