namespace CalteZa.Common
{
    /// <summary>
    /// The console's folders and names, handed to the popups (ControlConsoleHelper implements it by
    /// relaying to ControlConsoleStaticHelper).
    /// </summary>
    public interface IApplicationHelper
    {
        string ProjectName { get; }

        string GetMyDocumentsProject();

        string GetInstallDirectory();

        string GetStartMenuProject();

        string GetRegistryProject();

        string GetAppDataProject();
    }
}
