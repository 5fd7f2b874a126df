/*
 * Handles property changes for output-mix components in run mode by writing their mixer settings
 * to a device over I2C. It reads the device settings from the framework component, connects, and
 * converts each Mix_* gain to a fixed-point word. It then places the matching Mux_* selection in
 * the top 4 bits of each word and writes the words most-significant byte first to the component's
 * 16-bit register address. OutputMix1 to OutputMix6 carry two sources and OutputMix7 and
 * OutputMix8 carry three. RegisterPropertyAccess must run before OnPropertyChanged, because
 * pAccess is used without a null check.
 */
using System;

//use for I2C
using CalteZa.Common;

namespace ControleConsole 
{
    public class PfcOutputMixDALDAREL_v1 : CalteZa.Gde.IProcessFlowController, CalteZa.Gde.IProcessFlowController2, CalteZa.Gde.IProcessFlowController3 
    { 
        /// <summary>
        /// Holds the property store that RegisterPropertyAccess sets; every device and component
        /// setting below is read through it, and it stays null until registered.
        /// </summary>
        private CalteZa.Gde.IPropertyAccess pAccess;
        #region IProcessFlowController3 Members
        public void RegisterPropertyAccess(CalteZa.Gde.IPropertyAccess prop) 
        {
            pAccess = prop;
        }
        public void RegisterResourceManager(CalteZa.Gde.IResourceManager res) 
        {
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode) 
        {
            // Design-time changes are ignored, so nothing is read, connected or written unless
            // runMode is true.
            if (!runMode) 
            {
                return;
            }

            //Variable Declaration
            ControlConsole.II2CHandler li2c = new ControlConsole.II2CHandler();

            //Get the framework component instance.
            string _compInst = pAccess.GetFrameworkComponent();
            //Get the device currently used:
            string _devUsb = pAccess.GetPropertyValue(_compInst, "USBType");
            string _devType = pAccess.GetPropertyValue(_compInst, "DeviceType");
            int _byteCount = 0;
            byte _deviceAddress = (byte)Int32.Parse(pAccess.GetPropertyValue(_compInst, "DefaultI2C"));
            li2c.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(_devUsb), _deviceAddress, _devType);
            // When no I2C handler is returned or the connection does not succeed, the method
            // returns without writing anything.
            if ((li2c.I2C == null) || (li2c.I2C.DeviceConnect() != I2CStatus.I2CSuccess)) 
            {
                return;
            }
            UInt32 _mix0 = 0;
            UInt32 _mix1 = 0;
            UInt32 _mix2 = 0;
            UInt32 _mux0 = 0;
            UInt32 _mux1 = 0;
            UInt32 _mux2 = 0;
            // Takes the number of the last Mix property found; only a value above 2 makes the
            // third word get written.
            int sourceNumber = 0;

            // Width and Q format shared by every QFixed gain conversion below.
            int _coefWidth = Int32.Parse(pAccess.GetPropertyValue(_compInst, "CoefWidth"));
            int _coefQ = Int32.Parse(pAccess.GetPropertyValue(_compInst, "CoefDefaultQ"));
            string _value;
            string _outputMixValue;
            // Any other component name leaves every mix and mux value at zero, and the write below
            // still goes ahead with those zeros.
            switch (component) {
                case "OutputMix1":
                case "OutputMix2":
                case "OutputMix3":
                case "OutputMix4":
                case "OutputMix5":
                case "OutputMix6":
                    // A missing property leaves its value at zero, so that word carries a zero
                    // gain.
                    if (pAccess.TryGetPropertyValue(component, "Mix_L", out _outputMixValue)) {
                        _mix0 = (new QFixed(_outputMixValue, _coefWidth, _coefQ)).ToUInt();
                        sourceNumber = 1;
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mix_R", out _outputMixValue)) {
                        _mix1 = (new QFixed(_outputMixValue, _coefWidth, _coefQ)).ToUInt();
                        sourceNumber = 2;
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mux_L", out _value)) {
                        // Convert.ToInt32 throws on non-numeric text, and a negative result wraps
                        // to a large uint before masking.
                        _mux0 = (uint)System.Convert.ToInt32(_value);
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mux_R", out _value)) {
                        _mux1 = (uint)System.Convert.ToInt32(_value);
                    }
                break;
                case "OutputMix7":
                case "OutputMix8":
                    if (pAccess.TryGetPropertyValue(component, "Mix_L", out _outputMixValue)) {
                        _mix0 = (new QFixed(_outputMixValue, _coefWidth, _coefQ)).ToUInt();
                        sourceNumber = 1;
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mix_C", out _outputMixValue)) {
                        _mix1 = (new QFixed(_outputMixValue, _coefWidth, _coefQ)).ToUInt();
                        sourceNumber = 2;
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mix_R", out _outputMixValue)) {
                        _mix2 = (new QFixed(_outputMixValue, _coefWidth, _coefQ)).ToUInt();
                        sourceNumber = 3;
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mux_L", out _value)) {
                        _mux0 = (uint)System.Convert.ToInt32(_value);
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mux_C", out _value)) {
                        _mux1 = (uint)System.Convert.ToInt32(_value);
                    }
                    if (pAccess.TryGetPropertyValue(component, "Mux_R", out _value)) {
                        _mux2 = (uint)System.Convert.ToInt32(_value);
                    }
                break;
            }
            // Buffer size comes from I2CLength1 and must be at least 8 bytes, or 12 for three
            // sources, or the indexing below throws; extra bytes stay zero.
            _byteCount = Int32.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
            byte[] writeBuffer = new byte[_byteCount];
            int index = 0;      

            // Each 32-bit word carries the input selection in its top 4 bits, with the gain in the
            // 28 bits below it. Only the low 4 bits of the mux value are kept. For example, mux 2
            // and gain 0x00800000 pack to 0x20800000.
            _mix0 = (((_mux0 & 0x0F) << 28) | (_mix0 & 0x0FFFFFFF));
            // Most-significant byte goes first, so 0x20800000 is sent as 20 80 00 00.
            writeBuffer[index++] = (byte)((_mix0 & 0xFF000000) >> 24);
            writeBuffer[index++] = (byte)((_mix0 & 0x00FF0000) >> 16);
            writeBuffer[index++] = (byte)((_mix0 & 0x0000FF00) >> 8);
            writeBuffer[index++] = (byte)(_mix0 & 0x000000FF);

            _mix1 = (((_mux1 & 0x0F) << 28) | (_mix1 & 0x0FFFFFFF));
            writeBuffer[index++] = (byte)((_mix1 & 0xFF000000) >> 24);
            writeBuffer[index++] = (byte)((_mix1 & 0x00FF0000) >> 16);
            writeBuffer[index++] = (byte)((_mix1 & 0x0000FF00) >> 8);
            writeBuffer[index++] = (byte)(_mix1 & 0x000000FF);

            // Set only when Mix_R was found for OutputMix7 or OutputMix8; a Mux_R value without
            // Mix_R is not sent.
            if (sourceNumber > 2) {
                _mix2 = (((_mux2 & 0x0F) << 28) | (_mix2 & 0x0FFFFFFF));
                writeBuffer[index++] = (byte)((_mix2 & 0xFF000000) >> 24);
                writeBuffer[index++] = (byte)((_mix2 & 0x00FF0000) >> 16);
                writeBuffer[index++] = (byte)((_mix2 & 0x0000FF00) >> 8);
                writeBuffer[index] = (byte)(_mix2 & 0x000000FF);
            }
            // The 16-bit register address is split into a high and a low byte, so 4660 (0x1234)
            // gives _baddr 0x12 and _saddr 0x34.
            UInt16 _address1 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            byte _saddr = Convert.ToByte(_address1 & 0xFF);
            byte _baddr = Convert.ToByte((_address1 & 0xFF00) >> 8);
            
            I2CStatus _stat = li2c.I2CWrite(_baddr, _saddr, _byteCount, writeBuffer);
        }

        public void UpdateComponent(string component, bool runMode) {
            return;
        }

        /// <summary>
        /// Returns an empty string for every input, so no hex form is given for any property.
        /// </summary>
        public string GetHexValue(string component, string property, string value) {
            return string.Empty;
        }
        #endregion
    }
}
