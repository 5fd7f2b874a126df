/*
 * Writes settings for a DRC component to a device over I2C whenever the host reports a property
 * change or asks for a full update. The host must call RegisterPropertyAccess first, because every
 * other path reads its configuration through the stored pAccess. OnPropertyChanged opens a new
 * connection on each call and then picks a path by property name. A DRCEnable change only flips
 * one bit in the register at 0x46. The %%UpdateAll%% sentinel, which UpdateComponent sends, turns
 * the time, threshold, ratio and offset properties into fixed-point words, writes each one to its
 * own book/sub address, and then applies the enable bit again.
 */
using System;
using CalteZa.Gde;
using CalteZa.Common;
using ControlConsole;

namespace PfcDRCTAS5721_TI_v1
{
    public class PfcDRCTAS5721_TI_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        /// <summary>
        /// Set by RegisterPropertyAccess. OnPropertyChanged dereferences it without a check, so it
        /// must be registered before any property change arrives.
        /// </summary>
        private IPropertyAccess pAccess;
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }
        
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// Kept as an instance field, so it holds the status of the latest read or write across
        /// calls.
        /// </summary>
        I2CStatus stat = I2CStatus.Failure;
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            // Scratch buffer shared by the enable-bit read-modify-write and the four-byte
            // threshold, ratio and offset writes. Only bytes 0 to 3 are refilled before each
            // write, so a length above 16 cannot be served from it.
            byte[] buf = new byte[16];

            // When not in run mode the method returns before any property is read or any
            // connection is opened.
            if (!runMode)
                return;
            string FrameworkComponent = pAccess.GetFrameworkComponent();
            string InterfaceType = pAccess.GetPropertyValue(FrameworkComponent, "USBType");
            // DefaultI2C is parsed as a decimal int and then cast to byte, so values above 255
            // keep only their low eight bits.
            byte i2cAddress = (byte)int.Parse((pAccess.GetPropertyValue(FrameworkComponent, "DefaultI2C")));
            string DeviceType = pAccess.GetPropertyValue(FrameworkComponent, "DeviceType");

            II2CHandler i2cDevice = new II2CHandler();
            i2cDevice.I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(InterfaceType), i2cAddress, DeviceType);

            // ControllerConnect runs only when the factory returned a handler. The null test below
            // then also covers the device connect, and on either failure the method returns
            // silently without writing anything.
            if (i2cDevice.I2C != null)
                i2cDevice.I2C.ControllerConnect();

            if ((i2cDevice.I2C == null) || (i2cDevice.I2C.DeviceConnect() != I2CStatus.Success))
            {
                return;
            }

            // Fast path for a single enable toggle. It rewrites only the enable bit and skips
            // every coefficient write.
            if (property == "DRCEnable")
            {
                string En = pAccess.GetPropertyValue(component, "DRCEnable");
                byte En1 = 0;
                //specify R6
                stat = i2cDevice.I2C.Read((byte)0x46, 4, ref buf);

                if (En.ToUpper()== "ENABLED")
                {
                    En1 = 1;
                }
                else
                {
                    En1 = 0;
                }
                if(component == "DRC1")
                {
                    // & binds tighter than |, so bit 0 is cleared and then En1 is ORed in. For
                    // example, 0x03 with DRC1 disabled becomes 0x02. DRC2 works the same way on
                    // bit 1, and any other component name writes the register back unchanged.
                    buf[3] = (byte)(buf[3] & 0xFE | En1);
                }
                else if(component == "DRC2")
                {
                    buf[3] = (byte)(buf[3] & 0xFD | En1<<1);
                }

                //Write enable R6 back
                stat = i2cDevice.I2C.Write((byte)0x46, 4, buf);
                return;
            }

            // Any other property name ends the call here, so only the sentinel reaches the full
            // rewrite below.
            if (property != "%%UpdateAll%%")
                return;

            // Used as the sample rate when the component has no CurrentRate property.
            double fs=48000;
            if(pAccess.HasProperty(component, "CurrentRate"))
            {
                string strRate=pAccess.GetPropertyValue(component, "CurrentRate");
                SampleRateSupport.SampleRate sr = SampleRateSupport.GetRateFromString(strRate);
                fs=SampleRateSupport.GetRateValue(sr);
            }

            // Fetch the frame/device specific constants.
            int WidthOfCoefficients = int.Parse(pAccess.GetPropertyValue(FrameworkComponent, "CoefWidth"));
            int decimalQFormat = int.Parse(pAccess.GetPropertyValue(FrameworkComponent, "CoefDefaultQ"));

            //Get the device (filter) I2C address
            UInt16 address1 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));
            // I2CAddress1 is a decimal UInt16 holding the book in its high byte and the sub
            // address in its low byte. For example, 4660 (0x1234) gives book 0x12 and sub 0x34.
            byte subAddress = System.Convert.ToByte(address1 & 0xFF);
            byte bookAddress = System.Convert.ToByte((address1 & 0xFF00) >> 8);
            int length1 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
            double energyL=0;
            double energyR=0;
            // Energy0 is a time in milliseconds. It yields a coefficient pair that fills bytes 0
            // to 3 and 4 to 7, so I2CLength1 must be at least 8 or the array indexing throws.
            GetValueFromMilliseconds(double.Parse(pAccess.GetPropertyValue(component,"Energy0")),fs,ref energyL,ref energyR);
            QFixed afH1 = new QFixed(DoubleConverter.ToExactString(energyL), WidthOfCoefficients, decimalQFormat);
            uint encoded = afH1.ToUInt();
            byte[] dataBytes1 = new byte[length1];
            // Packs the 32-bit word most significant byte first, matching the order used for every
            // other word written in this method.
            dataBytes1[0] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes1[1] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes1[2] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes1[3] = (byte)((encoded & 0x000000FF));
            afH1 = new QFixed(DoubleConverter.ToExactString(energyR), WidthOfCoefficients, decimalQFormat);
            encoded = afH1.ToUInt();
            dataBytes1[4] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes1[5] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes1[6] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes1[7] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress, subAddress, length1, dataBytes1);

            //Get the device (filter) I2C address
            UInt16 address5 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress5"));
            byte subAddress5 = System.Convert.ToByte(address5 & 0xFF);
            byte bookAddress5 = System.Convert.ToByte((address5 & 0xFF00) >> 8);
            int length5 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength5"));
            double energyLeft=0;
            double energyRight=0;
            // Attack0 goes through the same millisecond conversion and eight-byte layout as the
            // energy block. I2CLength5 must also be at least 8.
            GetValueFromMilliseconds(double.Parse(pAccess.GetPropertyValue(component,"Attack0")),fs,ref energyLeft,ref energyRight);
            afH1 = new QFixed(DoubleConverter.ToExactString(energyLeft), WidthOfCoefficients, decimalQFormat);
            encoded = afH1.ToUInt();
            byte[] dataBytes5 = new byte[length5];
            dataBytes5[0] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes5[1] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes5[2] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes5[3] = (byte)((encoded & 0x000000FF));
            afH1 = new QFixed(DoubleConverter.ToExactString(energyRight), WidthOfCoefficients, decimalQFormat);
            encoded = afH1.ToUInt();
            dataBytes5[4] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes5[5] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes5[6] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes5[7] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress5, subAddress5, length5, dataBytes5);

            //Get the device (filter) I2C address
            UInt16 address6 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress6"));
            byte subAddress6 = System.Convert.ToByte(address6 & 0xFF);
            byte bookAddress6 = System.Convert.ToByte((address6 & 0xFF00) >> 8);
            int length6 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength6"));
            double decayLeft=0;
            double decayRight=0;
            // Decay0 uses the same conversion and layout. I2CLength6 must be at least 8.
            GetValueFromMilliseconds(double.Parse(pAccess.GetPropertyValue(component,"Decay0")),fs,ref decayLeft,ref decayRight);
            afH1 = new QFixed(DoubleConverter.ToExactString(decayLeft), WidthOfCoefficients, decimalQFormat);
            encoded = afH1.ToUInt();
            byte[] dataBytes6 = new byte[length6];
            dataBytes6[0] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes6[1] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes6[2] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes6[3] = (byte)((encoded & 0x000000FF));
            afH1 = new QFixed(DoubleConverter.ToExactString(decayRight), WidthOfCoefficients, decimalQFormat);
            encoded = afH1.ToUInt();
            dataBytes6[4] = (byte)((encoded & 0xFF000000) >> 24);
            dataBytes6[5] = (byte)((encoded & 0x00FF0000) >> 16);
            dataBytes6[6] = (byte)((encoded & 0x0000FF00) >> 8);
            dataBytes6[7] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress6, subAddress6, length6, dataBytes6);

            //Get the device (filter) I2C address
            UInt16 address2 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));
            byte subAddress2 = System.Convert.ToByte(address2 & 0xFF);
            byte bookAddress2 = System.Convert.ToByte((address2 & 0xFF00) >> 8);
            int length2 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
            string ThreshL = pAccess.GetPropertyValue(component, "Threshold1");
            // Converts dB to a log2 value after subtracting 24. For example, -24 gives 10^(-48/20)
            // ≈ 0.00398, and log2 of that is ≈ -7.97. The result is encoded with a fixed 32-bit
            // width and Q23, not the device's CoefWidth and CoefDefaultQ.
            double ThreshL1=Math.Log(Math.Pow(10d,(double.Parse(ThreshL)-(double)24)/20d),2);
            string ThreshL2=ThreshL1.ToString();
            QFixed afH2 = new QFixed(ThreshL2, 32, 23);
            encoded = afH2.ToUInt();
            buf[0] = (byte)((encoded & 0xFF000000) >> 24);
            buf[1] = (byte)((encoded & 0x00FF0000) >> 16);
            buf[2] = (byte)((encoded & 0x0000FF00) >> 8);
            buf[3] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress2, subAddress2, length2, buf);

            //Get the device (filter) I2C address
            UInt16 address3 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress3"));
            byte subAddress3 = System.Convert.ToByte(address3 & 0xFF);
            byte bookAddress3 = System.Convert.ToByte((address3 & 0xFF00) >> 8);
            int length3 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength3"));
            string initratio = pAccess.GetPropertyValue(component, "RatioType1");
            double initRatio = double.Parse(pAccess.GetPropertyValue(component,"Ratio1"));
            // RatioType1 "0" stores the reciprocal, and the word written is ratio minus 1. Ratio1
            // = 4 with type "0" writes -0.75, while any other type writes 3. A Ratio1 of 0 with
            // type "0" becomes infinity.
            if(initratio=="0")
           	{
           		initRatio=1/initRatio;
            }
            afH2 = new QFixed(DoubleConverter.ToExactString(initRatio-1), WidthOfCoefficients, decimalQFormat);

            encoded = afH2.ToUInt();
            buf[0] = (byte)((encoded & 0xFF000000) >> 24);
            buf[1] = (byte)((encoded & 0x00FF0000) >> 16);
            buf[2] = (byte)((encoded & 0x0000FF00) >> 8);
            buf[3] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress3, subAddress3, length3, buf);

            //Get the device (filter) I2C address
            UInt16 address4 = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress4"));
            byte subAddress4 = System.Convert.ToByte(address4 & 0xFF);
            byte bookAddress4 = System.Convert.ToByte((address4 & 0xFF00) >> 8);
            int length4 = int.Parse(pAccess.GetPropertyValue(component, "I2CLength4"));
            string ThreshOffset = pAccess.GetPropertyValue(component, "Offset1");
            // Converts Offset1 from dB to linear and divides by 15.5. For example, 0 dB gives ≈
            // 0.0645. Like the threshold, it is encoded in fixed 32-bit Q23.
            double ThreshOffsetL1=Math.Pow(10d,double.Parse(ThreshOffset)/20d)/15.5;
            string ThreshOffsetL2=ThreshOffsetL1.ToString();
            QFixed afH3 = new QFixed(ThreshOffsetL2, 32, 23);
            encoded = afH3.ToUInt();
            buf[0] = (byte)((encoded & 0xFF000000) >> 24);
            buf[1] = (byte)((encoded & 0x00FF0000) >> 16);
            buf[2] = (byte)((encoded & 0x0000FF00) >> 8);
            buf[3] = (byte)((encoded & 0x000000FF));
            stat = i2cDevice.I2CWrite(bookAddress4, subAddress4, length4, buf);

            // After the full rewrite, the enable bit is applied again with the same bit masks as
            // the DRCEnable fast path.
            string E = pAccess.GetPropertyValue(component, "DRCEnable");

            byte E1 = 0;
            if (E.ToUpper()== "ENABLED")
            {
            	E1 = 1;
            }
            else
            {
            	E1 = 0;
            }
            //specify R6
            stat = i2cDevice.I2C.Read((byte)0x46, 4, ref buf);
            if(component == "DRC1")
            {
            	buf[3] = (byte)(buf[3] & 0xFE | E1);
            }
            else if(component == "DRC2")
            {
            	buf[3] = (byte)(buf[3] & 0xFD | E1<<1);
            }
            
            //Write enable R6 back
            stat = i2cDevice.I2C.Write((byte)0x46, 4, buf);
        }
        /// <summary>
        /// Converts a time constant in milliseconds into a pair of coefficients that sum to 1.
        /// value is 1 - e^(-1/(fs·t)) and value1 is its complement. At fs = 48000 and 1 ms, fs·t =
        /// 48, so value ≈ 0.02062 and value1 ≈ 0.97938. A time of 0 makes the exponent infinite and
        /// value becomes 1.
        /// </summary>
        public void GetValueFromMilliseconds(double timeVal, double fs, ref double value, ref double value1)
        {
            double timetoConsider = timeVal / 1000;  //convert ms to sec

            value = (1 - (1 / Math.Pow(Math.E,(1/(fs*timetoConsider)))));
            value1 = (1 - value);
        }
        /// <summary>
        /// Runs the full rewrite through OnPropertyChanged using the sentinel property name. All
        /// values are reread through pAccess, so the "None" argument carries no data.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }

        public string GetHexValue(string component, string property, string value)
        {
           return "";
        }        
    }
}
