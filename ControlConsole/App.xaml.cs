using System.Windows;

namespace ControlConsole
{
    /// <summary>
    /// Starts the console: the main window shows itself, then loads its target and setup behind
    /// the splash screen; closing it ends the program.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new ControlConsoleGUI();
            this.MainWindow = window;
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            // Shown before its setup's tabs are created: a tab may make it the owner of its windows.
            window.Show();
            window.Start(e.Args);
        }
    }
}
