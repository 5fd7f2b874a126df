using System.Windows.Controls;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for MuxSwitchControl.xaml
    /// </summary>
    public partial class MuxSwitchControl : UserControl 
    {
        /// <summary>
        /// Returns the switch control reference
        /// </summary>
        public SwitchControl Switch1
        {
            get
            {
                // This is the same instance that Init and SetValue act on.
                return switch1;
            }
        }

        /// <summary>
        /// Initializes a new instance of the MuxSwitchControl class.
        /// </summary>
        public MuxSwitchControl()
        {
            // InitializeComponent creates switch1 from the XAML, a type from the SwitchControl
            // assembly; every member below uses switch1, so this must run first.
            InitializeComponent();

        }

        /// <summary>
        /// Common routine for binding switch control
        /// to GEM Property Store   
        /// </summary>
        /// <param name="dllPath">Device client DLL</param>
        /// <param name="instName">Instrument name</param>
        /// <param name="propName">Property name</param>
        /// <param name="image">Name of image in application resources</param>
        /// <param name="propAccess">Provides access to property store</param>
        /// <param name="reverse">True inverts the control value range</param>
        public void Init(
            string dllPath,
            string instName,
            string propName,
            string image,
            IPropertyAccess propAccess,
            bool reverse)
        {
            // Arguments pass through unchanged and this panel keeps no copy, so repeat calls are
            // handled only by switch1.
            switch1.Init(
                dllPath,
                instName,
                propName,
                image,
                propAccess,
                reverse);

        }

        /// <summary>
        /// Sets the value of the switch control
        /// </summary>
        /// <param name="value">Value to set control</param>
        public void SetValue(int value)
        {
            // No range check or inversion happens here; reverse handling is left to switch1.
            switch1.SetValue(value);
        }
    }
}// namespace ControlConsole
