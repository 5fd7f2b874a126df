using System;
using System.Windows;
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
		/// If the first ApplyHelper throws, this retries once: at once if the window is loaded,
		/// and otherwise when it finishes loading. A second failure propagates.
		/// </summary>
		public void Apply()
		{
			if (FormMain != null)
			{
                bool success = true;
                
                try
                {
                    FormMain.ApplyHelper(false);
                }
                catch (Exception)
                {
                    SDS_Debug.Print("Did not apply Biquad GUI on first try...");
                    success = false;
                }
                if((!success) )
				{
					if (FormMain.IsLoaded)
					{
                        FormMain.ApplyHelper(false);
					}
					else
					{
						BiquadTab form = FormMain;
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
