/*
 * Gathers printed text into one shared static string instead of showing it, so each print call on
 * a CommandServCC adds its message after a newline, and whoever reads Out.outString gets
 * everything printed since it was last cleared.
 */
namespace ControlConsole
{
    public static class Out
    {
        /// <summary>
        /// Static, so every CommandServCC instance writes into this same text.
        /// </summary>
        private static string _outString;
        private static bool _outBool;

        public static string outString
        {
            get
            {
                return Out._outString;
            }
            set
            {
                Out._outString = value;
            }
        }

        public static bool outBool
        {
            get
            {
                return Out._outBool;
            }
            set
            {
                Out._outBool = value;
            }
        }
    }
	
	public class CommandServCC : ICommandWindowCC
    {
        public void PrintCommandWindowStdErr(string str)
        {
			// Errors, warnings and output are stored the same way, so nothing marks which kind a
			// line was. Example: a null buffer plus "x" gives "\nx", because null concatenates as
			// empty.
			Out.outString = Out.outString + "\n" + str;
        }

        public void PrintCommandWindowStdWarning(string str)
        {
			Out.outString = Out.outString + "\n" + str;
        }

        public void PrintCommandWindowOutput(string str)
        {
            Out.outString = Out.outString + "\n" + str;
        }

        public void ProcessFile(string pathname, bool async)
		{
		}

        public void FlushOutput()
        {
		}
    }
}
