/*
 * Implements the popup contract around one ToneTAS5548GUI window. ShowPopUp creates that window
 * when it is missing or not loaded, wires its Closed event, then sets it up for the named instance
 * and brings it to the front. Apply and ClosePopUp act on the same window, and its closing raises
 * PopupClosing with a fixed tag.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    class ToneAccess : IPopUp4
    {
        public event PopupClosing4Handler PopupClosing;

        public event ComponentChanged4Handler ComponentChanged;

        public event Error4Handler Error;

        public event ChangesApplied4Handler ChangesApplied;

        public event RunConfig4Handler RunConfig;

        public event OpenPopup4Handler OpenPopup;

        public ToneTAS5548GUI FormMain;

        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            // The ComponentChanged and ChangesApplied delegates are read only here, when the
            // window is created, so handlers added later do not reach an existing window.
            if (FormMain == null || FormMain.IsLoaded == false)
            {
                FormMain = new ToneTAS5548GUI(instanceName, pAccess, this, ComponentChanged,ChangesApplied);
                FormMain.Closed += new EventHandler(FormMainClosed);
            }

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
                    // The local copy keeps the deferred apply tied to this window even if FormMain
                    // is replaced before it loads.
                    ToneTAS5548GUI form = FormMain;
                    RoutedEventHandler onLoaded = null;
                    onLoaded = (s, e) =>
                    {
                        // Unsubscribing first makes the apply run once, even if Loaded fires
                        // again.
                        form.Loaded -= onLoaded;
                        form.ApplyHelper();
                    };
                    form.Loaded += onLoaded;
                }
            }
        }

        /// <summary>
        /// Does nothing, and no window is created.
        /// </summary>
        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
        }

        public void ClosePopUp()
        {
            if (FormMain != null) FormMain.Close();
        }

        void FormMainClosed(object sender, EventArgs e)
        {
            if (PopupClosing != null)
            {
                PopupClosing(this, "ToneNone");
            }
        }
    }
}
