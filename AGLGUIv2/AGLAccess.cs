using System;
using CalteZa.Common;
using CalteZa.Gde;
using System.Windows;
using System.Windows.Controls;
using System.Threading;

namespace ControlConsole
{
    class AGLAccess:IPopUp4
    {
        /// <summary>
        /// Occurs when popup is closing.
        /// </summary>
        public event PopupClosing4Handler PopupClosing;

        /// <summary>
        /// Occurs when component has changed.
        /// </summary>
        public event ComponentChanged4Handler ComponentChanged;

        /// <summary>
        /// Occurs when popup displays an error.
        /// </summary>
        public event Error4Handler Error;

        /// <summary>
        /// Occurs when popup applies changes.
        /// </summary>
        public event ChangesApplied4Handler ChangesApplied;

        /// <summary>
        /// Occurs when popup invokes component run config (SCons).
        /// </summary>
        public event RunConfig4Handler RunConfig;

        /// <summary>
        /// Occurs when a popup has to appear for another component any reason(conflict resolution, etc..).
        /// </summary>
        public event OpenPopup4Handler OpenPopup;

        public AGLGUIv2 FormMain;

        /// <summary>
        /// Provides the AGL popup Window for display using IPopUp interface.
        /// </summary>
        /// <param name="instanceName">The instance to be handled by IPopUp interface.</param>
        /// <param name="pAccess">Passes IPropertyAccess interface object by reference.</param>
        /// <param name="ihelper">Passes IApplicationHelper interface object by reference.</param>
        /// <returns>None</returns>
        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            // A window that has been closed cannot be shown again, so a closed or never created
            // form is replaced with a new one wired to the current property access and event
            // handlers.
            if (FormMain == null || !FormMain.IsLoaded)
            {
                FormMain = new AGLGUIv2(pAccess, this, this.ComponentChanged, this.ChangesApplied, this.OpenPopup, this.Error);
                // The Closed subscription is attached only to a newly created form, so an existing
                // form never gets a second handler and PopupClosing is raised once per close.
                FormMain.Closed += new EventHandler(FormMainClosed);
            }

            // The instance is reloaded before Show so the window never displays the previous
            // instance's values.
            FormMain.AGLReload(instanceName);
            FormMain.Show();
            FormMain.Activate();
            // Column widths are set after Show and Activate, once the window is on screen.
            FormMain.SetColumnWidth();
        }

        /// <summary>
        /// Provides the Popup Window for silent mode situation. Handled by IPopUp Interface. 
        /// Silent mode is where GUI applications are not available for user as an option like 
        /// when GUI data is written in to the Spread sheet.
        /// </summary>
        /// <param name="instanceName">The instance Name.</param>
        /// <param name="pAccess">Passes IPropertyAccess interface object by reference.</param>
        /// <param name="ihelper">Passes IApplicationHelper interface object by reference.</param>
        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
        }

        public void Apply()
        {
            if (FormMain != null)
            {
                // Applies at once when the window is loaded; otherwise applies when it finishes
                // loading. If it never loads, nothing is applied.
                if (FormMain.IsLoaded)
                {
                    FormMain.ApplyHelper(false);
                }
                else
                {
                    AGLGUIv2 form = FormMain;
                    RoutedEventHandler onLoaded = null;
                    onLoaded = (s, e) =>
                    {
                        form.Loaded -= onLoaded;
                        form.ApplyHelper(false);
                    };
                    form.Loaded += onLoaded;
                }
            }
        }

        /// <summary>
        /// Provides support for closing popup in IPopUP interface.
        /// </summary>
        /// <returns>None</returns>
        public void ClosePopUp()
        {
            if (FormMain != null)
            {
                FormMain.Close();
            }
        }

        /// <summary>
        /// Raised for every close of the form, whether the user or ClosePopUp closed it.
        /// </summary>
        private void FormMainClosed(object sender, EventArgs e)
        {
            if (PopupClosing != null)
            {
                PopupClosing(this, "AGLNone");
            }
        }

    }

}
