/*
 * Pushes mixer coefficients to a device over I2C whenever a component property changes in run
 * mode. OnPropertyChanged reads the bus settings from the framework component and builds a new I2C
 * handler on every call. It then converts the changed component's coefficient properties to
 * fixed-point words with QFixed, packs them big-endian into a buffer and writes that buffer to a
 * sub-address taken from the component. Properties named "MIC…" send the two MIC words; any other
 * property sends the eight SDIN words. RegisterPropertyAccess must run before OnPropertyChanged,
 * and the other interface members do nothing.
 */
using System;
using System.Windows.Forms;
using CalteZa.Gde;
using CalteZa.Common;
using ControlConsole;


namespace ControleConsole
{
    public class PfcInputMixDALDAREL_v1 : IProcessFlowController, IProcessFlowController2, IProcessFlowController3
    {
        /// <summary>
        /// Stays null until RegisterPropertyAccess stores it, so a run-mode OnPropertyChanged
        /// before registration throws a NullReferenceException at the first property read.
        /// </summary>
        IPropertyAccess pAccess;
        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        /// <summary>
        /// The resource manager is not kept; nothing in this class uses it.
        /// </summary>
        public void RegisterResourceManager(IResourceManager res)
        {
        }

        /// <summary>
        /// The value argument is never read: the whole coefficient group is re-read from the
        /// component, so one change rewrites every coefficient in its group.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            string frameworkComponent;
            II2CHandler i2cHandler;
            Enums.USBType mUsbType;
            byte defaultI2C;
            string deviceType;

            // Outside run mode no device access happens at all.
            if (runMode == false)
                return;

            frameworkComponent = pAccess.GetFrameworkComponent();

            // USBType, DefaultI2C and DeviceType come from the framework component, not from the
            // component that changed.
            mUsbType = Enums.USBTypeFromString(pAccess.GetPropertyValue(frameworkComponent, "USBType"));
            // int.Parse throws on non-numeric text, and the byte cast keeps only the low 8 bits,
            // so "300" becomes 44.
            defaultI2C = (byte)int.Parse(pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
            deviceType = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

            // A fresh handler and connection are made on each property change; nothing is cached
            // between calls.
            i2cHandler = new II2CHandler();
            i2cHandler.I2C = ConfigFactory.GetII2C(mUsbType, defaultI2C, deviceType);

            // If the factory yields null or the connect call does not return I2CSuccess, the
            // method returns without writing anything.
            if (i2cHandler.I2C != null && i2cHandler.I2C.DeviceConnect() == I2CStatus.I2CSuccess)
            {
                int coefferWidth;
                int coefferQ;

                // Width and default Q are shared by every coefficient conversion below.
                coefferWidth = int.Parse(pAccess.GetPropertyValue(frameworkComponent, "CoefWidth"));
                coefferQ = int.Parse(pAccess.GetPropertyValue(frameworkComponent, "CoefDefaultQ"));

                // The property name alone picks the register block: "MIC…" selects
                // I2CAddress2/I2CLength2, everything else I2CAddress1/I2CLength1.
                if (property.StartsWith("MIC"))
                {
                    UInt32 coefferMIC_L = 0x0;
                    UInt32 coefferMIC_R = 0x0;
                    int index = 0;

                    string stMIC_L;
                    string stMIC_R;

                    // A property that TryGetPropertyValue cannot find leaves its coefficient at 0,
                    // which is still written.
                    if (pAccess.TryGetPropertyValue(component, "MIC_L", out stMIC_L))
                        coefferMIC_L = new QFixed(stMIC_L, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "MIC_R", out stMIC_R))
                        coefferMIC_R = new QFixed(stMIC_R, coefferWidth, coefferQ).ToUInt();

                    // The code fills 8 bytes, so I2CLength2 must be at least 8 or an
                    // IndexOutOfRangeException is thrown. Any extra bytes stay zero and are sent
                    // with the rest.
                    int dataLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength2"));
                    byte[] dataBytes = new byte[dataLength];

                    // Each 32-bit word goes out most significant byte first, e.g. 0x12345678
                    // becomes 12 34 56 78; MIC_L fills bytes 0–3 and MIC_R bytes 4–7.
                    dataBytes[index++] = (byte)((coefferMIC_L & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefferMIC_L & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefferMIC_L & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefferMIC_L & 0x000000FF));

                    dataBytes[index++] = (byte)((coefferMIC_R & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefferMIC_R & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefferMIC_R & 0x0000FF00) >> 8);
                    dataBytes[index] = (byte)((coefferMIC_R & 0x000000FF));

                    // The sub-address is parsed as decimal text, e.g. "4660" is 0x1234, giving MSB
                    // 0x12 and LSB 0x34; a value above 65535 makes UInt16.Parse throw.
                    UInt16 nSubAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress2"));

                    byte subAddress_LSB, subAddress_MSB;
                    subAddress_LSB = Convert.ToByte(nSubAddress & 0xFF);
                    subAddress_MSB = Convert.ToByte((nSubAddress & 0xFF00) >> 8);

                    // Write I2C now... Check for Error and exit...
                    I2CStatus iStatus;

                    // The sub-address goes high byte first, followed by the full buffer length.
                    iStatus = i2cHandler.I2CWrite(subAddress_MSB, subAddress_LSB, dataLength, dataBytes);
                    if (iStatus == I2CStatus.I2CDisconnect)
                        return;
                }
                else
                {
                    // Eight 4-byte words are packed below, so I2CLength1 must be at least 32.
                    int dataLength = int.Parse(pAccess.GetPropertyValue(component, "I2CLength1"));
                    byte[] dataBytes = new byte[dataLength];
                    UInt32 coefSDIN1_L = 0x0;
                    UInt32 coefSDIN1_R = 0x0;
                    UInt32 coefSDIN2_L = 0x0;
                    UInt32 coefSDIN2_R = 0x0;
                    UInt32 coefSDIN3_L = 0x0;
                    UInt32 coefSDIN3_R = 0x0;
                    UInt32 coefSDIN4_L = 0x0;
                    UInt32 coefSDIN4_R = 0x0;
                    int index = 0;

                    string stSDIN1_L;
                    string stSDIN1_R;
                    string stSDIN2_L;
                    string stSDIN2_R;
                    string stSDIN3_L;
                    string stSDIN3_R;
                    string stSDIN4_L;
                    string stSDIN4_R;

                    if (pAccess.TryGetPropertyValue(component, "SDIN1_L", out stSDIN1_L))
                       coefSDIN1_L = new QFixed(stSDIN1_L, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN1_R", out stSDIN1_R))
                        coefSDIN1_R = new QFixed(stSDIN1_R, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN2_L", out stSDIN2_L))
                        coefSDIN2_L = new QFixed(stSDIN2_L, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN2_R", out stSDIN2_R))
                        coefSDIN2_R = new QFixed(stSDIN2_R, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN3_L", out stSDIN3_L))
                        coefSDIN3_L = new QFixed(stSDIN3_L, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN3_R", out stSDIN3_R))
                        coefSDIN3_R = new QFixed(stSDIN3_R, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN4_L", out stSDIN4_L))
                        coefSDIN4_L = new QFixed(stSDIN4_L, coefferWidth, coefferQ).ToUInt();

                    if (pAccess.TryGetPropertyValue(component, "SDIN4_R", out stSDIN4_R))
                        coefSDIN4_R = new QFixed(stSDIN4_R, coefferWidth, coefferQ).ToUInt();

                    // Words are laid out SDIN1_L, SDIN1_R, SDIN2_L, SDIN2_R, SDIN3_L, SDIN3_R,
                    // SDIN4_L, SDIN4_R; for example SDIN3_L occupies bytes 16–19.
                    dataBytes[index++] = (byte)((coefSDIN1_L & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN1_L & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN1_L & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN1_L & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN1_R & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN1_R & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN1_R & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN1_R & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN2_L & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN2_L & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN2_L & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN2_L & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN2_R & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN2_R & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN2_R & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN2_R & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN3_L & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN3_L & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN3_L & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN3_L & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN3_R & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN3_R & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN3_R & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN3_R & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN4_L & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN4_L & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN4_L & 0x0000FF00) >> 8);
                    dataBytes[index++] = (byte)((coefSDIN4_L & 0x000000FF));

                    dataBytes[index++] = (byte)((coefSDIN4_R & 0xFF000000) >> 24);
                    dataBytes[index++] = (byte)((coefSDIN4_R & 0x00FF0000) >> 16);
                    dataBytes[index++] = (byte)((coefSDIN4_R & 0x0000FF00) >> 8);
                    dataBytes[index] = (byte)((coefSDIN4_R & 0x000000FF));

                    // Split into high and low bytes the same way as in the MIC branch.
                    UInt16 nSubAddress = UInt16.Parse(pAccess.GetPropertyValue(component, "I2CAddress1"));

                    byte subAddress_LSB, subAddress_MSB;
                    subAddress_LSB = Convert.ToByte(nSubAddress & 0xFF);
                    subAddress_MSB = Convert.ToByte((nSubAddress & 0xFF00) >> 8);

                    I2CStatus iStatus;


                    iStatus = i2cHandler.I2CWrite(subAddress_MSB, subAddress_LSB, dataLength, dataBytes);

                }

            }
        }

        /// <summary>
        /// Does nothing; device writes happen only through OnPropertyChanged.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {

        }

        /// <summary>
        /// Returns an empty string for every input.
        /// </summary>
        public string GetHexValue(string component, string property, string value)
        {
            return string.Empty;
        }

    }
}
