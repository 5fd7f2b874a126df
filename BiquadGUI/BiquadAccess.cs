using System;
using System.Threading;
using CalteZa.Common;
using CalteZa.Gde;


namespace ControlConsole
{
	/// <summary>
	/// Owns a single BiquadTab window. Every entry point rebuilds it when it is null or no longer
	/// loaded, so a closed window is never reused.
	/// </summary>
	class BiquadAccess : IPopUp4
	{
		public BiquadTab FormMain;

		#region Events
		public event PopupClosing4Handler PopupClosing;
		public event ComponentChanged4Handler ComponentChanged;
		public event Error4Handler Error;
		public event ChangesApplied4Handler ChangesApplied;
		public event RunConfig4Handler RunConfig;
		public event OpenPopup4Handler OpenPopup;
		#endregion Events

		public void ShowPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
		{
			//since this can be the first time coming into popup, re-instantiate FormMain
			if (FormMain == null || !FormMain.IsLoaded)
			{
				FormMain = new BiquadTab(instanceName, pAccess, this, ComponentChanged, ChangesApplied, Error);
				FormMain.Closed += FormMainClosed;
			}
			FormMain.BiquadReload(instanceName);
			FormMain.Show();
            FormMain.Activate();
			FormMain.SetColumnWidth();
            
		}

		/// <summary>
		/// Like ShowPopUp, but it only creates and reloads the window and never shows it.
		/// </summary>
		public void SilentPopUp(string instanceName, IPropertyAccess pAccess, IApplicationHelper ihelper)
		{
			//since this can be the first time coming into popup, re-instantiate FormMain
			if (FormMain == null || !FormMain.IsLoaded)
			{
				FormMain = new BiquadTab(instanceName, pAccess, this, ComponentChanged, ChangesApplied, Error);
				FormMain.Closed += FormMainClosed;
			}
			FormMain.BiquadReload(instanceName);
		}

		/// <summary>
		/// If the first ApplyHelper throws, this waits up to 30 one-second polls for the window to
		/// load. It then retries once if the window is loaded, and otherwise rethrows the first
		/// error. A second failure propagates to the caller.
		/// </summary>
		public void Apply()
		{
			if (FormMain != null)
			{
                bool success = true;
                Exception firstError = null;
                
                try
                {
                    FormMain.ApplyHelper(false);
                }
                catch (Exception ex)
                {
                    SDS_Debug.Print("Did not apply Biquad GUI on first try...");
                    firstError = ex;
                    success = false;
                }
                if((!success) )
				{
					for (int i = 0; i < 30; i++)
					{
						if (!FormMain.IsLoaded)
							Thread.Sleep(1000);
					}
					if (FormMain.IsLoaded)
					{
                        FormMain.ApplyHelper(false);
					}
					else
					{
						throw firstError;
					}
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

        #region PopUp Callbacks

        /// <summary>
        /// Fires on every close, including closes from ClosePopUp.
        /// </summary>
        private void FormMainClosed(Object sender, EventArgs e)
        {
            if (PopupClosing != null)
                PopupClosing(this, "BQNone");
        }
        #endregion PopUp Callbacks
    }

}
