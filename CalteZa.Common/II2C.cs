/*
 * Defines the shared contract for an I2C adapter. I2CStatus is the result type for transfers, II2C
 * is the interface callers drive, and the two delegates are the signatures its events use. II2C
 * covers connection, register and EEPROM transfers, GPIO, board identification, sampling rate and
 * logging. Callers set the addressing and mode properties, call a connect method, then read or
 * write and check each returned I2CStatus. Completion and logging changes are also reported
 * through the Finish and LoggingChange events.
 */
using System.Collections.Generic;

namespace CalteZa.Common
{
    public delegate void FinishI2CCommunication(I2CStatus status);

    /// <summary>
    /// Backed by a byte. Values 0 to 13 are the distinct codes, and every later member is an alias
    /// for one of them.
    /// </summary>
    public enum I2CStatus : byte
    {
        success = 0,
        generalFailure = 1,
        invalidAddress = 2,
        invalidRegister = 3,
        invalidLength = 4,
        invalidResponse = 5,
        driverError = 6,
        deviceNotFound = 7,
        unsupportedFeature = 8,
        notConnected = 9,
        TIMEOUT = 10,
        I2C_READ_ERROR = 11,
        ArbitrationLost = 12,
        ACK_ERROR = 13,

        // The names the plug-ins, controllers and tabs use for the same values.
        SUCCESS = success, Success = success, I2C_SUCCESS = success, I2C_NO_ERROR = success,
        /// <summary>
        /// Aliases share a value, so a switch cannot give two names for one value as separate
        /// cases, because the compiler rejects duplicate labels. ToString on a value may also
        /// return any of its names, so compare values, not strings.
        /// </summary>
        NO_ERROR = success, NoError = success, I2CNoError = success, I2COK = success,
        I2CSuccess = success, I2C_PASS = success, PASS = success, Pass = success, OK = success,
        None = success, ACK = success, AIC_OK = success, STATUS_SUCCESS = success,
        Failure = generalFailure, failure = generalFailure,
        /// <summary>
        /// docked and I2C_DEVICE_NOT_INITIALIZED equal notConnected, so any check for notConnected
        /// also matches them.
        /// </summary>
        I2C_NOT_CONNECTED = notConnected, I2CDisconnect = notConnected, docked = notConnected,
        I2C_DEVICE_NOT_INITIALIZED = notConnected,
        I2C_DEVICE_NOT_FOUND = deviceNotFound,
        InvalidLength = invalidLength,
        /// <summary>
        /// The three aliases here map to driverError (6), while I2C_READ_ERROR keeps its own code,
        /// 11.
        /// </summary>
        I2U_IO_ERROR = driverError, I2C_WRITE_ERROR = driverError, writeError = driverError
    }

    public interface II2C
    {
        Enums.DeviceType DeviceType { get; set; }
        string DeviceString { get; set; }
        byte I2CDeviceAddress { get; set; }
        byte I2CMasterAddress { get; set; }
        int RetryCount { get; set; }
        int I2CPage { get; set; }

        bool I2CLogging { get; set; }
        List<string> I2CLog { get; set; }
        /// <summary>
        /// These logging members are write-only, so a caller can supply the table, comment and path
        /// but cannot read them back through this interface.
        /// </summary>
        I2COverviewBindingListView<I2CRow> I2CLoggingOverviewTable { set; }
        string I2CLoggingComment { set; }
        string I2CLoggingFilePath { set; }

        bool TestMode { get; set; }
        bool SimulationMode { get; set; }
        bool AutoWriteState { set; }
        int AutoWriteStateDelay { set; }

        TargetState targetState { get; set; }

        #region Methods

        I2CStatus CheckForController();
        I2CStatus ControllerConnect();
        I2CStatus DeviceConnect();
        I2CStatus Connect();
        I2CStatus Connect(string boardFWID);
        void Disconnect();
        I2CStatus ResetInterface();
        void ResetTimer();
        void StopTimer();
        void StartTimer();
        bool VerifyConnection();
        bool SetSlaveAddress();
        int GetSlaveAddress();
        /// <summary>
        /// data is passed by ref, so an implementation may replace the array rather than only fill
        /// it.
        /// </summary>
        I2CStatus Read(byte addr, int length, ref byte[] data);
        I2CStatus Write(byte addr, int length, byte[] data);
        I2CStatus Write(bool autoWriteState, byte addr, int length, byte[] data);
        /// <summary>
        /// The EEPROM address is split into MSB and LSB bytes, giving a 16-bit range of 0 to 65535.
        /// </summary>
        I2CStatus ReadEEPROM(byte addrMSB, byte addrLSB, int length, ref byte[] data);
        I2CStatus WriteEEPROM(byte addrMSB, byte addrLSB, int length, byte[] data);
        I2CStatus ResetTarget();

        //GPIO control API
        int ControlGPIO(byte mask, byte cmd);

        //Parameters control API
        long GetBoardSamplingRate();
        bool SetBoardSamplingRate(int rate);
        long GetFirmwareVersion();
        bool ProgramEEPROM(int nFlowSampleRate, string strPath);

        //Revid and board type identification API
        bool SetBoardType(byte[] asciiCode);
        bool SetBoardType(byte[] asciiCode, int slaveAddr, int address, int datalen);
        string GetBoardType();
        string GetBoardType(int slaveAddr, int address, int datalen);
        int GetBoardUserId();
        int SetTargetIP(bool EnableTCPCommunication, bool EnableSPICommunication, string TargetIPAddress, ushort TargetIPPort);
        void SetTargetSPI(bool EnableSPICommunication);

        #endregion

        /// <summary>
        /// Handlers receive only the status of the finished transfer.
        /// </summary>
        event FinishI2CCommunication Finish;

        event LoggingChangeHandler LoggingChange;

        /// <summary>
        /// Its signature matches LoggingChangeHandler, so it can be attached directly to that
        /// delegate type.
        /// </summary>
        void OnPropertyChange(object sender, LoggingChangeEventArgs data);
    }

    public delegate void LoggingChangeHandler(object sender, LoggingChangeEventArgs data);
}
