/*
 * Shows a drawing of the PCM5142 EVM board and marks the switch and jumper settings for the audio
 * input held in the "Input" property of the "EVMIO" component, which is "USB", "SPDIF OPT" or
 * "SPDIF COAX". InitializeInstance subscribes to property changes and then replays the current
 * value, so the drawing matches the property from the start. Each change to that component is
 * redrawn through UpdateBoardSettings. Clicking an input image redraws first, then shows a
 * blocking manual-step dialog, then writes the choice back to the property. Parts are shown or
 * hidden only through opacity, on the UI thread.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using static ControlConsole.ControlConsoleGUI;
using CalteZa.Gde;
namespace ControlConsole
{
    public partial class PCM5142EVMTab : UserControl, IUserTabControl
    {
        #region Private Constants

        /// <summary>
        /// Opacity levels: a selected part is fully opaque, an unselected input is dimmed but
        /// visible, and an inapplicable jumper marker is transparent.
        /// </summary>
        private const double OpEnable = 1.0;
        private const double OpDisable = 0.2;
        private const double OpHidden = 0.0;

        #endregion

        #region Private Fields

        /// <summary>
        /// Cursor held between BtnMouseEnter and BtnMouseLeave so the hand cursor can be undone.
        /// </summary>
        private System.Windows.Input.Cursor saveCursor;
        private string pathDir;
        private IPropertyAccess propAccess;

        /// <summary>
        /// Set only after InitializeInstance succeeds; the click handlers show the manual-step
        /// dialog only while it is true.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// While true, ComponentPropertyChanged ignores every notification.
        /// </summary>
        private bool settingProperty;

        private string targetDir;
        #endregion

        #region Constructor

        public PCM5142EVMTab()
        {
            InitializeComponent();
        }
        #endregion

        public string InstanceName
        {
            get; set;
        }

        #region IUserTabControl Members

        /// <summary>
        /// Returns false after logging if any step throws, leaving isInit false. InstanceName is
        /// assigned first so the error message can include it.
        /// </summary>
        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            try
            {
                // Set the instance name of the tab
                InstanceName = "PCM5142 EVM";
                propAccess =  pAccess;
                // The handler is subscribed before the replay below, so no change is missed
                // between reading the value and listening.
                propAccess.PropertyChange += new PropertyChangeHandler(ComponentPropertyChanged);

                pathDir = Path.GetDirectoryName(dllPath);

                // The value passed here is not used by the handler, which re-reads the property
                // itself.
                ComponentPropertyChanged(this, new PropertyChangeEventArgs("EVMIO", "Input", propAccess.GetPropertyValue("EVMIO", "Input")));

                isInit = true;
            }
            catch (Exception ex)
            {
                ControlConsoleGUI.MainForm.PrintOutputError(string.Format("{0} Tab - Failed to load, {1}", InstanceName, ex.Message));
                return false;
            }
            return true;
        }

        public string[] GetMenuItems()
        {
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {
        }

        /// <summary>
        /// Only "CloseGUI" is handled, and value is left unchanged; other calls are ignored.
        /// </summary>
        public void TabCall(string call, ref object value)
        {
            switch (call)
            {
                case "CloseGUI":
                    CloseGuis();
                    break;
            }
        }

        public void OnTabsLoaded()
        {
        }


        /// <summary>
        /// Reports that a connection may always be made and leaves error untouched.
        /// </summary>
        public bool CanConnect(ref string error)
        {
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {

        }

        public void OnConnectionCompleted()
        {

        }

        public void CloseGuis()
        {
          
        }
        #endregion

        #region UI Event Handlers

        private void BtnMouseEnter(object sender, EventArgs e)
        {
            saveCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void BtnMouseLeave(object sender, EventArgs e)
        {
            this.Cursor = saveCursor;
        }

        /// <summary>
        /// Any notification for "EVMIO" triggers a redraw, whatever property changed, because the
        /// handler reads "Input" directly instead of trusting the event data.
        /// </summary>
        private void ComponentPropertyChanged(object sender, PropertyChangeEventArgs data)
        {
            if (settingProperty)
                return;

            if (data.ComponentName == "EVMIO")
            {
                string newInput = propAccess.GetPropertyValue("EVMIO", "Input");
                UpdateBoardSettings(newInput);
            }

        }
        
        /// <summary>
        /// Switches the main console to the block diagram tab.
        /// </summary>
        private void BtnPCM5142Click(object sender, RoutedEventArgs e)
        {
            ControlConsoleGUI.MainForm.PrimarySetup.SelectTab("PCM5142 Block Diagram");
        }
        #endregion


        #region Private Methods
       
        /// <summary>
        /// A string matching none of the three inputs, such as null, dims every input image and
        /// btnPCM5142 and hides each input-dependent marker. For example, "USB" shows rS1Left,
        /// rS3Left and rw5Down, hides their counterparts, and sets the SW3 labels to Low, Low, Low,
        /// Don't Care.
        /// </summary>
        private void UpdateBoardSettings(string input)
        {
            SetVisible(imgUSB_In, input == "USB");
            SetVisible(aUSBToTAS1020B, input == "USB");
            SetVisible(aUSBToTBDXXXX, input == "USB");
            SetVisible(aUSBToTBDXXX_2, input == "USB");

            SetVisible(imgSPDIF1, input == "SPDIF OPT");
            SetVisible(imgCOAX1, input == "SPDIF COAX");
            SetVisible(aoptoPCM9211, input == "SPDIF OPT");
            SetVisible(aCOAXoPCM9211, input == "SPDIF COAX");
            SetVisible(btnPCM5142, input == "USB" || input == "SPDIF COAX" || input == "SPDIF OPT");

            SetHidden(rS1Left, input == "USB");
            SetHidden(rS1Right, input =="SPDIF COAX" || input == "SPDIF OPT");

            // These markers do not depend on input: rS2Left is always shown and rS2Right, rS4Left
            // and rS4Right are always hidden.
            SetHidden(rS2Left, true);
            SetHidden(rS2Right, false);

            SetHidden(rS3Left, input == "USB");
            SetHidden(rS3Right, input == "SPDIF COAX" || input == "SPDIF OPT");

            SetHidden(rS4Left, false);
            SetHidden(rS4Right, false);

            SetHidden(rw5Up, input == "SPDIF COAX" || input == "SPDIF OPT");
            SetHidden(rw5Down, input == "USB");
            SetHidden(lblW5_2, input == "SPDIF COAX" || input == "SPDIF OPT");
            SetHidden(lblW5, input == "USB");

            // Positions 1 and 3 read "Low" only for "USB"; both SPDIF inputs, and any other
            // string, get "High".
            lblSW3_1.Content = input == "USB" ? "Low" : "High";
            lblSW3_2.Content = "Low";
            lblSW3_3.Content = input == "USB" ? "Low" : "High";
            lblSW3_4.Content = "Don't Care";

            // These markers are always hidden outside screenshot mode.
            SetHidden(rw1Up, false);
            SetHidden(rw2Up, false);
            SetHidden(rw4JP2, false);
            SetHidden(rSW3JP6, false);
            SetHidden(rSW3JP7, false);
            SetHidden(rSW3JP14, false);
        }

        /// <summary>
        /// When called off the UI thread, it runs the same logic synchronously through
        /// Dispatcher.Invoke, because WPF elements may only be changed on their own thread.
        /// Screenshot mode forces full opacity so every part shows.
        /// </summary>
        private void SetVisible(UIElement e, bool vis)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (DispatcherOperationCallback)delegate
                {
                    if (ControlConsoleGUI.MainForm.ScreenShotMode)
                        e.Opacity = OpEnable;
                    else
                        e.Opacity = vis ? OpEnable : OpDisable;
                    return null;
                }, null);
            }
            else
            {
                if (ControlConsoleGUI.MainForm.ScreenShotMode)
                    e.Opacity = OpEnable;
                else
                    e.Opacity = vis ? OpEnable : OpDisable;
            }
        }

        /// <summary>
        /// Like SetVisible, but false makes the element fully transparent rather than dimmed; it
        /// still takes part in layout and hit testing.
        /// </summary>
        private void SetHidden(UIElement e, bool vis)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, (DispatcherOperationCallback)delegate
                {
                    if (ControlConsoleGUI.MainForm.ScreenShotMode)
                        e.Opacity = OpEnable;
                    else
                        e.Opacity = vis ? OpEnable : OpHidden;
                    return null;
                }, null);
            }
            else
            {
                if (ControlConsoleGUI.MainForm.ScreenShotMode)
                    e.Opacity = OpEnable;
                else
                    e.Opacity = vis ? OpEnable : OpHidden;
            }
        }

        /// <summary>
        /// The drawing is updated before the modal dialog so the user sees the settings it refers
        /// to. The property is written only after OK is pressed.
        /// </summary>
        private void ImgUSBClick(object sender, RoutedEventArgs e)
        {
            UpdateBoardSettings("USB");

            if(isInit && !ControlConsoleGUI.MainForm.ScriptingMode)
                MessageBox.Show("As shown in red on the PCM5142 EVM drawing:\r\n\r\nToggle SW3 settings as shown.\r\nW5 - Shunt pins 1/2\r\nEnsure all other pins are set as shown.\r\nThen press OK to continue.", "Manual Step (USB)", MessageBoxButton.OK);

            propAccess.SetPropertyValue("EVMIO", "Input", "USB");
        }

        /// <summary>
        /// Same order as the USB handler; the optical input differs from USB by shunting W5 pins
        /// 2/3.
        /// </summary>
        private void ImgSpdifInClick(object sender, RoutedEventArgs e)
        {
            UpdateBoardSettings("SPDIF OPT");

            if (isInit && !ControlConsoleGUI.MainForm.ScriptingMode)
                MessageBox.Show("As shown in red on the PCM5142 EVM drawing:\r\n\r\nToggle SW3 settings as shown.\r\nW5 - Shunt pins 2/3\r\nEnsure all other pins are set as shown.\r\nThen press OK to continue.", "Manual Step (SPDIF Optical)", MessageBoxButton.OK);

            propAccess.SetPropertyValue("EVMIO", "Input", "SPDIF OPT");
        }

        /// <summary>
        /// Same as the optical handler except for the dialog caption and the stored value.
        /// </summary>
        private void ImgCoaxInClick(object sender, RoutedEventArgs e)
        {
            UpdateBoardSettings("SPDIF COAX");

            if (isInit && !ControlConsoleGUI.MainForm.ScriptingMode)
                MessageBox.Show("As shown in red on the PCM5142 EVM drawing:\r\n\r\nToggle SW3 settings as shown.\r\nW5 - Shunt pins 2/3\r\nEnsure all other pins are set as shown.\r\nThen press OK to continue.", "Manual Step (SPDIF Coax)", MessageBoxButton.OK);

            propAccess.SetPropertyValue("EVMIO", "Input", "SPDIF COAX");
        }
        #endregion
    }
}
