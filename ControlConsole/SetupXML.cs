/*
 * Saves a console setup to an XML stream and loads one back into a setup and the main form. Saving
 * copies the setup's fields, components and tab list into a CCDEFStructure, rewriting each tab DLL
 * path relative to the application data project folder, then serializes that structure to the open
 * stream with XmlSerializer. Loading runs the other way: it finds the target folder under
 * TargetLibrary, copies the fields back, rebuilds the property access and popup manager, checks
 * each listed plugin DLL's version, loads the tabs, adds the checked ones to the main tab control
 * and selects one. Exceptions thrown during loading are caught, printed to the main form's output,
 * and turned into a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Xml.Serialization;
using CalteZa.Common;

namespace ControlConsole
{
    internal class SetupXML
    {
        public SetupXML()
        {
        }

        /// <summary>
        /// Builds the setup structure and serializes it to the given .pfs stream
        /// </summary>
        public void GenerateSetupXml(string fileName, FileStream oStream, ControlConsoleSetup formToSave)
        {
            // Starts as null; PopulateSXMLs replaces it through the ref parameter before it is
            // serialized.
            CCDEFStructure sxmls = null;

            PopulateSXMLs(fileName, oStream, formToSave, ref sxmls);
            //Serialize the pfs
            SerializeSinglePfs(oStream, sxmls);

            return;
        }

        /// <summary>
        /// Method to create all .sxml & .pfs in memory
        /// </summary>
        public static void PopulateSXMLs(string fileName, FileStream oStream, ControlConsoleSetup formToSave, ref CCDEFStructure sxmls)
        {
            /* Populate an object of type CCDEFStructure with info from the given setup.
             */
            sxmls = new CCDEFStructure();

            // The saved file carries the full version of the running console, not a version taken
            // from the setup.
            sxmls.Version = ControlConsoleStaticHelper.FullVersion;
            sxmls.FolderName = formToSave.FolderName;
            sxmls.DeviceName = formToSave.DeviceName;
            sxmls.ProductUrl = formToSave.ProductUrl;
            sxmls.ProductType = formToSave.ProductType;
            sxmls.AutoConnect = formToSave.AutoConnect;
            sxmls.ConnectModes = formToSave.ConnectModes;
            // The as cast keeps the dictionary only when it really is a
            // SerializableSortedDictionary; any other type leaves Components null.
            sxmls.Components = formToSave.PropAccess.GetAllComponents() as SerializableSortedDictionary<string, CCComponent>;

            // Copy over the tab info list.
            String strAppDataProjPath = ControlConsoleStaticHelper.GetAppDataProject();
            foreach (ControlConsoleTabInfo origTabInfo in formToSave.DemoGUITabInfoList)
            {
                ControlConsoleTabInfoStructure sxmlTabInfo = new ControlConsoleTabInfoStructure();
                sxmlTabInfo.Position = origTabInfo.Position;                                                    //int 
                // Example: with the project folder C:\Data\Proj and a tab at
                // C:\Data\Proj\Tabs\A.dll, the common root ends at "Proj", no ".." is added, and
                // the stored path is Tabs\A.dll.
                sxmlTabInfo.TabDLLPath = RelativePath(strAppDataProjPath, origTabInfo.TabDLLPath);              //string
                sxmlTabInfo.TabName = origTabInfo.TabName;                                                      //string
                // IsChecked is a nullable bool, so .Value throws if a menu item's check state is
                // null.
                sxmlTabInfo.IsChecked = origTabInfo.ViewMenuItem.IsChecked.Value;                               //bool
                sxmls.DemoGUITabInfoList.Add(sxmlTabInfo);
            }
        }

        /// <summary>
        /// Function to serialize single .pfs with project name
        /// </summary>
        public static String SerializeSinglePfs(FileStream oStream, CCDEFStructure sxmls)
        {
            //Save path .pfs
            string strPfsPath = oStream.Name;
            // The directory of the output file is returned to the caller; the serializer itself
            // does not use it.
            string strPath = Path.GetDirectoryName(Path.GetFullPath(strPfsPath));

            //Create an instance of the XmlSerializer, passing it
            //the CCDEFStructure type.
            XmlSerializer xsSerializer = new XmlSerializer(typeof(CCDEFStructure));
            
            // Writes at the stream's current position; the stream is not closed here and stays
            // owned by the caller.
            xsSerializer.Serialize((Stream)oStream, sxmls);

            return strPath;
        }

        /// <summary>
        /// Load function to load .pfs
        /// </summary>
        public bool LoadSetupXml(ControlConsoleSetup diagram, ref CCDEFStructure sxmls)
        {
            try
            {
                // Cleared before the tabs load and read again only after they are all in place, so
                // a name left over from an earlier load is not reused.
                ControlConsoleGUI.MainForm.OverrideStartupTabName = null;
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate("Loading Tabs ...");

                string strTargetLibraryFolderpath = Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), "TargetLibrary");
                if (Directory.Exists(strTargetLibraryFolderpath))
                {
                    // The target folder must exist under TargetLibrary; if either folder is
                    // missing, the load stops here with only TargetDLLPath changed on the setup.
                    diagram.TargetDLLPath = Path.Combine(strTargetLibraryFolderpath, sxmls.FolderName);
                    if (!Directory.Exists(diagram.TargetDLLPath))
                    {
                        ControlConsoleGUI.MainForm.PrintOutputError(String.Format("Loading Failed - Could not find {0} Folder. Target is not Supported", sxmls.FolderName));
                        return false;
                    }
                    else
                    {
                        diagram.TargetDLLPath = Path.Combine(strTargetLibraryFolderpath, sxmls.FolderName);
                    }
                }
                else
                {
                    ControlConsoleGUI.MainForm.PrintOutputError("Loading Failed - Could not find TargetLibrary Folder.");
                    return false;
                }

                diagram.AutoConnect = sxmls.AutoConnect;
                diagram.FolderName = sxmls.FolderName;
                diagram.DeviceName = sxmls.DeviceName;
                diagram.ProductType = sxmls.ProductType;
                // A ProductUrl that is a well-formed relative or absolute URI string is kept as
                // is; anything else is treated as a path under the application data project
                // folder.
                diagram.ProductUrl = Uri.IsWellFormedUriString(sxmls.ProductUrl, UriKind.RelativeOrAbsolute) ? (sxmls.ProductUrl) : (Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), sxmls.ProductUrl));
                diagram.ConnectModes = sxmls.ConnectModes;

                // A null Components dictionary throws here and ends in the outer catch; an empty
                // one builds the property access from the target folder alone.
                if (sxmls.Components.Count > 0)
                {
                    // This folder is the same one just stored in TargetDLLPath, because FolderName
                    // was copied from the file a few lines above.
                    diagram.PropAccess = new PropertyAccess(Path.Combine(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), "TargetLibrary"), diagram.FolderName), sxmls.Components);
                }
                else
                {
                    diagram.PropAccess = new PropertyAccess(Path.Combine(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), "TargetLibrary"), diagram.FolderName));
                }
                // The console runs its setup: the controllers write only in run mode.
                diagram.PropAccess.RunMode = true;
                // Set up the popup GUI manager again, as this loaded file has new devices and components potentially
                diagram.SetupPopupGUIManager();

                // ProductType is compared case-insensitively, so "internal" in any casing marks
                // the window title as a beta release.
                if ((diagram.ProductType != null) && (diagram.ProductType.ToUpper() == "INTERNAL"))
                {
                    ControlConsoleGUI.MainForm.Title = " PurePath Console ** Beta Release **";
                }
                else
                {
                    ControlConsoleGUI.MainForm.Title = " PurePath Console";
                }

                // Collects the listed tabs whose SetupSingleDLL call returned false, so
                // SetupRemainingDlls can leave them out.
                List<ControlConsoleTabInfoStructure> tempTabInfoStructureList = new List<ControlConsoleTabInfoStructure>();
                foreach (ControlConsoleTabInfoStructure sxmlTabInfo in sxmls.DemoGUITabInfoList)
                {
                    try
                    {
                        // The version is checked only when the DLL exists at the path relative to
                        // the project folder; a missing file skips the check and still goes to
                        // SetupSingleDLL.
                        if (File.Exists(Path.GetFullPath(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), sxmlTabInfo.TabDLLPath))))
                        {
                            System.Diagnostics.FileVersionInfo objFi = System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.GetFullPath(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), sxmlTabInfo.TabDLLPath)));
                            String loadedTabDllVersion = objFi.FileMajorPart + "." + objFi.FileMinorPart;

                            if (ControlConsoleStaticHelper.Version != loadedTabDllVersion)
                            {
                                ControlConsoleGUI.MainForm.StopSplash();

                                // In scripting mode the modal box is skipped, but the error is
                                // still printed and the load still fails.
                                if (!ControlConsoleGUI.MainForm.ScriptingMode)
                                {
                                    MessageBox.Show(String.Format("Plugin version v{0} is invalid. v{1} is required", (loadedTabDllVersion), ControlConsoleStaticHelper.Version), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                                ControlConsoleGUI.MainForm.PrintOutputError(String.Format("Plugin version v{0} is invalid. v{1} is required", loadedTabDllVersion, ControlConsoleStaticHelper.Version));
                                return false;
                            }
                        }
                        ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(String.Format("Loading {0} Tab ...", sxmlTabInfo.TabName));
                        Boolean bResult = diagram.SetupSingleDLL(sxmlTabInfo.TabDLLPath, sxmlTabInfo.IsChecked, sxmlTabInfo.TabName, sxmlTabInfo.Position);
                        if (bResult == false)
                        {
                            //In case Tab is not installed, track this Tab
                            tempTabInfoStructureList.Add(sxmlTabInfo);
                        }
                    }
                    catch (Exception exp)
                    {
                        // An exception from any one tab aborts the whole load, while a false
                        // result from SetupSingleDLL only records the tab and carries on.
                        ControlConsoleGUI.MainForm.PrintOutputError(String.Format("Loading Failed for {0} - {1}", sxmlTabInfo.TabName, exp.Message));
                        return false;
                    }
                }

                // Tabs of the target and Common folders the file doesn't list are added after its own;
                // the ones it lists that failed to load are not tried again.
                diagram.SetupRemainingDlls(tempTabInfoStructureList, diagram.FileName);

                // Sorting before the tabs are added makes the tab control's order follow the
                // list's sort order rather than the order in the file.
                ControlConsoleGUI.MainForm.PrimarySetup.DemoGUITabInfoList.Sort();
                foreach (ControlConsoleTabInfo tabInfo in ControlConsoleGUI.MainForm.PrimarySetup.DemoGUITabInfoList)
                {
                    // A null check state is treated like unchecked, so that tab is loaded but not
                    // shown.
                    if (tabInfo.ViewMenuItem.IsChecked != null)
                    {
                        if (tabInfo.ViewMenuItem.IsChecked.Value)
                        {
                            ControlConsoleGUI.MainForm.tabControlExt.Items.Add(tabInfo.TabControlContainer);
                        }
                    }
                }

                if (ControlConsoleGUI.MainForm.tabControlExt.Items.Count > 0)
                {
                    ControlConsoleGUI.MainForm.tabControlExt.SelectedIndex = 0;
                }

                //SelectTab for overriden tab name
                if (!String.IsNullOrEmpty(ControlConsoleGUI.MainForm.OverrideStartupTabName))
                {
                    List<string> namesList = ControlConsoleGUI.MainForm.PrimarySetup.GetTabNames();
                    if (namesList.Contains(ControlConsoleGUI.MainForm.OverrideStartupTabName))
                    {
                        ControlConsoleGUI.MainForm.PrimarySetup.SelectTab(ControlConsoleGUI.MainForm.OverrideStartupTabName);
                        //Update UI so that the selected tab is visible.
                        ControlConsoleGUI.MainForm.UpdateLayout();
                    }
                    else
                    {
                        // An unknown override name is caught by the outer catch, so the load
                        // reports failure even though the tabs have already been added.
                        throw new ArgumentException(String.Format("Tab name {0} not found", ControlConsoleGUI.MainForm.OverrideStartupTabName));
                    }
                }
                ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(String.Format("Loading Tabs Completed"));
                // Status lights start only when every earlier step has succeeded.
                ControlConsoleGUI.MainForm.StartStatusLights();
            }
            catch (Exception exp)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(String.Format("Loading Failed - {0}", exp.Message));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Function to create a relative path link string
        /// Ex:
        /// inputs: absPath="C:\Program Files\folder1\folder2"; relTo="C:\Program Files\file.txt"
        /// output: "..\\..\\file.txt"
        /// </summary>
        public static String RelativePath(String absPath, String relTo)
        {
            // Only backslashes split the paths and segments are compared case-sensitively, so "C:"
            // and "c:" share no root and relTo comes back unchanged.
            String[] absDirs = absPath.Split('\\');
            String[] relDirs = relTo.Split('\\');

            // Get the shortest of the two paths
            int len = absDirs.Length < relDirs.Length ? absDirs.Length : relDirs.Length;

            // Use to determine where in the loop we exited
            int lastCommonRoot = -1; int index;

            // Find common root
            for (index = 0; index < len; index++)
            {
                if (absDirs[index] == relDirs[index])
                    lastCommonRoot = index;
                else
                    break;
            }

            // If we didn't find a common prefix then return the path unchanged
            if (lastCommonRoot == -1)
            {
                return relTo;
            }

            // Build up the relative path
            StringBuilder relativePath = new StringBuilder();

            // Add on the ..
            for (index = lastCommonRoot + 1; index < absDirs.Length; index++)
            {
                // Empty segments, such as the one a trailing backslash leaves at the end of
                // absPath, add no "..".
                if (absDirs[index].Length > 0) relativePath.Append("..\\");
            }

            // Add on the folders
            for (index = lastCommonRoot + 1; index < relDirs.Length - 1; index++)
            {
                relativePath.Append(relDirs[index] + "\\");
            }
            // The last segment of relTo is appended without a trailing backslash, so a file name
            // stays a file name.
            relativePath.Append(relDirs[relDirs.Length - 1]);

            return relativePath.ToString();
        }
    }
}
