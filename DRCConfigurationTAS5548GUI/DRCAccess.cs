/*
 * Adapts the DRC settings window to the host's IPopUp4 contract. FormMain is reused while it is
 * loaded and otherwise recreated with the caller's property access and the host's handlers. Each
 * show reloads it for the requested instance. Closing the window, directly or through ClosePopUp,
 * is reported back through PopupClosing.
 */
using System;
using System.Windows;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Class passed to the UI to handle the DRC configuration popup
    /// </summary>
    internal class DRCAccess : IPopUp4
    {
        public DRCConfigurationTAS5548GUI FormMain = null;
        public event PopupClosing4Handler PopupClosing;
        public event ComponentChanged4Handler ComponentChanged;
        public event Error4Handler Error; //NOT USED
        public event ChangesApplied4Handler ChangesApplied;
        public event RunConfig4Handler RunConfig; //NOT USED
        public event OpenPopup4Handler OpenPopup;

        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            // A window that is not loaded, such as one that has already closed, is replaced by a
            // new one rather than shown again.
            if (FormMain == null || !FormMain.IsLoaded)
            {
                // The handlers subscribed at this moment are passed in; delegates are immutable,
                // so later subscriptions to ComponentChanged or ChangesApplied are not seen by
                // this window.
                FormMain = new DRCConfigurationTAS5548GUI(pAccess, this, ComponentChanged, ChangesApplied);
                FormMain.Closed += FormMainClosed;
            }
            // Reloading on every show lets one window switch to a different instance.
            FormMain.DRCCfgReload(instanceName);
            FormMain.Show();
            FormMain.Activate();
        }

        public void Apply()
        {
            if (FormMain != null)
            {
                // Applies at once when the window is loaded; otherwise applies when it finishes
                // loading. If it never loads, nothing is applied.
                if(FormMain.IsLoaded)
                    FormMain.ApplyHelper();
                else
                {
                    DRCConfigurationTAS5548GUI form = FormMain;
                    // The handler is declared first so the lambda can remove itself and run only
                    // once; the local form keeps it bound to this window even if FormMain is
                    // replaced.
                    RoutedEventHandler onLoaded = null;
                    onLoaded = (s, e) =>
                    {
                        form.Loaded -= onLoaded;
                        form.ApplyHelper();
                    };
                    form.Loaded += onLoaded;
                }
            }
        }

        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            throw new System.NotSupportedException();
        }

        public void ClosePopUp()
        {
            if (FormMain != null)
            {
                FormMain.Close();
            }
        }

        private void FormMainClosed(object sender, System.EventArgs e)
        {
            // The same "DRCNone" argument is passed whichever instance was shown.
            if (PopupClosing != null)
                PopupClosing(this, "DRCNone");
        }
    }
}
