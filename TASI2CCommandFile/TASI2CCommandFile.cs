using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace CalteZa.Common
{
    /// <summary>
    /// Reads I2C command files and writes their commands to the device.
    /// </summary>
    public class TASI2CCommandFile : II2CCommandFile
    {
        /// <summary>
        /// Construct new TASI2CCommandFile.
        /// </summary>
        public TASI2CCommandFile()
        {
            // Output keeps accumulating across runs of the same instance.
            output = new StringBuilder();
        }

        /// <summary>
        /// Gets or sets a reference to the command file text.
        /// </summary>
        public TextReader CommandFile
        {
            get
            {
                return fileText;
            }

            set
            {
                fileText = value;
            }
        }

        /// <summary>
        /// Gets output of commnad file.
        /// </summary>
        public string Output
        {
            get
            {
                return output.ToString();
            }
        }

        /// <summary>
        /// Executes an I2C command file.
        /// </summary>
        public void Execute()
        {
            // Get the I2C interface for the device.
            II2C Devhandle = ConfigFactory.GetII2C(this.deviceType);

            // Connect to device.
            I2CStatus result = Devhandle.Connect();

            // The same buffer is reused for every status read during the run.
            byte[] read = new byte[this.readLength];

            // Status byte 3 is cleared and written back before any script line runs, so the device
            // steps through one line at a time. Both the read and the write use readLength, which
            // must be at least 4.
            if (this.isSlaveDownload == true)
            {
                //// 1st read for slave download was to read the original input bit values
                //// 2nd read is to be done after every write to making sure write operation is successful.

                Devhandle.Read(0x02, this.readLength, ref read);

                // set the init bit to 0: to execute 1 line at a time
                read[3] = 0x00;

                Devhandle.Write(0x02, this.readLength, read);
            }

            string line;
            int lineCnt = 0;
            bool changeLetter = false;

            // The whole reader is consumed. CommandFile must be set before Execute is called.
            while ((line = this.CommandFile.ReadLine()) != null)
            {
                lineCnt++;
                // The X form is tried first, then D, then W. A line that matches none of them is
                // skipped silently, but it still counts toward lineCnt.
                Match xMatch = xCmd.Match(line);

                if (xMatch.Success)
                {
                    // The address comes from exactly two hex digits, so it always fits in a byte.
                    byte address = byte.Parse(xMatch.Groups["address"].ToString(), NumberStyles.HexNumber);
                    string dataFields = xMatch.Groups["data"].ToString();

                    // The data group is split into its two-digit hex pairs from the regex, with
                    // or without whitespace between them. An X line carries at least one data byte.
                    string[] byteStr = Regex.Replace(dataFields, @"([a-fA-F0-9]{2})\s*", "$1 ").Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    byte[] fieldValues = new byte[byteStr.Length];
                    for (int i = 0; i < byteStr.Length; i++)
                    {
                        fieldValues[i] = byte.Parse(byteStr[i], NumberStyles.HexNumber);
                    }

                    // Write command and data response
                    // For slave download
                    if ((this.isSlaveDownload == true) && (address == 0x04) && (changeLetter == true))
                    {
                        //// 2nd read is to be done after every write to making sure write operation is successful.
                        Devhandle.Read(0x02, this.readLength, ref read);

                        // Once a previous write to 0x04 has set changeLetter, the next write to
                        // 0x04 is gated on status byte 3 reading zero; any nonzero value stops the
                        // run and reports the current line.
                        if (read[3] != 0)
                        {
                            this.slaveStatus = string.Format("Slave load data failed at Line {0}, Memory type {1}", lineCnt, fieldValues[2]);
                            this.slaveSuccess = false;
                            return;
                        }
                        else
                        {
                            changeLetter = false;
                        }
                    }

                    // The current wait is applied before every write, including the first one in
                    // the file.
                    Thread.Sleep(wait);

                    // Any failed write ends the run at once. Lines after it are neither executed
                    // nor logged.
                    I2CStatus status = Devhandle.Write(address, fieldValues.Length, fieldValues);

                    if (status != I2CStatus.Success)
                    {
                        this.slaveStatus = string.Format("Slave load data failed at Line {0}. Could not Write", lineCnt);
                        this.slaveSuccess = false;
                        return;
                    }

                    StringBuilder bytesDescription = new StringBuilder();
                    for (int i = 0; i < byteStr.Length; i++)
                    {
                        bytesDescription.AppendFormat(" {0}", byteStr[i]);
                    }

                    // Log description of command.
                    output.AppendFormat("Writing I²C(0x{0:x}): {1} ... \r\n", address, bytesDescription);

                    // For slave download
                    // checks for memory type invalid error.
                    if ((this.isSlaveDownload == true) && (address == 0x04) && (changeLetter == false))
                    {
                        // This check assumes every write to 0x04 carries at least eight data
                        // bytes. An all-zero block skips the status read but still arms the check
                        // before the next 0x04 write.
                        if ((fieldValues[0] == 0x00) && (fieldValues[1] == 0x00) && (fieldValues[2] == 0x00) && (fieldValues[3] == 0x00) &&
                            (fieldValues[4] == 0x00) && (fieldValues[5] == 0x00) && (fieldValues[6] == 0x00) && (fieldValues[7] == 0x00))
                        {
                            changeLetter = true;
                        }
                        else
                        {
                            //// 2nd read is to be done after every write to making sure write operation is successful.
                            Devhandle.Read(0x02, this.readLength, ref read);

                            // A status byte of 0x80 right after a 0x04 write is reported as an
                            // invalid memory type. Any other value lets the run go on and arms the
                            // pre-write check for the next 0x04 write.
                            if (read[3] == 0x80)
                            {
                                this.slaveStatus = string.Format("Slave load command failed – invalid memory type {0} at Line {1}", fieldValues[2], lineCnt);
                                this.slaveSuccess = false;
                                return;
                            }
                            else
                            {
                                changeLetter = true;
                            }
                        }
                    }
                }
                else
                {
                    Match dMatch = dCmd.Match(line);
                    if (dMatch.Success)
                    {
                        // The delay is also hexadecimal, so "D 0A" pauses for 10 seconds, which is
                        // 10000 ms. A large value can overflow the multiplication by 1000.
                        int delaySec = int.Parse(dMatch.Groups["delay"].ToString(), NumberStyles.HexNumber);
                        output.AppendFormat("Delay {0} seconds\r\n", delaySec);
                        System.Threading.Thread.Sleep(delaySec * 1000);
                    }
                    else
                    {
                        Match wMatch = wCmd.Match(line);
                        if (wMatch.Success)
                        {
                            // The wait is read as hexadecimal, so "W 10" gives 16. It stays in
                            // force for every later write until another W line changes it.
                            wait = int.Parse(wMatch.Groups["wait"].ToString(), NumberStyles.HexNumber);
                            // With HexNumber a full 8-digit value can come out negative, for
                            // example W FFFFFFFF parses to -1. Clamping it to zero keeps
                            // Thread.Sleep from treating it as an infinite wait.
                            if (wait < 0)
                            {
                                //// set default wait time
                                wait = 0;
                            }

                            output.AppendFormat("Wait {0} seconds\r\n", wait);
                        }
                        else
                        {
                            // Lines that can't be deciphered are ignored.
                        }
                    }
                }
            }

            // Success is reached only when every line has been read without an early return.
            // Unrecognised lines do not count against it.
            slaveSuccess = true;
        }

        /// <summary>
        /// Uses this method for the slave download to the target PMBus device.
        /// </summary>
        /// <param name="status"> Parameter status.</param>
        /// <param name="device"> Parameter device.</param>
        /// <returns> The return value.</returns>
        public bool SlaveDownloadExecute(ref string status, Enums.DeviceType device)
        {
            this.deviceType = device;

            // Only readLength depends on the device. Unknown device types fall back to the 8-byte
            // length.
            switch (device)
            {
                case Enums.DeviceType.UCD9080:
                case Enums.DeviceType.UCD9081:
                    this.readLength = 4;
                    break;

                case Enums.DeviceType.UCD90120A:
                case Enums.DeviceType.UCD90124A:
                case Enums.DeviceType.UCD90160A:
                    this.readLength = 8;
                    break;

                default:
                    this.readLength = 8;
                    break;
            }

            // The flag is never cleared, so a later Execute call on this instance also runs in
            // slave-download mode.
            this.isSlaveDownload = true;
            // On an early return slaveSuccess stays false and slaveStatus holds the failing line.
            // On a full run slaveStatus keeps its previous text.
            this.Execute();
            status = this.slaveStatus;
            return this.slaveSuccess;
        }

        /// <summary>
        /// Sets the max value of the progrss bar indicator for file write configuration.
        /// </summary>
        /// <param name="pb">Parameter  pb.</param>
        public void SetMaxStatus(ProgressBar pb)
        {
        }

        /// <summary>
        /// Represests a command to write one or more bytes.
        /// </summary>
        private static Regex xCmd = new Regex(@"
            ^
            X(?<address>[a-fA-F0-9]{2})
            \s*
            (?<data>([a-fA-F0-9]{2}\s*)+)
            (!.*|$)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Represests a command to delay execution.
        /// </summary>
        private static Regex dCmd = new Regex(@"
            ^
            D\s*(?<delay>[a-fA-F0-9]+)
            \s*(!.*|$)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Represests a command to delay writes.
        /// </summary>
        private static Regex wCmd = new Regex(@"
            ^
            W\s*(?<wait>[a-fA-F0-9]+)
            \s*(!.*|$)
            ", RegexOptions.Multiline | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Text inside the command file.
        /// </summary>
        private TextReader fileText;

        /// <summary>
        /// Output from command file.
        /// </summary>
        private StringBuilder output;

        /// <summary>
        /// Holds wait value.
        /// </summary>
        private int wait = 0;

        /// <summary>
        /// Holds slave download command file flag.
        /// </summary>
        private bool isSlaveDownload;

        /// <summary>
        /// To hold slave status description.
        /// </summary>
        private string slaveStatus = string.Empty;

        /// <summary>
        /// Is the operation performed by this command succeeded or not.
        /// </summary>
        private bool slaveSuccess = false;

        /// <summary>
        /// Holds the selected device type for slave download.
        /// </summary>
        private Enums.DeviceType deviceType;

        /// <summary>
        /// readLength is to store the bytes to be read for slave download.
        /// </summary>
        private byte readLength;
    }
}
