namespace ControlConsole
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CalteZa.Gde;


    /// <summary>
    /// Interaction logic for SmartAmpControl.xaml
    /// </summary>
    public partial class SmartAmpControl : UserControl
    {
        /// <summary>
        /// Source of popup settings, set by Init or RegisterPropertyAccess and queried on every
        /// mouse-up.
        /// </summary>
        private IPropertyAccess pAccess;
        private string popUpDll;
        private string popUpText;
        private string tabName;
        /// <summary>
        /// Popup manager shared across instances; Init must run before the mouse handlers or
        /// LaunchPopUpGui use it.
        /// </summary>
        private PopUpGUIManager saPopUpManager;

        /// <summary>
        /// Component name passed to the property source and the popup manager to select this
        /// instance's settings.
        /// </summary>
        public String InstanceName { get; set; }


        #region Constructors

        public SmartAmpControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Since we don't have an indvidiual GUIManager per instance
        /// We do all of the initial work here
        /// </summary>
        public void Init(string componentDir, string component, 
            IPropertyAccess propAccess, string tab, 
            PopUpGUIManager popUpGUIManger)
        {
            this.RegisterPropertyAccess(propAccess);
            this.InstanceName = component;
            this.tabName = tab;
            this.saPopUpManager = popUpGUIManger;
         
        }

        public void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            this.pAccess = propAccess;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Rebuilds the context menu on each mouse-up so it reflects the current popup settings;
        /// clearing first keeps items from piling up across clicks.
        /// </summary>
        private void SmartAmpControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.contextMenu.Items.Clear();
            this.popUpDll = pAccess.GetPopupDll(InstanceName);
            this.popUpText = pAccess.GetPopupText(InstanceName);
            // The launch item is added only when both the popup DLL and its text are non-empty;
            // otherwise the menu opens with no items.
            if (!String.IsNullOrEmpty(popUpDll) && !String.IsNullOrEmpty(popUpText))
            {
                MenuItem menu = new MenuItem() { Header = popUpText };
                
                menu.Click += new RoutedEventHandler(LaunchPopUpGui);
                contextMenu.Items.Add(menu);
            } 
            this.contextMenu.IsOpen = true;       
        }

        private void ImageBiquadMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button double-click opens the popup; marking the event handled stops it
            // routing further.
            if (e.ChangedButton == MouseButton.Left &&
                e.ClickCount == 2)
            {
                this.saPopUpManager.OpenPopUpGui("SA", InstanceName, tabName);
                e.Handled = true;
            }
        }


        #endregion

        /// <summary>
        /// Opens the same popup as a double-click, with the "SA" key, this instance's name and its
        /// tab.
        /// </summary>
        public void LaunchPopUpGui()
        {
            this.saPopUpManager.OpenPopUpGui("SA", InstanceName, tabName);
        }

        #region Private Methods

        /// <summary>
        /// Matches the RoutedEventHandler signature so the menu item's Click can reach the public
        /// LaunchPopUpGui.
        /// </summary>
        private void LaunchPopUpGui(object sender, EventArgs e)
        {
            LaunchPopUpGui();
        }

        #endregion

    }
}
