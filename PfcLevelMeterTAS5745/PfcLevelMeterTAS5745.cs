/*
 * Sends a level meter's "Decay" setting to hardware when it changes in run mode. OnPropertyChanged
 * reads the connection settings from the framework component through pAccess and connects over
 * I2C. It then turns the decay time and the sample rate into a smoothing coefficient alpha and its
 * complement, and writes both as fixed-point words in one I2C transfer. RegisterPropertyAccess
 * must be called before any property change, since every other step reads through pAccess.
 */
using System;

using CalteZa.Gde;
using CalteZa.Common;

using Comp = ControlConsole.PfcLevelMeterTAS5745;

namespace ControlConsole
{
    public class PfcLevelMeterTAS5745 : IProcessFlowController
    {
        IPropertyAccess pAccess;

        public void RegisterPropertyAccess(IPropertyAccess pa)
        {
            this.pAccess = pa;
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // only send property changes to HW while in run mode
            if (!runMode)
                return;

            string framework = pAccess.GetFrameworkComponent();
            string usbType = pAccess.GetPropertyValue(framework, "USBType");
            byte I2CAddress = (byte)int.Parse(pAccess.GetPropertyValue(framework, "DefaultI2C"));
            string deviceType = pAccess.GetPropertyValue(framework, "DeviceType");

            // Connect to HW:
            II2CHandler pHwComponent = new II2CHandler()
            {
                I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(usbType), I2CAddress, deviceType)
            };
            // If there is no I2C object, or the connect status is not None, the method returns
            // without writing anything.
            if (pHwComponent.I2C == null || pHwComponent.I2C.DeviceConnect() != I2CStatus.None)
                return;

            if (property == "Decay")
            {
                int CoefficientWidth = int.Parse(pAccess.GetPropertyValue(framework, "CoefWidth"));
                int CoefficientDefQ = int.Parse(pAccess.GetPropertyValue(framework, "CoefDefaultQ"));
                double fs = this.GetCurrentRate(component);
                double alpha = CalculateAlpha(double.Parse(value), fs);
                // The second coefficient is the complement of alpha, so the two sum to 1 before
                // fixed-point rounding.
                double w = 1.0 - alpha;
                QFixed fAlpha = new QFixed(DoubleConverter.ToExactString(alpha), CoefficientWidth, CoefficientDefQ);
                QFixed fw = new QFixed(DoubleConverter.ToExactString(w), CoefficientWidth, CoefficientDefQ);

                // Convert to 32-bit coefficients:
                UInt32 alphaBits = fAlpha.ToUInt();
                UInt32 wBits = fw.ToUInt();
                Byte[] data = new Byte[8];
                // Each 32-bit word is packed most significant byte first: alpha goes in bytes 0–3
                // and w in bytes 4–7.
                data[0] = (Byte)((alphaBits & 0xFF000000) >> 24);
                data[1] = (Byte)((alphaBits & 0x00FF0000) >> 16);
                data[2] = (Byte)((alphaBits & 0x0000FF00) >> 8);
                data[3] = (Byte)((alphaBits & 0x000000FF) >> 0);
                data[4] = (Byte)((wBits & 0xFF000000) >> 24);
                data[5] = (Byte)((wBits & 0x00FF0000) >> 16);
                data[6] = (Byte)((wBits & 0x0000FF00) >> 8);
                data[7] = (Byte)((wBits & 0x000000FF) >> 0);

                // The low byte of I2CAddress1 is the register and the next byte is the page, so
                // 0x0210 gives page 2, register 0x10.
                int _regAddr = int.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
                int _length = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                byte register = Convert.ToByte(_regAddr & 0xFF);
                byte page = Convert.ToByte((_regAddr & 0xFF00) >> 8);

                //Write both registers at once
                pHwComponent.I2CWrite(page, register, _length, data);
            }
        }

        /// <summary>
        /// Uses 48000 Hz when the component has no CurrentRate property.
        /// </summary>
        double GetCurrentRate(string component)
        {
            // The current sample rate determines the time constant.
            double fs = 48000;
            if (pAccess.HasProperty(component, "CurrentRate"))
            {
                string strval = pAccess.GetPropertyValue(component, "CurrentRate");
                SampleRateSupport.SampleRate rate = SampleRateSupport.GetRateFromString(strval);
                fs = SampleRateSupport.GetRateValue(rate);
            }

            return fs;
        }

        static double CalculateAlpha(double decay, double fs)
        {
            // Decay is in milliseconds, so fs*decay/1000 is the time constant in samples. For
            // example, 1 ms at 48000 Hz gives 48 samples and alpha = 1 − e^(−1/48) ≈ 0.0206. A
            // decay of 0 gives −1/0 = −Infinity, so alpha becomes 1.
            double alpha = 1.0 - Math.Pow(Math.E, -1.0 / (fs * decay / 1000.0));
            return alpha;
        }

        /// <summary>
        /// Nothing is kept from the resource manager.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }
    }
}
