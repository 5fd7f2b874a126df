using CalteZa.Common;
using NUnit.Framework;
using StandIns;
using static CalteZa.Common.Enums;

namespace I2C.Tests
{
    /// <summary>
    /// DSP memory peeked and poked by address through the peeker ConfigFactory hands out.
    /// </summary>
    [TestFixture, NonParallelizable]
    public class PeekerTests
    {
        [SetUp]
        public void SetUp()
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
        }

        [TestCase(false)]
        [TestCase(true)]
        public void AicPokeIsPeekedBackAndSwappedIntoTheAdaptiveBuffer(bool byWriteStateTimer)
        {
            II2C i2c = ConfigFactory.GetII2C(DeviceType.AIC3254);
            i2c.Connect();
            i2c.targetState.Device = DeviceType.AIC3254;
            // targetState.Device is set by hand before the peeker is taken, since SetState and the
            // swap read that state.
            IPeeker peeker = ConfigFactory.GetIPeeker(DeviceType.AIC3254);
            // As an enable script does: DAC adaptive mode on (page 44, register 1), DAC powered.
            i2c.Write(0x00, 1, new byte[] { 44 });
            i2c.Write(0x01, 1, new byte[] { 0x04 });
            i2c.Write(0x00, 1, new byte[] { 0 });
            i2c.Write(0x3F, 1, new byte[] { 0xC0 });
            // SetState reads the registers back: adaptive mode on and the secondary buffer
            // selected.
            peeker.SetState();
            Assert.IsTrue(i2c.targetState.DacAdaptive);
            Assert.AreEqual(AICCoefBuffer.Secondary, i2c.targetState.DacBufferSelection);

            byte[] coef = { 0x00, 0x12, 0x34, 0x56 };
            // With AutoWriteState the swap is made by a timer after 50 ms; otherwise Swap below
            // makes it.
            i2c.AutoWriteState = byWriteStateTimer;
            i2c.AutoWriteStateDelay = 50;
            peeker.Poke(true, 0x10, coef, (byte)AICMemorySelect.DAC_COEFF);
            if (!byWriteStateTimer)
            {
                peeker.Swap();
            }
            // Polls up to 50 times every 100 ms, five seconds in all, for the swap to complete.
            for (int wait = 0; wait < 50 && i2c.targetState.DacBufferSelection != AICCoefBuffer.Primary; wait++)
            {
                System.Threading.Thread.Sleep(100);
            }

            Assert.AreEqual(AICCoefBuffer.Primary, i2c.targetState.DacBufferSelection);
            // Page 44, register 1 reads 0x06, the 0x04 from the setup with 0x02 added.
            Assert.AreEqual(0x06, EvmBoard.Register(0x30, 0, 44, 0x01));
            Assert.IsTrue(peeker.Peek(0x10, (byte)AICMemorySelect.DAC_COEFF));
            // The peek reads back all four poked bytes, so the poke landed in the buffer that is
            // now active.
            CollectionAssert.AreEqual(coef, peeker.Data);
        }

        [Test]
        public void AicPokeWaitsForTheDacToRunBeforeItIsSwapped()
        {
            II2C i2c = ConfigFactory.GetII2C(DeviceType.AIC3254);
            i2c.Connect();
            i2c.targetState.Device = DeviceType.AIC3254;
            IPeeker peeker = ConfigFactory.GetIPeeker(DeviceType.AIC3254);
            i2c.Write(0x00, 1, new byte[] { 44 });
            i2c.Write(0x01, 1, new byte[] { 0x04 });
            i2c.Write(0x00, 1, new byte[] { 0 });
            peeker.SetState();
            peeker.Poke(true, 0x10, new byte[] { 0x00, 0x12, 0x34, 0x56 }, (byte)AICMemorySelect.DAC_COEFF);
            peeker.Swap();
            // Without the DAC powered, the swap does not take effect and the secondary buffer
            // stays selected.
            Assert.AreEqual(AICCoefBuffer.Secondary, i2c.targetState.DacBufferSelection);

            i2c.Write(0x00, 1, new byte[] { 0 });
            i2c.Write(0x3F, 1, new byte[] { 0xC0 });
            peeker.SetState();
            peeker.Swap();
            // Once 0x3F holds 0xC0 and SetState reads it, the same Swap moves to the primary
            // buffer.
            Assert.AreEqual(AICCoefBuffer.Primary, i2c.targetState.DacBufferSelection);
        }

        // A book switch that the device refused is made again at the next access.
        [Test]
        public void AicBookSwitchThatFailedIsMadeAgain()
        {
            II2C i2c = ConfigFactory.GetII2C(DeviceType.AIC3263);
            i2c.Connect();
            i2c.targetState.Device = DeviceType.AIC3263;
            IPeeker peeker = ConfigFactory.GetIPeeker(DeviceType.AIC3263);
            byte[] coef = { 0x00, 0x12, 0x34, 0x56 };
            // The first poke fails because the device does not answer; the book switch is made
            // again at the second poke once the address is cleared.
            EvmBoard.Absent.Add(i2c.I2CDeviceAddress);
            peeker.Poke(false, 0x10, coef, (byte)AICMemorySelect.DAC_COEFF);
            EvmBoard.Absent.Clear();
            peeker.Poke(false, 0x10, coef, (byte)AICMemorySelect.DAC_COEFF);

            int book, page, reg;
            new MemorySupport().GetBookPageAndRegister(DeviceType.AIC3263, 0x10, AICMemorySelect.DAC_COEFF, out book, out page, out reg);
            // A nonzero book shows the poke needed a book switch at all.
            Assert.AreNotEqual(0, book);
            Assert.AreEqual(0x12, EvmBoard.Register(i2c.I2CDeviceAddress, book, page, reg));
        }

        [TestCase((byte)TASMemorySelect.DspData, new byte[] { 0, 0, 0, 0, 0x20, 0, 0, 0 }, "1.0")]
        [TestCase((byte)TASMemorySelect.DspData, new byte[] { 0, 0, 0xFF, 0xFF, 0xF0, 0, 0, 0 }, "-0.5")]
        [TestCase((byte)TASMemorySelect.DspForegroundCoef, new byte[] { 0, 0, 0, 0, 0x0F, 0xC0, 0, 0 }, "-0.5")]
        public void TasPokeIsPeekedBackAsFixedPoint(byte memorySelect, byte[] value, string text)
        {
            ConfigFactory.GetII2C(DeviceType.TAS3108).Connect();
            IPeeker peeker = ConfigFactory.GetIPeeker(DeviceType.TAS3108);

            peeker.Poke(false, 0x1234, value, memorySelect);
            // The poke writes a four-byte address command at subaddress 0x06: zero, the memory
            // select, then the address high and low bytes.
            CollectionAssert.AreEqual(new byte[] { 0, memorySelect, 0x12, 0x34 }, EvmBoard.Subaddress(0x68, 0x06));

            Assert.IsTrue(peeker.Peek(0x1234, memorySelect));
            // The peek returns the value as fixed-point text in Result.
            Assert.AreEqual(text, peeker.Result);
        }
    }
}
