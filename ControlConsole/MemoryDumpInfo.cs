using System.Collections.Generic;
using System.Linq;

namespace ControlConsole
{
    /// <summary>
    /// Holds the options for the memory dump command
    /// </summary>
    public class MemoryDumpInfo
    {
        // true if a file (absolute path) was given to store the data.
        // The user may also want to store the data as csv in the project
        public bool IsToFile { get; set; }
        // The extended command from the file
        public List<string> FileCommand { get; set; }
        // The name of the file where to dump the memory contents
        public string FileName { get; set; }
        // The ending of the file, typically .txt or .csv
        public string Format { get; set; }

        /// <summary>
        /// Values are stored as given, with no checks for null or empty. The list is kept by
        /// reference, so later changes by the caller show here.
        /// </summary>
        public MemoryDumpInfo(bool isToFile, List<string> fileCommand,
            string fileName, string format)
        {
            this.IsToFile = isToFile;
            this.FileCommand = fileCommand;
            this.FileName = fileName;
            this.Format = format;
        }
    }
}
