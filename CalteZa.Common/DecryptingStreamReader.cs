using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;                                 // The TripleDES algorithm is here
using System.Collections.Generic;
using System.Text.RegularExpressions;                               // We use regex to parse text manually
using CalteZa.Utilities;                                   // BuildConfig

namespace CalteZa.Common
{
    // DecryptingStreamReader mirrors the StreamReader behavior, but adds the ability to transparently
    // decrypt sections of the file.  All text read is unencrypted, and any encyrption of
    // the text is hidden from the callers.
    //
    // Encryption begins when the reader encounters a line that has the form:
    //
    //  .encrypt(<KEY>)
    //
    // Where <KEY> is a base-64 encoded input up to 32 bytes in length, which is used as the
    // encryption key.  Note that both the parenthesis and the "." are required.  Encryption
    // will continue until the line
    //
    //  .endencrypt
    //
    // is read.
    //
    public class DecryptingStreamReader : TextReader
    {
        // Regex for .encrypt lines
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
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Regex for .endecrypt lines
        private static Regex endencryptPattern = new Regex(
            @"^                             # beginning of line
              \s*                           # whitespace
              .endencrypt                   # the .endencrypt keyword
            ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        // Member variables to set when underlying stream is opened
        private StreamReader internalStreamReader;          // The underlying stream
        private List<string> contents = new List<string>(); // Pre-read array of contents
        private string plainString;                         // pre-encrypted string (available during enc)
        private string encryptedString;                     // encrypted string to be decrypted (available at end of enc only)
        private TripleDES encAlg;                           // temporary space for decryption
        private string currentKey;                          // current decryption key from .encrypt
        private string productIV;                      // Determined by product for .IV

        // Member variables to indicate current state of reader
        private bool encrypting;                            // Indicates we're inside a .encrypt block
        private bool contentsFilled;                        // Indicates we've filled the strings in contents
        private int curStringIndex;                         // index of the next string to return

        // Optimize means decrypted sections are returned as one block, without .sync lines
        private bool optimize = false;

        // Property for optimize
        public bool Optimize
        {
            get { return optimize; }
            set { optimize = value; }
        }

        // Open the file and return a text reader for the file contents with logic to parse through
        // any encrypted sections seamlessly.
        public DecryptingStreamReader(Stream stream)
        {
            // Open new file, and set reader object
            internalStreamReader = new StreamReader(stream);
        }

        public DecryptingStreamReader(string filename)
        {
            // First, open the file that data will be read in from
            FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read);

            // Create a StreamReader for fs
            this.internalStreamReader = new StreamReader(fs);
        }

        // Request all contents at once
        public void ReadContents()
        {
            int lineno = 0;
            string line;
            byte[] decBytes;

            if (BuildConfig.Product == BuildConfig.ProductType.ADS)
                productIV = "M4QP11RfWrw=";
            else
                productIV = "75RhZkkR147=";

            // Return early silently if already done!
            if (contentsFilled)
                return;

            // Clear out the contents list
            contents.Clear();

            // Always set this here for cases where reading is redone.
            encrypting = false;
            int encryptedLineCount = 0;
            while ((line = internalStreamReader.ReadLine()) != null)
            {
                lineno++;

                if (encrypting)
                {
                    // End of encrypted section, decrypt and clear
                    if (endencryptPattern.Match(line).Success)
                    {
                        decBytes = Convert.FromBase64String(encryptedString);
                        plainString = Encoding.ASCII.GetString(encAlg.CreateDecryptor().TransformFinalBlock(decBytes, 0, decBytes.Length));
                        if (optimize)
                        {
                            // Don't need to add .sync for optimized version
                            contents.Add(plainString);
                            contents.Add(line);
                        }
                        else
                        {
                            // Parse plainString apart into line by line items.
                            int separateLines = 0;
                            while (!String.IsNullOrEmpty(plainString))
                            {
                                int splitAt = plainString.IndexOf("\r\n");

                                if (splitAt == -1)
                                {
                                    // Last line, pretend like we split after the terminal CRLF
                                    splitAt = plainString.Length + 2;
                                }
                                else
                                {
                                    splitAt += 2;
                                }

                                // Add the line without its trailing CRLF
                                contents.Add(plainString.Substring(0, splitAt - 2));
                                plainString = plainString.Substring(Math.Min(splitAt, plainString.Length));

                                // Increment the counter and repeat at the end
                                separateLines++;
                            }
                            contents.Add(line);
                            // Relate the number of encrypted lines to the number of decrypted lines
                            string syncString = String.Format(".sync({0})", encryptedLineCount - separateLines - 1);
                            contents.Add(syncString);
                        }
                        encrypting = false;
                    }
                    else
                    {
                        encryptedString += line;
                        encryptedLineCount++;
                    }
                }
                else
                {
                    Match regexMatch = encryptPattern.Match(line);

                    // A ".encrypt" keyword that follows a ';' comment marker is ignored.
                    bool commentBeforeEncrypt = line.Contains(".encrypt") && (!line.Contains(";") || line.IndexOf(".encrypt") < line.IndexOf(';'));

                    if (commentBeforeEncrypt)
                    {
                        if (regexMatch.Success)
                        {
                            // Start decryption
                            currentKey = regexMatch.Groups["Key"].ToString();

                            // Trim the value to 32 characters only(if it isn't already)
                            currentKey = currentKey.Substring(0, Math.Min(32, currentKey.Length));

                            // Pad the current key to 32 characters
                            currentKey = currentKey.PadRight(32, '0');

                            // Configure encryption algorithm
                            encAlg = TripleDES.Create();
                            encAlg.KeySize = (int)(8 * 24);
                            encAlg.Key = Convert.FromBase64String(currentKey);
                            encAlg.IV = Convert.FromBase64String(productIV);
                            encrypting = true;
                            encryptedString = string.Empty;
                            encryptedLineCount = 0;
                        }
                        else
                        {
                            throw new EncryptionSectionException(line, lineno);
                        }
                    }

                    // Since encrypting is false, we can add this line, safe now unconditionally
                    contents.Add(line);
                }
            }

            // Contents are now filled.
            contentsFilled = true;
            curStringIndex = 0;
        }

        // Return all contents at once in a string, useful for debugging, but costly.
        private string EchoContents()
        {
            string retVal = string.Empty;
            foreach (string s in contents)
            {
                retVal += s + "\r\n";
            }
            return retVal;
        }

        // Return the next unencrypted line from the file, and increment the index
        public override string ReadLine()
        {
            if (!contentsFilled)
                ReadContents();

            if (curStringIndex >= contents.Count)
                return null;
            else
                return contents[curStringIndex++];
        }

        // Return all remaining contents at once.
        public override string ReadToEnd()
        {
            // read the entire file and return
            string retVal = string.Empty;
            string s = ReadLine();
            while (s != null)
            {
                retVal += s + "\r\n";
                s = ReadLine();
            }
            return retVal;
        }

        // Close the underlying reader object
        public override void Close()
        {
            internalStreamReader.Close();
        }
    }
}
