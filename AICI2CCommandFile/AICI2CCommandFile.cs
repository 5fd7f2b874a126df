/*
 * Runs a line-oriented text script against an I2C controller obtained from ConfigFactory. Each
 * line becomes a register write, a read with optional value checks, a masked read-modify-write,
 * flag polling, a delay, a bus-mode switch, a conditional skip or an operator pause. Execute holds
 * a named mutex for the whole run, reads the CommandFile reader line by line, matches each line
 * against the static regexes in a fixed order and drives the controller, switching its slave
 * address per command. State carried between lines, such as the '>' byte buffer, its next
 * register, the skip counter and the GPIO mode, lives in locals of Execute. Every line read is
 * echoed into Output, SetMaxStatus pre-counts lines to size an optional progress bar, and once the
 * mutex section starts the controller's starting slave address is put back however the run ends.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CalteZa.Common
{
    #region Class Implementation
    /// <summary>
    /// Provides the functionallity of interpreting command file and communicate with the AIC device to program the device
    /// </summary>
    public class AICI2CCommandFile : II2CCommandFile
    {
        #region Member
        /// <summary>
        /// Name of the mutex that serializes script runs; the Global\ prefix places it in the
        /// Windows namespace shared by all sessions, so Execute calls from any process on the
        /// machine wait for each other.
        /// </summary>
        private const string MutexId = @"Global\{PPS}";
        /// <summary>
        /// Reader the script is pulled from; Execute and SetMaxStatus both consume lines from it,
        /// so each call advances the same position.
        /// </summary>
        private TextReader commandFile;
        /// <summary>
        /// Echo of every line Execute reads plus delay notes; it is created once per instance and
        /// only appended to, so it grows across repeated Execute calls.
        /// </summary>
        private StringBuilder output;
        /// <summary>
        /// Optional progress bar set by SetMaxStatus; while it is null, no progress is reported.
        /// </summary>
        private ProgressBar progBar;
        /// <summary>
        /// Address put back on the controller after a run; Execute replaces it with the
        /// controller's own address before running, so a value set beforehand does not survive a
        /// run.
        /// </summary>
        private int i2cSlaveAddress = 48;
        /// <summary>
        /// Number of polls made by an f command whose retry count is omitted.
        /// </summary>
        private const int defaultRetryCount = 512;
        /// <summary>
        /// Milliseconds slept between polls of an f command whose delay is omitted; with both
        /// defaults, a poll that never matches gives up after about 512 × 32 = 16384 ms of
        /// sleeping.
        /// </summary>
        private const int defaultReadDelay = 32;
        #endregion

        #region Constructors
        #region AICI2CCommandFile Constructor
        /// <summary>
        /// Constructor of AICI2CCommandFile class
        /// </summary>
        public AICI2CCommandFile()
        {
            output = new StringBuilder();
        }
        #endregion
        #endregion

        #region Public Methods
        #region CommandFile
        /// <summary>
        /// Gets or Sets the file that contains command script.
        /// </summary>
        public TextReader CommandFile
        {
            get
            {
                return commandFile;
            }
            set
            {
                commandFile = value;
            }
        }
        #endregion
        #region Output
        /// <summary>
        /// Gets the status string of individual write
        /// </summary>
        public string Output
        {
            get
            {
                return output.ToString();
            }
        }
        #endregion
        #region I2cSlaveAddress
        /// <summary>
        /// Gets or Sets the I2C slave address of a device
        /// </summary>
        public int I2cSlaveAddress
        {
            set
            {
                i2cSlaveAddress = value;
            }
            get
            {
                return i2cSlaveAddress;
            }
        }
        #endregion
        #region Execute
        /// <summary>
        /// Interprets the command file and execute the commands to program the device
        /// </summary>
        /// <remarks>Implements the Execute method of the ICommandFile interface.</remarks>
        public void Execute()
        {
            // The controller is looked up on every call and its current address is captured as the
            // one to restore; a failed connection check throws before the mutex is taken, so there
            // is nothing to undo at that point.
            II2C controller = ConfigFactory.GetII2C();
            i2cSlaveAddress = controller.I2CDeviceAddress;
            if (controller.VerifyConnection() == false)
            {
                throw new ArgumentException("Error: Unable to connect to hardware");
            }
            // The mutex is created without initial ownership, and WaitOne below blocks with no
            // timeout until any other holder releases it.
            using (Mutex m = new Mutex(false, AICI2CCommandFile.MutexId))
            {
                // aquiredMutex gates ReleaseMutex in the finally block, because releasing a mutex
                // this thread does not own throws; waitSkip and waitCount carry a t command's skip
                // across loop iterations.
                bool aquiredMutex = false;
                bool waitSkip = false;
                int waitCount = 0;
                try
                {
                    try
                    {
                        aquiredMutex = m.WaitOne();
                        if (aquiredMutex == false)
                        {
                            // Returning here still runs the finally block, which restores the
                            // slave address.
                            return;
                        }
                    }
                    catch (AbandonedMutexException)
                    {
                        // An abandoned mutex is still acquired by this thread, so it is marked
                        // as acquired and released in the finally block.
                        aquiredMutex = true;
                        SDS_Debug.Print("Mutex was abandoned by another process");
                    }
                    try
                    {
                        // writeRegAddr is the register that the next buffered '>' byte goes to; w
                        // commands set it to the register after their last byte, and each flush
                        // advances it by the number of bytes written. tmpWriteData collects '>'
                        // bytes so they can be sent as one multi-byte write.
                        string tmpStr;
                        int commandCounter = 0;
                        byte writeRegAddr = 0;
                        byte[] tmpWriteData = new byte[64];
                        byte tmpWriteDataSize = 0;
                        bool GPIOMode = false;
                        // The loop ends when ReadLine returns null; an exception thrown by
                        // ReadLine itself is not wrapped with a line number.
                        while ((tmpStr = this.CommandFile.ReadLine()) != null)
                        {
                            try
                            {
                                // Every line is echoed and counted before any test, so comments,
                                // blank lines and skipped lines all advance commandCounter and the
                                // progress bar, matching the count SetMaxStatus takes.
                                output.Append(tmpStr + "\n");
                                commandCounter++;
                                if (progBar != null)
                                {
                                    progBar.Value = commandCounter;
                                }
                                // Skipping happens before the comment and blank checks, so those
                                // lines count toward the skip too. Example: t 30 3 with the device
                                // absent sets waitCount to 3, and the next three lines of any kind
                                // are passed over. Buffered '>' bytes are not flushed while
                                // skipping.
                                if (waitSkip)
                                {
                                    waitCount--;
                                    if (waitCount == 0)
                                    {
                                        waitSkip = false;
                                    }
                                    continue;
                                }
                                // Only a '#' in the first column marks a comment; a line with
                                // leading spaces falls through to the command tests.
                                if (tmpStr.StartsWith("#"))
                                {
                                    continue;
                                }
                                if (tmpStr.Trim() == "")
                                {
                                    continue;
                                }
                                // The '>' continuation buffer holds 64 bytes; flushing once it
                                // passes 47 leaves room for one more '>' line before the next
                                // flush, and a line that fills the buffer has it flushed while
                                // its bytes are appended.
                                if (tmpWriteDataSize > 47)
                                {
                                    controller.Write(false, writeRegAddr, tmpWriteDataSize, tmpWriteData);
                                    writeRegAddr += tmpWriteDataSize;
                                    tmpWriteDataSize = 0;
                                }
                                // A '>' line continues the last w command's register run. Example:
                                // after w 30 10 AA, writeRegAddr is 0x11, so > BB CC buffers two
                                // bytes that are later written to 0x11 and 0x12 in one call.
                                Match m_tmpCommand = gtrCmd.Match(tmpStr);
                                if (m_tmpCommand.Success)
                                {
                                    string tmpStrWData = m_tmpCommand.Groups["data"].ToString();
                                    string[] DataArray = tmpStrWData.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    byte[] tmpByte = new byte[1];
                                    for (int counter = 0; counter < DataArray.Length; counter++)
                                    {
                                        tmpByte[0] = byte.Parse(DataArray[counter], System.Globalization.NumberStyles.HexNumber);
                                        if (tmpWriteDataSize == tmpWriteData.Length)
                                        {
                                            controller.Write(false, writeRegAddr, tmpWriteDataSize, tmpWriteData);
                                            // writeRegAddr is a byte, so advancing it past 0xFF
                                            // wraps around to low registers.
                                            writeRegAddr += tmpWriteDataSize;
                                            tmpWriteDataSize = 0;
                                        }
                                        tmpWriteData[tmpWriteDataSize++] = tmpByte[0];
                                    }
                                    continue;
                                }
                                // Any other command first flushes the buffered '>' bytes, so they
                                // reach the device before that command runs.
                                if (tmpWriteDataSize > 0)
                                {
                                    controller.Write(false, writeRegAddr, tmpWriteDataSize, tmpWriteData);
                                    writeRegAddr += tmpWriteDataSize;
                                    tmpWriteDataSize = 0;
                                }

                                // A line that starts and ends with a lowercase b, such as a lone
                                // b, pauses the run on a modal message box showing the line number
                                // until the operator presses OK.
                                if (tmpStr.StartsWith("b") && tmpStr.EndsWith("b"))
                                {
                                    MessageBox.Show("Press ok to continue...",
                                        string.Format("Line {0}: Break", commandCounter),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                                    continue;
                                }

                                // A t line names a slave address and a hex line count. The
                                // controller is pointed at that address, which stays selected
                                // until a later command changes it. If the connection check fails,
                                // or reading register 0 does not return AIC_OK, the following
                                // count lines are skipped. Example: t 30 10 skips the next 16
                                // lines when the device is absent.
                                Match m_tCmdAIC = tCmdAIC.Match(tmpStr); // conditional skip command only for AIC
                                if (m_tCmdAIC.Success) // skip commands when the device is absent
                                {
                                    byte tmpSlaveAddress = byte.Parse(m_tCmdAIC.Groups["slaveaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    waitCount = int.Parse(m_tCmdAIC.Groups["data"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    controller.I2CDeviceAddress = tmpSlaveAddress;
                                    controller.SetSlaveAddress();
                                    if (controller.VerifyConnection() == true)
                                    {// AIC2 is present on the target hardware
                                        byte[] tmpReadData = new byte[1];
                                        I2CStatus status = controller.Read((byte)0, 1, ref tmpReadData);
                                        if (status == I2CStatus.AIC_OK)
                                        {// read command is successful and page 0x00 is available for read
                                            // do nothing
                                        }
                                        else
                                        {// AIC2  is not present on the target hardware so skip the next #word commands
                                            waitSkip = true;
                                        }
                                    }
                                    else
                                    {// AIC2 is not present on the target hardware so skip the next #word commands
                                        waitSkip = true;
                                    }
                                    continue;
                                }

                                // An i line selects the bus used by later w commands; the name is
                                // compared case-insensitively, so i GPIO also works, and any other
                                // name throws with the line number.
                                Match m_iCmd = iCmd.Match(tmpStr);
                                if (m_iCmd.Success)
                                {
                                    string mode = m_iCmd.Groups["bus"].ToString();
                                    mode = mode.ToLower();
                                    switch (mode)
                                    {
                                        case "i2cfast":
                                            GPIOMode = false;
                                            break;
                                        case "gpio":
                                            GPIOMode = true;
                                            break;
                                        default:
                                            throw new ArgumentException(string.Format("Line {0}: Interface bus {1} is not currently supported.", commandCounter, mode));
                                    }
                                    continue;
                                }

                                // In GPIO mode the device address is ignored and each byte goes to
                                // ControlGPIO with the register value. In I2C mode the
                                // controller's slave address is changed only when it differs,
                                // which avoids a SetSlaveAddress call for every line.
                                Match m_wCmd = wCmd.Match(tmpStr);
                                if (m_wCmd.Success)
                                {
                                    // multiple writes do not support GPIO commands
                                    if (GPIOMode == false)
                                    {
                                        byte tmpDevAddr = byte.Parse(m_wCmd.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                        if (tmpDevAddr != controller.I2CDeviceAddress)
                                        {
                                            controller.I2CDeviceAddress = tmpDevAddr;
                                            controller.SetSlaveAddress();
                                        }
                                    }
                                    byte tmpRegAddr = byte.Parse(m_wCmd.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    string tmpStrWData = m_wCmd.Groups["data"].ToString();
                                    string[] DataArray = tmpStrWData.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                    byte[] writeByte = new byte[1];
                                    // Bytes go out one per call to consecutive registers. Example:
                                    // w 30 10 AA BB writes AA to 0x10 and BB to 0x11, and leaves
                                    // writeRegAddr at 0x12 for a following '>' line. tmpRegAddr is
                                    // a byte, so 0xFF wraps to 0x00.
                                    for (int counter = 0; counter < DataArray.Length; counter++)
                                    {
                                        writeByte[0] = byte.Parse(DataArray[counter], System.Globalization.NumberStyles.HexNumber);
                                        if (false == GPIOMode)
                                        {
                                            controller.Write(false, tmpRegAddr, 1, writeByte);
                                        }
                                        else
                                        {
                                            controller.ControlGPIO(writeByte[0], tmpRegAddr);
                                        }
                                        tmpRegAddr++;
                                        writeRegAddr = tmpRegAddr;
                                    }

                                    continue;
                                }

                                // An r line reads a hex count of registers, up to 0xFF, one at a
                                // time from the given register upward, and can check them against
                                // expected bytes; the address switch applies in GPIO mode too.
                                Match m_rCmd = rCmd.Match(tmpStr);
                                if (m_rCmd.Success)
                                {
                                    byte tmpDevAddr = byte.Parse(m_rCmd.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    if (tmpDevAddr != controller.I2CDeviceAddress)
                                    {
                                        controller.I2CDeviceAddress = tmpDevAddr;
                                        controller.SetSlaveAddress();
                                    }
                                    byte tmpRegAddr = byte.Parse(m_rCmd.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    int tmpReadRepeatLength = int.Parse(m_rCmd.Groups["length"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    string tmpStrValidationData = m_rCmd.Groups["data"].ToString();

                                    // Convert Input string into integer byte array
                                    byte[] tmpValidationData = null;
                                    if (tmpStrValidationData != "")
                                    {
                                        string[] DataArray = tmpStrValidationData.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                        tmpValidationData = new byte[DataArray.Length];
                                        for (int i = 0; i < DataArray.Length; i++)
                                        {
                                            tmpValidationData[i] = byte.Parse(DataArray[i], System.Globalization.NumberStyles.HexNumber);
                                        }
                                    }
                                    // Read loop.
                                    for (int readRepeatLoop = 0; readRepeatLoop < tmpReadRepeatLength; readRepeatLoop++)
                                    {
                                        byte[] tmpReadData = new byte[1];
                                        // The read status is not checked; only the returned byte
                                        // is compared.
                                        controller.Read(tmpRegAddr, 1, ref tmpReadData);

                                        // Validation occurs when validation data is present and lengths
                                        // are within bounds. 
                                        // Data is validated against validation array.
                                        if (tmpValidationData != null && tmpValidationData.Length > 0 &&
                                            readRepeatLoop < tmpValidationData.Length)
                                        {
                                            // Example: r 30 10 3 AA BB reads 0x10, 0x11 and 0x12,
                                            // requires AA and BB at the first two and leaves the
                                            // third unchecked; validation bytes beyond the length
                                            // are ignored. A mismatch ends the run through the
                                            // catch blocks below.
                                            if (tmpValidationData[readRepeatLoop] != tmpReadData[0])
                                            {
                                                throw new ArgumentException(string.Format
                                                ("Line {0}: {1} did not match {2} at Register {3}",
                                                commandCounter,
                                                tmpValidationData[readRepeatLoop].ToString("X"),
                                                tmpReadData[0].ToString("X"),
                                                tmpRegAddr.ToString("X")));
                                            }
                                        }
                                        tmpRegAddr++;
                                    }
                                    continue;
                                }

                                Match m_mCmd = mCmd.Match(tmpStr);
                                // An m line is a read-modify-write: bits set in mask take their
                                // values from data, and the other bits keep the register's current
                                // value. Example: current 0xF0, data 0x0A and mask 0x0F give (0xF0
                                // & ~0x0F) | (0x0A & 0x0F) = 0xFA. In GPIO mode the line is
                                // accepted but does nothing.
                                if (m_mCmd.Success)
                                {
                                    // multiple writes do not support GPIO commands
                                    if (GPIOMode == false)
                                    {
                                        byte tmpDevAddr = byte.Parse(m_mCmd.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                        if (tmpDevAddr != controller.I2CDeviceAddress)
                                        {
                                            controller.I2CDeviceAddress = tmpDevAddr;
                                            controller.SetSlaveAddress();
                                        }

                                        byte tmpRegAddr = byte.Parse(m_mCmd.Groups["register"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                        int tmpData = int.Parse(m_mCmd.Groups["data"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                        int tmpMask = int.Parse(m_mCmd.Groups["mask"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                        byte[] tmpReadData = new byte[1];

                                        //1. Read the current register value
                                        controller.Read(tmpRegAddr, 1, ref tmpReadData);

                                        //2. Mask off the unwanted bits
                                        int tmpReadInt = tmpReadData[0];
                                        tmpReadInt = tmpReadInt & ~tmpMask;

                                        //Apply the new bit values
                                        tmpReadInt = tmpReadInt | (tmpData & tmpMask);

                                        //3. Write the data to the target
                                        tmpReadData[0] = (byte)(0xFF & tmpReadInt);
                                        controller.Write(tmpRegAddr, 1, tmpReadData);
                                    }
                                    continue;
                                }

                                // An f line polls one register until its bits match flagmask or
                                // the retries run out; running out raises no error, so the script
                                // simply continues.
                                Match m_fCmd = fCmd.Match(tmpStr);
                                if (m_fCmd.Success)
                                {
                                    byte tmpDevAddr = byte.Parse(m_fCmd.Groups["devaddr"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    if (tmpDevAddr != controller.I2CDeviceAddress)
                                    {
                                        controller.I2CDeviceAddress = tmpDevAddr;
                                        controller.SetSlaveAddress();
                                    }

                                    byte i2cReg = byte.Parse(m_fCmd.Groups["i2creg"].ToString(), System.Globalization.NumberStyles.HexNumber);
                                    string flags = m_fCmd.Groups["flagmask"].ToString();
                                    // The mask is left-padded with x to eight characters, so a
                                    // short mask covers the low bits. Example: 1 becomes xxxxxxx1
                                    // and waits for bit 0 to be set.
                                    char[] flagMask = flags.PadLeft(8, 'x').ToCharArray();
                                    string interReadDelayStr = m_fCmd.Groups["inter_read_delay"].ToString();
                                    // The delay and retry count are hex, and omitted fields fall
                                    // back to the defaults. Example: f 30 02 1 0A 64 sleeps 10 ms
                                    // between up to 100 reads.
                                    int interReadDelay = interReadDelayStr.Equals(string.Empty) ?
                                        defaultReadDelay : int.Parse(interReadDelayStr, System.Globalization.NumberStyles.HexNumber);
                                    string retryCountStr = m_fCmd.Groups["retry_count"].ToString();
                                    int retryCount = retryCountStr.Equals(string.Empty) ?
                                        defaultRetryCount : int.Parse(retryCountStr, System.Globalization.NumberStyles.HexNumber);
                                    for (int counter = 0; counter < retryCount; counter++)
                                    {
                                        // The mask is rebuilt on each pass because the previous
                                        // pass overwrote its x positions with the bits it read.
                                        flags = m_fCmd.Groups["flagmask"].ToString();
                                        flagMask = flags.PadLeft(8, 'x').ToCharArray();
                                        byte[] tmpReadData = new byte[1];
                                        controller.Read(i2cReg, 1, ref tmpReadData);
                                        if (tmpReadData != null)
                                        {
                                            // The byte becomes an eight-character binary string
                                            // with the most significant bit first, so index 0 of
                                            // the padded mask lines up with bit 7. Copying read
                                            // bits into the x positions makes those positions
                                            // equal, so the comparison tests only the 0 and 1
                                            // positions. Example: a read of 0x05 gives 00000101,
                                            // and mask xxxxxxx1 becomes 00000101, which is a
                                            // match.
                                            string hex = tmpReadData[0].ToString("X");
                                            string reg = Convert.ToString(Convert.ToInt32(hex, 16), 2);
                                            reg = reg.PadLeft(8, '0');
                                            for (int index = 0; index < flagMask.Length; index++)
                                            {
                                                if (flagMask[index].Equals('x') || flagMask[index].Equals('X'))
                                                {// If flagMask bit is don't care assign it to read data bit
                                                    flagMask[index] = reg[index];
                                                }
                                            }
                                            flags = new string(flagMask);
                                            if (flags.Equals(reg))
                                            {// Make sure that the flags don't have don't care when the comparison is performed
                                                break;
                                            }
                                            Thread.Sleep(interReadDelay);
                                        }
                                    }
                                    continue;
                                }

                                // A d line sleeps for a decimal number of milliseconds, unlike the
                                // hex fields elsewhere, and notes the delay in Output.
                                Match m_dCmd = dCmd.Match(tmpStr);
                                if (m_dCmd.Success)
                                {
                                    int delay = int.Parse(m_dCmd.Groups["delay"].ToString(), System.Globalization.NumberStyles.Integer);
                                    output.AppendFormat("Delay {0} milliseconds\r\n", delay);
                                    Thread.Sleep(delay);
                                    continue;
                                }

                                // A line that no pattern matched is rejected; the catch below adds
                                // the line number and the line text.
                                throw new System.ArgumentException();
                            }
                            // No need to catch error of controler execution of individual lines.
                            // Line has to catch error and report the line number of a faulty command
                            catch (Exception e)
                            {
                                // Every failure inside a line, whether from parsing, the
                                // controller or the checks above, becomes an ArgumentException
                                // naming the line, which the outer catch then handles.
                                throw (new ArgumentException(string.Format("Line {0} is invalid: {1}.  {2} Execution failed.", commandCounter, tmpStr, e.Message)));
                            }
                        }
                        // Bytes still buffered from trailing '>' lines are written after the last
                        // line; this step does not run when a line fails.
                        if (tmpWriteDataSize > 0)
                        {
                            controller.Write(false, writeRegAddr, tmpWriteDataSize, tmpWriteData);
                        }
                    }
                    catch (ArgumentException argEx)
                    {
                        // Script errors end here: the message goes to SDS_Debug and Execute
                        // returns normally, so callers get no exception for a failed line. Other
                        // exception types, such as those from ReadLine or from the final flush,
                        // still propagate after the finally block runs.
                        SDS_Debug.Print(argEx.Message);
                        controller.I2CDeviceAddress = (byte)this.i2cSlaveAddress;
                        controller.SetSlaveAddress();
                    }
                }
                finally
                {
                    //4. Revert to the standard AIC address.
                    if (aquiredMutex)
                    {
                        // The finally block runs on every path out of the try, including the early
                        // return, so the mutex is released only when held and the starting address
                        // is put back.
                        m.ReleaseMutex();
                    }
                    controller.I2CDeviceAddress = (byte)this.i2cSlaveAddress;
                    controller.SetSlaveAddress();
                }
            }
            // On normal completion the starting address is set again after the mutex has been
            // disposed.
            controller.I2CDeviceAddress = (byte)this.i2cSlaveAddress;
            controller.SetSlaveAddress();
        }
        #endregion
        #region SlaveDownloadExecute
        /// <summary>
        ///  Interprets the command file and execute the commands to program the Slave Device.
        /// </summary>
        /// <param name="status">Status for the Slave Device operation</param>
        /// <param name="device">Enum to specify the Device Type</param>
        /// <remarks>Implements the SlaveDownloadExecute method of the ICommandFile interface.</remarks>
        public bool SlaveDownloadExecute(ref string status, Enums.DeviceType device)
        {
            // Slave download is not available through this class; every call throws.
            throw new NotSupportedException();
        }
        #endregion
        #region SetMaxStatus
        /// <summary>
        /// Sets the progress bar so as to display the current status
        /// </summary>
        /// <param name="pb">ProgressBar on which the status is displayed</param>
        public void SetMaxStatus(ProgressBar pb)
        {
            // Counts lines by reading the CommandFile reader to its end, so Execute on the same
            // reader afterwards receives only lines the reader has not yet yielded. The count
            // matches how Execute advances the bar, one step per line of any kind.
            progBar = pb;
            int lineCount = 0;
            while (this.CommandFile.ReadLine() != null)
            {
                lineCount++;
            }
            progBar.Maximum = lineCount;
        }
        #endregion
        #endregion

        #region Private Member
        #region Private Constant
        #region fCmd
        /// <summary>
        /// Each pattern is applied to one script line. IgnorePatternWhitespace drops the layout
        /// spaces, so spacing in a script is absorbed by the \s* parts. Command letters match only
        /// in lowercase, while hex digits may be either case, and (!.*|$) allows a trailing comment
        /// starting with '!'. An f line takes a device, a register, a mask of one to eight 0, 1 or
        /// x characters, then an optional hex delay and retry count.
        /// </summary>
        private static Regex fCmd = new Regex(
            @"^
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
            (!.*|$)",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region wCmd
        /// <summary>
        /// A w line needs a device, a register and at least one data byte, each exactly two hex
        /// digits, as in w 30 10 AA BB.
        /// </summary>
        private static Regex wCmd = new Regex(@"
            ^
            w\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            (!.*|$)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region mcmd
        /// <summary>
        /// An m line takes exactly one data byte and one mask byte after the device and register,
        /// as in m 30 10 0A 0F.
        /// </summary>
        private static Regex mCmd = new Regex(@"
            ^
            m\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<data>([a-fA-F0-9]{2}))
            \s*
            (?<mask>([a-fA-F0-9]{2}))
            (!.*|$)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region rCmd
        /// <summary>
        /// An r line takes a one- or two-digit hex length and zero or more expected bytes, as in r
        /// 30 10 3 AA BB; with no expected bytes nothing is checked.
        /// </summary>
        private static Regex rCmd = new Regex(@"
            ^
            r\s*(?<devaddr>[a-fA-F0-9]{2})
            \s*
            (?<register>([a-fA-F0-9]{2}))
            \s*
            (?<length>([a-fA-F0-9]{1,2}))
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)*)
            (!.*|$)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region dCmd
        /// <summary>
        /// A d line takes a decimal delay in milliseconds, as in d 250.
        /// </summary>
        private static Regex dCmd = new Regex(@"
            ^
            d\s*(?<delay>[0-9]+)
            \s*(!.*|$)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region iCmd
        /// <summary>
        /// An i line takes one word naming the bus; the regex accepts any word, and Execute decides
        /// whether it is supported.
        /// </summary>
        private static Regex iCmd = new Regex(@"
            ^
            i\s*(?<bus>\w+)
            \s*(!.*|$)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region gtrcmd
        /// <summary>
        /// A '&gt;' line carries one or more two-digit hex bytes; there is no end anchor, so
        /// anything after the last byte is ignored.
        /// </summary>
        private static Regex gtrCmd = new Regex(@"
            ^
            >\s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #region tCmdAIC
        /// <summary>
        /// A t line takes a two-digit slave address and a one- to four-digit hex line count, so up
        /// to 0xFFFF lines can be skipped; this pattern has no end anchor either.
        /// </summary>
        private static Regex tCmdAIC = new Regex(@"
            ^
            t\s*(?<slaveaddr>[a-fA-F0-9]{2})
            \s*
            (?<data>([a-fA-F0-9]{1,4}))
            ",
            RegexOptions.Compiled |
            RegexOptions.Multiline |
            RegexOptions.IgnorePatternWhitespace);
        #endregion
        #endregion
        #endregion
    }
    #endregion
}
