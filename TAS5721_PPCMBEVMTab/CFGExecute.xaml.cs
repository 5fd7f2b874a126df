using System.IO;
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Lists the command files of one chip of the EVM (the files named chip*.cfg in the tab's
    /// folder, e.g. PCM9211_Usb.cfg) and runs the chosen one on the board through the console's
    /// connection, as the EVM controller runs them.
    /// </summary>
    public partial class CFGExecute : RibbonWindow
    {
        private string directory;

        public CFGExecute(string dir, string chip)
        {
            InitializeComponent();
            directory = dir;
            Title = string.Format("{0} Configuration", chip);

            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, chip + "*.cfg"))
                {
                    lbFiles.Items.Add(Path.GetFileName(file));
                }
            }
        }

        private void LbFilesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            btnExecute.IsEnabled = lbFiles.SelectedItem != null;
        }

        private void BtnExecuteClick(object sender, RoutedEventArgs e)
        {
            if (lbFiles.SelectedItem == null)
                return;

            ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(Path.Combine(directory, lbFiles.SelectedItem.ToString()));
        }

        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
