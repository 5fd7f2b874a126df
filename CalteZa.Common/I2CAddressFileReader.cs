/*
 * Parses lines of I2C addresses and values from text into an I2CAddressTable. The constructor
 * reads the whole reader, trying three line patterns in a fixed order, and then closes it.
 * GetI2CAddressTable returns that same table instance on every call, so a caller's changes are
 * shared.
 */
using System.Text.RegularExpressions;
using System.IO;

namespace CalteZa.Common
{
    public class I2CAddressFileReader
    {
        I2CAddressTable i2cAddressTable;
        /// <summary>
        /// Matches a decimal address, then the same address in 0x hex, then a one- or two-digit
        /// decimal value, e.g. "48 0x30 7". The pattern is unanchored, so it can match anywhere in
        /// the line.
        /// </summary>
        static Regex addressValuePair = new Regex(@"#
            (?<addressDec>[0-9]{1,3})              
            \s+            
            0x(?<addressHex>([a-fA-F0-9]{1,2}))
            \s+
            (?<valueDec>([0-9]{1,2}))
            ",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline | RegexOptions.Compiled);
        static Regex addressDecPair = new Regex(@"# 
            (?<addressDec>([0-9]{1,3})) 
            \s+
            (?<valueDec>([0-9]{1,2}))
            ",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline | RegexOptions.Compiled);
        static Regex addressHexPair = new Regex(@"# 
            0x(?<addressHex>([a-fA-F0-9]{1,2}))
            \s+
            (?<valueDec>([0-9]{1,2}))
            ",
            RegexOptions.IgnorePatternWhitespace | RegexOptions.Multiline | RegexOptions.Compiled);

        public I2CAddressFileReader(TextReader reader)
        {
            i2cAddressTable = new I2CAddressTable();
            ReadAddressFile(reader);
        }

        private void ReadAddressFile(TextReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Tried first because such lines also contain a hex pair ("0x30 7") and a decimal
                // pair ("48 0") that the later branches would take.
                if (I2CAddressFileReader.addressValuePair.IsMatch(line))
                {
                    Match m = I2CAddressFileReader.addressValuePair.Match(line);
                    int addressDec = int.Parse(m.Groups["addressDec"].Value);
                    int addressHex;
                    SDS_NumUtils.TryParseHex(m.Groups["addressHex"].Value, out addressHex);
                    // "48 0x30 7" stores 7 at address 48, while "48 0x31 7" is skipped.
                    if (addressHex == addressDec)
                    {
                        this.i2cAddressTable[addressDec] = int.Parse(m.Groups["valueDec"].Value);
                    }
                }
                else if (I2CAddressFileReader.addressHexPair.IsMatch(line))
                {
                    // Tested before the decimal pattern, which would read "0x30 7" as address 30,
                    // value 7.
                    Match m = I2CAddressFileReader.addressHexPair.Match(line);
                    int addressHex;
                    SDS_NumUtils.TryParseHex(m.Groups["addressHex"].Value, out addressHex);
                    this.i2cAddressTable[addressHex] = int.Parse(m.Groups["valueDec"].Value);

                }
                else if (I2CAddressFileReader.addressDecPair.IsMatch(line))
                {
                    Match m = I2CAddressFileReader.addressDecPair.Match(line);
                    int addressDec = int.Parse(m.Groups["addressDec"].Value);
                    this.i2cAddressTable[addressDec] = int.Parse(m.Groups["valueDec"].Value);
                }
            }
            // The caller's reader is closed here and cannot be read afterwards.
            reader.Close();
        }

        public I2CAddressTable GetI2CAddressTable()
        {
            return this.i2cAddressTable;
        }
    }
}
