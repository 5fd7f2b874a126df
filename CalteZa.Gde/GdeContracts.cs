using System.Windows.Forms;

namespace CalteZa.Gde
{
    /// <summary>
    /// Marker for the resource manager a host hands to its process-flow controllers.
    /// </summary>
    public interface IResourceManager
    {
    }

    /// <summary>
    /// A process-flow controller: turns the property changes of the components it serves into
    /// writes on the device (loaded from its DLL by ProcessFlowControllerManager).
    /// </summary>
    public interface IProcessFlowController
    {
        void RegisterPropertyAccess(IPropertyAccess prop);
        void RegisterResourceManager(IResourceManager res);
        void OnPropertyChanged(string component, string property, string value, bool runMode);
    }

    /// <summary>
    /// A controller that can write a whole component at once.
    /// </summary>
    public interface IProcessFlowController2 : IProcessFlowController
    {
        void UpdateComponent(string component, bool runMode);
    }

    /// <summary>
    /// A controller that can tell the register value a property value becomes.
    /// </summary>
    public interface IProcessFlowController3 : IProcessFlowController2
    {
        string GetHexValue(string component, string property, string value);
    }

    /// <summary>
    /// A popup plug-in of the graphical design host: registered for one component, then shown.
    /// </summary>
    public interface IPopUp
    {
        void Register(string componentName, IPropertyAccess propAccess, Form parent);
        void ShowPopUp();
    }

    /// <summary>
    /// A popup that returns its form, for hosts that manage the window themselves.
    /// </summary>
    public interface IPopUp2
    {
        Form ShowPopUpForm(string gdeProcessID);
    }
}
