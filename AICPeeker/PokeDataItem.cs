using System;

namespace CalteZa.Common
{
    /// <summary>
    /// Class that holds an I2C Address value and its associated byte[] data.  
    /// Items in an I2C address can be of length 1 to 4 bytes (and the byte[] holds the values read or to be written)
    /// </summary>
    class PokeDataItem
    {
        /// <summary>
        /// Address is kept unchanged, with no range check.
        /// </summary>
        internal UInt32 address;
        internal byte[] data;

        /// <summary>
        /// Constructor that sets both the address and data values
        /// </summary>
        /// <param name="addr">Address that the data belongs to</param>
        /// <param name="dat">byte array of the data</param>
        internal PokeDataItem(UInt32 addr, byte[] dat)
        {
            address = addr;
            // The array is stored as given, not copied, so later changes by the caller show
            // through here; a null array is accepted too.
            data = dat;
        }
    }
}
