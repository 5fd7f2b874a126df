/*
 * Binds two child channel controls to one component: Init hands the same property accessor to both
 * channels, gives each its own property name, image and enabled key, and then records the
 * component name.
 */
using System.Windows;
using System.Windows.Controls;
using CalteZa.Gde;


namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for TwoChanKnobControl.xaml
    /// </summary>
    public partial class TwoChanKnobControl : UserControl
    {
        public string InstanceName { get; set; }
        
        public TwoChanKnobControl()
        {
            InitializeComponent();
        }
        
        public void Init(string dllPath, string component,
                         string propName1, string propName2,
                         string image1, string image2,
                         IPropertyAccess propAccess)
        {

            RegisterPropertyAccess(propAccess);

            // The channels share the DLL path and component but get separate enabled keys,
            // chan1Enabled and chan2Enabled.
            chan1.Init(dllPath, component, propName1, image1, "chan1Enabled");
            chan2.Init(dllPath, component, propName2, image2, "chan2Enabled");

            // InstanceName stays null until Init reaches this line.
            InstanceName = component;
            

        }
        /// <summary>
        /// Both channels get the same accessor instance.
        /// </summary>
        private void RegisterPropertyAccess(IPropertyAccess propAccess)
        {            
            chan1.RegisterPropertyAccess(propAccess);
            chan2.RegisterPropertyAccess(propAccess);
        }        

   
    } 

}
