using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using CalteZa.Common;

namespace ControlConsole
{
    // This external API is here for the use of external .NET applications
    // - e.g. the packager application.
    // The inner workings of this class must not use any internal classes
    
    public sealed class ControlConsoleStaticHelper
    {
        #region Properties

        public static string ProjectName
        {
            get
            {
                string ProjectName = string.Format("PurePath Console {0}", Version);
                return ProjectName;
            }
        }

        public static string Version
        {
            get
            {   
                var assembly = Assembly.GetAssembly(typeof (ControlConsoleStaticHelper));
                var version = assembly.GetName().Version;
                // Only major and minor are used, so the name and registry key stay the same across
                // builds and revisions of one minor release.
                string sVersion = version.Major + "." + version.Minor;
                return String.Format("{0}", sVersion);
            }
        }

        public static string FullVersion
        {
            get
            {
                var assembly = Assembly.GetAssembly(typeof(ControlConsoleStaticHelper));
                var version = assembly.GetName().Version;
                var sVersion = version.Major + "." + version.Minor + "." + version.Revision;
                return String.Format("{0}",sVersion);
                
            }
        }

        #endregion

        #region Functions

        public static string GetMyDocumentsProject()
        {
            string regPath = @"SOFTWARE\CalteZa Inc\" + ProjectName;
            var regKey = Registry.LocalMachine.OpenSubKey(regPath);
            // The plain key is tried first, so when both views exist the non-Wow6432Node one
            // always wins.
            if (regKey == null) // maybe it is 64bit
            {
                string regPath64 = @"SOFTWARE\Wow6432Node\CalteZa Inc\" + ProjectName;
                regKey = Registry.LocalMachine.OpenSubKey(regPath64);
            }
            if (regKey != null)
            {
                // A key without this value gives the same empty result as no key at all.
                object key = regKey.GetValue("AppData Directory");
                if (key != null)
                {
                    // The product folder sits two levels under the stored root, e.g.
                    // D:\Data\CalteZa Inc\PurePath Console 4.2.
                    return Path.Combine(key.ToString(), "CalteZa Inc", ProjectName);
                }
            }
            // An empty string means "not found"; callers should test for it rather than for null.
            return "";
        }

        public static string GetInstallDirectory()
        {
            var assembly = Assembly.GetAssembly(typeof (ControlConsoleStaticHelper));
            // CodeBase is a file URI; its local path, such as C:\Program Files\App\x.dll, gives
            // the folder that is returned.
            return Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
        }

        public static string GetStartMenuProject()
        {
            // This throws when ALLUSERSPROFILE is unset, since Path.Combine rejects null.
            return Path.Combine(Path.Combine(Environment.GetEnvironmentVariable("ALLUSERSPROFILE"), "Start Menu\\Programs\\CalteZa Inc"), ProjectName);
        }

        public static string GetRegistryProject()
        {
            string regPath = @"SOFTWARE\CalteZa Inc\" + ProjectName;
            var regKey = Registry.LocalMachine.OpenSubKey(regPath);
            if (regKey == null) // maybe it is 64bit
            {
                string regPath64 = @"SOFTWARE\Wow6432Node\CalteZa Inc\" + ProjectName;
                regKey = Registry.LocalMachine.OpenSubKey(regPath64);
                // The returned path names whichever view was found, so callers can reopen the same
                // key.
                if (regKey != null)
                    return String.Format(@"SOFTWARE\Wow6432Node\CalteZa Inc\{0}", ProjectName);
            }
            else
                return String.Format(@"SOFTWARE\CalteZa Inc\{0}", ProjectName);

            return "";
        }

        public static string GetAppDataProject()
        {
            // An empty result from the registry fails Directory.Exists, so the install folder is
            // used whenever the data folder is unset or not yet created.
            if (Directory.Exists(GetMyDocumentsProject()))
                return GetMyDocumentsProject();
            
            return GetInstallDirectory();
        }

        #endregion
    }

    // This is the API used by all our .NET application
    public class ControlConsoleHelper : IApplicationHelper
    {
        #region Properties

        public string ProjectName
        {
            get
            {
                return ControlConsoleStaticHelper.ProjectName; // just relay the call
            }
        }

        #endregion

        #region Functions

        public string GetMyDocumentsProject()
        {
            return ControlConsoleStaticHelper.GetMyDocumentsProject();  // just relay the call
        }

        public string GetInstallDirectory()
        {
            return ControlConsoleStaticHelper.GetInstallDirectory();  // just relay the call
        }

        public string GetStartMenuProject()
        {
            return ControlConsoleStaticHelper.GetStartMenuProject();  // just relay the call
        }

        public string GetRegistryProject()
        {
            return ControlConsoleStaticHelper.GetRegistryProject();  // just relay the call
        }

        public string GetAppDataProject()
        {
            return ControlConsoleStaticHelper.GetAppDataProject();  // just relay the call
        }
        #endregion
    }
}
