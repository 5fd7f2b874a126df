using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CalteZa.Common
{
    /// <summary>
    /// <para>Static methods implementing C# string to int parsing but with
    /// range checking. Parsing methods will return false if the value of
    /// the string being parsed will not fit in the particular data type.
    /// </para>
    /// </summary>
    public sealed class SDS_NumUtils
    {
        /// <summary>
        /// A private constructor means the class is used only through its static methods.
        /// </summary>
        private SDS_NumUtils()
        {
        }

        /// <summary>
        /// Parses the string for an integer type, and returns a success code
        /// and the converted value or zero if failure.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <param name="result">Converted int.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        /// <example>
        /// This example parses an input string and prints appropriate messages.
        /// <code name="MainModule.cs" lang="C#">
        /// int result;
        /// string[] list = {"4364",
        ///                  "1000000000"
        ///                 };
        /// foreach (string element in list)
        /// {
        ///    if (SDS_NumUtils.TryParseInt(element, out result))
        ///    {
        ///       Console.WriteLine("Success for {0}:  {1}", element, result);
        ///    }
        ///    else
        ///    {
        ///       Console.WriteLine("Failure for {0}", element);
        ///    }
        /// }
        /// Console.WriteLine();
        /// Console.ReadKey();
        /// </code>
        /// <b>Output:</b>
        /// Success for 4364:  4364
        /// Success for 1000000000:  1000000000
        /// </example>
        public static bool TryParseInt(string s, out int result)
        {
            int parsedValue;
            // The invariant culture makes parsing independent of the user's locale.
            // NumberStyles.Integer allows surrounding whitespace and a leading sign, but no
            // thousands separators or decimal point.
            bool parsed = Int32.TryParse(s, NumberStyles.Integer,
                NumberFormatInfo.InvariantInfo, out parsedValue);
            if ((parsedValue > Int32.MaxValue) || (parsedValue < Int32.MinValue))
            {
                parsed = false;
            }
            // On failure TryParse leaves parsedValue at zero, so the caller gets 0 along with false.
            result = parsedValue;
            return parsed;
        }

        /// <summary>
        /// Parses the string for an unsigned integer type, and returns a success code
        /// and the converted value or zero if failure.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <param name="result">Converted int.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        [CLSCompliant(false)]
        public static bool TryParseUInt(string s, out uint result)
        {
            uint parsedValue;
            // NumberStyles.Integer accepts a leading sign, so a negative value such as "-1" fails
            // for uint.
            bool parsed = UInt32.TryParse(s, NumberStyles.Integer,
                NumberFormatInfo.InvariantInfo, out parsedValue);
            if ((parsedValue > UInt32.MaxValue) || (parsedValue < 0))
            {
                parsed = false;
            }
            result = parsedValue;
            return parsed;
        }

        /// <summary>
        /// Parses the string for an integer type, and returns a success code
        /// and the converted value or zero if failure.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <param name="result">Converted long.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseInt(string s, out long result)
        {
            long parsedValue;
            bool parsed = Int64.TryParse(s, NumberStyles.Integer,
                NumberFormatInfo.InvariantInfo, out parsedValue);
            if ((parsedValue > Int64.MaxValue) || (parsedValue < Int64.MinValue))
            {
                parsed = false;
            }
            result = parsedValue;
            return parsed;
        }

        /// <summary>
        /// Parses the string for an integer type, and returns a success code
        /// and the converted value or zero if failure.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <param name="result">Converted short.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseInt(string s, out short result)
        {
            short parsedValue;
            bool parsed = Int16.TryParse(s, NumberStyles.Integer,
                NumberFormatInfo.InvariantInfo, out parsedValue);
            if ((parsedValue > Int16.MaxValue) || (parsedValue < Int16.MinValue))
            {
                parsed = false;
            }
            result = parsedValue;
            return parsed;
        }

        /// <summary>
        /// Parses the string for an integer type, and returns a success code
        /// and the converted value or zero if failure.
        /// </summary>
        /// <param name="s">Input string.</param>
        /// <param name="result">Converted byte.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        [CLSCompliant(false)]
        public static bool TryParseInt(string s, out sbyte result)
        {
            sbyte parsedValue;
            bool parsed = SByte.TryParse(s, NumberStyles.Integer,
                NumberFormatInfo.InvariantInfo, out parsedValue);
            if ((parsedValue > SByte.MaxValue) || (parsedValue < SByte.MinValue))
            {
                parsed = false;
            }
            result = parsedValue;
            return parsed;
        }

        /// <summary>
        /// Parse a string as a hex format integer.  Format can start
        /// with "0x" or not, and can be mixed case. 
        /// </summary>
        /// <param name="s">String as hex, either with or without
        /// 0x prefix, and can be mixed case.</param>
        /// <param name="result">32-bit int output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseHex(string s, out int result)
        {
            // remove "0x" if there
            string temp = s.ToLower().Replace("0x", String.Empty);
            // result stays 0 on every failing path.
            result = 0;
            int returnValue; // out param not valid for lambda expression
            // HexNumber allows surrounding whitespace but no sign and no "0x" prefix, which is why
            // the prefix is removed first. A set top bit gives a negative value: "FFFFFFFF" gives
            // -1 and "80000000" gives Int32.MinValue.
            if (Int32.TryParse(temp, NumberStyles.HexNumber,
                NumberFormatInfo.InvariantInfo, out returnValue))
            {
                result = Int32.Parse(temp, NumberStyles.HexNumber);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse a string as a hex format integer.  Format can start
        /// with "0x" or not, and can be mixed case. 
        /// </summary>
        /// <param name="s">String as hex, either with or without
        /// 0x prefix, and can be mixed case.</param>
        /// <param name="result">64-bit long output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseHex(string s, out long result)
        {
            // remove "0x" if there
            string temp = s.ToLower().Replace("0x", String.Empty);
            result = 0;
            long returnValue; // out param not valid for lambda expression
            if (Int64.TryParse(temp, NumberStyles.HexNumber,
                NumberFormatInfo.InvariantInfo, out returnValue))
            {
                result = Int64.Parse(temp, NumberStyles.HexNumber);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse a string as a hex format unsigned integer.  Format can start
        /// with "0x" or not, and can be mixed case. 
        /// </summary>
        /// <param name="s">String as hex, either with or without
        /// 0x prefix, and can be mixed case.</param>
        /// <param name="result">32-bit unsigned int output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        [CLSCompliant(false)]
        public static bool TryParseHex(string s, out uint result)
        {
            // remove "0x" if there
            string temp = s.ToLower().Replace("0x", String.Empty);
            result = 0;
            uint returnValue; // out param not valid for lambda expression
            if (UInt32.TryParse(temp, NumberStyles.HexNumber,
                NumberFormatInfo.InvariantInfo, out returnValue))
            {
                result = UInt32.Parse(temp, NumberStyles.HexNumber);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse a string as a hex format integer.  Format can start
        /// with "0x" or not, and can be mixed case. 
        /// </summary>
        /// <param name="s">String as hex, either with or without
        /// 0x prefix, and can be mixed case.</param>
        /// <param name="result">16-bit short output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseHex(string s, out short result)
        {
            // remove "0x" if there
            string temp = s.ToLower().Replace("0x", String.Empty);
            result = 0;
            // Hex digits fill all 16 bits, so "FFFF" gives -1 and "8000" gives -32768.
            short returnValue; // out param not valid for lambda expression
            if (Int16.TryParse(temp, NumberStyles.HexNumber,
                NumberFormatInfo.InvariantInfo, out returnValue))
            {
                result = Int16.Parse(temp, NumberStyles.HexNumber);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse a string as a hex format integer.  Format can start
        /// with "0x" or not, and can be mixed case. 
        /// </summary>
        /// <param name="s">String as hex, either with or without
        /// 0x prefix, and can be mixed case.</param>
        /// <param name="result">8-bit byte output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        [CLSCompliant(false)]
        public static bool TryParseHex(string s, out sbyte result)
        {
            // remove "0x" if there
            string temp = s.ToLower().Replace("0x", String.Empty);
            result = 0;
            sbyte returnValue; // out param not valid for lambda expression
            // Hex digits fill all 8 bits, so "80" gives -128 and "FF" gives -1.
            if (SByte.TryParse(temp, NumberStyles.HexNumber,
                NumberFormatInfo.InvariantInfo, out returnValue))
            {
                result = SByte.Parse(temp, NumberStyles.HexNumber);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The pattern is one or more 0/1 digits followed by a single B or b, with no sign or inner
        /// spaces. "101b" matches and "10 1b" does not.
        /// </summary>
        static Regex binRegEx = new Regex(@"^[0-1]+[Bb]$",
                                         RegexOptions.Compiled |
                                         RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Parse string for 64-bit int in ascii 1's and zero's followed by 'B'.
        /// Ex: "0001000B"
        /// </summary>
        /// <param name="str">Input string.</param>
        /// <param name="val">string as 64 bit int.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        private static bool TryParseBinary(string str, out ulong val)
        {
            try
            {
                ulong temp = 0;
                int count = 0;

                // Surrounding whitespace is trimmed before the match, so " 101b " is accepted.
                str = str.ToUpper();
                str = str.TrimStart();
                str = str.TrimEnd();

                if (binRegEx.IsMatch(str))
                {
                    // Each pass drops the last character and then tests the new last one. The
                    // first pass removes the B, so bit 0 comes from the rightmost digit. For
                    // "101B" the passes add 1<<0 and 1<<2, giving 5.
                    while (str.Length > 0)
                    {
                        // strip off the trailing char
                        str = str.Substring(0, str.Length - 1);
                        if (str.EndsWith("1"))
                        {
                            temp = temp + (ulong)(1 << count);
                        }
                        count++;
                    }
                    val = temp;
                    return true;
                }
                else
                {
                    val = 0;
                    return false;
                }
            }
            catch (Exception)
            {
                // Any exception, including a null str failing at ToUpper, ends as false with val
                // 0.
                val = 0;
                return false;
            }
        }

        /// <summary>
        /// Parse string for 32-bit int in ascii 1's and zero's followed by 'B'.
        /// Ex: "0001000B"
        /// </summary>
        /// <param name="str">Input string.</param>
        /// <param name="val">string as 32 bit int.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseBinary(string str, out int val)
        {
            ulong temp;
            if (TryParseBinary(str, out temp))
            {
                // The unchecked cast keeps only the low 32 bits of the parsed value.
                val = (int)temp;
                return true;
            }
            else
            {
                val = 0;
                return false;
            }
        }

        /// <summary>
        /// Parse a string as either an integer or hex format integer.  
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// otherwise tries to parse as an integer.
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number
        /// format must start with a "0x" or "0X".</param>
        /// <param name="result">32-bit int output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseIntOrHex(string s, out int result)
        {
            // The prefix is tested after leading whitespace. The untrimmed string is passed on,
            // which works because HexNumber allows leading whitespace. A null s throws here, since
            // nothing catches it.
            if (s.TrimStart().IndexOf("0x") == 0 ||
                s.TrimStart().IndexOf("0X") == 0)
            {
                return TryParseHex(s, out result);
            }
            else
            {
                return TryParseInt(s, out result);
            }
        }



        /// <summary>
        /// Parse a string as either an integer or hex format integer.  
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// otherwise tries to parse as an integer.
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number
        /// format must start with a "0x" or "0X".</param>
        /// <param name="result">64 bit long output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseIntOrHex(string s, out long result)
        {
            // Unlike the int overload, the trimmed string is what gets parsed.
            s = s.TrimStart();
            if (s.IndexOf("0x") == 0 || s.IndexOf("0X") == 0)
            {
                return TryParseHex(s, out result);
            }
            else
            {
                return TryParseInt(s, out result);
            }
        }

        /// <summary>
        /// Parse a string as either an integer or hex format integer.  
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// otherwise tries to parse as an integer. 
        /// Throws FormatException if it was not succesful in either case
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number
        /// format must start with a "0x" or "0X".</param>
        /// <returns>
        /// Parsed value of the string as a 32-bit int
        /// Throws FormatException if it was not succesful
        /// </returns>
        public static int ParseIntOrHex32(string s)
        {
            int retVal;
            // This is the throwing form of TryParseIntOrHex. The message includes the rejected
            // input text.
            if (TryParseIntOrHex(s, out retVal))
            {
                return retVal;
            }
            else
            {
                // TryParse failed we are going to treat this as a fatal error and throw
                throw new FormatException("Value not valid int or hex " + s);
            }
        }

        /// <summary>
        /// Parse a string as either an integer or hex format integer.  
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// otherwise tries to parse as an integer.
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number 
        /// format must start with a "0x" or "0X".</param>
        /// <param name="result">16 bit short output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseIntOrHex(string s, out short result)
        {
            if (s.TrimStart().IndexOf("0x") == 0 ||
                s.TrimStart().IndexOf("0X") == 0)
            {
                return TryParseHex(s, out result);
            }
            else return TryParseInt(s, out result);
        }

        /// <summary>
        /// Parse a string as either an integer or hex format integer.  
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// otherwise tries to parse as an integer.
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number
        /// format must start with a "0x" or "0X".</param>
        /// <param name="result">8 bit output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        [CLSCompliant(false)]
        public static bool TryParseIntOrHex(string s, out sbyte result)
        {
            if (s.TrimStart().IndexOf("0x") == 0 ||
                s.TrimStart().IndexOf("0X") == 0)
            {
                return TryParseHex(s, out result);
            }
            else
            {
                return TryParseInt(s, out result);
            }
        }

        /// <summary>
        /// Parse a string as int, hex, hex with 0x prefix or binary number
        /// If starts with "0x" or "0X" then treats as hexcadecimal,
        /// if it ends in a "b" or "B" then it is handled as a binary number
        /// otherwise tries to parse as an integer.
        /// </summary>
        /// <param name="s">String as int or hex, where if a hex number
        /// format must start with a "0x" or "0X".
        /// last char is "b" or "B" then treated as a binary number</param>
        /// <param name="result">32-bit int output.</param>
        /// <returns>
        /// true if the conversion succeeded, false otherwise;
        /// </returns>
        public static bool TryParseIntOrHexOrBinary(string s, out int result)
        {
            // The hex prefix is checked before the B suffix, so "0x1B" is parsed as hex 0x1B (27),
            // not as binary.
            if (s.TrimStart().IndexOf("0x") == 0 ||
                s.TrimStart().IndexOf("0X") == 0)
            {
                return TryParseHex(s, out result);
            }
            else if (s.EndsWith("b") || s.EndsWith("B"))
            {
                // EndsWith looks at the untrimmed string, so with trailing whitespace "101b "
                // falls through to the decimal parse and fails.
                return TryParseBinary(s, out result);
            }
            else
            {
                return TryParseInt(s, out result);
            }
        }
        /// <summary>
        /// Extract a subset of the bits starting at the specified bitposition
        /// <param name="input">32-bit input.</param>
        /// <param name="startbit">first bit to start extraction.</param>
        /// <param name="numbits">Number of bits to extract.</param>
        /// <returns>Specified number of bits in lsb position.</returns>
        /// </summary>
        [CLSCompliant(false)]
        public static uint BitExtract(uint input, int startbit, int numbits)
        {
            //make sure we don't extract more than 32 bits
            if (startbit + numbits > 32)
            {
                // The range check covers startbit plus numbits together. For example, startbit 28
                // with numbits 8 throws.
                throw new ArgumentException("BitExtract called extracting more than 32 bits");
            }
            //shift the bits down
            uint tempReturnValue = input >> startbit;
            //mask to the number of bits needed
            uint mask = (uint)((1UL << numbits) - 1);            
            // The mask is built in 64 bits, so numbits 32 gives all ones instead of wrapping. For
            // example, BitExtract(0xABCD, 4, 8) shifts to 0xABC and masks with 0xFF, giving 0xBC.
            tempReturnValue &= mask;
            return tempReturnValue;
        }

        private static Regex reVersionString = new Regex(@"
                    ^
                    \s*                  # optional whitespace
                    (?<part1>\d+)        # major
                    \s*                  # optional whitespace
                    \.                   # decimal
                    \s*                  # optional whitespace
                    (?<part2>\d+)        # minor
                    \s*                  # optional whitespace
                    \.                   # decimal
                    \s*                  # optional whitespace
                    (?<part3>\d+)        # revision
                    \s*                  # optional whitespace
                    \.                   # decimal
                    \s*                  # optional whitespace
                    (?<part4>\d+)        # build
                    ",
                                                          RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Compares two version strings of the same format
        /// </summary>
        /// <param name="versionString1">Format of major.minor.rev.build
        /// all numeric</param>
        /// <param name="versionString2">Format of major.minor.rev.build
        /// all numeric</param>
        /// <returns>-2 if error, -1 if versionString1 &lt; versionString2;
        /// 0 if equal; 1 if versionString1 &gt; versionString2</returns>
        public static int CompareVersionStrings(string versionString1, string versionString2)
        {
            // A null string makes Regex.Match throw instead of returning -2.
            Match m1 = reVersionString.Match(versionString1);
            if (!m1.Success)
            {
                return -2;
            }
            Match m2 = reVersionString.Match(versionString2);
            if (!m2.Success) 
            {
                return -2;
            };
            int part1_vs1, part2_vs1, part3_vs1, part4_vs1;
            int part1_vs2, part2_vs2, part3_vs2, part4_vs2;
            // A digit group can be too large for an int, such as "99999999999". Then TryParseInt
            // fails and the result is -2.
            if (!TryParseInt(m1.Groups["part1"].ToString(), out part1_vs1)) { return -2; };
            if (!TryParseInt(m1.Groups["part2"].ToString(), out part2_vs1)) { return -2; };
            if (!TryParseInt(m1.Groups["part3"].ToString(), out part3_vs1)) { return -2; };
            if (!TryParseInt(m1.Groups["part4"].ToString(), out part4_vs1)) { return -2; };
            if (!TryParseInt(m2.Groups["part1"].ToString(), out part1_vs2)) { return -2; };
            if (!TryParseInt(m2.Groups["part2"].ToString(), out part2_vs2)) { return -2; };
            if (!TryParseInt(m2.Groups["part3"].ToString(), out part3_vs2)) { return -2; };
            if (!TryParseInt(m2.Groups["part4"].ToString(), out part4_vs2)) { return -2; };
            if (part1_vs1 != part1_vs2)
            {
                return (part1_vs1 > part1_vs2) ? 1 : -1;
            }
            else if (part2_vs1 != part2_vs2)
            {
                return (part2_vs1 > part2_vs2) ? 1 : -1;
            }
            else if (part3_vs1 != part3_vs2)
            {
                return (part3_vs1 > part3_vs2) ? 1 : -1;
            }
            else if (part4_vs1 != part4_vs2)
            {
                return (part4_vs1 > part4_vs2) ? 1 : -1;
            }
            return 0;
        }
    }
}
