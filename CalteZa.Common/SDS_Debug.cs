/*
 * Formats a message with string.Format and writes it as a Trace line.
 */
namespace CalteZa.Common
{
    public sealed class SDS_Debug
    {
        private SDS_Debug()
        {
        }

        public static void Print(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(format, args));
        }
    }
}
