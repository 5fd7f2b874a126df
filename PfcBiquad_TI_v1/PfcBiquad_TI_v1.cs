/*
 * Writes five filter coefficients (B0, B1, B2, A1, A2) for each configured instance of a component
 * to a device over I2C. When asked to update everything in run mode, OnPropertyChanged reads
 * connection settings from the framework component and connects to the controller and device. For
 * each instance it then turns the coefficient strings into fixed-point words and masks them to the
 * coefficient width. It packs them into a 20-byte buffer and writes that buffer to the instance's
 * page and register. UpdateComponent starts this path, and RegisterPropertyAccess must be called
 * first because every property read goes through the stored accessor.
 */
using System;
using System.Text.RegularExpressions;
using CalteZa.Gde;
using CalteZa.Common;

namespace ControlConsole
{
    public class PfcBiquad_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Set only by RegisterPropertyAccess; OnPropertyChanged uses it without a null check, so
        /// it must be registered before any update.
        /// </summary>
        private IPropertyAccess pAccess;

        /// <summary>
        /// Matches property names such as "Inst3_" and captures the decimal instance number in the
        /// group named num.
        /// </summary>
        static Regex re = new Regex(@"
                                 Inst                        # All Instance properties begin with Inst
                                 (?<num>\d+)                 # A decimal integer
                                 _                           # followed by an underscore
                                ",
                                                          RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public PfcBiquad_TI_v1()
        {
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            return;
        }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            int index;
            // One buffer is shared by all instances; each pass overwrites all 20 bytes, four per
            // coefficient.
            byte[] setBuffer = new byte[20];

            // Only the update-all marker in run mode gets past here, so editing a single property
            // never triggers a device write.
            if (runMode == false)
                return;

            else if (property != "%%UpdateAll%%") return;

            string compFrame = pAccess.GetFrameworkComponent();
            string useUSBStr = pAccess.GetPropertyValue(compFrame, "USBType");
            // The parsed int is cast to a byte without an overflow check, so 300 would become 44.
            byte byteUSB = (byte)Int32.Parse(pAccess.GetPropertyValue(compFrame, "DefaultI2C"));
            string devName = pAccess.GetPropertyValue(compFrame, "DeviceType");

            II2CHandler i2cHandler = new II2CHandler
                              {
                                  I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(useUSBStr), byteUSB, devName)
                              };
            if (i2cHandler.I2C != null)
            {
                // ORs in the global test mode, so setting either flag turns test mode on.
                i2cHandler.I2C.TestMode = i2cHandler.I2C.TestMode | ControlConsoleGUI.MainForm.TestMode;
                i2cHandler.I2C.ControllerConnect();
            }
            // With no handler or a failed device connect, nothing is written and no error is
            // raised.
            if (i2cHandler.I2C == null || i2cHandler.I2C.DeviceConnect() != I2CStatus.STATUS_SUCCESS)
                return;

            string strInstances;
            if (!pAccess.TryGetPropertyValue(component, "Instances", out strInstances))
                return;

            // A count of zero or less skips the loop entirely.
            int instances = Int32.Parse(strInstances);
            for (index = 1; index <= instances; index++)
            {
                int i = index;

                string propI2c = "I2CAddress" + i;
                // A missing address ends the whole method, so later instances are skipped while
                // earlier ones have already been written.
                if (!pAccess.HasProperty(component, propI2c))
                    return;

                int i2cAddr = Int32.Parse(pAccess.GetPropertyValue(component, propI2c));

                string propLen = "I2CLength" + i;
                // Falls back to a shared "I2CLength" when there is no per-instance length; if
                // neither exists, the method stops.
                if (!pAccess.HasProperty(component, propLen))
                {
                    propLen = "I2CLength";
                    if (!pAccess.HasProperty(component, propLen))
                        return;
                }

                int i2cLen = Int32.Parse(pAccess.GetPropertyValue(component, propLen));

                int coefWidth = Int32.Parse(pAccess.GetPropertyValue(compFrame, "CoefWidth"));
                int coefDefaultQ = Int32.Parse(pAccess.GetPropertyValue(compFrame, "CoefDefaultQ"));
                string nb0Text = pAccess.GetPropertyValue(component, "Inst" + i + "_B0");
                QFixed b0Qfixed = new QFixed (nb0Text, coefWidth, coefDefaultQ);
                uint b0 = b0Qfixed.ToUInt();
                string nb1Text = pAccess.GetPropertyValue(component, "Inst" + i + "_B1");
                QFixed b1Qfixed = new QFixed(nb1Text, coefWidth, coefDefaultQ);
                uint b1 = b1Qfixed.ToUInt();
                string nb2Text = pAccess.GetPropertyValue(component, "Inst" + i + "_B2");
                QFixed b2Qfixed = new QFixed(nb2Text, coefWidth, coefDefaultQ);
                uint b2 = b2Qfixed.ToUInt();
                string na1Text = pAccess.GetPropertyValue(component, "Inst" + i + "_A1");
                QFixed a1Qfixed = new QFixed(na1Text, coefWidth, coefDefaultQ);
                uint a1 = a1Qfixed.ToUInt();
                string na2Text = pAccess.GetPropertyValue(component, "Inst" + i + "_A2");
                QFixed a2Qfixed = new QFixed(na2Text, coefWidth, coefDefaultQ);
                uint a2 = a2Qfixed.ToUInt();
                // Width 24 gives 0xFFFFFF, so only the low 24 bits survive and the first byte
                // written for each coefficient is zero; width 32 gives 0xFFFFFFFF, which still
                // fits in a uint.
                uint mask = (uint)(Math.Pow(2, coefWidth) - 1);
                b0 = b0 & mask;
                // Each coefficient is stored most significant byte first, in the order B0, B1, B2,
                // A1, A2.
                setBuffer[0] = (byte)((b0 & 0xFF000000) >> 24);
                setBuffer[1] = (byte)((b0 & 0x00FF0000) >> 16);
                setBuffer[2] = (byte)((b0 & 0x0000FF00) >> 8);
                setBuffer[3] = (byte)((b0 & 0x000000FF));
                b1 = b1 & mask;
                setBuffer[4] = (byte)((b1 & 0xFF000000) >> 24);
                setBuffer[5] = (byte)((b1 & 0x00FF0000) >> 16);
                setBuffer[6] = (byte)((b1 & 0x0000FF00) >> 8);
                setBuffer[7] = (byte)((b1 & 0x000000FF));
                b2 = b2 & mask;
                setBuffer[8] = (byte)((b2 & 0xFF000000) >> 24);
                setBuffer[9] = (byte)((b2 & 0x00FF0000) >> 16);
                setBuffer[10] = (byte)((b2 & 0x0000FF00) >> 8);
                setBuffer[11] = (byte)((b2 & 0x000000FF));
                a1 = a1 & mask;
                setBuffer[12] = (byte)((a1 & 0xFF000000) >> 24);
                setBuffer[13] = (byte)((a1 & 0x00FF0000) >> 16);
                setBuffer[14] = (byte)((a1 & 0x0000FF00) >> 8);
                setBuffer[15] = (byte)((a1 & 0x000000FF));
                a2 = a2 & mask;
                setBuffer[16] = (byte)((a2 & 0xFF000000) >> 24);
                setBuffer[17] = (byte)((a2 & 0x00FF0000) >> 16);
                setBuffer[18] = (byte)((a2 & 0x0000FF00) >> 8);
                setBuffer[19] = (byte)((a2 & 0x000000FF));
                // The low byte of the address is the register and the next byte is the page, so
                // 0x0214 gives page 2 and register 0x14.
                byte reg = System.Convert.ToByte(i2cAddr & 0xFF);
                byte page = System.Convert.ToByte((i2cAddr & 0xFF00) >> 8);
                // The status is not examined, so the loop goes on to the next instance whatever
                // the result.
                I2CStatus status = i2cHandler.I2CWrite(page, reg, i2cLen, setBuffer);
            }
        }

        public void UpdateComponent(string component, bool runMode)
        {
            // Supplies the marker that OnPropertyChanged requires; the "None" value plays no part
            // in the write.
            OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }
    }
}
