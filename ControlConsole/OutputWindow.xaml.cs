/*
 * A message log window that appends colored lines to a rich text box, and lets the user clear the
 * text after confirmation or save it as plain text. Whenever the window loads, is activated or
 * starts closing, it resets the main form's three output message counters to zero. Messages that
 * arrive from another thread are passed to the window's dispatcher and appended there.
 * RibbonWindowClosing hides the window and cancels the close, so the same instance can be shown
 * again.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using Syncfusion.Windows.Tools.Controls;
using Microsoft.Win32;
namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for OutputWindow.xaml
    /// </summary>
    public partial class OutputWindow : RibbonWindow
    {
        public OutputWindow()
        {
            InitializeComponent();
            this.Activated += new EventHandler(OutputWindowActivated);
            this.Loaded += new RoutedEventHandler(OutputWindowLoad);
            this.Closing += new System.ComponentModel.CancelEventHandler(OutputWindowClosing);
        }

        private void OutputWindowLoad(Object sender, EventArgs e)
        {
            ControlConsoleGUI.MainForm.OutputErrorMessages = 0;
            ControlConsoleGUI.MainForm.OutputWarnMessages = 0;
            ControlConsoleGUI.MainForm.OutputMessages = 0;
            // On first display the view jumps to the newest message rather than the top of the
            // log.
            rtbOutput.ScrollToEnd();
        }

        private void OutputWindowActivated(Object sender, EventArgs e)
        {
            ControlConsoleGUI.MainForm.OutputErrorMessages = 0;
            ControlConsoleGUI.MainForm.OutputWarnMessages = 0;
            ControlConsoleGUI.MainForm.OutputMessages = 0;
        }

        private void OutputWindowClosing(Object sender, EventArgs e)
        {
            ControlConsoleGUI.MainForm.OutputErrorMessages = 0;
            ControlConsoleGUI.MainForm.OutputWarnMessages = 0;
            ControlConsoleGUI.MainForm.OutputMessages = 0;
        }

        private void BtnCloseClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void BtnClearClick(object sender, EventArgs e)
        {
            // Only OK clears the log; Cancel or dismissing the box leaves the text as it is.
            MessageBoxResult res = MessageBox.Show("Are you sure you want to clear the ouput?", "Clear Ouput", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
            if (res == MessageBoxResult.OK)
            {
                // Removes every run and line break that PrintOutputWindow appended to this
                // paragraph.
                OutputParagraph.Inlines.Clear();
            }
        }

        private void BtnSaveClick(object sender, EventArgs e)
        {
            SaveFileDialog volDlg = new SaveFileDialog();
            volDlg.DefaultExt = "*.txt";
            volDlg.Filter = "TXT Files (*.txt)|*.txt";

            Nullable<bool> isDlgOpened = volDlg.ShowDialog();
            // ShowDialog returns a nullable bool that is true only when the user confirmed a file
            // name; false and null both skip saving.
            if (isDlgOpened == true)
            {
                if (volDlg.FileName.Length > 0)
                {
                    // OpenFile creates or overwrites the chosen file, and the using block closes
                    // the stream once the save finishes.
                    var fileStream = volDlg.OpenFile();
                    using (fileStream)
                    {
                        TextRange range = new TextRange(rtbOutput.Document.ContentStart, rtbOutput.Document.ContentEnd);
                        // The range spans the whole document and is saved as plain text, so the
                        // colors from GetColorFromType are not kept in the file.
                        range.Save(fileStream, DataFormats.Text);
                    }
                }
            }
        }

        public void PrintOutputWindow(string message, OutputType out_type)
        {
            // Null or empty messages are dropped, so no blank line is added for them.
            if (String.IsNullOrEmpty(message))
            {
                return;
            }
            if (!this.Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the message has been appended on the UI
                // thread; the callback returns null because DispatcherOperationCallback must
                // return an object.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        OutputParagraph.Inlines.Add(new Run(message) { Foreground = GetColorFromType(out_type) });
                        OutputParagraph.Inlines.Add(new LineBreak());
                        rtbOutput.ScrollToEnd();
                        rtbOutput.Focus();
                        return null;
                    }), null);
            }
            else
            {
                // Each message becomes one Run colored by its type, followed by a LineBreak; the
                // box is then scrolled to the end and given keyboard focus.
                OutputParagraph.Inlines.Add(new Run(message) { Foreground = GetColorFromType(out_type) });
                OutputParagraph.Inlines.Add(new LineBreak());
                rtbOutput.ScrollToEnd();
                rtbOutput.Focus();
            }
        }

        public static SolidColorBrush GetColorFromType(OutputType outtype)
        {
            switch (outtype)
            {
                case OutputType.Info:
                    return Brushes.Black;
                case OutputType.Warn:
                    return Brushes.DarkOrange;
                case OutputType.Error:
                    return Brushes.Red;
                default:
                    // Only Info, Warn and Error have colors; any other value makes this throw
                    // instead of falling back to a default brush.
                    throw new Exception("Invalid output type:  " + outtype);
            }
        }

        private void RibbonWindowClosing(object sender, CancelEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            // Hiding and cancelling keeps the window and its text alive, so later calls to
            // PrintOutputWindow still have a target.
            e.Cancel = true;
        }
    }
}
