using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;                              // We use regex to parse text manually
using System.Security.Cryptography;                                // Needed for TripleDES
using CalteZa.Utilities;                                  // BuildConfig

namespace CalteZa.Common
{
    // EncryptingStreamWriter mirrors the StreamWriter behavior, but adds the ability to transparently
    // encrypt sections of the file.  All text written to this object is up to the caller to format,
    // but the object simply encrypts any text between two keyword lines.
    //
    // Encryption begins when the writer encounters a line that has the form:
    //
    //  .encrypt(<KEY>)
    //
    // Where <KEY> is a base-64 encoded input up to 32 bytes in length, which is used as the
    // encryption key.  Note that both the parenthesis and the "." are required.  Encryption
    // will continue until the line
    //
    //  .endencrypt
    //
    // is read.  The text between these two lines will be transparently encrypted using TripleDES
    // the IV will be chosen from another constant in this file.  The user should call Flush()
    // before closing the file.
    //
    // Upon encountering a file that already exists in the specified location, it will be overwritten.
    public class EncryptingStreamWriter : TextWriter
    {
        // Maximum length of an encrypted output line
        private const int LINELEN = 60;

        // Regex for .encrypt lines - makes sure only a valid base64 string and .encrypt keyword
        private static Regex encryptPattern = new Regex(
            @"^                             # beginning of line
              \s*                           # whitespace
              .encrypt                      # the .encrypt keyword
              \s*                           # whitespace
              \(                            # paren
              \s*                           # whitespace
              (?<Key>[a-zA-Z0-9+/]{1,32})   # a base64 string
              \s*                           # whitespace
              \)                            # closing paren
              \s*                           # whitespace
              $                             # end of line
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Regex for .endecrypt lines
        private static Regex endencryptPattern = new Regex(
            @"^                             # beginning of line
              \s*                           # whitespace
              .endencrypt                   # the .endencrypt keyword
              \s*                           # whitespace
              $                             # end of line
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Member variables to set when underlying stream is opened
        private StreamWriter internalStreamWriter;       // The underlying stream
        private string plainString;                      // pre-encrypted string
        private string encryptedString;                  // encrypted string
        private TripleDES encAlg;                        // Temp storage for encryption
        private string currentKey;                       // Current key from .encrypt
        private string productIV;                        // Determined by product for .IV
        // Member variables to indicate current encryption state of the file
        private bool encrypting;                         // true if currently encrypting text

        // Opens a points file for writing with logic to encrypt any keyword-enclosed lines seamlessly.
        public EncryptingStreamWriter(Stream stream)
        {
            internalStreamWriter = new StreamWriter(stream);
        }

        public EncryptingStreamWriter(string filename)
        {
            // Open the file in the modes/shares required to get the job done
            internalStreamWriter = new StreamWriter(File.Open(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite));
        }

        // Property for retrieving the encoding form of the underlying stream writer.
        public override System.Text.Encoding Encoding
        {
            get
            {
                return internalStreamWriter.Encoding;
            }
        }

        // Internal method to break a string into an equal number of writable chunks
        internal List<string> SplitString(string s)
        {
            List<string> StringList = new List<string>();
            for (int i = 0; i < s.Length; i = i + LINELEN)
            {
                if ((i + LINELEN) < s.Length)
                {
                    StringList.Add(s.Substring(i, LINELEN));
                }
                else
                {
                    StringList.Add(s.Substring(i));
                }
            }
            return StringList;
        }

        public static string EncryptString(string s)
        {
            // Create a new memory stream and a new points object
            MemoryStream ms = new MemoryStream();
            EncryptingStreamWriter p = new EncryptingStreamWriter(ms);
            p.Write(s);
            p.Flush();

            ms.Seek(0, SeekOrigin.Begin);
            StreamReader sr = new StreamReader(ms);
            string encrypted = sr.ReadToEnd();

            p.Close();
            ms.Close();

            return encrypted;
        }

        // Write the text using the underlying stream, which checks each line for keyword
        // lines, which enable and disable different parts of the encryption.
        public override void Write(string s)
        {
            int lineno = 0;

            if (BuildConfig.Product == BuildConfig.ProductType.ADS)
                productIV = "M4QP11RfWrw=";
            else
                productIV = "75RhZkkR147=";

            // Parse the string into line chunks
            List<string> sList = new List<string>();
            while (!String.IsNullOrEmpty(s))   // null and "" are both empty
            {
                int splitAt = s.IndexOf("\r\n");
                if (splitAt == -1)
                {
                    // Last line, pretend like we split after the terminal CRLF
                    splitAt = s.Length;
                }
                else
                {
                    splitAt += 2;
                }

                sList.Add(s.Substring(0, splitAt));
                s = s.Substring(splitAt);
            }

            // For each line, see if it's just a normal line of text, enter, or exit an enc section
            foreach (string line in sList)
            {
                lineno++;
                Match matcher = encryptPattern.Match(line);
                Match endencMatcher = endencryptPattern.Match(line);

                if (line.Contains(".encrypt"))
                {
                    if (matcher.Success)
                    {
                        plainString = "";

                        if (encrypting)
                            // We're already inside an encrypted chunk, so this must be unbalanced (or encrypting flag is broken)
                            throw new System.ArgumentException(".encrypt found while inside encrypted section");

                        // Start encrypting!
                        encrypting = true;

                        currentKey = matcher.Groups["Key"].ToString();

                        // Trim the value to 32 characters only(if it isn't already)
                        currentKey = currentKey.Substring(0, Math.Min(32, currentKey.Length));

                        // Pad the current key to 32 characters
                        currentKey = currentKey.PadRight(32, '0');

                        // Configure the encryption algorithm
                        encAlg = TripleDES.Create();
                        encAlg.KeySize = (int)(8 * 24); // 24 bytes in a 3-DES key
                        encAlg.Key = Convert.FromBase64String(currentKey);

                        encAlg.IV = Convert.FromBase64String(productIV);
                        // This is just the .encrypt(key) line, echo it out since it's clear.
                        internalStreamWriter.Write(line);
                    }
                    else
                    {
                        // Error!  Don't deal with this .encrypt any more, rather throw so we can find and fix the instance
                        throw new EncryptionSectionException(line, lineno);
                    }
                }
                else
                {
                    // Check for ending the encryption (.endencrypt)
                    if (endencMatcher.Success)
                    {
                        if (!encrypting)
                        {
                            // If we're not encrypting, we have an unbalanced block, so throw an error
                            throw new System.ArgumentException(".endencrypt found without matching .encrypt");
                        }

                        // Encrypt the collected text
                        byte[] temp = System.Text.Encoding.ASCII.GetBytes(plainString);
                        encryptedString = Convert.ToBase64String(encAlg.CreateEncryptor().TransformFinalBlock(temp, 0, temp.Length));
                        encrypting = false;
                        currentKey = string.Empty;

                        // Write the base64 output in lines of limited length
                        List<string> sList2 = SplitString(encryptedString);
                        foreach (string subline in sList2)
                        {
                            internalStreamWriter.WriteLine(subline);
                        }
                    }

                    if (encrypting)
                        plainString += line;
                    else
                        internalStreamWriter.Write(line);
                }
            }
        }

        // Write a line of text using the underlying stream
        public override void WriteLine(string s)
        {
            Write(s + "\r\n");
        }

        // Close the underlying writer object
        public override void Close()
        {
            internalStreamWriter.Close();
        }

        // Dispose the underlying writer object
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                internalStreamWriter.Dispose();
            base.Dispose(disposing);
        }

        // Flush the contents of the underlying object
        public override void Flush()
        {
            internalStreamWriter.Flush();
        }
    }
}
