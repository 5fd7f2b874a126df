using System.Windows;

namespace ControlConsole
{
    /// <summary>
    /// Starts the console: the main window loads its target and setup behind the splash screen,
    /// then shows itself; closing it ends the program.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new ControlConsoleGUI();
            this.MainWindow = window;
            window.Start(e.Args);
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();
        }
    }
}
