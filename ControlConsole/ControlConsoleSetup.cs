namespace ControlConsole
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using Microsoft.Win32;

    using CalteZa.Common;
    using CalteZa.Gde;

    /// <summary>
    /// Owns the loaded panel list and its setup file. Tab insertion code counts checked entries in
    /// this list to find indexes in the tab control, so list order must match tab order.
    /// </summary>
    public class ControlConsoleSetup : ITabCallSupport
    {
        /// <summary>
        /// Popup GUI manager
        /// </summary>
        public PopUpGUIManager GUIManager;

        /// <summary>
        /// Full path of the loaded file
        /// </summary>
        private string fileName;

        /// <summary>
        /// TArgetDLL path - a location were files are supposed to be
        /// </summary>
        private string targetDLLPath = string.Empty;

        /// <summary>
        /// GUI helper
        /// </summary>
        private List<ControlConsoleTabInfo> demoGUITabInfoList;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlConsoleSetup"/> class.
        /// </summary>
        public ControlConsoleSetup()
        {
            this.Initialize();
        }

        #region Properties

        /// <summary>
        /// Gets or sets TargetDLLPath.
        /// </summary>
        public string TargetDLLPath
        {
            get { return this.targetDLLPath; }
            set { this.targetDLLPath = value; }
        }

        /// <summary>
        /// Gets or sets Folder name used to load panels from
        /// </summary>
        public string FolderName { get; set; }

        /// <summary>
        /// Gets or sets Device name used to locate correct panel and device
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets Demo GUI tab Info list.
        /// </summary>
        public List<ControlConsoleTabInfo> DemoGUITabInfoList
        {
            get { return this.demoGUITabInfoList; }
            set { this.demoGUITabInfoList = value; }
        }

        /// <summary>
        /// Gets or sets Demo GUI Setup dir.
        /// </summary>
        public string DemoGUISetupDir { get; set; }

        /// <summary>
        /// Gets or sets FileName - full path of file
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Gets a value indicating whether HasFileName is true if a file is loaded.
        /// </summary>
        public bool HasFileName
        {
            get { return !String.IsNullOrEmpty(this.fileName); }
        }

        /// <summary>
        /// Gets or sets ProductType.
        /// </summary>
        public string ProductType { get; set; }

        /// <summary>
        /// Gets or sets ProductUrl.
        /// </summary>
        public string ProductUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Modified.
        /// </summary>
        public bool Modified { get; set; }

        /// <summary>
        /// Gets or sets A value indicating whether Auto Connect is desired
        /// </summary>
        public bool AutoConnect { get; set; }

        /// <summary>
        /// Gets or sets All connections modes supported.
        /// </summary>
        public List<string> ConnectModes { get; set; }

        /// <summary>
        /// Gets or sets PropAccess.
        /// </summary>
        public PropertyAccess PropAccess { get; set; }

        #endregion

       
        /// <summary>
        /// Used to initialize setup class
        /// </summary>
        private void Initialize()
        {
            this.DemoGUISetupDir = Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), "TargetLibrary");
            this.demoGUITabInfoList = new List<ControlConsoleTabInfo>();
        }

        /// <summary>
        /// Used to initialize popup gui manager -  A popup library for some tabs
        /// </summary>
        public void SetupPopupGUIManager()
        {
            this.GUIManager = new PopUpGUIManager(this, ControlConsoleGUI.MainForm.Cch, this.PropAccess);
        }

        /// <summary>
        /// Used to setup a single tab
        /// </summary>
        /// <param name="dllPath">Tab dll path</param>
        /// <param name="isChecked">Is the tab checked or not</param>
        /// <param name="name">Name of tab - used to verify files exist</param>
        /// <param name="position">position in menu order</param>
        /// <returns>true if success, otherwise false</returns>
        public bool SetupSingleDLL(string dllPath, bool isChecked, string name, int position)
        {
            // GetFullPath resolves a relative dllPath against the current directory, so the
            // process-wide current directory is switched to the app-data project folder first.
            // Relative tab paths from a setup file are therefore read against that folder.
            Environment.CurrentDirectory = ControlConsoleStaticHelper.GetAppDataProject();
            if (!File.Exists(Path.GetFullPath(dllPath)))
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Loading Tab Failed - Could not find {0} Tab dll.", name));
                return false;
            }

            ControlConsoleTabInfo tabInfo;
            try
            {
                // The tab is added to the list only after Setup succeeds and the saved state is
                // applied. A panel that fails or throws leaves the list unchanged.
                tabInfo = new ControlConsoleTabInfo(dllPath, this.GUIManager, this.PropAccess);
                if (!tabInfo.Setup(this.FolderName, this.DeviceName))
                {
                    return false;
                }

                // Setup always checks the menu item, so the saved state is applied afterwards.
                // Setting it to false raises Unchecked, whose handler removes the tab from the tab
                // control if it is there.
                tabInfo.ViewMenuItem.IsChecked = isChecked;
                tabInfo.Position = position;
            }
            catch (Exception error)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Error Loading DLL, {0}.", error.Message));
                return false;
            }

            this.DemoGUITabInfoList.Add(tabInfo);
            return true;
        }

        /// <summary>
        /// Used to setup tabs not in file list
        /// Loads tabs first in directory of target, then all in the common library
        /// </summary>
        /// <param name="failedLoads">Tabs that were tried to load, but did not succeed</param>
        /// <param name="maindir">Main XML file path used to load</param>
        public void SetupRemainingDlls(List<ControlConsoleTabInfoStructure> failedLoads, string maindir)
        {
            // Scans the Common library first, then the target folder. A DLL is skipped if it is
            // already loaded or if the setup file listed it and it failed to load. Paths are
            // compared as exact strings: loaded tabs hold full paths, and failed entries are
            // resolved against the folder their setup paths are relative to.
            try
            {
                string directory = Path.Combine(this.DemoGUISetupDir, "Common");
                List<ControlConsoleTabInfo> toBeAdded = new List<ControlConsoleTabInfo>();

                if (Directory.Exists(directory))
                {
                    foreach (string file in Directory.GetFiles(directory, "*.dll"))
                    {
                        bool found = false;
                        foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
                        {
                            if (file == info.TabDLLPath)
                            {
                                found = true;
                                break;
                            }
                        }

                        foreach (ControlConsoleTabInfoStructure info in failedLoads)
                        {
                            string connectDir = Path.GetFullPath(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), info.TabDLLPath));
                            if (file == connectDir)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            toBeAdded.Add(new ControlConsoleTabInfo(file, this.GUIManager, this.PropAccess));
                        }
                    }
                }

                directory = this.targetDLLPath;
                if (Directory.Exists(directory))
                {
                    foreach (string file in Directory.GetFiles(directory, "*.dll"))
                    {
                        bool found = false;
                        foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
                        {
                            if (file == info.TabDLLPath)
                            {
                                found = true;
                                break;
                            }
                        }

                        foreach (ControlConsoleTabInfoStructure info in failedLoads)
                        {
                            string connectDir = Path.GetFullPath(Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), info.TabDLLPath));
                            if (file == connectDir)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            toBeAdded.Add(new ControlConsoleTabInfo(file, this.GUIManager, this.PropAccess));
                        }
                    }
                }

                foreach (ControlConsoleTabInfo info in toBeAdded)
                {
                    try
                    {
                        if (info.Setup(this.FolderName, this.DeviceName))
                        {
                            // Each extra tab is appended after the current ones. With 5 tabs
                            // loaded the first gets Position 5 and the next 6. Tabs that fail
                            // to set up do not use up a position.
                            info.Position = this.DemoGUITabInfoList.Count();
                            this.DemoGUITabInfoList.Add(info);
                        }
                    }
                    catch (Exception e)
                    {
                        ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Loading Failed for {0} - {1}", info.TabName, e.Message));
                    }
                }
            }
            catch (Exception e)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Loading Failed - {0}", e.Message));
            }
        }

        /// <summary>
        /// Used when loading a file
        /// </summary>
        /// <param name="fName">File name to load</param>
        /// <returns>true if success, otherwise false</returns>
        public bool OpenFile(string fName)
        {
            if (!File.Exists(fName))
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("File {0} does not exist.", fName));
                return false;
            }

            // FileName is set before parsing, so HasFileName is true even when the load then
            // fails.
            this.FileName = fName;
            ControlConsoleGUI.MainForm.SplashScreenStatusUpdate(string.Format("Loading Default Setup: {0} ...", Path.GetFileName(fName)));

            CCDEFStructure structure = null;
            bool res = DeserializeSetupXML(fName, ref structure);
            if (!res)
            {
                return false;
            }

            SetupXML instance = new SetupXML();
            res = instance.LoadSetupXml(this, ref structure);
            if (res)
            {
                // Panels are told loading finished only after the whole setup file was applied.
                this.OnTabsLoaded();

                if (this.PropAccess != null)
                {
                    // Attached after loading, so property changes made while the file loads do not
                    // mark the setup modified.
                    this.PropAccess.PropertyChange += this.PropAccessPropertyChange;
                }
            }
            else
            {
                ControlConsoleGUI.MainForm.SetupConnectOptions();
            }
            
            return res;
        }

        /// <summary>
        /// Used to handle property changes from GNE GUIs
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="data">Args data from GNE</param>
        private void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // RunEditMode changes on the Model component are a mode switch, not an edit, so they
            // leave Modified alone. Every other change sets it.
            if (data.ComponentName == "Model" && data.PropertyName == "RunEditMode")
            {
                return;
            }

            this.Modified = true;
        }

        /// <summary>
        /// Used when saving a file -- assumes we have filenames and directory
        /// </summary>
        /// <returns>trus if save was success, otherwise false</returns>
        public bool SaveFile()
        {
            // Callers must use SaveAsFile when no file name is set; this method throws rather than
            // prompting.
            if (!this.HasFileName)
            {
                throw new InvalidOperationException();
            }

            // The save notice goes out before the path checks, so components get it even if the
            // user then cancels the dialog.
            this.SetPropertyOnSave();

            // Assume we used to have a good path to save at 
            string dir = Path.GetDirectoryName(this.FileName);
            // An empty directory means a bare file name relative to the current directory, which
            // skips this check.
            if (dir != string.Empty && !Directory.Exists(dir))
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Directory {0} does not exist.\n {1} must be saved to a new file.\n", Path.GetDirectoryName(this.FileName), Path.GetFileName(this.FileName)));
                SaveFileDialog fileDialog = new SaveFileDialog();
                bool? result = fileDialog.ShowDialog();

                if (result == true)
                {
                    return this.SaveAsFile(fileDialog.FileName);
                }
                else
                {
                    ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Directory {0} does not exist.\n", Path.GetDirectoryName(this.FileName)));
                    return false;
                }
            }

            // A read-only file is never overwritten. The user must pick a new name, and cancelling
            // returns false.
            if ((File.GetAttributes(this.FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(this.FileName + " is read only and must be saved to a new file.");
                SaveFileDialog fileDialog = new SaveFileDialog();
                bool? result = fileDialog.ShowDialog();

                if (result == true)
                {
                    return this.SaveAsFile(fileDialog.FileName);
                }
                else
                {
                    ControlConsoleGUI.MainForm.PrintOutputError(string.Format("File {0} is read only.\n", Path.GetDirectoryName(this.FileName)));
                    return false;
                }
            }
            
            return this.SaveAsFile(this.fileName);
        }

        /// <summary>
        /// Used to notify components that a save occurs
        /// </summary>
        private void SetPropertyOnSave()
        {
            try
            {
                // Reads components through MainForm.PrimarySetup rather than this instance. If the
                // cast fails, nodes is null, and the resulting exception is reported by the catch
                // without stopping the save.
                SerializableSortedDictionary<string, CCComponent> nodes = ControlConsoleGUI.MainForm.PrimarySetup.PropAccess.GetAllComponents() as SerializableSortedDictionary<string, CCComponent>;
                foreach (string parameterName in nodes.Keys)
                {
                    // Each component with a CCSAVE property gets True then False. This pulse lets
                    // its handlers react to the save and leaves the value False before the file is
                    // written.
                    if (ControlConsoleGUI.MainForm.PrimarySetup.PropAccess.HasProperty(parameterName, "CCSAVE"))
                    {
                        ControlConsoleGUI.MainForm.PrimarySetup.PropAccess.SetPropertyValue(parameterName, "CCSAVE", "True");
                        ControlConsoleGUI.MainForm.PrimarySetup.PropAccess.SetPropertyValue(parameterName, "CCSAVE", "False");
                    }                                       
                }
            }
            catch (Exception e)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Error sending out save message - {0}", e.Message));
            }
        }

        /// <summary>
        /// Used for Save As
        /// </summary>
        /// <param name="fName">FileName to save</param>
        /// <returns>true if save was success, otherwise false</returns>
        public bool SaveAsFile(string fName)
        {
            this.SetPropertyOnSave();

            FileStream fileStream; 
            try
            {
                string directory = Path.GetDirectoryName(fName);

                if (!String.IsNullOrEmpty(directory) && !Directory.Exists(directory) && fName == null)
                {
                    ControlConsoleGUI.MainForm.PrintOutputError(string.Format("File Name not found"));
                    return false;
                }

                // FileMode.Create creates or truncates the file. FileName is changed only after
                // this succeeds, so a failure keeps the previous name.
                fileStream = new FileStream(fName, FileMode.Create);
            }
            catch (Exception exp)
            {
                fileStream = null;
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Error creating {0} - {1}", fName, exp.Message));
            }

            bool res = false;
            if (fileStream != null)
            {
                try
                {
                    // FileName changes before serialization, so if GenerateSetupXml throws, it
                    // already points at the new, truncated file.
                    this.FileName = fName;
                    SetupXML instance = new SetupXML();
                    instance.GenerateSetupXml(this.FileName, fileStream, this);
                    res = true;
                }
                catch (Exception e)
                {
                    ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Serialization error - {0}", e.Message));
                }
                finally
                {
                    fileStream.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Used when deserializing a file
        /// </summary>
        /// <param name="fName">File name to load</param>
        /// <param name="structure">saved structure</param>
        /// <returns>true of success, otherwise false</returns>
        public static bool DeserializeSetupXML(string fName, ref CCDEFStructure structure)
        {
            // Opens the file twice. The first pass streams to the product element, so unsupported
            // files are rejected before the serializer runs. The second pass deserializes the
            // whole file. Every failure is reported and returns false, and structure is assigned
            // only on success.
            FileStream fileStream;
            try
            {
                fileStream = new FileStream(fName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e1)
            {
                string tmp = string.Format("Exception: {0}", e1.Message);
                if (e1.InnerException != null)
                {
                    tmp += string.Format(" : Inner Exception: {0}", e1.InnerException.Message);
                }

                ControlConsoleGUI.MainForm.PrintOutputError(tmp);
                return false;
            }

            try
            {
                string product = string.Empty;
                XmlTextReader reader = new XmlTextReader(fileStream);
                // A null resolver stops the reader from fetching external DTDs or entities named
                // in the file.
                reader.XmlResolver = null;
                // Stops at the first element named product anywhere in the document. A missing or
                // empty product counts as unsupported.
                while (!reader.EOF)
                {
                    if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == ("product"))
                    {
                        product = reader.ReadElementString();
                        break;
                    }

                    reader.Read();
                }

                if (string.IsNullOrEmpty(product))
                {
                    MessageBox.Show("File is not supported by the PurePath Console");
                    return false;
                }
                else
                {
                    // Only two product names are accepted. Anything else shows a message box and
                    // returns false.
                    if (!String.Equals(product, "PurePathConsole"))
                    {
                        if (!String.Equals(product, "ControlConsole"))
                        {
                            MessageBox.Show("File is not supported by the PurePath Console");
                            return false;
                        }
                    }
                }
            }
            catch (InvalidOperationException exp)
            {
                string error = "There was an error reading " + fName + "\n";
                if (exp.InnerException != null)
                {
                    error = string.Format("{0} : {1}", error, exp.InnerException.Message);
                }

                ControlConsoleGUI.MainForm.PrintOutputError(error);
                return false;
            }
            catch (XmlException exp)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("There was an error reading {0} : {1}", fName, exp.Message));
                return false;
            }
            finally
            {
                // The finally closes the stream on the return paths as well.
                fileStream.Close();
            }

            fileStream.Close(); 

            // First deserialize files
            try
            {
               fileStream = new FileStream(fName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e1)
            {
                string tmp = string.Format("Exception: {0}", e1.Message);
                if (e1.InnerException != null)
                {
                    tmp += string.Format(" : Inner Exception: {0}", e1.InnerException.Message);
                }

                ControlConsoleGUI.MainForm.PrintOutputError(tmp);
                return false;
            }
            
            try
            {
                XmlSerializer xmlDeserializer = new XmlSerializer(typeof(CCDEFStructure));
                XmlTextReader reader = new XmlTextReader(fileStream);
                reader.XmlResolver = null;
                // XmlSerializer wraps parse errors in InvalidOperationException, which is caught
                // below with its inner message.
                structure = (CCDEFStructure)xmlDeserializer.Deserialize(reader);
            }
            catch (InvalidOperationException exp)
            {
                string tmp = string.Format("Exception: {0}", exp.Message);
                if (exp.InnerException != null)
                {
                    tmp += string.Format(" : Inner Exception: {0}", exp.InnerException.Message);
                }

                ControlConsoleGUI.MainForm.PrintOutputError(tmp);
                return false;
            }
            finally
            {
                fileStream.Close();
            }

            fileStream.Close();
            return true;
        }

        /// <summary>
        /// Used to grab a tab given a tabname.
        /// </summary>
        /// <param name="tabName">Tab Name</param>
        /// <returns>Tab structure if found otherwise null</returns>
        public ControlConsoleTabInfo GetTabInfo(string tabName)
        {
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.TabName == tabName)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Used to reset tab positions
        /// </summary>
        public void TabOrderChanged()
        {
            // Recomputes Position after tabs are dragged in the tab control. newPosition counts
            // the checked tabs in list order, which is the index each tab would have if nothing
            // had moved. A tab whose actual index differs has its Position shifted by the
            // difference. Example: checked tabs at positions 0, 1 and 2, and the third is dragged
            // to index 0. The first becomes 0 + (1 - 0) = 1, the second 1 + (2 - 1) = 2, and the
            // third 2 + (0 - 2) = 0, so the sort puts it first. Unchecked tabs are skipped and
            // keep their Position.
            int newPosition = 0;
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.ViewMenuItem.IsChecked != false)
                {
                    if (newPosition == ControlConsoleGUI.MainForm.tabControlExt.Items.IndexOf(info.TabControlContainer))
                    {
                        newPosition += 1;
                        continue;
                    }

                    // We made it here - its been moved
                    info.Position = info.Position + (ControlConsoleGUI.MainForm.tabControlExt.Items.IndexOf(info.TabControlContainer) - newPosition);
                    newPosition += 1;                    
                }
            }

            // List.Sort is not stable, so tabs with equal Position may come out in either order.
            this.DemoGUITabInfoList.Sort();
        }

        /// <summary>
        /// Used to display an error.
        /// </summary>
        /// <param name="error">Error string</param>
        public void DisplayError(string error)
        {
            ControlConsoleGUI.MainForm.PrintOutputError(error);
        }

        /// <summary>
        /// Used to display a message.
        /// </summary>
        /// <param name="message">Message string</param>
        public void DisplayMessage(string message)
        {
            ControlConsoleGUI.MainForm.PrintOutputMessage(message);
        }

        /// <summary>
        /// Gets a list of all the tab names
        /// </summary>
        /// <returns>List of all tabnames</returns>
        public List<string> GetTabNames()
        {
            List<string> names = new List<string>();
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                names.Add(info.TabName);
            }

            return names;
        }

        /// <summary>
        /// Selects a tab
        /// </summary>
        /// <param name="tabName">tab name to select</param>
        /// <returns>True if found, otherwise false</returns>
        public bool SelectTab(string tabName)
        {
            // index counts checked tabs in list order. For an unchecked target it ends as the
            // number of visible tabs before it, so the tab is inserted after them and list order
            // is kept. Only the first tab with the name is used, and an unknown name returns
            // false.
            int index = -1;
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.ViewMenuItem.IsChecked != null)
                {
                    if (info.ViewMenuItem.IsChecked.Value)
                    {
                        index++;
                    }
                }

                if (info.TabName == tabName)
                {
                    if (info.ViewMenuItem.IsChecked.Value == false)
                    {
                        index++;
                        // Setting IsChecked to true raises neither the Click nor the Unchecked
                        // handler, so the tab has to be inserted here.
                        info.ViewMenuItem.IsChecked = true;
                        ControlConsoleGUI.MainForm.tabControlExt.Items.Insert(index, info.TabControlContainer);
                    }

                    ControlConsoleGUI.MainForm.tabControlExt.SelectedItem = info.TabControlContainer;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Used to send a call to a give tab.
        /// </summary>
        /// <param name="tabName">Tab name</param>
        /// <param name="call">Call string</param>
        /// <param name="value">Value to call with or extra arguments</param>
        /// <returns>true if found, otherwise false</returns>
        public bool SendCallToTab(string tabName, string call, ref object value)
        {
            // Only the first tab with that name receives the call. value is passed by reference
            // and may be replaced by the tab.
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.TabName == tabName)
                {
                    info.TabCall(call, ref value);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Used to send a call to all tabs
        /// </summary>
        /// <param name="call">Call string name</param>
        /// <param name="value">Value to call with or extra arguments - can be filled on return - optional</param>
        public void SendCallToAllTabs(string call, ref object value)
        {
            // The same value travels through every tab in list order, so each tab sees whatever
            // the previous one wrote.
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                info.TabCall(call, ref value);
            }
        }

        /// <summary>
        /// Used in the case we have a startup script for loading.
        /// </summary>
        /// <param name="filePath">File to execute</param>
        public void ExecuteFile(string filePath)
        {
            ControlConsoleGUI.MainForm.ConnectionHelper.ExecuteFile(filePath);
        }

        /// <summary>
        /// Close all popup guis
        /// </summary>
        public void ClosePopUpGuis()
        {
            // Closes the manager's pop-ups, then asks each panel to close its own windows, then
            // closes the process-flow windows.
            if (this.GUIManager != null)
            {
                this.GUIManager.ClosePopups();
            }

            object value = null;
            this.SendCallToAllTabs("CloseGUI", ref value);

            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                IProcessFlowTabControl processFlowControl = info.UserCreatedControl as IProcessFlowTabControl;
                if (processFlowControl != null)
                {
                    processFlowControl.CloseGuis();
                }
            }
        }

        /// <summary>
        /// Used to hide all tabs BUT the selected tab
        /// </summary>
        /// <param name="tabName">Tab to show</param>
        /// <param name="isHidden">Is Hidden</param>
        public void HideAllTabsButThis(string tabName, bool isHidden)
        {
            // The named tab itself is left as it is. SelectTab then re-checks and inserts it if it
            // was unchecked.
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.TabName != tabName)
                {
                    info.HideAndLockTab(isHidden);
                }
            }

            this.SelectTab(tabName);
        }

        /// <summary>
        /// Used to hide a tab
        /// </summary>
        /// <param name="tabName">Tab to show</param>
        /// <param name="isHidden">Is Hidden</param>
        public void HideTab(string tabName, bool isHidden)
        {
            // Acts on every tab with that name, not only the first.
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                if (info.TabName == tabName)
                {
                    info.HideAndLockTab(isHidden);
                }
            }
        }

        /// <summary>
        /// Used when connection occurs, used to stop connection
        /// </summary>
        /// <param name="error">error string from GUIs</param>
        /// <returns>true if successful, otherwise false</returns>
        public bool CanConnect(ref string error)
        {
            // Stop connection when a given panel does not stop - for example due to data not being valid
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                // Stops at the first panel that refuses. Later panels are not asked, and error
                // holds the refusing panel's text.
                bool connectStatus = info.CanConnect(ref error);
                if (!connectStatus)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Used when the tabs as a whole are done loading
        /// </summary>
        public void OnTabsLoaded()
        {
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                info.OnTabsLoaded();
            }
        }

        /// <summary>
        /// Used to send out the message the mode has changed
        /// </summary>
        /// <param name="mode">The mode that has changed</param>
        /// <param name="isConnected">Notification of connection changed</param>
        public void OnConnectionChanged(string mode, bool isConnected)
        {
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                info.OnConnectionChanged(mode, isConnected);
            }
        }

        /// <summary>
        /// Used to send out the message the connection has completed
        /// </summary>
        public void OnConnectionCompleted()
        {
            foreach (ControlConsoleTabInfo info in this.DemoGUITabInfoList)
            {
                info.OnConnectionCompleted();
            }
        }
    }
}
