/*
 * Connects the host's popup interfaces to the DRC form: Register stores the component name,
 * property access and parent form, and ShowPopUpForm later passes the first two to a new
 * DRCGuiForm, links the form back through DLLObj and shows it modally.
 */
using System;
using System.Windows.Forms;

using CalteZa.Gde;
using System.Runtime.InteropServices;

namespace DRCGUI
{
	public class GDEPlugIn : IPopUp,IPopUp2
    { 
        public string ComponentName;               
	    IPropertyAccess propAccess;
    
        public string Str;
        public DRCGuiForm FrmMain = null;
        public Form FrmParent;
        
        public void Register(string cName, IPropertyAccess pAccess, System.Windows.Forms.Form parentForm)
        {
            ComponentName = cName;
            propAccess = pAccess;
            FrmParent = parentForm;
        }

        public void ShowPopUp()
        {
            // ShowPopUpForm does not use its argument.
            ShowPopUpForm("empty");
        }

        /// <summary>
        /// Creates the DRC form and shows it modally.
        /// </summary>
        /// <param name="gdeProcessID">Process ID of the executable</param> 
        /// <returns>returns the form that was shown</returns>
         

        public Form ShowPopUpForm(string gdeProcessID)
        {
            // Register must have run first, or the name and property access passed here are null.
            FrmMain = new DRCGuiForm(ComponentName, propAccess, null, null, null);
            FrmMain.DLLObj = this;
            // Blocks until the form closes, so the form returned is already closed.
            FrmMain.ShowDialog();
            return FrmMain;

        }

		/// <summary>
		/// The Windows kernel32 CloseHandle; nothing in this file calls it.
		/// </summary>
		[DllImport("kernel32.dll")]
		public static extern int CloseHandle(IntPtr hObject);
   }
}
