/*
 * A WPF wait window that lets callers reach its busy indicator and keep the window above other
 * windows.
 */
using System.Windows;
using System.Windows.Controls;

namespace ControlConsole
{
    public partial class WaitScreen : Window
    {
        public Syncfusion.Windows.Tools.Controls.BusyIndicator LoadBI
        {
            get { return busyIndicator; }
            set { busyIndicator = value; }
        }

        /// <summary>
        /// Forwards to the window's own Topmost property.
        /// </summary>
        public bool TopMost
        {
            get { return Topmost; }
            set { Topmost = value; }
        }

        public WaitScreen()
        {
            InitializeComponent();
        }
    }
}
