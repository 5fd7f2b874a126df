/*
 * Mixer popup that hides instead of closing.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for EightChannelMixerWindow.xaml
    /// </summary>
    public partial class EightChannelMixerWindow : RibbonWindow
    {
        public EightChannelMixerWindow()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Cancelling the close and hiding keeps this instance reusable for a later Show.
		/// </summary>
		private void RibbonWindowClosing(object sender, CancelEventArgs e)
		{
            this.Visibility = Visibility.Hidden;
		    e.Cancel = true;
		}

        /// <summary>
        /// Close runs RibbonWindowClosing when that handler is attached, so this button hides the
        /// window.
        /// </summary>
        private void BtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
