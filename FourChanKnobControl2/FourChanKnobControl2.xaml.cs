/*
 * Groups four channel sub-controls, chan1 to chan4, into one WPF user control and wires each to a
 * shared property-access object, its own property name and its own image. Init must be called
 * after construction, since the constructor only builds the visual tree.
 */
using System.Windows.Controls;

using CalteZa.Gde;

namespace ControlConsole
{
    public partial class FourChanKnobControl2 : UserControl
    {
        /// <summary>
        /// Stays null until Init assigns the component name.
        /// </summary>
        public string InstanceName { get; set; }
        
        public FourChanKnobControl2()
        {
            this.InitializeComponent();
        }

        // Calls RegisterPropertyAccess and then Init on each channel to link the UI controls
        // to the model
        public void Init(string dllPath, string component, 
                        string propName1, string propName2, string propName3, string propName4,
                        string image1, string image2, string image3, string image4,
                        IPropertyAccess propAccess)
        {
            // Registering first means every channel already holds the access object when its own
            // Init runs.
            RegisterPropertyAccess(propAccess);

            // Each channel gets a fixed string matching its position, from chan1Enabled to
            // chan4Enabled.
            chan1.Init(dllPath, component, propName1, image1, "chan1Enabled");
            chan2.Init(dllPath, component, propName2, image2, "chan2Enabled");
            chan3.Init(dllPath, component, propName3, image3, "chan3Enabled");
            chan4.Init(dllPath, component, propName4, image4, "chan4Enabled");

            // Assigned only after all four channels have been initialized.
            InstanceName = component;
        }

        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {
            chan1.RegisterPropertyAccess(propAccess);
            chan2.RegisterPropertyAccess(propAccess);
            chan3.RegisterPropertyAccess(propAccess);
            chan4.RegisterPropertyAccess(propAccess);
        }
    }
}
