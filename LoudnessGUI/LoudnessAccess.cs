/*
 * Keeps one LoudnessGUI window in FormMain, creating it on demand and handing it the host's
 * current event handlers, so that the host can drive the loudness editor through IPopUp4.
 * ShowPopUp builds a new window whenever none exists or the stored one is not loaded, then selects
 * the requested instance and brings the window to the front. Apply and ClosePopUp act on that same
 * window, and the window's Closed event is passed on to the host as PopupClosing.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;
using System.Windows;

namespace ControlConsole
{
    class LoudnessAccess : IPopUp4
    {
        public LoudnessGUI FormMain;

        public event PopupClosing4Handler PopupClosing;
        public event ComponentChanged4Handler ComponentChanged;
        public event Error4Handler Error;
        public event ChangesApplied4Handler ChangesApplied;
        public event RunConfig4Handler RunConfig;
        public event OpenPopup4Handler OpenPopup;

        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            if (FormMain == null || !FormMain.IsLoaded)
            {
                // The event delegates are passed by value as they stand now, so handlers the host
                // subscribes after this window is built never reach it.
                FormMain = new LoudnessGUI(instanceName, pAccess, this, ComponentChanged, ChangesApplied, OpenPopup);
                FormMain.Closed += FormMainClosed;
            }

            // For a freshly built window the selector is still empty until its Loaded handler
            // fills it, so this does nothing and the window opens on the instanceName given to the
            // constructor.
            FormMain.NewComponentSetup(instanceName);
            FormMain.Show();
            FormMain.Activate();
        }

        public void Apply()
        {
            if (FormMain != null)
            {
                // Applies at once when the window is loaded; otherwise applies when it finishes
                // loading. If it never loads, nothing is applied.
                if (FormMain.IsLoaded)
                {
                    FormMain.ApplyHelper();
                }
                else
                {
                    LoudnessGUI form = FormMain;
                    RoutedEventHandler onLoaded = null;
                    // onLoaded starts as null so the lambda can refer to itself and unsubscribe,
                    // which makes the deferred apply run at most once.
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
            throw new NotSupportedException();
        }

        public void ClosePopUp()
        {
            if (FormMain != null)
            {
                FormMain.Close();
            }
        }

        private void FormMainClosed(object sender, EventArgs e)
        {
            if (PopupClosing != null)
            {
                // The host always receives the fixed text "LoudnessNone" here, never the instance
                // that was being edited.
                PopupClosing(this, "LoudnessNone");
            }
        }
    }
}
