using System;
using System.Diagnostics;

namespace CalteZa.Common
{
    /// <summary>
    /// Class to contain some helper functions for processes
    /// The static functions of the class return void since they don't
    /// have access to the process object since it is an event handler.
    /// To have access to other functions besides these statics the
    /// class includes a local function so you can create an instance
    /// of the class to use the local function, or you can use the statics.
    /// Additions or changes are always welcome!
    /// </summary>
    public class SDS_ProcUtils
    {   
        /// <summary>
        /// Read the stream redirects in an asynconous manner in same manner
        /// as described in MSDN documentation to avoid deadlock.
        /// </summary>
        /// <param name="p">The process that has been redirected.</param>
        /// <param name="stdout">the output output, empty if none.</param>
        /// <param name="stderr">the error output, empty if none.</param>
        public static void ReadProcOutStreams(Process p, 
                        ref string stdout, ref string stderr)
        {
            //delegates for asynconisity fix.
            StreamReadDelegate stdOutRead =
                   new StreamReadDelegate(p.StandardOutput.ReadToEnd);
            // Both streams are read at once. Reading one to the end while the child is blocked on
            // a full pipe for the other would hang both processes. The process must be started
            // with both streams redirected, or these properties throw.
            StreamReadDelegate stdErrRead =
                   new StreamReadDelegate(p.StandardError.ReadToEnd);

            //read outputs asynconisously to avoid deadlock.
            IAsyncResult outDataCopy = stdOutRead.BeginInvoke(null, null);
            IAsyncResult errDataCopy = stdErrRead.BeginInvoke(null, null);
            // EndInvoke blocks until the child closes the stream. Any exception thrown by
            // ReadToEnd is rethrown here.
            stdout = stdOutRead.EndInvoke(outDataCopy); // stdout
            stderr = stdErrRead.EndInvoke(errDataCopy); // err 
        }

        /// <summary>
        /// BeginInvoke on this delegate runs ReadToEnd on a thread-pool thread, which the .NET
        /// Framework supports for delegates.
        /// </summary>
        private delegate string StreamReadDelegate();
    }
}
