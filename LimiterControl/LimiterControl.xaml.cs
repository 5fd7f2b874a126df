/*
 * Wraps a single knob channel in a WPF user control. Init stores the component and tab names,
 * shares the property access object with this control and its chan1 knob, and then initialises the
 * knob. The context-menu handlers write the chosen gang to the component and send a call to the
 * tab through the main form's primary setup. Init must run before SetActiveGangList, because
 * pAccess stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class LimiterControl : UserControl
    {
        private string tabName;
        private IPropertyAccess pAccess;
        
        public string InstanceName { get; set; }

        private List<string> gangList = new List<string>();

        public LimiterControl()
            : base()
        {
            InitializeComponent();
        }

        public void Init(string dllPath, string component, string tab, string propName, string image,
            IPropertyAccess propAccess)
        {
            InstanceName = component;
            tabName = tab;
            RegisterPropertyAccess(propAccess);
            chan1.Init(dllPath, component, propName, image, "chan1Enabled");
        }

        public KnobControl Chan1
        {
            get
            {
                return chan1;
            }
        }

        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            chan1.RegisterPropertyAccess(propAccess);
            // Kept so the gang handlers and InitGangList can read and write component properties.
            pAccess = propAccess;
        }

        public void SetValue(int value)
        {
            this.chan1.SetValue(value);
        }

        private void SetActiveGangList(object sender, EventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null)
            {
                return;
            }
            // A header such as "Gang 3" yields "3"; Replace removes every occurrence, not only a
            // leading one.
            string gangName = mi.Header.ToString().Replace("Gang ", "");

            this.pAccess.SetPropertyValue(this.InstanceName, "ActiveGangList", gangName);
            // SendCallToTab takes its argument by ref, so the name is held in an object local.
            object ownerName = this.InstanceName;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(this.tabName, "SetGanging", ref ownerName);
        }

        private void ClearActiveGangList(object sender, EventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi == null)
            {
                return;
            }
            object ownerName = this.InstanceName;
            ControlConsoleGUI.MainForm.PrimarySetup.SendCallToTab(this.tabName, "ClearGanging", ref ownerName);
        }

        private void InitGangList(string component)
        {
            string gangListString;
            // When the property is missing the list stays unchanged. Entries are appended, so
            // calling this again adds duplicates.
            if (pAccess.TryGetPropertyValue(component, "GangList", out gangListString))
            {
                // Split keeps empty entries, so "A,,B" gives three items.
                string[] gangs = gangListString.Split(',');
                foreach (string gang in gangs)
                {
                    gangList.Add(gang);
                }
            }
        }
    }
}
