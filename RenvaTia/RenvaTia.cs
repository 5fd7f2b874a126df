using System;

using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class RenvaTia : IProcessFlowController, IProcessFlowController2
    {
        #region Private Fields
        private IPropertyAccess pAccess;        
        #endregion

        #region IResourceAccess Methods
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            // Not Used
        }
        #endregion

        #region IProcessFlowController Methods
        public void OnPropertyChanged(string component, string property, string propValue, bool runMode)
        {
            #region Load Section #1
            // All four bytes stay zero when the board address matches none of the cases below, and
            // that zero buffer is still written.
            byte[] dataToSend = new byte[4];
            #endregion

            #region Supplementary Code

            //special case. if this is a "MuxDrcConfiguration" or "MuxEqConfiguration" configuration change, we need to call "SetPropertyValue" on other components        
            if (component.ToLower() == "muxdrcconfiguration")
            {
                // The linked updates are bracketed so both muxes change as one batch, and the
                // finally block ends the batch even when a set call throws.
                pAccess.BeginComponentUpdates();
                try
                {
                    pAccess.SetPropertyValue("Mux4", "MuxSelect", propValue);
                    pAccess.SetPropertyValue("Mux5", "MuxSelect", propValue);
                }
                catch (Exception e1) { /*do nothing here as an exception just means the mux may not exist in this configuration*/ }
                finally
                {
                    pAccess.EndComponentUpdates();
                }
            }
            else if (component.ToLower() == "muxeqconfiguration")
            {
                pAccess.BeginComponentUpdates();
                try
                {
                    pAccess.SetPropertyValue("Mux1", "MuxSelect", propValue);
                    pAccess.SetPropertyValue("Mux2", "MuxSelect", propValue);
                }
                catch (Exception e2) { /*do nothing here as an exception just means the mux may not exist in this configuration*/ }
                finally
                {
                    pAccess.EndComponentUpdates();
                }
            }
            #endregion

            #region Transmit Section
            //Determine if we need to transmit anything
            if (!runMode)
                return;

            //Get the USB Type that contains the GPIO we need to use
            string frameworkComponent = pAccess.GetFrameworkComponent();
            string usbTypeString = pAccess.GetPropertyValue(frameworkComponent, "USBType");
            // Parse throws on a non-numeric value, and the cast to byte keeps only the low 8 bits
            // of the number.
            byte defaultI2C = (byte)Int32.Parse(pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            string devType = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            //Open a USB connection to the device and transmmit the necessary debug code
            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbTypeString), defaultI2C, devType);
            II2CHandler i2c = i2cHandler;

            //Only perform the overall transaction if we successfully connected to the device
            if (i2c.I2C != null && i2c.I2C.DeviceConnect() == I2CStatus.I2C_SUCCESS)
            {
                #region Load Section #2
                //Primary USB Type specific Information
                byte i2cAddr = Byte.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                // This length, not the buffer size, sets how many bytes are written, so it should
                // not exceed 4.
                int i2cLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

                //generic property specific information
                string valueToTransmit = pAccess.GetPropertyValue(component, property);
                // Throws FormatException when the property value is not an integer, after the
                // device has already connected.
                int value = Int32.Parse(valueToTransmit);
                #endregion             

                #region Gpio Section #1
                // Each known board address has its own fixed register layout; only the selected
                // mux bit depends on value.
                if (i2cAddr == 0x21)
                {
                    dataToSend[0] = 0x00;
                    dataToSend[1] = 0x00;
                    dataToSend[2] = 0x43; //GPIO: Reserve on
                    // OR-ing value with 0xFFFFFFFE keeps only its bit 0 and sets every other bit,
                    // so the AND can only clear bit 0 of 0x43. Example: value 0 gives 0x42, value
                    // 1 leaves 0x43.
                    dataToSend[2] &= unchecked((byte)(value | 0xFFFFFFFE)); //52 mux1 //43 mux2
                    dataToSend[3] = 0x03; //Direction Outputs
                }
                else if (i2cAddr == 0x46)
                {
                    dataToSend[0] = 0x00;
                    dataToSend[1] = 0x00;
                    dataToSend[2] = 0x00; //GPIO: Reserve off  
                    dataToSend[3] = 0;  //Direction Inputs
                    // Only bit 0 of value is used, placed at bit 5: value 1 gives 0x20, value 0
                    // and any even value give 0x00.
                    dataToSend[3] |= unchecked((byte)((value & 0x01) << 5));
                } 
                else if (i2cAddr == 0x50)
                { 
                    //default all LOW
                    dataToSend[0] = 0x0F; 
                    dataToSend[1] = 0x70;
                    dataToSend[2] = 0x80;           // No PES
                    dataToSend[3] = 0x00;
                    // Only bit 0 of value is used, placed at bit 7: value 1 gives 0x80, value 0
                    // leaves 0x00.
                    dataToSend[3] |= unchecked((byte)((value & 0x01) << 7)); //MUX1 P4[7]
                } 
                #endregion

                //Transmit the I2C Command
                I2CStatus status = i2c.I2C.Write(i2cAddr, i2cLength, dataToSend);
                // Only a not-connected status raises an error; any other failed status is ignored.
                if (status == I2CStatus.I2C_NOT_CONNECTED)
                    throw new ArgumentException("I2C Communication Error.");
            }
            #endregion
        }

        public void UpdateComponent(string component, bool runMode)
        {
            // Components without a MuxSelect property are skipped, so only selectors are replayed
            // through OnPropertyChanged.
            if (pAccess.HasProperty(component, "MuxSelect"))
                OnPropertyChanged(component, "MuxSelect", pAccess.GetPropertyValue(component, "MuxSelect"), runMode);
        }

        #endregion
    }
}
