/*
 * Wraps three child channel controls that all address the same component through one shared
 * property-access object; Init registers that object on every channel, then gives each channel its
 * own property name, image and enable-flag name.
 */
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    public partial class ThreeChanKnobControl : UserControl
    {
        public string InstanceName { get; set; }

        public ThreeChanKnobControl()
        {
            InitializeComponent();
        }

        public void Init(string dllPath, string component, string propName1,
                         string propName2, string propName3, string image1,
                        string image2, string image3, IPropertyAccess propAccess)
        {
            RegisterPropertyAccess(propAccess);
            // Each channel's enable-flag name is "chan" plus its index plus "Enabled", so channel
            // 2 gets "chan2Enabled".
            chan1.Init(dllPath, component, propName1, image1, "chan1Enabled");
            chan2.Init(dllPath, component, propName2, image2, "chan2Enabled");
            chan3.Init(dllPath, component, propName3, image3, "chan3Enabled");
            // Stays null until Init runs and is set only after all three channels are initialized.
            InstanceName = component;
        }

        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            chan1.RegisterPropertyAccess(propAccess);
            chan2.RegisterPropertyAccess(propAccess);
            chan3.RegisterPropertyAccess(propAccess);
        }
    }
}
