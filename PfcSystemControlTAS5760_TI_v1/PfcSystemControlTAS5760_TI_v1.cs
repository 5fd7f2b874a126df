/*
 * Applies property changes for a TAS5760 component to a device over I2C, but only in run mode.
 * Each change builds a new I2C handler from the framework component's USBType, DefaultI2C and
 * DeviceType values. It then either read-modify-writes one register byte or runs a mode script
 * from the component library folder. UpdateComponent sends the stored volume properties through
 * the same path. RegisterPropertyAccess must be called first, because pAccess is used without a
 * null check.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using CalteZa.Gde;
using ControlConsole;
using CalteZa.Common;



namespace PfcSystemControl_TI_v1
{
    public class PfcSystemControlTAS5760_TI_v1 : IProcessFlowController2
    {
        private IPropertyAccess pAccess;
        /// <summary>
        /// Folder of this DLL with DLLS replaced by ComponentLibrary; only the MODE case reads it.
        /// </summary>
        private string componentDir;

        public PfcSystemControlTAS5760_TI_v1()
        {
            Assembly componentLib = Assembly.GetAssembly(typeof(PfcSystemControlTAS5760_TI_v1));
            // CodeBase is a URI; its local path gives the folder the DLL was loaded from.
            string tempPath = Path.GetDirectoryName(new Uri(componentLib.CodeBase).LocalPath);
            // The match ignores case, so DLLS is found whatever the case of the install path.
            componentDir = Regex.Replace(tempPath, "DLLS", "ComponentLibrary", RegexOptions.IgnoreCase);
        }

        #region IProcessFlowController2 Members

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// When runMode is false, nothing is sent. A missing or non-numeric property makes a Parse
        /// call throw.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {

            if(!runMode)
                return;
            
            string frmAssm = pAccess.GetFrameworkComponent();
            string USBType = pAccess.GetPropertyValue(frmAssm, "USBType");
            // The parsed int is cast to byte, so only its low 8 bits are kept: 300 (0x12C) becomes
            // 0x2C.
            byte i2cAddress = (byte)int.Parse(pAccess.GetPropertyValue(frmAssm, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(frmAssm, "DeviceType");
                       
            II2CHandler i2c = new II2CHandler();
            i2c.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(USBType), i2cAddress, deviceType);
            // A missing handler or a failed connect ends the call silently, with no write.
            if (i2c.I2C == null || i2c.I2C.DeviceConnect() != I2CStatus.Success)
                return;
            II2CCommandFile cmdFile = ConfigFactory.GetI2CCommandFile();
            if (cmdFile == null)
                return;


            // Only data[0] is changed. The Read before each change fills the buffer with the
            // current register, so the other bits are kept.
            byte[] data = new byte[4] { 0, 0, 0, 0 };

            switch (property.ToUpper())
            {
                case "VOLFADE":
                    ushort TAS5760VolumeAddr = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                    // Only the low byte of the configured address is used as the sub-address:
                    // 0x0103 gives 0x03.
                    Byte TAS5760VolumeSubAddr = Convert.ToByte(TAS5760VolumeAddr & 0xFF);
                    int TAS5760VolumeSize = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                    i2c.I2C.Read(TAS5760VolumeSubAddr, TAS5760VolumeSize, ref data);

                    int volfade = int.Parse(value);
                    // The value packs two flags, mute in bit 1 and fade in bit 0. For example, 2
                    // gives volMute 1 and volZero 0, so bit 7 is set and bit 4 is cleared.
                    int volMute = (volfade >> 1) & 0x01;
                    int volZero = volfade & 0x01;
                    data[0] = (byte)( (data[0] & 0x7F) | (volMute << 7) );

                    // Bit 4 carries fade.
                    data[0] = (byte)( (data[0] & 0xEF) | (volZero << 4) );    

                    i2c.I2C.Write(TAS5760VolumeSubAddr, TAS5760VolumeSize, data);                       
                    break;
                case "VOLSPEED":
                    TAS5760VolumeAddr = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                    TAS5760VolumeSubAddr = Convert.ToByte(TAS5760VolumeAddr & 0xFF);
                    TAS5760VolumeSize = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                    i2c.I2C.Read(TAS5760VolumeSubAddr, TAS5760VolumeSize, ref data);

                    int volspeed = int.Parse(value);
                    // Mask 0xDF clears bit 5, then the value is shifted into bit 5: 1 gives 0x20.
                    data[0] = (byte)((data[0] & 0xDF) | (volspeed << 5));
                    i2c.I2CWrite((byte)0, TAS5760VolumeSubAddr, TAS5760VolumeSize, data);                   
                    break;
                case "VOLGAIN":
                    // Gain uses the second address/length pair and bit 3 (mask 0xF7), so 1 sets
                    // 0x08.
                    ushort TAS5760MuteAddr = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
                    Byte TAS5760MuteSubAddr = Convert.ToByte(TAS5760MuteAddr & 0xFF);
                    int TAS5760MuteSize = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                    i2c.I2C.Read(TAS5760MuteSubAddr, TAS5760MuteSize, ref data);

                    int volgain = int.Parse(value);
                    data[0] = (byte)((data[0] & 0xF7) | (volgain << 3));
                    
                    i2c.I2CWrite((byte)0, TAS5760MuteSubAddr, TAS5760MuteSize, data); 
                    break;
                case "MODE":
                    // The mode number comes from the stored Mode property, not from value. Mode 2
                    // opens the script tas5760mode2.
                    int mode = ushort.Parse(pAccess.GetPropertyValue(component, "Mode"));
                    // The script is opened from the target's ComponentLibrary folder (componentDir).
                    string execFile = string.Format(@"tas5760mode{0}", mode);                     
                    StreamReader cmdFileStream = File.OpenText(Path.Combine(componentDir, execFile));
                    // The opened reader is handed to the command file, and Execute then runs it on
                    // the device.
                    cmdFile.CommandFile = cmdFileStream;
                    cmdFile.Execute();                                                      
                    break;
                default:                                
                    break;
            }
        }

        /// <summary>
        /// Sends the stored fade, speed and gain values one by one, each over its own connection.
        /// Mode is not included, so no script runs here.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            OnPropertyChanged(component, "VolFade", pAccess.GetPropertyValue(component, "VolFade"), runMode);
            OnPropertyChanged(component, "VolSpeed", pAccess.GetPropertyValue(component, "VolSpeed"), runMode);
            OnPropertyChanged(component, "VolGain", pAccess.GetPropertyValue(component, "VolGain"), runMode); 
        }
        #endregion
    }
}
