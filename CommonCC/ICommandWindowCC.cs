/*
 * Declares a contract for printing error, warning and ordinary output text, processing a file by
 * path, and flushing buffered output.
 */
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Syncfusion.Windows.Shared;

namespace ControlConsole
{
	public interface ICommandWindowCC
	{
		void PrintCommandWindowStdErr(string str);
		void PrintCommandWindowStdWarning(string str);
		void PrintCommandWindowOutput(string str);
		void ProcessFile(string pathname, bool async);
		void FlushOutput();
	}
}
