/*
 * Writes a timing log: Init turns logging on, fixes the log path and starts the file with a header
 * and date, then StartTiming, MarkTiming and StopTiming append to it through shared static state.
 * Until Init runs, each of them returns at once.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace CalteZa.Common
{
    public sealed class SDS_PerfUtils
    {
        /// <summary>
        /// Checked by every method except Init, so timer is never used while still null.
        /// </summary>
        private static bool enabled = false;
        private static string logfile = "timing.txt";
        private static Stopwatch timer;
        /// <summary>
        /// Elapsed milliseconds at the previous mark; marks at 120 and 450 ms log a delta of 330
        /// for the second.
        /// </summary>
        private static long lastMark = 0;

        public static void Init(string filename)
        {
            enabled = true;
            logfile = Path.GetFullPath(filename);
            timer = new Stopwatch();
            SDS_FileUtils.WriteToFile(logfile, "// Start of performance log\r\n");
            SDS_FileUtils.AppendToFile(logfile, string.Format("Date: {0}\r\n", DateTime.Now.ToString()));
        }

        public static void StartTiming(string msg)
        {
            if (!enabled)
            {
                return;
            }
            SDS_FileUtils.AppendToFile(logfile, string.Format("Timer started: {0}\r\n", msg));
            timer.Start();
        }

        public static void MarkTiming(string msg)
        {
            if (!enabled)
            {
                return;
            }
            long curMark = timer.ElapsedMilliseconds;

            SDS_FileUtils.AppendToFile(logfile, string.Format("Time (ms): {0} - elapsed: {1} - delta: {2}\r\n", msg, curMark, curMark - lastMark));
            lastMark = curMark;
        }

        public static void StopTiming()
        {
            if (!enabled)
            {
                return;
            }
            // Only pauses the stopwatch; a later StartTiming resumes counting from the paused
            // total.
            timer.Stop();
        }
    }
}
