/*
 * Wraps an II2C connection with page and book selection helpers for TAS devices and a GPIO
 * pass-through. Callers assign I2C first, and every helper reads it through the property, which
 * pushes the static TestMode flag into the connection. Page and book changes are cached in
 * I2C.targetState, so selecting the current page or book again skips the bus write. Failures while
 * selecting a page or book are rethrown as a plain Exception whose message joins the outer and
 * inner messages.
 */
using System;
using System.Net.Sockets;
using CalteZa.Common;

namespace ControlConsole
{
    public class II2CHandler
    {
        /// <summary>
        /// Shared by all handlers. The I2C getter ORs it into the connection, so clearing it here
        /// does not clear a TestMode that a connection already holds.
        /// </summary>
        public static bool TestMode;  // Modified to include this TestMode flag when signalling TestMode
        private II2C i2c;

        #region GPIO Defns added for TASVerifier

        /// <summary>
        /// Each value is a single-bit mask, so several pins can be combined with bitwise OR into
        /// one data byte.
        /// </summary>
        public static int GPIOP3_5 = 0x40;
        public static int GPIOP3_4 = 0x20;
        public static int GPIOP3_3 = 0x10;
        public static int GPIOP1_3 = 0x8;
        public static int GPIOP1_2 = 0x4;
        public static int GPIOP1_1 = 0x2;
        public static int GPIOP1_0 = 0x1;

        public static int GPIO_BANK0 = 0;
        public static int GPIO_BANK1 = 1;
        public static int GPIO_BANK2 = 2;
        /// <summary>
        /// These command codes are plain ints, while I2CControlGPIO takes cmd as a byte, so callers
        /// must cast them.
        /// </summary>
        public static int GPIO_CMD_SET = 0;
        public static int GPIO_CMD_CLEAR = 1;
        public static int GPIO_CMD_WRITE = 2;
        public static int GPIO_CMD_READ = 3;
        public static int GPIO_BANK_READ = 5;
        public static int GPIO_BANK_WRITE = 4;

        #endregion

        #region public properties / methods

        public II2C I2C
        {
            get
            {
                if (null != i2c)
                {
                    i2c.TestMode |= TestMode;  // Modified to use the global static TestMode flag
                }

                return i2c;
            }

            set
            {
                i2c = value;
            }
        }

        #region I2C Helper Functions added for TAS VERIFIER

        /// <summary>
        /// Writes the page as one byte to register 0x7e. Unlike SetAICMemoryPage, it neither checks
        /// nor updates the cached page, so it writes on every call.
        /// </summary>
        public void SetMemoryPage(byte page)
        {
            try
            {
                byte[] writeData = new byte[1];

                writeData[0] = page;

                I2C.Write(false, 0x7e, 1, writeData);
            }
            catch (Exception ex)
            {
                // For example, an exception "Timeout" with inner "No ack" becomes "Failed to set
                // Page. Timeout. No ack." Only the message text is carried into the new exception.
                string failedMessage = "Failed to set Page.";

                failedMessage += string.Format(" {0}.", ex.Message);

                if (null != ex.InnerException)
                {
                    failedMessage += string.Format(" {0}.", ex.InnerException.Message);
                }

                throw new Exception(failedMessage);
            }
        }

        public void SetAICMemoryBook(int book)
        {
            try
            {
                byte[] writeData = new byte[1];
                byte[] writeData2 = new byte[1];

                // Books are switched only for MiniDSP type C devices. Any other device, or a book
                // of -1, returns without a write.
                if (Enums.IsMiniDSPTypeC(I2C.targetState.Device) && book != -1)
                {
                    writeData[0] = (byte)book;
                    writeData2[0] = 0;
                    if (I2C.targetState.Book == book)
                    {
                        return;
                    }
                    // Page 0 is written to register 0 first because the book register 0x7F is
                    // written only after the page is reset to 0; the cached page and book are
                    // set only once their writes succeed.
                    if (I2C.Write(false, 0, 1, writeData2) == I2CStatus.SUCCESS)
                    {
                        I2C.targetState.Page = 0;
                    }

                    if (I2C.Write(false, 0x7F, 1, writeData) == I2CStatus.SUCCESS)
                    {
                        I2C.targetState.Book = (byte)book;
                    }
                }
            }
            catch (Exception ex)
            {
                string failedMessage = "Failed to set Book.";

                failedMessage += string.Format(" {0}.", ex.Message);

                if (null != ex.InnerException)
                {
                    failedMessage += string.Format(" {0}.", ex.InnerException.Message);
                }

                throw new Exception(failedMessage);
            }
        }

        public void SetAICMemoryPage(int page)
        {
            try
            {
                byte[] writeData = new byte[1];

                writeData[0] = (byte)page;
                // I2CPage is set before the cache check, so it follows the requested page even
                // when no write is needed.
                I2C.I2CPage = page;
                if (I2C.targetState.Page == page)
                {
                    return;
                }
                I2C.Write(false, 0, 1, writeData);
                // Reached only if Write did not throw.
                I2C.targetState.Page = (byte)page;
            }
            catch (Exception ex)
            {
                string failedMessage = "Failed to set Page.";

                failedMessage += string.Format(" {0}.", ex.Message);

                if (null != ex.InnerException)
                {
                    failedMessage += string.Format(" {0}.", ex.InnerException.Message);
                }

                throw new Exception(failedMessage);
            }
        }

        /// <summary>
        /// Only the three listed TAS devices have their page selected through SetMemoryPage first.
        /// For any other device the page argument is ignored.
        /// </summary>
        public I2CStatus I2CWrite(byte page, byte address, int length, byte[] data)
        {
            if ((I2C.DeviceString == "TAS5739") ||
                (I2C.DeviceString == "TAS5735") ||
                (I2C.DeviceString == "TAS5745"))
            {
                SetMemoryPage(page);
            }
            return I2C.Write(address, length, data);
        }

        /// <summary>
        /// Page selection mirrors I2CWrite. Data is passed by ref, so the read can replace the
        /// caller's buffer.
        /// </summary>
        public I2CStatus I2CRead(byte page, byte address, int length, ref byte[] data)
        {
            if ((I2C.DeviceString == "TAS5739") ||
                 (I2C.DeviceString == "TAS5735") ||
                   (I2C.DeviceString == "TAS5745"))
            {
                SetMemoryPage(page);
            }
            return I2C.Read(address, length, ref data);
        }

        /// <summary>
        /// Passes the call straight to the connection, with no page selection and no error
        /// wrapping.
        /// </summary>
        public int I2CControlGPIO(byte data, byte cmd)
        {
            return I2C.ControlGPIO(data, cmd);
        }

        #endregion

        #endregion

    }
}
