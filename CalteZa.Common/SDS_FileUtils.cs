using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

namespace CalteZa.Common
{
    public sealed class SDS_FileUtils
    {
        /// <summary>
        /// Static state shared by all callers on all threads; it holds the result of the most
        /// recent write or append that touched it.
        /// </summary>
        static bool isError;
        static string error;
        //Method for pulling version number from entry assembly
        //This is useful for putting version numbers into files
        //Many of our managed applications have a starting template file that is of the form version X.X.X
        //It makes sense to include the version number at the end of a saveAs template file generation, or backup
        //program user settings
        /// <summary>
        /// Method for getting the version number for the given assembly.  
        /// </summary>
        /// <param name="asm">The assembly of interest.</param>
        /// <returns>A string containing version information in the form: 'Version X.X.X'</returns>
        public static string GetVersionNumber(System.Reflection.Assembly asm)
        {

            Version verNum = asm.GetName().Version;

            // text is null here, and concatenating a null string adds nothing, so the result reads
            // "version 1.2 build 3 revision 4" for version 1.2.3.4.
            string text = null;

            //build the text. it's the major version number and the minor
            //followed by the build and revision numbers
            text = "version " + text + verNum.Major + "." + verNum.Minor;
            text = text + " build " + verNum.Build;
            text = text + " revision " + verNum.Revision;

            return text;

        }

        public static bool IsError
        {
           get {
              return isError;
           }
        }

        public static string Error
        {
           get {
              return error;
           }
        }


        //Disable instantiation
        private SDS_FileUtils()
        {
        }

        /// <summary>
        /// Writes text data to a file at the passed in path
        /// </summary>
        /// <param name="file">Path to a written file</param>
        /// <param name="text">String data to write into file</param>
        public static void WriteToFile(string file, string text)
        {
            FileStream stream = null;
            StreamWriter writer = null;

            try
            {
                //Open, Write, Close
                stream = new FileStream(file, FileMode.Create, FileAccess.Write);
                writer = new StreamWriter(stream);
                writer.Write(text);
                writer.Flush();

                // Only a successful write clears the shared error state; AppendToFile never clears
                // it, so IsError can stay true after a later successful append.
                isError = false;
                error = string.Empty;
            }
            catch (Exception e)
            {
                string msg = string.Format("Error: There was an error opening or writing to file. ({0})", e.Message);
                System.Console.Error.WriteLine(msg);
                isError = true;
                error = msg;
            }
            finally
            {
                if (null != writer)
                    writer.Close();
                if (null != stream)
                    stream.Close();
            }
        }


        /// <summary>
        /// checks input string to see if it contains the dir "My Documents"
        /// and replaces it with "Documents"  if the Windows OS is Windows 7 or 
        /// higher (since win7 doesn't have My Documents dir).
        /// </summary>
        /// <param name="input">string to check and edit</param>
        /// <returns>edited string with My Docs replaced by Documents if win7</returns>
        public static string CheckForMyDocsForWin7(string input)
        {
            int major = System.Environment.OSVersion.Version.Major;
            // The test is by major version, so Vista (6.0) is included along with later versions.
            if (major >= 6) // vista is 6.0, win7 is 6.1
            {
                string edit = input;
                if (edit.Contains("My Documents"))
                {
                    // Every occurrence is replaced, including "My Documents" inside longer names.
                    input = edit.Replace("My Documents", "Documents");
                }
            }

            return input;
        }

        /// <summary>
        /// A failure on one file or subfolder is shown in a message box and the rest go on; the
        /// folder itself is deleted only if it ends up empty.
        /// </summary>
        public static void DeleteDirectory(string target_dir)
        {
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                try
                {
                    // Clearing the attributes first lets read-only files be deleted.
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "File Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            foreach (string dir in dirs)
            {
                try
                {
                    DeleteDirectory(dir);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "Directory Delete Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            DirectoryInfo info = new DirectoryInfo(target_dir);
            // Anything left behind from the failures above keeps target_dir in place with no error
            // raised.
            if (info.GetFileSystemInfos().Length == 0)
            {
                Directory.Delete(target_dir);
            }
        }

        /// <summary>
        /// Appends text data to a file at the passed in path
        /// </summary>
        /// <param name="file">Path to a written file</param>
        /// <param name="text">String data to write into file</param>
        public static void AppendToFile(string file, string text)
        {
            FileStream stream = null;
            StreamWriter writer = null;

            try
            {
                //Open, Write, Close
                stream = new FileStream(file, FileMode.Append, FileAccess.Write);
                writer = new StreamWriter(stream);
                writer.Write(text);
                writer.Flush();
            }
            catch (Exception e)
            {
                string msg = string.Format("Error: There was an error opening or writing to file. ({0})", e.Message);
                System.Console.Error.WriteLine(msg);
                isError = true;
                error = msg;
            }
            finally
            {
                if (null != writer)
                    writer.Close();
                if (null != stream)
                    stream.Close();
            }
        }

        public static void CreateZip(string[] filenames, string zipFile)
        {
            // Each non-null file is read fully into memory before its entry is written, so memory
            // use grows with the largest file. Null names are skipped.
            ZipOutputStream s = new ZipOutputStream(File.Create(zipFile));
            s.SetLevel(6); // 0 - store only to 9 - means best compression

            foreach (string file in filenames)
            {
                if (null != file)
                {
                    // Using GetFileName makes the result compatible with XP
                    // as the resulting path is not absolute.
                    FileStream fs = File.OpenRead(file);

                    // Gets the size of the file to be zipped
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);

                    // Entries hold only the file name, so two inputs with the same name in
                    // different folders give duplicate entries.
                    ZipEntry entry = new ZipEntry(Path.GetFileName(file));
                    entry.DateTime = DateTime.Now;

                    // Set the Size of the file, so that the extractor 
                    // can correctly save the file.
                    entry.Size = fs.Length;
                    fs.Close();
                    s.PutNextEntry(entry);

                    // Writing the file to the ZIP
                    s.Write(buffer, 0, buffer.Length);
                }
            }

            s.Finish();
            s.Close();
        }

        public static void ZipFile(string destination, string source)
        {
            using (ZipOutputStream stream = new ZipOutputStream(File.Create(destination)))
            {
                stream.SetLevel(9);

                // Compress ---------------------------------------
                FileInfo fi = new FileInfo(source);
                // CleanName converts the name to the zip path form; the archive always holds
                // exactly one entry.
                ZipEntry entry = new ZipEntry(ZipEntry.CleanName(fi.Name));
                entry.DateTime = fi.LastWriteTime;
                entry.Size = fi.Length;
                stream.PutNextEntry(entry);

                byte[] buffer = new byte[4096];
                using (FileStream fs = File.OpenRead(fi.FullName))
                {
                    StreamUtils.Copy(fs, stream, buffer);
                }
                stream.CloseEntry();

                stream.Finish();
                stream.Close();
                // --------------------------------------------------
            }
        }

        public static void UnZipFile(string destination, string source)
        {
            using (FileStream streamToUnzip = new FileStream(source, FileMode.Open, FileAccess.Read))
            {
                ZipInputStream zipInputStream = new ZipInputStream(streamToUnzip);

                ZipEntry zipEntry = zipInputStream.GetNextEntry();
                // The destination is created before any data is read, so it exists, possibly
                // empty, even if reading fails. Only the first entry in the archive is written.
                FileStream streamWriter = new FileStream(destination, FileMode.Create, FileAccess.Write);

                int size;
                byte[] buffer = new byte[4096];
                do
                {
                    size = zipInputStream.Read(buffer, 0, buffer.Length);
                    // The last pass reads 0 bytes and writes nothing, which ends the loop.
                    streamWriter.Write(buffer, 0, size);
                } while (size > 0);

                zipInputStream.Close();
                streamWriter.Close();
                streamToUnzip.Close();
            }
        }

        /// <summary>
        /// extract a specific file from zip file
        /// </summary>
        /// <param name="sourceZipFile">zip file</param>
        /// <param name="fileToExtract">file to extract in zip file</param>
        /// <param name="destinationFile">extracted destination file</param>
        public static void UnZipSingleFile(string sourceZipFile, string fileToExtract, string destinationFile)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(sourceZipFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs))
                {
                    // Only the file-name part of fileToExtract is looked up, so the entry must sit
                    // at the archive root under that name.
                    ZipEntry ze = zf.GetEntry(System.IO.Path.GetFileName(fileToExtract));

                    if (ze == null)
                        throw new ArgumentException(fileToExtract, "not found in zip");

                    using (System.IO.Stream zipStream = zf.GetInputStream(ze))
                    {
                        byte[] buffer = new byte[4096]; // 4K is optimum
                        using (System.IO.FileStream unzippedFileStream = System.IO.File.Create(destinationFile))
                        {
                            StreamUtils.Copy(zipStream, unzippedFileStream, buffer);
                        }
                    }
                }
            }
        }

        public static void UnZipSinglePfwFile(string sourceZipFile, string destinationFile, out string zipEntryName)
        {
            zipEntryName = String.Empty;

            using (System.IO.FileStream fs = new System.IO.FileStream(sourceZipFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs))
                {
                    // Entries are scanned in archive order, and the extension check ignores case,
                    // so "A.PFW" matches.
                    foreach (ZipEntry ze in zf) // process only first .pfw file found
                    {
                        if (ze.IsFile && System.IO.Path.GetExtension(ze.Name).ToLower() == ".pfw")
                        {
                            zipEntryName = ze.Name;
                            using (System.IO.Stream zipStream = zf.GetInputStream(ze))
                            {
                                byte[] buffer = new byte[4096]; // 4K is optimum
                                using (System.IO.FileStream unzippedFileStream = System.IO.File.Create(destinationFile))
                                {
                                    StreamUtils.Copy(zipStream, unzippedFileStream, buffer);
                                }
                            }
                            return;
                        }
                    }

                    // Reached only when no .pfw entry exists, because a match returns early.
                    if (String.IsNullOrEmpty(zipEntryName))
                    { 
                        throw new ArgumentException("Process flow file (.pfw) not found in zip");
                    }
                }
            }
        }

        public static System.IO.MemoryStream UnZipToMemoryStream(string sourceZipFile, string fileToExtract)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            using (System.IO.FileStream fs = new System.IO.FileStream(sourceZipFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs))
                {
                    ZipEntry ze = zf.GetEntry(System.IO.Path.GetFileName(fileToExtract));

                    if (ze == null)
                        throw new ArgumentException(fileToExtract, "not found in zip");

                    // Setting CompressedSize to -1 makes the entry's size fields invalid; the
                    // entry is used only for reading here.
                    ze.CompressedSize = -1; // set to invalid value since we're not writing to input file

                    using (System.IO.Stream zipStream = zf.GetInputStream(ze))
                    {
                        byte[] buffer = new byte[4096]; // 4K is optimum
                        StreamUtils.Copy(zipStream, ms, buffer);
                    }

                    // Rewinding lets the caller read from the start; the caller owns and disposes
                    // the returned stream.
                    ms.Position = 0; //Reset position 
                }
            }
            return ms;
        }

        public static System.IO.MemoryStream UnZipPfwToMemoryStream(string sourceZipFile, string fileToExtract)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();

            using (System.IO.FileStream fs = new System.IO.FileStream(sourceZipFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipFile zf = new ICSharpCode.SharpZipLib.Zip.ZipFile(fs))
                {
                    foreach (ZipEntry ze in zf) // process only first .pfw file found
                    {
                        if (ze.IsFile && System.IO.Path.GetExtension(ze.Name).ToLower() == ".pfw")
                        {
                            // Looks the entry up again by name, so with duplicate names the entry
                            // read may differ from the one matched in the loop.
                            ZipEntry unzippedEntry = zf.GetEntry(ze.Name);
                            unzippedEntry.CompressedSize = -1; // set to invalid value since we're not writing to input file
                            
                            using (System.IO.Stream zipStream = zf.GetInputStream(unzippedEntry))
                            {
                                byte[] buffer = new byte[4096]; // 4K is optimum
                                StreamUtils.Copy(zipStream, ms, buffer);
                            }

                            ms.Position = 0; //Reset position 

                            return ms;
                        }
                    }
                    throw new ArgumentException("Process flow file not found in zip");
                }
            }
        }

        public static System.IO.Stream GetProcessFlowStream(string processFlowPath)
        {
            // The extension test is case-sensitive: "flow.PFZ" is not treated as an archive and is
            // opened as a plain file.
            bool isArchive = System.IO.Path.GetExtension(processFlowPath) == ".pfz";
            string pfwFile = isArchive ? System.IO.Path.ChangeExtension(processFlowPath, ".pfw") : processFlowPath;

            if (isArchive)
            {
                // fileToExtract is passed along, but UnZipPfwToMemoryStream reads the first .pfw
                // entry whatever its name.
                return UnZipPfwToMemoryStream(processFlowPath, System.IO.Path.GetFileName(pfwFile));
            }
            else
            {
                // The file is opened for reading only; the caller owns and must dispose the stream.
                return new System.IO.FileStream(pfwFile, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            }
        }

        // check if string is valid file name
        public static bool IsValidFileName(string name)
        {
            // Whitespace-only names are rejected along with null and empty ones.
            if (name == null || name.Trim().Length == 0)
                return false; // null
            if (name.IndexOfAny(System.IO.Path.GetInvalidPathChars()) != -1)
                return false; // invalid chars
            if (name.IndexOf("*") != -1)
                return false; // contains * char
            if (name.IndexOfAny(new char[] {System.IO.Path.AltDirectorySeparatorChar, 
                                            System.IO.Path.DirectorySeparatorChar, 
                                            System.IO.Path.PathSeparator,
                                            System.IO.Path.VolumeSeparatorChar}) != -1)
                return false; // does not contain path separator chars
            // Names starting with a dot are rejected, so ".config" fails.
            if (name.StartsWith(".")) // does not start with a . like .bash.rc
                return false;
            return true;
        }

        public static void ExtractZipToDir(string zipFile, string destinationDir)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile));

            if (!Directory.Exists(destinationDir))
            {
                Directory.CreateDirectory(destinationDir);
            }

            string baseDir = Path.GetFullPath(destinationDir);
            // The trailing separator stops a sibling folder sharing the prefix, such as "out2"
            // against "out", from passing the StartsWith check.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            // This changes the working directory for the whole process, and the change remains
            // after the method returns.
            Directory.SetCurrentDirectory(destinationDir);

            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {

                // GetFullPath resolves ".." segments, so an entry such as "..\x.txt" resolves
                // outside baseDir and the prefix test below skips it.
                string entryPath = Path.GetFullPath(Path.Combine(baseDir, theEntry.Name));
                if (!entryPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    // entry lies outside the destination directory, skip it
                    continue;
                }

                string directoryName = Path.GetDirectoryName(entryPath);
                string fileName = Path.GetFileName(entryPath);

                // create directory
                if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);

                if (!string.IsNullOrEmpty(fileName))
                {
                    FileStream streamWriter = null;
                    try
                    {
                        streamWriter = File.Create(entryPath);

                        // The loop reads until the current entry ends, so the file receives only
                        // that entry's bytes; an entry of size zero leaves an empty file.
                        if (theEntry.Size != 0)
                        {
                            int size = 32768;
                            byte[] data = new byte[size];

                            while (true)
                            {
                                size = s.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        streamWriter.Close();
                    }
                    catch (IOException)
                    {
                        // do nothing, we're just not bothering to unzip the file
                    }
                    finally
                    {
                        if (null != streamWriter)
                            streamWriter.Close();
                    }
                }
            }
            s.Close();
        }
    }


}
