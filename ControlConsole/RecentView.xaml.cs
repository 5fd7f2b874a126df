using System.Windows.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Lists the recent setup files of the MRUData it is given as DataContext.
    /// </summary>
    public partial class RecentView : UserControl
    {
        public RecentView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The recent files shown.
        /// </summary>
        public MRUData File
        {
            get { return this.DataContext as MRUData; }
        }
    }
}
