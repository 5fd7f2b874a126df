using System;

namespace CalteZa.Common
{
    // A drop-in replacement for int[0x100] that does range checking, and thus throws exceptions
    // when data for unsupported I2C addresses is found in the file.
    public class I2CAddressTable
    {
        /// <summary>
        /// Sized to 256 entries, so valid indices run from 0 through 255.
        /// </summary>
        private int[] i2cAddresses = new int[256];
        public I2CAddressTable() { ClearI2CAddresses(); }

        // Reset every entry to the default address
        public void ClearI2CAddresses()
        {
            for (int i = 0; i < i2cAddresses.Length; i++)
            {
                // Every slot starts at 4, both on construction and after each clear.
                i2cAddresses[i] = 4;
            }
        }

        /// <summary>
        /// Reads are unchecked here; a bad index fails in the array itself.
        /// </summary>
        public int this[int x]
        {
            get { return i2cAddresses[x]; }
            set
            {
                // Reject indices past the end of the table
                if (x > 255)
                    throw new Exception("Only 256 I2C Addresses are defined");

                i2cAddresses[x] = value;
            }
        }
    }
}
