/*
 * When a gain property changes in run mode, this controller reads connection settings from the
 * framework component and opens an I2C device. It converts the new text value to a fixed-point
 * word and writes its bytes to the register address configured for that channel.
 * RegisterPropertyAccess must run before OnPropertyChanged, since every lookup goes through
 * pAccess. The remaining interface members do nothing or return an empty string.
 */
using System;
using CalteZa.Common;
using CalteZa.Gde;
using ControlConsole;

namespace ControleConsole
{

public class PfcMixerDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess and null until then; OnPropertyChanged dereferences
        /// it without checking.
        /// </summary>
        IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }


        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
	     string frameworkCompName, usbType, deviceType;
	     byte defaultI2C;

            // Changes made outside run mode are ignored, so the device is never opened or written.
            if (!runMode)
            {
                return;
            }
	     

            frameworkCompName = pAccess.GetFrameworkComponent();

            usbType = pAccess.GetPropertyValue(frameworkCompName, "USBType");
            // The setting is parsed as an Int32 and the cast keeps only its low 8 bits, so 300
            // becomes 44.
            defaultI2C = (byte)Int32.Parse(pAccess.GetPropertyValue(frameworkCompName, "DefaultI2C"));
	     deviceType = pAccess.GetPropertyValue(frameworkCompName, "DeviceType");
	
	     II2CHandler UsbShell;
	     UsbShell = new II2CHandler();
	     UsbShell.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), defaultI2C, deviceType);

	     // If no handler is returned or the connection fails, the method ends without writing
	     // anything.
	     if (!(UsbShell.I2C == null) && (UsbShell.I2C.DeviceConnect() == I2CStatus.I2C_SUCCESS))
		 {
		    string strAddress;
		    int iRegsAddrLength;
		    byte[] baRegs;
		    int iCoefWidth;
		    int iCoefQ;
		    byte iAssignedPort;

		    // Each ChN_Gain property selects I2CAddressN and I2CLengthN from the component, and
		    // any other property name falls back to channel 1's settings.
		    switch (property)
		    {
			case "Ch1_Gain":
				strAddress = pAccess.GetPropertyValue(component, "I2CAddress1");      
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
				break;
			case "Ch2_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress2");  
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
				break;
			case "Ch3_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress3");	  
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));
				break;
			case "Ch4_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress4");      
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));
				break;
			case "Ch5_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress5");  
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength5"));
				break;
			case "Ch6_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress6"); 
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength6"));
				break;
			case "Ch7_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress7");      
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength7"));
				break;
			case "Ch8_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress8");  
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength8"));
				break;
			case "Ch9_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress9");  
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength9"));
				break;
			case "Ch10_Gain":
            			strAddress = pAccess.GetPropertyValue(component, "I2CAddress10"); 
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength10"));
				break;
	
			default:
				strAddress = pAccess.GetPropertyValue(component, "I2CAddress1"); 
				iRegsAddrLength = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
				break;
					}

            	// Width and Q are read from the framework component, so every channel uses the
            	// same fixed-point format.
            	iCoefWidth = Int32.Parse(pAccess.GetPropertyValue(frameworkCompName, "CoefWidth"));
            	iCoefQ = Int32.Parse(pAccess.GetPropertyValue(frameworkCompName, "CoefDefaultQ"));

            	// The address is stored as a decimal number with the port in the high byte and the
            	// register offset in the low byte; 4660 (0x1234) gives port 0x12 and offset 0x34.
            	ushort address = ushort.Parse(strAddress);

            	byte portOffset = Convert.ToByte(address & 0xFF);
            	iAssignedPort = Convert.ToByte((address & 0xFF00) >> 8);

            	// The four byte assignments below require I2CLengthN to be at least 4, or they
            	// throw IndexOutOfRangeException.
            	baRegs = new byte [iRegsAddrLength];

            	// The text value is converted with the configured coefficient width and Q, and
            	// ToUInt yields the raw word to send.
            	QFixed qFixed = new QFixed(value, iCoefWidth, iCoefQ);
            	uint u32 = qFixed.ToUInt();

            	// The word is packed most significant byte first, and any bytes beyond index 3
            	// stay zero.
            	baRegs[0] =  (byte)((u32 & 0xFF000000) >> 24);
            	baRegs[1] =  (byte)((u32 & 0x00FF0000) >> 16);
            	baRegs[2] =  (byte)((u32 & 0x0000FF00) >> 8);
            	baRegs[3] =  (byte)(u32 & 0x000000FF);

            	// All iRegsAddrLength bytes go to the offset on the port taken from the address's
            	// high byte.
            	I2CStatus status = UsbShell.I2CWrite(iAssignedPort, portOffset, iRegsAddrLength, baRegs);
        	}



        }

        /// <summary>
        /// Empty, so nothing is refreshed when a component is updated.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
        }

	  /// <summary>
	  /// Returns an empty string whatever the arguments.
	  /// </summary>
	  public string GetHexValue(string component, string property, string value)
    	{
            return String.Empty;
    	}
    }
}
