using System;
using CalteZa.Common;
using CalteZa.Gde;


namespace ControlConsole
{
    /// <summary>
    /// Process Flow Controller: TAS5760 Digital Clipper I2C Interface
    /// </summary>
    public class PfcDigitalClipperTAS5760_TI_v1 : IProcessFlowController, IProcessFlowController2, CalteZa.Gde.IProcessFlowController3
    {
        private IPropertyAccess pAccess;

        /// <summary>
        /// Signals the Process Flow Controller the pointer to the available Property Manager.
        /// </summary>
        /// <param name="prop"></param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// Signals the Process Flow Controller the pointer to the available Resource Manager.
        /// </summary>
        /// <param name="res"></param>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// This the main action method. It will be called whenever a property changes. It will get
        /// called after the given Property Value has been saved to the underlying data structure.
        /// </summary>
        /// <param name="component">Name of Component</param>
        /// <param name="property">Name of Property</param>
        /// <param name="value">Value of Property</param>
        /// <param name="runMode">Boolean value determines whether software is in Run Mode</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Outside Run Mode no hardware access happens, so the saved value is not written to
            // the device.
            if (!runMode)
                return;

            //Get the components frameworkComponent first since the property is based on it
            string frameworkComponentString = pAccess.GetFrameworkComponent();
            string USBTypeString = pAccess.GetPropertyValue(frameworkComponentString, "USBType");
            byte defaultChipI2CAddress = (byte)(int.Parse(pAccess.GetPropertyValue(frameworkComponentString, "DefaultI2C")));
            string deviceTypeString = pAccess.GetPropertyValue(frameworkComponentString, "DeviceType");

            
            //Generate an I2C interface instance
            II2CHandler i2C = new II2CHandler();
            i2C.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBTypeString), defaultChipI2CAddress,  deviceTypeString);
           
            //Connect to the device driver of the currently selected framework 
            if (i2C.I2C == null || i2C.I2C.DeviceConnect() != I2CStatus.Success)
                return;
            string propertyValue;
            //Get the property value
            bool gotPropertyValue = pAccess.TryGetPropertyValue(component, property, out propertyValue);
            if (!gotPropertyValue)
                return;


           
            byte[] data = new byte[1];
            switch (property)
            {
                case "DigitalClipper":
                   
                        // double.Parse throws on text that is not a number and uses the current
                        // culture's decimal separator.
                        double w = double.Parse(value);
                        // 1048575 is 2^20 - 1, so 0 dB gives full scale 0xFFFFF and -6 dB gives
                        // about 0x7FEF2. A positive dB value overflows the 20-bit range and sets
                        // bits that the masks below drop.
                        int DacInput = (int)(Math.Pow(10f, w / 20f) * 1048575f);
                        // Splits the 20-bit value into 6 high bits (19-14), 8 middle bits (13-6)
                        // and 6 low bits (5-0). For example, 0xFFFFF gives A = 0x3F, M = 0xFF and
                        // B = 0x3F.
                        int DigClip_A   = (DacInput & 0xFC000) >> 14;
                        int DigClip_M   = ( DacInput & 0x3FC0)>>6;
                        int DigClip_B   = DacInput & 0x3F;
                        // The 6-bit fields go in bits 7-2 of their registers, so they are shifted
                        // left by two before being merged.
                        DigClip_A = DigClip_A << 2;
                        DigClip_B = DigClip_B << 2;

                        // Read-modify-write keeps bits 1-0 of register 0x01, which are not part of
                        // the clipper field.
                        i2C.I2CRead(0x00, 0x01, 1, ref data);
                        data[0] = (byte)((data[0] & 0x3) | DigClip_A);
                        i2C.I2CWrite(0x00, 0x01, 1, data);
                        // Register 0x10 holds all 8 middle bits, so it is written directly with no
                        // read first.
                        data[0] = (byte)(DigClip_M & 0xFF);
                        i2C.I2CWrite(0x00, 0x10, 1, data);
                        // Register 0x11 is handled like 0x01, and its bits 1-0 are kept.
                        i2C.I2CRead(0x00, 0x11, 1, ref data);
                        data[0] = (byte)((data[0] & 0x3) | DigClip_B);
                        i2C.I2CWrite(0x00, 0x11, 1, data);
                    
                    break;

            }

             

        }


       
        /// <summary>
        /// This action method allows the UI and underlying library to refresh the property values from
        /// the hardware. It will always get called after a file is loaded in UI and when the
        /// hardware profile is changed.
        /// </summary>
        /// <param name="component">Name of Component</param>
        /// <param name="runMode">Boolean value determines whether software is in Run Mode</param>
        public void UpdateComponent(string component, bool runMode)
        {
            // Re-applies the DigitalClipper property if the component has it
            if (pAccess.HasProperty(component, "DigitalClipper"))
            {


                OnPropertyChanged(component, "DigitalClipper", pAccess.GetPropertyValue(component, "DigitalClipper"), runMode);
            }
        }



        /// <summary>
        /// Returns the 20-bit linear value as hex for the "DigitalClipper1" component only, using
        /// the same conversion as the write path. Any other component gives an empty string.
        /// </summary>
        public string GetHexValue(string component,string property, string valClipper) {
            switch (component)
            {
                case "DigitalClipper1":
                   
                        double w = double.Parse(valClipper);
                        int DacInput = (int)(Math.Pow(10f, w / 20f) * 1048575f);
                       
                    return DacInput.ToString("X");

                   
            }
            return string.Empty;
        }
    }
}
