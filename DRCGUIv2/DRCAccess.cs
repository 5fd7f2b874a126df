/*
 * Hosts one DRCGUIv2 window behind the IPopUp4 interface. ShowPopUp reuses the window while it is
 * loaded and otherwise builds a new one, then reloads it for the given instance name and brings it
 * forward. Apply hands off to the window's ApplyHelper, and closing the window raises
 * PopupClosing.
 */
using System;
using CalteZa.Gde;

namespace ControlConsole
{
    class DRCAccess : IPopUp4
    {
        public event PopupClosing4Handler PopupClosing;
        public event ComponentChanged4Handler ComponentChanged;
        public event Error4Handler Error;
        public event ChangesApplied4Handler ChangesApplied;
        public event RunConfig4Handler RunConfig;
        public event OpenPopup4Handler OpenPopup;
        public DRCGUIv2 FormMain;
        public void ShowPopUp(string instanceName, CalteZa.Gde.IPropertyAccess pAccess, CalteZa.Common.IApplicationHelper ihelper)
        {
            if (FormMain == null || !FormMain.IsLoaded)
            {
                // The window gets the handlers that are subscribed to these events right now;
                // handlers added later do not reach this window.
                FormMain = new DRCGUIv2(pAccess, this, ComponentChanged, ChangesApplied, OpenPopup, Error);
                // A window that has closed is no longer loaded, so the next ShowPopUp builds a
                // fresh one and hooks it here.
                FormMain.Closed += new EventHandler(FormMainClosed);
            }
            FormMain.DRCReload(instanceName);
            FormMain.Show();
            FormMain.Activate();
            FormMain.SetColumnWidth();
        }

        public void SilentPopUp(string instanceName, CalteZa.Gde.IPropertyAccess pAccess, CalteZa.Common.IApplicationHelper ihelper)
        {
        }
        public void Apply()
        {
            if (FormMain != null)
            {
                // Applies at once when the window is loaded; otherwise applies when it finishes
                // loading. If it never loads, nothing is applied.
                if (FormMain.IsLoaded == true)
                {
                    FormMain.ApplyHelper(false);
                }
                else
                {
                    DRCGUIv2 form = FormMain;
                    // The handler starts as null so the lambda can refer to itself and
                    // unsubscribe. Without that, ApplyHelper would run again on every later Loaded
                    // event.
                    System.Windows.RoutedEventHandler onLoaded = null;
                    onLoaded = (s, e) =>
                    {
                        form.Loaded -= onLoaded;
                        form.ApplyHelper(false);
                    };
                    form.Loaded += onLoaded;
                }
            }
        }
        public void ClosePopUp()
        {
            if (FormMain != null)
            {
                FormMain.Close();
            }
        }
       
        /// <summary>
        /// Tells the host that the popup has closed, passing "DRCNone" as the argument.
        /// </summary>
        private void FormMainClosed(object sender, EventArgs e)
        {
            if (PopupClosing != null)
            {
                PopupClosing(this, "DRCNone");
            }
        }
    }
}
