/*
 * WPF code-behind for a control that shows a component's AGLEnable property as an ON/OFF label and
 * opens an "AGL" pop-up GUI. Init must run before any handler, because every handler uses the
 * property access and pop-up manager it stores. Clicking the label or using the context menu flips
 * the state and writes it back. Incoming property-change events update the label.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CalteZa.Gde;
using System.Windows.Media;
using static ControlConsole.ControlConsoleGUI;
using Microsoft.Win32;
#endregion

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for AGLControl.xaml
    /// </summary>
    public partial class AGLControl
    {
        public string InstanceName
        {
            get;
            set;
        }

        public PopUpGUIManager AglPopUpManager
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned only in Init; the handlers dereference it without a null check.
        /// </summary>
        IPropertyAccess pAccess;
        string helpFile;
        string tabName;
        /// <summary>
        /// Holds "ON" or "OFF", or stays null when the component has no AGLEnable property. While
        /// it is null, the context menu leaves out the toggle item.
        /// </summary>
        string onOff;

        /// <summary>
        /// When the setting the control from control code we don't want to
        /// reinit ourselves.
        /// </summary>
        private bool settingProperty = false;

        public AGLControl()
        {
            InitializeComponent();
        }

        public void Init(string componentDir, string component, IPropertyAccess propAccess, string tab, PopUpGUIManager popUpGUIManger)
        {
            pAccess = propAccess;
            InstanceName = component;
            tabName = tab;
            AglPopUpManager = popUpGUIManger;
            if (pAccess.HasProperty(InstanceName,"AGLEnable"))
            {
                // The comparison ignores case, so "enabled" gives ON, while "Disabled" or any
                // other text gives OFF.
                onOff = pAccess.GetPropertyValue(InstanceName, "AGLEnable").ToUpper() == "ENABLED" ? "ON" : "OFF";
                lbOnOff.Content = onOff;
                lbOnOff.Foreground = Brushes.Black;
                lbOnOff.Visibility = Visibility.Visible;
            }
            else
            {
                lbOnOff.Visibility = Visibility.Hidden;
            }
            pAccess.PropertyChange += PAccessPropertyChange;
        }

        private void PAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {

            // Ignores change events that arrive while this control is writing AGLEnable itself, so
            // its own write does not update the label a second time.
            if (settingProperty) return;

            // Only the AGLEnable property of this control's own instance is shown. Changes to
            // other components or properties are dropped.
            if (InstanceName != data.ComponentName || data.PropertyName != "AGLEnable")
            {
                return;
            }
            onOff = data.Value.ToUpper() == "ENABLED" ? "ON" : "OFF";
            lbOnOff.Content = onOff;
        }

        private void AGLControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The menu is rebuilt on each mouse-up, so the toggle header always matches the
            // current state.
            contextMenu.Items.Clear();

            MenuItem menuItemHelp = new MenuItem();
            menuItemHelp.Header = "AGL GUI";
            MenuItem menuItemDocs = menuItemHelp;
            menuItemDocs.Click += LaunchPopUpGui;
            contextMenu.Items.Add(menuItemDocs);
            
            if(!string.IsNullOrEmpty(onOff))
            {
                MenuItem menuItemOnOff = new MenuItem();
                // The header names the action, which is the opposite of the current state: ON
                // shows "Disable AGL".
                menuItemOnOff.Header = onOff == "ON" ? "Disable AGL":"Enable AGL";
                MenuItem menuItemToggleOnOff = menuItemOnOff;
                menuItemToggleOnOff.Click += LaunchOnOff;
                contextMenu.Items.Add(menuItemToggleOnOff);
            }
            contextMenu.IsOpen = true;
        }

        private void LaunchOnOff(object sender, RoutedEventArgs e)
        {
            // Flips the local state and label first, then writes "Enabled" or "Disabled". The flag
            // guards the write, so the change event does not set the label again.
            onOff = onOff == "ON" ? "OFF" : "ON";
            lbOnOff.Content = onOff;
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, "AGLEnable", onOff == "ON" ? "Enabled" : "Disabled");
            settingProperty = false;
        }

        private void ImageAGLMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // A single click does nothing here; only a left double-click opens the pop-up.
                if (e.ClickCount == 2)
                {
                    AglPopUpManager.OpenPopUpGui("AGL", InstanceName, tabName);
                    e.Handled = true;
                }
            }
        }

        private void LbOnOffMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            onOff = onOff == "ON" ? "OFF" : "ON";
            lbOnOff.Content = onOff;
            settingProperty = true;
            pAccess.SetPropertyValue(InstanceName, "AGLEnable", onOff == "ON" ? "Enabled" : "Disabled");
            settingProperty = false;
        }

        public void LaunchPopUpGui()
        {
            AglPopUpManager.OpenPopUpGui("AGL", InstanceName, tabName);
        }

        private void LaunchPopUpGui(object sender, EventArgs e)
        {
            LaunchPopUpGui();
        }

        private void LaunchHelpFile(object sender, EventArgs e)
        {
            // Sends the help file to the "Reference Viewer" tab only when the lookup succeeds.
            if (pAccess.TryGetHelpFile(InstanceName, out helpFile))
            {
                object message = helpFile;
                MainForm.PrimarySetup.SendCallToTab("Reference Viewer", "Help", ref message);
            }
        }
    }
}
