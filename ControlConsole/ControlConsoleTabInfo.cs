namespace ControlConsole
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Syncfusion.Windows.Tools.Controls;
    using CalteZa.Gde;

    /// <summary>
    /// GUI helper
    /// </summary>
    public class ControlConsoleTabInfo : IComparable
    {
        /// <summary>
        /// Created user control
        /// </summary>
        private Control userCreatedControl;

        /// <summary>
        /// Popup GUI manager
        /// </summary>
        private PopUpGUIManager popUpGUIManger;

        /// <summary>
        /// Property Access
        /// </summary>
        private IPropertyAccess propAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlConsoleTabInfo"/> class.
        /// </summary>
        public ControlConsoleTabInfo()
        {                       
            // Only the view controls are created. TabDLLPath, the pop-up manager and property
            // access stay null.
            this.ViewMenuItem = new RibbonCheckBox();
            this.TabControlContainer = new TabItemExt { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlConsoleTabInfo"/> class.
        /// </summary>
        public ControlConsoleTabInfo(string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            this.popUpGUIManger = guiManager;
            this.propAccess = pAccess;
            this.ViewMenuItem = new RibbonCheckBox();
            this.TabControlContainer = new TabItemExt { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
            try
            {
                // The full path is stored so SetupRemainingDlls can match directory listings by
                // string equality. If GetFullPath throws on the path, the raw string is kept.
                this.TabDLLPath = Path.GetFullPath(dllPath);
            }
            catch (Exception)
            {
                this.TabDLLPath = dllPath;
            }
        }

        /// <summary>
        /// Gets or sets target Tab dll path
        /// </summary>
        public string TabDLLPath { get; set; }
        
        /// <summary>
        /// Gets or sets Tab name
        /// </summary>
        public string TabName { get; set; }

        /// <summary>
        /// Gets or sets the position in menu order of tab
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Gets or sets View Menu checkbox
        /// </summary>
        public RibbonCheckBox ViewMenuItem { get; set; }

        /// <summary>
        /// Gets or sets creates tab in tab
        /// </summary>
        public TabItemExt TabControlContainer { get; set; }

        /// <summary>
        /// Gets or sets Created User control
        /// </summary>
        public Control UserCreatedControl
        {
            get { return this.userCreatedControl; }
            set { this.userCreatedControl = value; }
        }

        /// <summary>
        /// Gets or sets UserCreatedControl
        /// </summary>
        public IUserTabControl UserTabCreatedControl { get; set; }

        /// <summary>
        /// Handles the setup to load the target
        /// </summary>
        /// <param name="folderName">Folder name</param>
        /// <param name="deviceName">Device name</param>
        /// <returns>A value indicating whether the setup succeeded or not</returns>
        public bool Setup(string folderName, string deviceName)
        {
            // CreateTab needs the control that only a successful GetControl assigns.
            if (this.GetControl(folderName, deviceName))
            {
                this.CreateTab();
                this.CreateViewMenu();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Helps to get the appropriate control
        /// </summary>
        /// <param name="folderName">Folder name</param>
        /// <param name="deviceName">Device name</param>
        /// <returns>A value indicating whether the setup succeeded or not</returns>
        private bool GetControl(string folderName, string deviceName)
        {
            // Exceptions from LoadFrom and GetTypes are not caught here. SetupSingleDLL and
            // SetupRemainingDlls catch and report them.
            Assembly currentAssembly = Assembly.LoadFrom(this.TabDLLPath);

            if (currentAssembly == null)
            {
                return false;
            }

            // Load the first type implementing IUserTabControl.
            Type[] assemblyTypes = currentAssembly.GetTypes();

            foreach (var loadType in assemblyTypes)
            {
                // Only the first type implementing an interface named IUserTabControl is tried.
                // The match is by name, regardless of namespace. If that type fails, later types
                // are not tried.
                if (loadType.GetInterface("IUserTabControl") != null)
                {
                    try
                    {
                        // CreateInstance needs a public parameterless constructor. Exceptions from
                        // the constructor or InitializeInstance arrive as
                        // TargetInvocationException and are reported with the inner message.
                        var loadedClassInstance = currentAssembly.CreateInstance(loadType.FullName) as IUserTabControl;
                        if (loadedClassInstance == null)
                        {
                            return false;
                        }

                        if (!loadedClassInstance.InitializeInstance(deviceName, folderName, this.TabDLLPath, this.popUpGUIManger, this.propAccess))
                        {
                            return false;
                        }

                        // TabName comes from the panel's InstanceName, not the file name. All name
                        // lookups in ControlConsoleSetup use this value, and with duplicate names
                        // the first in list order wins.
                        this.TabControlContainer.Header = string.Format("{0}", loadedClassInstance.InstanceName);
                        this.TabName = loadedClassInstance.InstanceName;
                        this.UserTabCreatedControl = loadedClassInstance;
                        // The instance must also be a UserControl to be hosted in the tab.
                        // Otherwise setup fails even though InitializeInstance has already run.
                        var control = loadedClassInstance as UserControl;

                        if (control != null)
                        {
                            control.HorizontalAlignment = HorizontalAlignment.Stretch;
                            control.VerticalAlignment = VerticalAlignment.Stretch;
                            this.UserCreatedControl = control;
                            return true;
                        }

                        return false;
                    }
                    catch (TargetInvocationException exp)
                    {
                        string tmp = string.Format("Exception: {0}", exp.Message);
                        if (exp.InnerException != null)
                        {
                            tmp += string.Format(" : Inner Exception: {0}", exp.InnerException.Message);
                        }

                        ControlConsoleGUI.MainForm.PrintOutputError(tmp);
                        return false;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Handles the create tab logic
        /// </summary>
        public void CreateTab()
        {
            this.userCreatedControl.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.userCreatedControl.VerticalAlignment = VerticalAlignment.Stretch;
            this.TabControlContainer.Content = this.userCreatedControl;
        }

        /// <summary>
        /// Handles create view menu logic
        /// </summary>
        private void CreateViewMenu()
        {
            this.ViewMenuItem.IsChecked = true;
            this.ViewMenuItem.Content = this.TabName;
            this.ViewMenuItem.HorizontalContentAlignment = HorizontalAlignment.Left;
            // Click and Unchecked share one handler, so an Unchecked raised by code also removes
            // the tab. The Contains check keeps a second removal from failing.
            this.ViewMenuItem.Click += new System.Windows.RoutedEventHandler(this.DemonstrationGUIMenuItemClick);
            this.ViewMenuItem.Unchecked += new System.Windows.RoutedEventHandler(this.DemonstrationGUIMenuItemClick);
        }

        /// <summary>
        /// Checkboxes to show/hide tabs
        /// </summary>
        /// <param name="sender">calling object</param>
        /// <param name="e">SYstem args</param>
        private void DemonstrationGUIMenuItemClick(object sender, RoutedEventArgs e)
        {
            int index;
            if (this.ViewMenuItem.IsChecked.Value == false)
            {
                if (ControlConsoleGUI.MainForm.tabControlExt.Items.Contains(this.TabControlContainer))
                {
                    ControlConsoleGUI.MainForm.tabControlExt.Items.Remove(this.TabControlContainer);
                }
            }
            else
            {
                // The item is already checked when Click fires, so index ends at this tab's index
                // among visible tabs. Example: two checked tabs before it give index 2.
                index = -1;
                foreach (ControlConsoleTabInfo info in ControlConsoleGUI.MainForm.PrimarySetup.DemoGUITabInfoList)
                {
                    if (info.ViewMenuItem.IsChecked != null)
                    {
                        if (info.ViewMenuItem.IsChecked.Value)
                        {
                            index++;
                        }
                    }

                    if (info == this && !ControlConsoleGUI.MainForm.tabControlExt.Items.Contains(info.TabControlContainer))
                    {
                        ControlConsoleGUI.MainForm.tabControlExt.Items.Insert(index, info.TabControlContainer);
                        ControlConsoleGUI.MainForm.tabControlExt.SelectedItem = info.TabControlContainer;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Logic for creating a tab
        /// </summary>
        public void CreateMenuItem()
        {
            try
            {
                // Keeps the first quick-access item and removes the rest by repeatedly removing
                // index 1. With 4 items, three removals leave one. Any exception is swallowed,
                // which can leave only that first item.
                int count = ControlConsoleGUI.MainForm.quickAccess.Items.Count;

                for (int i = 1; i < count; i++)
                {
                    ControlConsoleGUI.MainForm.quickAccess.Items.RemoveAt(1);
                }

                if (this.UserTabCreatedControl != null)
                {
                    var items = this.UserTabCreatedControl.GetMenuItems();
                    if (items != null)
                    {
                        foreach (string item in items)
                        {
                            this.CreateMenuItems(item);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Creates menu items
        /// </summary>
        /// <param name="menuItem">Item to add</param>
        private void CreateMenuItems(string menuItem)
        {
            RibbonButton menuButton = new RibbonButton()
            {
                Label = menuItem,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                IsSmallImageVisible = false,
                IsLargeImageVisible = false,
                SmallIcon = null,
                LargeIcon = null
            };

            // The button label is passed back to the panel as the call name, so two items with the
            // same label reach the panel as the same call.
            menuButton.Click += new RoutedEventHandler(this.UserToolStripButtonClick);
            ControlConsoleGUI.MainForm.quickAccess.Items.Add(menuButton);
        }

        /// <summary>
        /// Handles button click
        /// </summary>
        /// <param name="sender">calling object</param>
        /// <param name="e">system arguments</param>
        private void UserToolStripButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RibbonButton menuButton = sender as RibbonButton;
            if (this.UserTabCreatedControl != null && menuButton != null)
            {
                this.UserTabCreatedControl.MenuItemCall(menuButton.Label);
            }
        }

        /// <summary>
        /// Used to call the tab control directly
        /// </summary>
        /// <param name="call">call</param>
        /// <param name="value">value</param>
        public void TabCall(string call, ref object value)
        {
            if (this.UserTabCreatedControl != null)
            {
                this.UserTabCreatedControl.TabCall(call, ref value);
            }
        }

        /// <summary>
        /// used to check if we can connect
        /// </summary>
        /// <param name="error">string for error</param>
        /// <returns>true if connecting is allowed, otherwise false</returns>
        public bool CanConnect(ref string error)
        {
            if (this.UserTabCreatedControl != null)
            {
                // A tab without a created panel never blocks connecting.
                return this.UserTabCreatedControl.CanConnect(ref error);
            }

            // We don't care about this panel
            return true;
        }

        /// <summary>
        /// used when tabs are completely loaded
        /// </summary>
        public void OnTabsLoaded()
        {
            if (this.UserTabCreatedControl != null)
            {
                this.UserTabCreatedControl.OnTabsLoaded();
            }
        }

        /// <summary>
        /// Used to send out tab change mode - the mode has changed
        /// </summary>
        /// <param name="mode">The mode that has changed</param>
        /// <param name="isConnected">Notification of connection changed</param>
        public void OnConnectionChanged(string mode, bool isConnected)
        {
            if (this.UserTabCreatedControl != null)
            {
                this.UserTabCreatedControl.OnConnectionChanged(mode, isConnected);
            }
        }

        /// <summary>
        /// Used to notify panels connection has completed
        /// </summary>
        public void OnConnectionCompleted()
        {
            if (this.UserTabCreatedControl != null)
            {
                this.UserTabCreatedControl.OnConnectionCompleted();
            }
        }

        /// <summary>
        /// Locks and Hides/Shows a tab
        /// </summary>
        /// <param name="isHidden">true if hidden</param>
        public void HideAndLockTab(bool isHidden)
        {
            if (isHidden)
            {
                // Setting IsChecked to false raises Unchecked, whose handler already removes the
                // tab, so the Contains check below is needed.
                this.ViewMenuItem.IsChecked = false;                
                // Disabling the checkbox locks the tab, so the user cannot show it again until it
                // is unhidden here.
                this.ViewMenuItem.IsEnabled = false;

                if (ControlConsoleGUI.MainForm.tabControlExt.Items.Contains(this.TabControlContainer))
                {
                    ControlConsoleGUI.MainForm.tabControlExt.Items.Remove(this.TabControlContainer);
                }
            }
            else
            {
                this.ViewMenuItem.IsChecked = true;
                this.ViewMenuItem.IsEnabled = true;
                // Same index count as the menu click handler. The Contains test skips a tab that
                // is already visible, and break stops at the first matching name.
                int index = -1;

                foreach (ControlConsoleTabInfo info in ControlConsoleGUI.MainForm.PrimarySetup.DemoGUITabInfoList)
                {
                    if (info.ViewMenuItem.IsChecked != null)
                    {
                        if (info.ViewMenuItem.IsChecked.Value)
                        {
                            index++;
                        }
                    }

                    if (info.TabName == this.TabName && !ControlConsoleGUI.MainForm.tabControlExt.Items.Contains(info.TabControlContainer))
                    {
                        ControlConsoleGUI.MainForm.tabControlExt.Items.Insert(index, info.TabControlContainer);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used to compare order of views
        /// </summary>
        /// <param name="obj">Tab to compare to</param>
        /// <returns>Results of compare to</returns>
        public int CompareTo(object obj)
        {
            // Orders by Position only. Equal positions compare as 0, and obj must be a
            // ControlConsoleTabInfo.
            int returnCompareValue = 0; // equal
            ControlConsoleTabInfo other = (ControlConsoleTabInfo)obj;
            if (this.Position < other.Position)
            {
                returnCompareValue = -1;
            }
            else if (this.Position > other.Position)
            {
                returnCompareValue = 1;
            }

            return returnCompareValue;
        }
    }
}
