/*
 * Splash window whose Closing handler blocks the closing thread for half a second before the
 * window goes away.
 */
using System.Windows;
using System.Threading;
using System.ComponentModel;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            this.InitializeComponent();
            Closing += SplashScreenClosing;
        }

        void SplashScreenClosing(object sender, CancelEventArgs e)
        {
            Thread.Sleep(500);
        }
    }
}
