/*
 * Wraps a single KnobControl named chan1 and forwards setup, property-access registration and
 * value updates to it, so callers work with one channel through this control.
 */
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for OneChanKnobControl.xaml
    /// </summary>
    public partial class OneChanKnobControl : UserControl
    {
        public OneChanKnobControl()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Exposes the inner knob so callers can use members this wrapper does not forward.
        /// </summary>
        public KnobControl Chan1
        {
            get
            {
                return chan1;
            }
        }


        public void Init(string dllPath, string component, string propName, string image, IPropertyAccess propAccess)
        {
            // Registration runs before chan1.Init, so the knob already holds the property access
            // when it is initialised.
            this.RegisterPropertyAccess(propAccess);
            this.chan1.Init(dllPath, component, propName, image, "chan1Enabled");
        }


        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            chan1.RegisterPropertyAccess(propAccess);
        }


        public void SetValue(int value)
        {
            chan1.SetValue(value);
        }
    }
}
