using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// What the console offers its tabs and popups: calls to a tab by name, error output, and the
    /// run of a configuration file (implemented by ControlConsoleSetup).
    /// </summary>
    public interface ITabCallSupport
    {
        bool SendCallToTab(string tabName, string call, ref object value);
        void DisplayError(string error);
        void ExecuteFile(string file);
    }

    public delegate void PopupClosingHandler(IPopUp3 sender, string data);
    public delegate void ComponentChangedHandler(IPopUp3 sender, string data);
    public delegate void ErrorHandler(IPopUp3 sender, string data);
    public delegate void ChangesAppliedHandler(IPopUp3 sender, string data);
    public delegate void RunConfigHandler(IPopUp3 sender, string targetType, string file);
    public delegate void OpenPopupHandler(IPopUp3 sender, string gui, string instanceName, IPropertyAccess pAccess);

    /// <summary>
    /// A console popup that talks to the board itself, through the I2C interface it is given.
    /// </summary>
    public interface IPopUp3
    {
        event PopupClosingHandler PopupClosing;
        event ComponentChangedHandler ComponentChanged;
        event ErrorHandler Error;
        event ChangesAppliedHandler ChangesApplied;
        event RunConfigHandler RunConfig;
        event OpenPopupHandler OpenPopup;

        void ShowPopUp(string instanceName, IPropertyAccess pAccess, II2C i2c, IApplicationHelper ihelper);
        void SilentPopUp(string instanceName, IPropertyAccess pAccess, II2C i2c, IApplicationHelper ihelper);
        void Apply();
        void ClosePopUp();
    }

    public delegate void PopupClosing4Handler(IPopUp4 sender, string data);
    public delegate void ComponentChanged4Handler(IPopUp4 sender, string data);
    public delegate void Error4Handler(IPopUp4 sender, string data);
    public delegate void ChangesApplied4Handler(IPopUp4 sender, string data);
    public delegate void RunConfig4Handler(IPopUp4 sender, string targetType, string file);
    public delegate void OpenPopup4Handler(IPopUp4 sender, string gui, string instanceName, IPropertyAccess pAccess);

    /// <summary>
    /// A console popup that works through the property access only.
    /// </summary>
    public interface IPopUp4
    {
        event PopupClosing4Handler PopupClosing;
        event ComponentChanged4Handler ComponentChanged;
        event Error4Handler Error;
        event ChangesApplied4Handler ChangesApplied;
        event RunConfig4Handler RunConfig;
        event OpenPopup4Handler OpenPopup;

        void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper);
        void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper);
        void Apply();
        void ClosePopUp();
    }

    /// <summary>
    /// A tab of the console, loaded from its DLL by ControlConsoleTabInfo.
    /// </summary>
    public interface IUserTabControl
    {
        string InstanceName { get; }

        bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess);
        string[] GetMenuItems();
        void MenuItemCall(string menuItemName);
        void TabCall(string call, ref object value);
        bool CanConnect(ref string error);
        void OnTabsLoaded();
        void OnConnectionChanged(string mode, bool isConnected);
        void OnConnectionCompleted();
    }

    /// <summary>
    /// A tab that opens the popups of its process-flow blocks.
    /// </summary>
    public interface IProcessFlowTabControl
    {
        void OpenGui(string component, string gui);
        void OpenGuiSilent(string component, string gui);
        void Apply(string gui);
        void CloseGuis();
    }
}
