/*
 * Gain settings are pushed to a device over I2C, but only in run mode. The gain strings of up to
 * four channels are read from a component and each is converted to a 32-bit fixed-point word. The
 * words are packed into one buffer and written over an I2C link opened from the framework
 * component's USB settings. RegisterPropertyAccess must run before the other methods, since every
 * property read goes through the stored accessor.
 */
using System;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public class JalraRo : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess, and null until then.
        /// </summary>
        private IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// Does nothing, so the resource manager is not kept.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// The property and value arguments are not read; every gain is reread from the component
        /// and the whole set is rewritten.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            Byte[] writeBuffer = new byte[16];

            // A change made outside run mode returns before the device is touched.
            if (!runMode)
                return;

            // Get component USB type, default I2C address and device type
            string curFrameworkComponent = pAccess.GetFrameworkComponent();
            string strUSBType = pAccess.GetPropertyValue(curFrameworkComponent, "USBType");
            // DefaultI2C is parsed as a decimal int and truncated to a byte, so "300" becomes 44.
            Byte byteUSBI2CAddress = (Byte)int.Parse(pAccess.GetPropertyValue(curFrameworkComponent, "DefaultI2C"));
            string strDeviceType = pAccess.GetPropertyValue(curFrameworkComponent, "DeviceType");

            // Get handle to USB connection
            II2CHandler i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(strUSBType), byteUSBI2CAddress, strDeviceType);
            // If no I2C object is returned or the connect fails, the method returns without
            // writing.
            if (!(i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.I2CSuccess))
                return;
            
            uint uiGain1 = 0, uiGain2 = 0, uiGain3 = 0, uiGain4 = 0;
            // Holds the number of the highest channel present, not the count of channels, so if
            // only Ch3_Gain exists the value is 3.
            int iMaxPath = 0;
            int i = 0;
            string curSelection;

            if (pAccess.TryGetPropertyValue(component, "Ch1_Gain", out curSelection))
            {
                uiGain1 = ((FixedPoint)new QFixed(curSelection, 26, 23)).ToUInt();
                iMaxPath = 1;
            }
            if (pAccess.TryGetPropertyValue(component, "Ch2_Gain", out curSelection))
            {
                uiGain2 = ((FixedPoint)new QFixed(curSelection, 26, 23)).ToUInt();
                iMaxPath = 2;
            }
            if (pAccess.TryGetPropertyValue(component, "Ch3_Gain", out curSelection))
            {
                uiGain3 = ((FixedPoint)new QFixed(curSelection, 26, 23)).ToUInt();
                iMaxPath = 3;
            }
            if (pAccess.TryGetPropertyValue(component, "Ch4_Gain", out curSelection))
            {
                uiGain4 = ((FixedPoint)new QFixed(curSelection, 26, 23)).ToUInt();
                iMaxPath = 4;
            }

            // The highest channel is written first, each word with its most significant byte
            // first. When iMaxPath is 2, bytes 0 to 3 hold Ch2, bytes 4 to 7 hold Ch1, and i ends
            // at 8.
            if (iMaxPath > 3)
            {
                writeBuffer[i++] = (Byte)((uiGain4 & 0xFF000000) >> 24);
                writeBuffer[i++] = (Byte)((uiGain4 & 0x00FF0000) >> 16);
                writeBuffer[i++] = (Byte)((uiGain4 & 0x0000FF00) >> 8);
                writeBuffer[i++] = (Byte)((uiGain4 & 0x000000FF) >> 0);
            }
            if (iMaxPath > 2)
            {
                writeBuffer[i++] = (Byte)((uiGain3 & 0xFF000000) >> 24);
                writeBuffer[i++] = (Byte)((uiGain3 & 0x00FF0000) >> 16);
                writeBuffer[i++] = (Byte)((uiGain3 & 0x0000FF00) >> 8);
                writeBuffer[i++] = (Byte)((uiGain3 & 0x000000FF) >> 0);
            }
            if (iMaxPath > 1)
            {
                writeBuffer[i++] = (Byte)((uiGain2 & 0xFF000000) >> 24);
                writeBuffer[i++] = (Byte)((uiGain2 & 0x00FF0000) >> 16);
                writeBuffer[i++] = (Byte)((uiGain2 & 0x0000FF00) >> 8);
                writeBuffer[i++] = (Byte)((uiGain2 & 0x000000FF) >> 0);
            }
            // Ch1 is always written, as zero if it is absent, so the buffer uses 4 × max(iMaxPath,
            // 1) bytes, up to all 16.
            writeBuffer[i++] = (Byte)((uiGain1 & 0xFF000000) >> 24);
            writeBuffer[i++] = (Byte)((uiGain1 & 0x00FF0000) >> 16);
            writeBuffer[i++] = (Byte)((uiGain1 & 0x0000FF00) >> 8);
            writeBuffer[i++] = (Byte)((uiGain1 & 0x000000FF) >> 0);


            // The high byte of I2CAddress1 is the slave address and the low byte is the register
            // offset. The decimal value 19498 (0x4C2A) gives slave 0x4C and offset 0x2A.
            ushort usI2CAddress = ushort.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            Byte I2CRegOffset = System.Convert.ToByte(usI2CAddress & 0xFF);
            Byte I2CSlaveAddress = System.Convert.ToByte((usI2CAddress & 0xFF00) >> 8);
            // The length comes from I2CLength1, not from the number of bytes packed into the
            // buffer.
            int I2CLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));

            I2CStatus rc = i2cHandler.I2CWrite(I2CSlaveAddress, I2CRegOffset, I2CLength, writeBuffer);
        }

        /// <summary>
        /// Each gain property that exists triggers its own call to OnPropertyChanged, so three
        /// present channels mean three connects and three full writes.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            if (pAccess.HasProperty(component, "Ch1_Gain"))
                OnPropertyChanged(component, "Ch1_Gain", pAccess.GetPropertyValue(component, "Ch1_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch2_Gain"))
                OnPropertyChanged(component, "Ch2_Gain", pAccess.GetPropertyValue(component, "Ch2_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch3_Gain"))
                OnPropertyChanged(component, "Ch3_Gain", pAccess.GetPropertyValue(component, "Ch3_Gain"), runMode);
            if (pAccess.HasProperty(component, "Ch4_Gain"))
                OnPropertyChanged(component, "Ch4_Gain", pAccess.GetPropertyValue(component, "Ch4_Gain"), runMode);
        }
    }
}
