/*
 * A WPF user control that sets up four channel controls together, giving each the same DLL path,
 * component and property-access object, plus its own property name and image.
 */
using System.Windows.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for FourChanKnobControl.xaml
    /// </summary>
    public partial class FourChanKnobControl : UserControl
    {
        public FourChanKnobControl()
        {
            InitializeComponent();            
        }

        public void Init(string dllPath, string component,
                string propName1, string propName2, string propName3, string propName4, 
                string image1, string image2, string image3, string image4, CalteZa.Gde.IPropertyAccess propAccess)
        {
            // The shared property access reaches all four channels before any channel's Init runs.
            RegisterPropertyAccess(propAccess);
            // Each channel also gets a fixed enable key, chan1Enabled through chan4Enabled, that
            // matches its position.
            chan1.Init(dllPath, component, propName1, image1, "chan1Enabled");
            chan2.Init(dllPath, component, propName2, image2, "chan2Enabled");
            chan3.Init(dllPath, component, propName3, image3, "chan3Enabled");
            chan4.Init(dllPath, component, propName4, image4, "chan4Enabled");
        }
        void RegisterPropertyAccess(CalteZa.Gde.IPropertyAccess propAccess)
        {
            chan1.RegisterPropertyAccess(propAccess);
            chan2.RegisterPropertyAccess(propAccess);
            chan3.RegisterPropertyAccess(propAccess);
            chan4.RegisterPropertyAccess(propAccess);
        }

    }
}
