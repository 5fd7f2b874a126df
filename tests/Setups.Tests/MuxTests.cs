/*
 * Sets a mux property on the TAS5731 setup through PropertyAccess in run mode, then reads the
 * target register back through an II2C from ConfigFactory to check that the write reached the
 * board. EvmBoard and ConfigFactory are reset first because their state is static and is shared
 * with the read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using CalteZa.Common;
using ControlConsole;
using NUnit.Framework;
using StandIns;

namespace Setups.Tests
{
    public class MuxTests
    {
        // What the TAS5731 block diagram's mux popups write (InputMux, OutputMux) reaches the
        // TAS5731's mux registers through the controllers its setup names, from its own DLLs folder.
        [TestCase("InputMux", "Chan1Route", "RIGHT", 0x20, "00-10-00-00")]
        [TestCase("OutputMux", "OutA", "PWM3", 0x25, "00-20-00-00")]
        public void TAS5731MuxPopupWriteReachesTheBoard(string component, string property, string value, int register, string bytes)
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
            string bin = Path.GetDirectoryName(typeof(MuxTests).Assembly.Location);
            CCDEFStructure setup;
            using (FileStream fs = File.OpenRead(Path.Combine(bin, "TargetLibrary", "TAS5731", "DefaultSetup.ccdef")))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(fs);
            }
            // The base folder is the target's own folder, and with RunMode on the property set
            // below must reach the board, which the read checks.
            PropertyAccess pa = new PropertyAccess(Path.Combine(bin, "TargetLibrary", "TAS5731"), setup.Components) { RunMode = true };

            pa.SetPropertyValue(component, property, value);

            II2C i2c = ConfigFactory.GetII2C(Enums.USBType.TAS_TUSB1020B, 52, "TAS5731");
            byte[] data = new byte[4];
            // Four bytes are read at the mux register, and BitConverter.ToString gives them as
            // dash-separated hex, such as 00-10-00-00 for the InputMux case.
            Assert.AreEqual(I2CStatus.success, i2c.Read((byte)register, 4, ref data));
            Assert.AreEqual(bytes, BitConverter.ToString(data));
        }
    }
}
