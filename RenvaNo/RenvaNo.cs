using System;

using CalteZa.Gde;
using CalteZa.Common;
using System.Windows.Forms;

namespace ControlConsole
{
    /// <summary>
    /// The PfcAutoEq process flow controller
    /// </summary>
    public class RenvaNo : IProcessFlowController, IProcessFlowController2
    {
        #region Private Fields
        private IPropertyAccess pAccess;
        #endregion
        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public RenvaNo()
        {

        }

        #endregion

        #region Interface Implementation

        /// <summary>
        /// Register a property access instance
        /// </summary>
        /// <param name="prop">The IPropertyAccess instance to access the Kernel property database</param>
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// Register resource manager
        /// </summary>
        /// <param name="res">IResourceManager</param>
        public void RegisterResourceManager(IResourceManager res)
        {
            return;
        }

        /// <summary>
        /// This function is called anytime any pGUI component property or framework event happens.
        /// Framework event can be inserted as a process step in the process file at the similar way
        /// as the component event.
        /// A sample framework event syntax is: "FrameworkEvent:*:OnInitialized:*"
        /// </summary>
        /// <param name="component">The component name</param>
        /// <param name="property">The property name</param>
        /// <param name="value">The current property value</param>
        /// <param name="runMode">If it is currently in run mode. 
        /// For a command executed in design mode, it's false</param>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Coefficients go to the device only in run mode; design-mode changes write nothing.
            if (runMode == false)
                return;

            string proc = pAccess.GetPropertyValue(component, "AutoEq");
            // Only the exact value "Disabled" skips writing; an empty or missing AutoEq value
            // still writes the coefficients.
            if (!String.IsNullOrEmpty(proc) && ("Disabled").Equals(proc))
            {
                return;
            }

            int offset = 0;
            writeCoeffValues(component, offset);
            // Only the exact string "On" enables ganging; any other value, or a missing property,
            // leaves just the first write at offset 0.
            bool bLRBiquadGanging = (pAccess.GetPropertyValue("Model", "LRBiquadGanging") == "On") ? true : false;

            if (bLRBiquadGanging)
            {
                // When left and right stages are ganged, the same coefficient blocks are written a
                // second time at each stage's register address shifted by 10.
                offset = 10;
                writeCoeffValues(component, offset);
            }
        }

        private void writeCoeffValues(string component, int offset)
        {
            try
            {
                // Stages are numbered 1 to 7 and each reads its own "Inst<i>_" properties and
                // "I2CAddress<i>"/"I2CLength<i>" settings.
                for (int i = 1; i <= 7; i++)
                {
                    string No = pAccess.GetPropertyValue(component, "Inst" + i + "_I2C_Write");
                    // Any value other than "Off" for a stage's write flag, including a missing
                    // one, lets that stage be written.
                    if (No == "Off") continue;

                    string instStr = "Inst" + i + "_";

                    uint v0 = CoeffWord(pAccess.GetPropertyValue(component, instStr + "B0"));
                    uint v1 = CoeffWord(pAccess.GetPropertyValue(component, instStr + "B1"));
                    uint v2 = CoeffWord(pAccess.GetPropertyValue(component, instStr + "B2"));
                    uint a1 = CoeffWord(pAccess.GetPropertyValue(component, instStr + "A1"));
                    uint a2 = CoeffWord(pAccess.GetPropertyValue(component, instStr + "A2"));

                    string I2CaddressStr = "I2CAddress" + i;
                    int I2Caddress = int.Parse(pAccess.GetPropertyValue(component, I2CaddressStr));

                    string I2CLengthStr = "I2CLength" + i;
                    // I2CLength is parsed, so a non-numeric value throws, but the write always
                    // sends 20 bytes.
                    int I2CLength = int.Parse(pAccess.GetPropertyValue(component, I2CLengthStr));

                    // The block is five 32-bit coefficients in the order B0, B1, B2, A1, A2, each
                    // stored most significant byte first; for example 0x12345678 becomes 12 34 56
                    // 78.
                    byte[] buffer = new byte[20];

                    //frame buffer
                    buffer[0] = (byte)((v0 & 0xff000000) >> 24);
                    buffer[1] = (byte)((v0 & 0xff0000) >> 16);
                    buffer[2] = (byte)((v0 & 0xff00) >> 8);
                    buffer[3] = (byte)(v0 & 0xff);

                    buffer[4] = (byte)((v1 & 0xff000000) >> 24);
                    buffer[5] = (byte)((v1 & 0xff0000) >> 16);
                    buffer[6] = (byte)((v1 & 0xff00) >> 8);
                    buffer[7] = (byte)(v1 & 0xff);

                    buffer[8] = (byte)((v2 & 0xff000000) >> 24);
                    buffer[9] = (byte)((v2 & 0xff0000) >> 16);
                    buffer[10] = (byte)((v2 & 0xff00) >> 8);
                    buffer[11] = (byte)(v2 & 0xff);

                    buffer[12] = (byte)((a1 & 0xff000000) >> 24);
                    buffer[13] = (byte)((a1 & 0xff0000) >> 16);
                    buffer[14] = (byte)((a1 & 0xff00) >> 8);
                    buffer[15] = (byte)(a1 & 0xff);

                    buffer[16] = (byte)((a2 & 0xff000000) >> 24);
                    buffer[17] = (byte)((a2 & 0xff0000) >> 16);
                    buffer[18] = (byte)((a2 & 0xff00) >> 8);
                    buffer[19] = (byte)(a2 & 0xff);

                    //write in the instance address
                    string frameworkComponent = pAccess.GetFrameworkComponent();

                    string USBType = pAccess.GetPropertyValue(frameworkComponent, "USBType");
                    // The device address is parsed as an int and cast to a byte, so only its low 8
                    // bits are kept.
                    byte I2CAddress = (byte)int.Parse(pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
                    string deviceType = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

                    // A new I2C handler is built for every stage written, using the framework
                    // component's USB type, default address and device type.
                    II2CHandler ii2cComponent = new II2CHandler
                    {
                        I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), I2CAddress, deviceType)
                    };

                    // The register address is truncated to a byte after adding the offset, so a
                    // base address near 255 plus the ganging offset of 10 wraps around; for
                    // example 250 + 10 writes to register 4.
                    ii2cComponent.I2C.Write((byte)(I2Caddress + offset), 20, buffer);
                }
            }
            catch (Exception ex)
            {
                // Any parse or write failure stops the remaining stages and reaches the caller;
                // stages already written stay written.
                throw ex;
            }
        }

        /// <summary>
        /// A coefficient property holds a fixed-point number ("0.5") or, as the AutoEQ popup writes
        /// it, the coefficient word in hex ("0x00800000").
        /// </summary>
        private static uint CoeffWord(string value)
        {
            return value.StartsWith("0x") ? Convert.ToUInt32(value, 16) : new DapShortFixed(value).ToUInt();
        }

        /// <summary>
        /// This function is called to update a pGUI component.  
        /// It is called after the pGUI component default value is loaded and 
        /// right before the pGUI component gets registered with the kernel.  
        /// The component property can be modifed directly without restriction.  
        /// </summary>
        /// <param name="component">The component name</param>
        /// <param name="runMode">If it is currently in run mode. 
        /// For a command executed in design mode, it's false</param>
        public void UpdateComponent(string component, bool runMode)
        {
            // Updating a component runs the same path as a property change, so in run mode loading
            // a component writes its coefficients.
            OnPropertyChanged(component, "ComponentName", component, runMode);
        }

        #endregion
    }
}
