using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.IO;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using CalteZa.Gde;
using System.Threading;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace ControlConsole
{
    public partial class CommandWindowCC : UserControl, ICommandWindowCC
    {
        private ScriptEngine engine;
        private ScriptScope scope;
        private ScriptRuntime runtime;
        private StreamReader engineOutReader;
        private string curScriptLine;
        private ScriptingCC ccScriptObj;
        private int cmdIndex;
        private bool lineContinuation;
        private DirectI2CAccessTab i2cTab;
        private Thread server;
        private UdpClient listen;
        private UdpClient send;
        private IPropertyAccess propAcess;
        private readonly MemoryStream engineOutStream = new MemoryStream();
        private readonly List<string> cmdList = new List<string>();

        public CommandWindowCC()
        {
            InitializeComponent();
        }

        public void Init(DirectI2CAccessTab frm, IPropertyAccess pAccess)
        {
            //Basic IO setup needed for command window            
            i2cTab = frm;
            propAcess = pAccess;
            ccScriptObj = new ScriptingCC(frm, this, propAcess);

            engine = Python.CreateEngine();
            scope = engine.CreateScope();
            runtime = engine.Runtime;

            // Set up the Python Engine          
            scope.SetVariable("cc", ccScriptObj);                  	   

            ICollection<string> paths = engine.GetSearchPaths();
            paths.Clear();
            // Add search path for resources
            paths.Add(".");
            // Add search path for resources
            string pythonPath = Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), "Python");
            paths.Add(Path.Combine(pythonPath, @"Lib"));
            paths.Add(Path.Combine(pythonPath, @"Lib\json"));
            paths.Add(Path.Combine(pythonPath, @"Lib\logging"));
            paths.Add(Path.Combine(pythonPath, @"Lib\unittest"));
            paths.Add(Path.Combine(pythonPath, @"Lib\xml"));
            paths.Add(Path.Combine(pythonPath, @"Lib\encodings"));
            paths.Add(Path.Combine(pythonPath, @"Lib\xml\parsers"));
            engine.SetSearchPaths(paths);

            // Set up the engine to write to our stream
            runtime.IO.SetOutput(engineOutStream, UnicodeEncoding.Unicode);
            runtime.IO.SetErrorOutput(engineOutStream, UnicodeEncoding.Unicode);
            
            // Set up the caret in the AvalonTextBox
            TextRange caret = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
            caret.Text = ">";
            caret.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);            
            // position the caret after our caret :-)
            TextPointer next = rtCommand.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
            if (next != null)
            {
                rtCommand.CaretPosition = next;
            }
            // scroll to the end of our avalontextbox
            rtCommand.CaretPosition = rtCommand.Document.ContentEnd;
            rtCommand.ScrollToEnd();

            bool portsInUse = false;
            try
            {
                listen = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50850));
                send = new UdpClient("127.0.0.1", 50851);
            }
            catch(Exception)
            {
                //this port is in used and another instance of the software is already running.
                portsInUse = true;
            }

            if (!portsInUse)
            {
                server = new Thread(CommandServer);
                server.IsBackground = true;
                server.Start();
            }            
        }
        
        private void CommandServer()
        {            
            ScriptingCC serverObj = new ScriptingCC(i2cTab, new CommandServCC(), propAcess);
            byte[] recvData;
            string line = "";
            
            IPEndPoint anyIP = new IPEndPoint(IPAddress.Loopback, 50851);
            while(true)
            {                
                listen.Client.ReceiveTimeout = 0;

                recvData = listen.Receive(ref anyIP);
                line = Encoding.ASCII.GetString(recvData, 0, recvData.Length);

                // Run on the UI thread so server commands do not overlap with window commands
                this.Dispatcher.Invoke(new Action(delegate
                {
                    scope.SetVariable("cc", serverObj);                

                    Out.outString = "";
                    // The cc commands reach the tabs and windows, so they run on the UI thread, as the
                    // command window's own lines do.
                    string received = line;
                    this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate { ProcessRecv(received); }));

                    try
                    {
                        // Rewind the stream and create a reader on it to look for a trailing
                        // newline, which will indicate that we need to process a line
                        engineOutStream.Seek(0, SeekOrigin.Begin);
                        this.engineOutReader = new StreamReader(engineOutStream);
                        engineOutStream.Flush();
                        string strStream = this.engineOutReader.ReadToEnd();
                        engineOutStream.SetLength(0);

                        if (!string.IsNullOrEmpty(strStream))
                        {
                            Out.outString += strStream;
                        }
                    }
                    catch (Exception exc)
                    {
                        Out.outString += exc.Message + (exc.InnerException != null ? (" : " + exc.InnerException.Message) : "");
                    }

                    scope.SetVariable("cc", ccScriptObj);
                }));
                byte[] bytes = Encoding.ASCII.GetBytes(Out.outString);
                while(true)
                {
                    send.Send(bytes, bytes.Length);
                    listen.Client.ReceiveTimeout = 20;
                    try
                    {
                        recvData = listen.Receive(ref anyIP);
                    }
                    catch (Exception )
                    {                        
                        continue;
                    }
                    line = Encoding.ASCII.GetString(recvData, 0, recvData.Length);

                    if (line.Equals("ACK"))
                    {                        
                        break;
                    }
                }
            }
        }

        private void rtCommand_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // we want to keep our caret at the start of an empty "line",
            // so first get all the text in the textbox so far, split it
            // into individual strings at the linebreak
            string allTextSoFar = (new TextRange(rtCommand.Document.ContentStart, rtCommand.Document.ContentEnd)).Text;
            char[] delimiters = new char[] { '\r', '\n' };
            string[] allTextLines = allTextSoFar.Trim().Split(delimiters);
            // get the last line (our currently edited line), trimmed, of course
            string currentLine = allTextLines[allTextLines.Length - 1].Trim();

            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                   
                    // prevent the return key event from shifting the caret down a line
                    // in the document
                    e.Handled = true;
                    // Make sure we have something to execute
					if (currentLine.Length > 1)
					{           

						string line = currentLine.Substring(1); // get rid of caret

                        ProcessLine(line);
                        

						// Add the command to the command list
						cmdList.Add(line);
						cmdIndex = cmdList.Count;
						// put ourselves on a new line
						AppendCaret();
					}

                    break;
                case System.Windows.Input.Key.Up:
                    e.Handled = true;

                    if (cmdIndex <= 0) 
                    {                                                
                        return;
                    }					
                    else
                    {     
                        TextPointer pos = rtCommand.CaretPosition;
                        TextPointer prevchar = pos.GetPositionAtOffset(-1, LogicalDirection.Backward);
                        TextRange textNextToCaret = new TextRange(pos, prevchar);
                        if (!textNextToCaret.Text.Equals(">"))
                        {
                            //Remove that line and position caret on new line
                            rtCommand.Document.Blocks.Remove(rtCommand.Document.Blocks.LastBlock);
                            AppendCaret();
                        }

                        

                        // Retrieve the previous command from our command list
                        string cmd = cmdList[--cmdIndex];
                        TextRange caret = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                        caret.Text = cmd;
                        caret.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                            // position the caret after our caret :-)
                        TextPointer next = rtCommand.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
                        if (next != null)
                        {
                            rtCommand.CaretPosition = next;
                        }
                        // scroll to the end of our avalontextbox
                        rtCommand.CaretPosition = rtCommand.Document.ContentEnd;
                        rtCommand.ScrollToEnd();
                        this.FlushOutput();
					}
                    break;
                case System.Windows.Input.Key.Down:
                    e.Handled = true;

                    if (cmdIndex >= cmdList.Count - 1)
                    {
                        
                        return;
                    }                    
                    else{
                        // Retrieve the next command from our command list
                        string cmd = cmdList[++cmdIndex];

                        TextPointer pos = rtCommand.CaretPosition;
                        TextPointer prevchar = pos.GetPositionAtOffset(-1, LogicalDirection.Backward);
                        TextRange textNextToCaret = new TextRange(pos, prevchar);
                        if (!textNextToCaret.Text.Equals(">"))
                        {
                            //Remove that line and position caret on new line
                            rtCommand.Document.Blocks.Remove(rtCommand.Document.Blocks.LastBlock);
                            AppendCaret();
                        }



                        TextRange caret = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                        caret.Text = cmd;
                        caret.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
                        // position the caret after our caret :-)
                        TextPointer next = rtCommand.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
                        if (next != null)
                        {
                            rtCommand.CaretPosition = next;
                        }
                        // scroll to the end of our avalontextbox
                        rtCommand.CaretPosition = rtCommand.Document.ContentEnd;
                        rtCommand.ScrollToEnd();
                        this.FlushOutput();
                    }
                    break;

                case System.Windows.Input.Key.Back:
                case System.Windows.Input.Key.Left:
                    // first make sure that it's our caret that's at the end of
                    // an otherwise empty line
                    // get the caret position
                    TextPointer pos2 = rtCommand.CaretPosition;
                    // get the character just prior to the caret position
                    TextPointer prevchar2 = pos2.GetPositionAtOffset(-1, LogicalDirection.Backward);
                    // a range between the caret and the char just before it
                    TextRange textNextToCaret2 = new TextRange(pos2, prevchar2);
                    if (textNextToCaret2.Text.Equals(">"))    // is the char just before the cart ">" ?
                    {   // if so, prevent the backspace/cursorLeft event from doing anything
                        e.Handled = true;
                    }
                    break;
            }
        }

        #region Methods to send output to the gui of the commandwindowcc

        public void PrintCommandWindowStdErr(string str)
        {
            if (String.IsNullOrEmpty(str))
                return;

            if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(DispatcherPriority.Send, new DispatcherOperationCallback(delegate
            {
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = "\r" + str + "\r";
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Red);
                return null;
            }), null);
            else
            {
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = "\r" + str + "\r";
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Red);                
            }            
        }

        public void PrintCommandWindowStdWarning(string str)
        {
            if (String.IsNullOrEmpty(str))
                return;

            if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(DispatcherPriority.Send, new DispatcherOperationCallback(delegate
            {               
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = "\r" + str + "\r";
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.DarkOrange);
                return null;
            }), null);
            else
            {
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = "\r" + str + "\r"; 
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.DarkOrange);
            }          
        }

        public void PrintCommandWindowOutput(string str)
        {
            PrintCommandWindowStdOut("\r" + str);
        }
        public void PrintCommandWindowStdOut(string str)
        {
            if (String.IsNullOrEmpty(str))
                return;

            if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(DispatcherPriority.Send, new DispatcherOperationCallback(delegate
            {
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = str;                
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.Blue);
                return null;
            }), null);
            else
            {
                TextRange tr = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
                tr.Text = str;
                tr.ApplyPropertyValue(TextElement.ForegroundProperty, System.Windows.Media.Brushes.Blue);
            }            
        }

        public void FlushOutput()
        {
            try
            {
                // Rewind the stream and create a reader on it to look for a trailing
                // newline, which will indicate that we need to process a line
                engineOutStream.Seek(0, SeekOrigin.Begin);
                this.engineOutReader = new StreamReader(engineOutStream);
                engineOutStream.Flush();
                string strStream = this.engineOutReader.ReadToEnd();
                engineOutStream.SetLength(0);

                
                if (!string.IsNullOrEmpty(strStream))
                {
                    PrintCommandWindowStdOut(strStream);
                }
            }
            catch (Exception e)
            {
                PrintCommandWindowStdErr(e.Message + (e.InnerException != null ? (" : " + e.InnerException.Message) : ""));
                // safety
                curScriptLine = string.Empty;
            }
        }
        #endregion

        private void ProcessLine(string line, bool async = false)
        {            
            try
            {
                // Add the line to our current, possibly multiline statement read in from
                // the command window.
                if (line.EndsWith("\\"))
                {
                    curScriptLine += line.TrimEnd('\\');
                    lineContinuation = true;
                    return;
                }

                lineContinuation = false;
                curScriptLine += line;

                // Set up the engine to write to our stream
                runtime.IO.SetOutput(engineOutStream, UnicodeEncoding.Unicode);
                runtime.IO.SetErrorOutput(engineOutStream, UnicodeEncoding.Unicode);

                if(curScriptLine.ToUpper() == "HELP")
                {
                    curScriptLine = "cc.Help()";
                }
                // Execute the line as python code, but write to the engineOutStream
                // since that's where we want the results to go                
                if (curScriptLine.Contains("sleep") || !async)
                {
                    if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate
                    {
                        engine.Execute(curScriptLine.Trim(), scope);
                    }));
                    else
                    {
                        engine.Execute(curScriptLine.Trim(), scope);
                    }
                }
                else
                { 
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate
                    {
                            engine.Execute(curScriptLine.Trim(), scope);
                    }));
                }
                // safety
                curScriptLine = string.Empty;                

                // Put us on a new line... Position Caret
                if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(DispatcherPriority.Send, new DispatcherOperationCallback(delegate
                    {                        
                        PositionCaret();
                        return null;
                    }), null);
                else
                {
                    PositionCaret();
                }
            }
            catch (Exception e)
            {
                PrintCommandWindowStdErr(e.Message + (e.InnerException != null ? (" : " + e.InnerException.Message) : ""));
                // safety
                curScriptLine = string.Empty;
            }
        }

        private void ProcessRecv(string line)
        {
            try
            {
                lineContinuation = false;
                // Set up the engine to write to our stream
                runtime.IO.SetOutput(engineOutStream, UnicodeEncoding.Unicode);
                runtime.IO.SetErrorOutput(engineOutStream, UnicodeEncoding.Unicode);

                if (line.ToUpper() == "HELP")
                {
                    line = "cc.Help()";
                }

                engine.Execute(line, scope);
            }
            catch (Exception e)
            {
                Out.outString += e.Message + (e.InnerException != null ? (" : " + e.InnerException.Message) : "");
            }
        }

        public void ProcessFile(string pathname, bool async)
        {
            StreamReader reader = null;

            try
            {
                // Set the file directory for import statements in incoming script file
                scope.SetVariable("ScriptDir", Path.GetDirectoryName(pathname) ?? string.Empty);

                // Open file for reading
                List<string> fileLines = new List<string>();
                reader = File.OpenText(pathname);

                string line;

                while ((line = reader.ReadLine()) != null)
                {
                    fileLines.Add(line);
                }

                curScriptLine = string.Empty;
                if (async)
                {
                    var thread = new Thread(() => ProcessLines(fileLines, async));
                    thread.Start();
                }
                else
                {
                    ProcessLines(fileLines, async);
                }
                curScriptLine = string.Empty;
                AppendCaret();
            }
            catch (Exception e)
            {
                PrintCommandWindowStdErr(e.Message + (e.InnerException != null ? (" : " + e.InnerException.Message) : ""));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }

            }
        }

        // Process the given lines of code
        public void ProcessLines(List<string> lines, bool async)
        {
            List<string> lineBuffer = new List<string>();

            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line.Trim()))
                {
                    // It the line starts with an indent, append
                    // this line to the end of the last line.  This
                    // takes care of python statements that cover multiple
                    // lines
                    if (line.StartsWith(" ") || line.StartsWith("\t"))
                    {
                        if (lineBuffer.Count == 0)
                        {
                            lineBuffer.Add(line);
                        }
                        else
                        {
                            int Index = (lineBuffer.Count - 1);
                            lineBuffer[Index] = lineBuffer[Index] + "\r\n" + line;
                        }
                    }

                    // If the line starts with an else, elif clause
                    // Append this line to the previous line
                    else if (line.StartsWith("elif") || line.StartsWith("else") || line.StartsWith("except") || line.StartsWith("finally"))
                    {
                        int Index = int.MaxValue;
                        Index = (lineBuffer.Count - 1);
                        lineBuffer[Index] = lineBuffer[Index] + "\r\n" + line;
                    }
                    else
                    {
                        lineBuffer.Add(line);
                    }

                }
            }

            // Now process the text
            foreach (string line in lineBuffer)
            {
                this.ProcessLine(line, async);
            }  
        }
        
        private void AppendCaret()
        {
            // Off the UI thread the caret line is built and added on the UI thread (the paragraph
            // belongs to the thread that creates it).
            if (!this.Dispatcher.CheckAccess()) this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new DispatcherOperationCallback(delegate
            {
                AppendCaret();
                return null;
            }), null);
            else
            {
                var p = new Paragraph();

                // Create run with the caret character.
                var r = new Run(">")
                {
                    Foreground = Brushes.Black,
                };

                // Add run to paragraph.
                p.Inlines.Add(r);

                rtCommand.Document.Blocks.Add(p);
                rtCommand.CaretPosition = rtCommand.Document.ContentEnd;
                rtCommand.ScrollToEnd();
            }
        }
        private void PositionCaret()
        {
			// set the text to our caret char
            TextRange caret = new TextRange(rtCommand.Document.ContentEnd, rtCommand.Document.ContentEnd);
            caret.Text = "\r";
            caret.ApplyPropertyValue(TextElement.ForegroundProperty, Brushes.Black);
            // position the caret after our caret :-)
            TextPointer next = rtCommand.CaretPosition.GetNextInsertionPosition(LogicalDirection.Forward);
            if (next != null)
            {
                rtCommand.CaretPosition = next;
            }
            // scroll to the end of our avalontextbox
            rtCommand.CaretPosition = rtCommand.Document.ContentEnd;
            rtCommand.ScrollToEnd();
            this.FlushOutput();
        }
       
        private void rtCommand_SelectionChanged(object sender, RoutedEventArgs e)
        {            
            if (((RichTextBox)e.OriginalSource).Selection.Text.StartsWith(">"))
            {
                //new selection start
                TextPointer start = ((RichTextBox)e.OriginalSource).Selection.Start;
                TextPointer startShifted = start.GetNextInsertionPosition(LogicalDirection.Forward);
                if (startShifted != null)
                {
                    TextPointer end = ((RichTextBox)e.OriginalSource).Selection.End;
                    if (startShifted.GetOffsetToPosition(end) >= 0)
                    {
                        rtCommand.Selection.Select(end, startShifted);
                    }
                    else
                    {
                       rtCommand.Selection.Select(startShifted, end);
                    }
                }
            }

        }
    }
}
