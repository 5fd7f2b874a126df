/*
 * Drives II2C objects from ConfigFactory with no adapter present, in test and simulation mode, and
 * checks that their simulated registers are paged by the device's page register. SetUp resets the
 * static EvmBoard and ConfigFactory state before each test, and the fixture is non-parallelizable
 * because that state is shared.
 */
using CalteZa.Common;
using NUnit.Framework;
using StandIns;
using static CalteZa.Common.Enums;

namespace I2C.Tests
{
    /// <summary>
    /// Test and simulation mode: no board; the plug-ins keep their own simulated registers.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class SimulationTests
    {
        [SetUp]
        public void SetUp()
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
        }

        static II2C Simulated(USBType usb, byte address, string device)
        {
            // With Adapters at 0 no board is present, and both modes are set before
            // CheckForController and ControllerConnect, which must then succeed.
            EvmBoard.Adapters = 0;
            II2C i2c = ConfigFactory.GetII2C(usb, address, device);
            i2c.TestMode = true;
            i2c.SimulationMode = true;
            Assert.AreEqual(I2CStatus.success, i2c.CheckForController());
            Assert.AreEqual(I2CStatus.success, i2c.ControllerConnect());
            return i2c;
        }

        static byte ReadOne(II2C i2c, byte reg)
        {
            byte[] data = new byte[1];
            Assert.AreEqual(I2CStatus.success, i2c.Read(reg, 1, ref data));
            return data[0];
        }

        [TestCase(USBType.TUSB1020B_AIC3xxx, 0x30, "AIC3254", 0x00)]
        [TestCase(USBType.TUSB1020B_TAS3xxx, 0x68, "TAS5725", 0x7E)]
        public void SimulatedRegistersArePaged(USBType usb, byte address, string device, byte pageRegister)
        {
            II2C i2c = Simulated(usb, address, device);
            // Page 1 starts empty, so 0x10 there reads 0. Then 0x11 goes to page 0 and 0x22 to
            // page 1, and each page must read back its own value while the page register reads
            // back 1.
            i2c.Write(pageRegister, 1, new byte[] { 1 });
            Assert.AreEqual(0, ReadOne(i2c, 0x10));
            i2c.Write(pageRegister, 1, new byte[] { 0 });
            i2c.Write(0x10, 1, new byte[] { 0x11 });
            i2c.Write(pageRegister, 1, new byte[] { 1 });
            i2c.Write(0x10, 1, new byte[] { 0x22 });

            Assert.AreEqual(1, ReadOne(i2c, pageRegister));
            Assert.AreEqual(0x22, ReadOne(i2c, 0x10));
            i2c.Write(pageRegister, 1, new byte[] { 0 });
            Assert.AreEqual(0x11, ReadOne(i2c, 0x10));

            // A zero-length write at register 0x00 must leave 0x10 reading 0 afterwards, for the
            // AIC device (page register 0x00) and the TAS device (page register 0x7E) alike.
            i2c.Write(0x00, 0, new byte[] { 0x2A });
            Assert.AreEqual(0, ReadOne(i2c, 0x10));
        }
    }
}
