using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using CalteZa.Common;
using CalteZa.Utilities;
using NUnit.Framework;
using StandIns;
using static CalteZa.Common.Enums;

namespace I2C.Tests
{
    /// <summary>
    /// The I2C plug-ins as ConfigFactory hands them out, against the evaluation-board stand-in.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class BoardTests
    {
        /// <summary>
        /// The product value saved before each test, put back in TearDown.
        /// </summary>
        BuildConfig.ProductType product;

        [SetUp]
        public void SetUp()
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
            product = BuildConfig.Product;
        }

        [TearDown]
        public void TearDown()
        {
            BuildConfig.Product = product;
        }

        /// <summary>
        /// Fails the test at once if the factory's plug-in cannot connect.
        /// </summary>
        static II2C Connected(DeviceType dev)
        {
            II2C i2c = ConfigFactory.GetII2C(dev);
            Assert.AreEqual(I2CStatus.success, i2c.Connect());
            return i2c;
        }

        [TestCase(DeviceType.AIC3254)]
        [TestCase(DeviceType.TAS5754)]
        [TestCase(DeviceType.TAS3108)]
        public void ConnectionFollowsAdapterAndDevice(DeviceType dev)
        {
            II2C i2c = Connected(dev);
            Assert.IsTrue(i2c.VerifyConnection());

            // Marking the device's default address absent makes verification fail while the
            // adapter stays.
            EvmBoard.Absent.Add(GetDefaultI2CSlaveAddress(dev));
            Assert.IsFalse(i2c.VerifyConnection());

            EvmBoard.Reset();
            // With no adapters, no HID device and a disconnect, the connection cannot be verified.
            EvmBoard.Adapters = 0;
            EvmBoard.HidAttached = false;
            i2c.Disconnect();
            Assert.IsFalse(i2c.VerifyConnection());
        }

        [Test]
        public void AicFirmwareVersionWithoutAnAdapterIsZero()
        {
            II2C i2c = ConfigFactory.GetII2C(DeviceType.AIC3254);
            i2c.Disconnect();
            EvmBoard.Adapters = 0;
            // Without an adapter the AIC firmware version is 0 rather than an error.
            Assert.AreEqual(0, i2c.GetFirmwareVersion());
        }

        [TestCase(USBType.TUSB1020B_AIC3xxx, 0x32, "AIC3254")]
        [TestCase(USBType.TUSB1020B_TAS3xxx, 0x6A, "TAS5754")]
        [TestCase(USBType.TAS3210, 0x6A, "TAS3108")]
        public void WrittenRegistersReadBackAtTheDeviceAddress(USBType usb, byte address, string device)
        {
            II2C i2c = ConfigFactory.GetII2C(usb, address, device);
            Assert.AreEqual(I2CStatus.success, i2c.Connect());
            Assert.AreEqual(I2CStatus.success, i2c.Write(0x10, 1, new byte[] { 0x5A }));
            Assert.AreEqual(I2CStatus.success, i2c.Write(0x11, 1, new byte[] { 0xA5 }));

            byte[] data = new byte[1];
            Assert.AreEqual(I2CStatus.success, i2c.Read(0x10, 1, ref data));
            Assert.AreEqual(0x5A, data[0]);
            Assert.AreEqual(I2CStatus.success, i2c.Read(0x11, 1, ref data));
            Assert.AreEqual(0xA5, data[0]);
            // The write landed at the given address, book 0, page 0, and not at the device's
            // default address.
            Assert.AreEqual(0x5A, EvmBoard.Register(address, 0, 0, 0x10));
            Assert.AreEqual(0, EvmBoard.Register(GetDefaultI2CSlaveAddress(DeviceTypeFromString(device)), 0, 0, 0x10));
        }

        [TestCase(DeviceType.AIC3254)]
        [TestCase(DeviceType.TAS5754)]
        public void BookAndPageSelectTheRegisters(DeviceType dev)
        {
            II2C i2c = Connected(dev);
            byte slave = GetDefaultI2CSlaveAddress(dev);
            // 0x7F selects book 2 and 0x00 page 5 before register 0x10 is written; then page 0 and
            // book 0 are selected and page 5 again, now in book 0.
            i2c.Write(0x7F, 1, new byte[] { 2 });
            i2c.Write(0x00, 1, new byte[] { 5 });
            i2c.Write(0x10, 1, new byte[] { 0x11 });
            i2c.Write(0x00, 1, new byte[] { 0 });
            i2c.Write(0x7F, 1, new byte[] { 0 });
            i2c.Write(0x00, 1, new byte[] { 5 });

            byte[] data = new byte[1];
            i2c.Read(0x00, 1, ref data);
            Assert.AreEqual(5, data[0]);
            i2c.Read(0x10, 1, ref data);
            // Reading 0x00 returns the page number 5, while 0x10 reads 0 because book 0 page 5 was
            // never written.
            Assert.AreEqual(0, data[0]);
            Assert.AreEqual(0x11, EvmBoard.Register(slave, 2, 5, 0x10));
        }

        [Test]
        public void LongWriteReachesTheDeviceWhole()
        {
            II2C i2c = Connected(DeviceType.TAS3108);
            byte[] data = new byte[60];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(i + 1);
            }
            // All 60 bytes go in one write, and the board must hold them as a single block at
            // subaddress 0x30 of 0x68.
            Assert.AreEqual(I2CStatus.success, i2c.Write(0x30, data.Length, data));
            CollectionAssert.AreEqual(data, EvmBoard.Subaddress(0x68, 0x30));

            byte[] back = new byte[60];
            Assert.AreEqual(I2CStatus.success, i2c.Read(0x30, back.Length, ref back));
            CollectionAssert.AreEqual(data, back);
        }
    }
}
