/*
 * Connects the DRC settings window to the ControlConsole pop-up interface. ShowPopUp keeps at most
 * one live DRCGuiForm in FrmMain. It builds a new form only when none exists or the old one was
 * disposed, and otherwise reuses the open one. When that form closes, the class raises
 * PopupClosing. Silent use and Apply are not supported.
 */
using System;
using ControlConsole;
using System.Windows.Forms;
using CalteZa.Common;
using CalteZa.Gde;
using Syncfusion.Windows.Forms;

namespace DRCGUI
{
    /// <summary>
    /// Implements the interface to GDE
    /// </summary>
    class DRCGUIAccess : ControlConsole.IPopUp4
    {
        public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            // A closed form is disposed and cannot be shown again, so it is replaced. Passing the
            // event fields here hands the form the handlers subscribed at this moment, since
            // delegates are immutable.
            if((FrmMain == null) || (FrmMain.IsDisposed))
            {
                FrmMain = new DRCGuiForm(instanceName, pAccess, this, ComponentChanged, ChangesApplied);
                FrmMain.DLLObj = new GDEPlugIn();
                
                // This subscription is made only for a new form, so the handler is attached once
                // per form and FormMainClosed runs once per window closing.
                FrmMain.Closed += new System.EventHandler(this.FormMainClosed);
            }

            // Runs on every call, so a second ShowPopUp with another instance name retargets the
            // window that is already open.
            FrmMain.SetComponentAndTab(instanceName);
            FrmMain.Show();
            FrmMain.Activate();
            FrmMain.BringToFront();
        }

        #region IPopUp4 Members

        #region GDE Event

        public event ControlConsole.PopupClosing4Handler PopupClosing;

        public event ControlConsole.ComponentChanged4Handler ComponentChanged;

        public event ControlConsole.Error4Handler Error;

        public event ControlConsole.ChangesApplied4Handler ChangesApplied;

        public event ControlConsole.RunConfig4Handler RunConfig;

        public event ControlConsole.OpenPopup4Handler OpenPopup;

        #endregion

        public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
        {
            throw new NotSupportedException();
        }

         public void Apply()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Closing the form leads, through the Closed subscription, to FormMainClosed and the
        /// PopupClosing event.
        /// </summary>
        public void ClosePopUp()
        {
            if (FrmMain != null) FrmMain.Close();
        }
        #endregion

        public DRCGuiForm FrmMain;

        /// <summary>
        /// The fixed "DRCNone" argument goes to PopupClosing subscribers. Nothing is raised when no
        /// one subscribed.
        /// </summary>
        private void FormMainClosed(object sender, System.EventArgs e)
        {
            if(PopupClosing != null)
            {
                PopupClosing(this, "DRCNone");
            }
        }
    }
}
