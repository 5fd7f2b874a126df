/*
 * Runs a configuration script when the "Input" property changes in run mode, picking the script
 * file from the new value and the primary setup's folder.
 */
using System.IO;

using CalteZa.Gde;


namespace ControlConsole
{
    public class PfcPCM5142ConfigControl_TI_v1 : CalteZa.Gde.IProcessFlowController
    {
        #region IProcessFlowController Interface

        /// <summary>
        /// Holds the property access given to RegisterPropertyAccess; each registration replaces
        /// the previous one.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess pAccess;
        public void RegisterPropertyAccess(CalteZa.Gde.IPropertyAccess prop)
        {
            this.pAccess = prop;
        }



        public void RegisterResourceManager(CalteZa.Gde.IResourceManager res)
        {
        }
        /// <summary>
        /// Changes made outside run mode, or to any property other than "Input", return without
        /// doing anything.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            if (!runMode)
                return;

            if (property != "Input")
                return;


            // Scripts are looked up in the setup directory joined with the setup's folder name.
            string FilePath = Path.Combine(ControlConsoleGUI.MainForm.PrimarySetup.DemoGUISetupDir, ControlConsoleGUI.MainForm.PrimarySetup.FolderName);

            string FileName;

            // Only these three exact, case-sensitive strings run a script; any other value, such
            // as "usb", falls to default and nothing runs.
            switch (value)
            {
                case "USB":
                    FileName = Path.Combine(FilePath, "Select-USB.cfg");
                    // When no connection helper exists, the script is skipped without any error.
                    if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                        ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(FileName);
                    break;

                case "SPDIF OPT":
                    FileName = Path.Combine(FilePath, "Select-Optical.cfg");
                    if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                        ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(FileName);
                    break;

                case "SPDIF COAX":
                    FileName = Path.Combine(FilePath, "Select-Coax.cfg");
                    if (ControlConsoleGUI.MainForm.ConnectionHelper != null)
                        ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(FileName);
                    break;

                default:
                    break; 
            }

        }


        #endregion
    }

}
