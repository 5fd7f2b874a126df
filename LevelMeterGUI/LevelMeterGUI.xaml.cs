using System;
using System.Windows;
using Syncfusion.Windows.Tools.Controls;
using CalteZa.Gde;
using CalteZa.Common;
using static CalteZa.Common.Enums;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for LevelMeterGUI.xaml
    /// </summary>
    public partial class LevelMeterGUI : RibbonWindow
    {
        #region Variable Declarations
        private IPropertyAccess propAccess;  //Property access object
        private bool settingProperty;        //Bool used to see whether popup is updating
        private string componentName;        //Variable to stored component name
        #endregion

        #region Class Constructors
        /// <summary>
        /// Entry into the popup. The string containing the instance name of the component and the property access object
        /// are entered as inputs.
        /// </summary>
        /// <param name="strCompname">String specifying name of instance</param>
        /// <param name="propAccessTmp">Property access object</param>
        public LevelMeterGUI(string strCompname, IPropertyAccess propAccessTmp)
        {
            InitializeComponent();
            componentName = strCompname;
            propAccess = propAccessTmp;
            // The window subscribes to property changes of the shared property access object for
            // the lifetime of that object.
            propAccess.PropertyChange += PropAccessPropertyChange;
            // The decay text box is filled once from the stored "Decay" property when the window
            // opens.
            txtDecay.Text = propAccess.GetPropertyValue(componentName, "Decay");
        }
        #endregion

        #region Local Event Functions
        
        /// <summary>
        /// this function is called whenever any exposed parameter is changed
        /// called by event since popup was subscribed to property change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="data"></param>
        void PropAccessPropertyChange(object sender, PropertyChangeEventArgs data)
        {
            // While settingProperty is true, changes caused by this popup itself are ignored.
            if (!settingProperty)
            {
                if (componentName == data.ComponentName)
                {

                }

            }
        }

        private void btnSet_Click(object sender, RoutedEventArgs e)
        {
            // The text is passed through as entered, with no range or format check in this window.
            propAccess.SetPropertyValue(componentName, "Decay", txtDecay.Text);            
        }

        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            // Get the communication interface with the hardware
            string compname = propAccess.GetFrameworkComponent();
            string strUSBType = propAccess.GetPropertyValue(compname, "USBType");
            // int.Parse throws if "DefaultI2C" is not numeric, and the cast to byte keeps only the
            // low eight bits, so 300 becomes 44.
            byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(compname, "DefaultI2C"));
            string deviceType = propAccess.GetPropertyValue(compname, "DeviceType");
            II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(strUSBType), defaultI2C, deviceType);

            // Initialize the USB interface
            if (i2c != null)
            {
                // The controller connection is attempted before the device connection is checked.
                i2c.ControllerConnect();
            }

            if (i2c == null || i2c.DeviceConnect() != I2CStatus.Success)
            {
                // On a failed connection the level boxes keep their previous contents and no error
                // is shown.
                return;
            }

            // Read the metering registers
            txtLevel1.Text = BitConverter.ToString(ReadLevel(0x61));
            // Each register is shown as dash-separated hex, for example bytes 0x01 0x02 0x03 0x04
            // become "01-02-03-04".
            txtLevel2.Text = BitConverter.ToString(ReadLevel(0x62));
        }

        private byte[] ReadLevel(byte address)
        {
            // Get the communication interface with the hardware
            string compname = propAccess.GetFrameworkComponent();
            string strUSBType = propAccess.GetPropertyValue(compname, "USBType");
            byte defaultI2C = (byte)int.Parse(propAccess.GetPropertyValue(compname, "DefaultI2C"));
            string deviceType = propAccess.GetPropertyValue(compname, "DeviceType");
            // A separate interface is requested from the factory for each read, using the same
            // framework settings as btnRead_Click.
            II2C i2c = ConfigFactory.GetII2C(Enums.USBTypeFromString(strUSBType), defaultI2C, deviceType);
            
            // Write to page register to reset the register pointer
            byte[] writeData = new byte[1];
            writeData[0] = 0x00;
            // Writing 0x00 to register 0x7E must precede the read so the four bytes come from the
            // intended page.
            i2c.Write(false, 0x7E, (byte)1, writeData);

            // Read 4-bytes starting at the specified address
            byte[] readData = new byte[4];
            // Four bytes are read starting at the given register address.
            i2c.Read(address, 4, ref readData);

            return readData;
        }

        #endregion        
    }
}
