/*
 * Hosts the level meter window behind the IPopUp4 popup interface. ShowPopUp keeps one
 * LevelMeterGUI in MainForm and reuses it while it is loaded. When that window closes, by
 * ClosePopUp or by the user, PopupClosing is raised. Apply and SilentPopUp throw
 * NotSupportedException.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
     class LevelMeterAccess : IPopUp4
    {
        public event PopupClosing4Handler PopupClosing;
        public event ComponentChanged4Handler ComponentChanged;
        public event Error4Handler Error;
        public event ChangesApplied4Handler ChangesApplied;
        public event RunConfig4Handler RunConfig;
        public event OpenPopup4Handler OpenPopup;

        /// <summary>
        /// Stays null until the first ShowPopUp, and keeps the last window after it closes.
        /// </summary>
        public LevelMeterGUI MainForm = null;

        #region IPopUp4 Members

        /// <summary>
        /// Show the user specific control form
        /// </summary>
        /// <param name="instanceName"></param>
        /// <param name="pAccess"></param>
        /// <param name="ihelper"></param>
        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            // A closed WPF window cannot be shown again, so once IsLoaded is false a fresh window
            // replaces it.
            if (MainForm == null || !MainForm.IsLoaded)
            {
                MainForm = new LevelMeterGUI(instanceName, pAccess);
                // Each new window gets the handler once, so each close raises PopupClosing once.
                MainForm.Closed += FormMainClosed;
            }
            
            MainForm.Show();
            // Activate brings an already open window to the front instead of only keeping it
            // visible.
            MainForm.Activate();

        }

        public void Apply()
        {
            throw new NotSupportedException();
        }

        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            throw new NotSupportedException();
        }

         /// <summary>
        /// close popup
        /// </summary>
         public void ClosePopUp()
         {
             // Before the first ShowPopUp there is no window, so this does nothing.
             if (MainForm != null)
             {
                 MainForm.Close();
             }
         }

         /// <summary>
         /// called when the close button is called
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
         private void FormMainClosed(object sender, EventArgs e)
         {
             if (PopupClosing != null)
             {
                 PopupClosing(this, "LMNone");
             }
         }
         #endregion

    }
}
