/*
 * Each test builds a fresh TAS5729 Board, changes one component property through it and checks the
 * raw bytes that reach the registers, read back by register and length as dash-separated hex. The
 * volume tests also compare the hex text that the property access reports for the same value, so
 * display and writing must agree. The system-control tests seed a register with Write first, so
 * the expected byte shows which bits the property changes and which it keeps. The coefficient-map
 * tests check the blocks at registers 58 and 70, including zero filling and a refused enum name.
 */
using System;
using NUnit.Framework;
using StandIns;

namespace Controllers.Tests
{
    /// <summary>TAS5729 setup: system control (085), volumes (091), coefficient map (087, 065).</summary>
    public class TAS5729Tests
    {
        // 091: 0.125 dB steps from +24 dB (0x0000) to -104 dB (0x0400); the pre/post scales in Q17/Q23.
        [TestCase("Vol1", "0", 8, 2, "00-C0")]
        [TestCase("Master", "-104", 7, 2, "04-00")]
        [TestCase("Vol3", "24", 10, 2, "00-00")]
        [TestCase("Pre Output", "0", 87, 4, "00-02-00-00")]
        [TestCase("Post Output", "-6", 86, 4, "00-40-26-E7")]
        public void Volume(string component, string value, int register, int length, string bytes)
        {
            // Set returns the same board, so the write and the read-back chain on one device
            // image. Worked example from the step table: Vol1 at 0 dB is 0x00C0, 192 steps of
            // 0.125 dB below +24 dB; Master at -104 dB is 0x0400, 1024 steps or 128 dB below.
            Board board = new Board("TAS5729").Set(component, "Volume", value);
            Assert.AreEqual(bytes, board.Read(register, length));
            // The hex that GetPropertyHexValue returns must equal the bytes written, so both paths
            // use the same conversion.
            Assert.AreEqual(bytes, board.Access.GetPropertyHexValue(component, "Volume", value));
        }

        [Test]
        public void MuteWritesAndShowsTheMuteCode()
        {
            Board board = new Board("TAS5729").Set("Vol2", "Mute", "True");
            // Register 9 holds Vol2, and muting writes the fixed code 0x03FF there instead of a
            // volume step.
            Assert.AreEqual("03-FF", board.Read(9, 2));
            Assert.AreEqual("03-FF", board.Access.GetPropertyHexValue("Vol2", "Mute", "True"));
            // Unmuting restores the stored volume rather than zero: -6 dB is 30 dB below +24 dB,
            // 240 steps, so 0x00F0 is read back.
            board.Set("Vol2", "Volume", "-6").Set("Vol2", "Mute", "True").Set("Vol2", "Mute", "False");
            Assert.AreEqual("00-F0", board.Read(9, 2));
        }

        // 085: one bit field per property, the other bits of the register kept.
        [TestCase("Shutdown", "Enter", 5, 0x05, 0x45)]
        [TestCase("Shutdown", "Exit", 5, 0x45, 0x05)]
        [TestCase("Ch2Mute", "True", 6, 0x05, 0x07)]
        [TestCase("Ch1Mute", "False", 6, 0x07, 0x06)]
        [TestCase("VolConfig", "Vol3", 14, 0x91, 0xF1)]
        [TestCase("AGL2Vol", "On", 5, 0x05, 0x05)]
        public void SystemControl(string property, string value, int register, int before, int after)
        {
            Board board = new Board("TAS5729");
            // The seeded byte makes the field write visible: Shutdown Enter turns 0x05 into 0x45,
            // setting bit 6 and keeping bits 0 and 2. The AGL2Vol case expects the register
            // unchanged.
            board.Write(register, (byte)before);
            board.Set("SystemControl", property, value);
            Assert.AreEqual(after.ToString("X2"), board.Read(register, 1));
        }

        [Test]
        public void FiringAllControllersSendsTheStoredVolumeConfiguration()
        {
            // Set stores VolConfig, and the Write of 0x91 then overwrites the register, so the F1
            // read after FireAllPFCs can only come from the stored value being sent again.
            Board board = new Board("TAS5729").Set("SystemControl", "VolConfig", "Vol3");
            board.Write(14, 0x91);
            board.Access.FireAllPFCs();
            Assert.AreEqual("F1", board.Read(14, 1));
        }

        [Test]
        public void NothingIsWrittenWhenTheDeviceDoesNotAnswer()
        {
            Board board = new Board("TAS5729");
            // Absent is static on EvmBoard; marking 84 there makes the device ignore the write.
            EvmBoard.Absent.Add(84);
            board.Set("Vol1", "Volume", "0");
            // Cleared before the assert so the read and any later test see the device again.
            EvmBoard.Absent.Clear();
            Assert.AreEqual("00-00", board.Read(8, 2));
        }

        // 087 with the map 065 reads: each list is one block, written when one of its properties changes.
        [TestCase("Alpha", "0.5", 58, 8, "00-40-00-00-00-7F-BE-77")]
        [TestCase("Omega", "-0.25", 58, 8, "00-00-41-89-FF-E0-00-00")]
        [TestCase("Offset", "-2", 70, 4, "00-FE-00-00")]
        [TestCase("DRCEnable", "Enabled", 70, 4, "00-00-01-00")]
        [TestCase("I2CAddress1", "58", 58, 8, "00-00-00-00-00-00-00-00")]
        public void CoefficientMap(string property, string value, int register, int length, string bytes)
        {
            Board board = new Board("TAS5729").Set("DRC1", property, value);
            Assert.AreEqual(bytes, board.Read(register, length));
        }

        // DRC2Enable, which DRC1 lacks, is sent as zero: the block keeps its full length.
        [Test]
        public void AMissingPropertyIsWrittenAsZero()
        {
            Board board = new Board("TAS5729").Set("DRC1", "DRCEnable", "Enabled");
            // Subaddress returns the whole block written at 70, four bytes, with DRCEnable's 1 in
            // the third and zero in place of DRC2Enable.
            CollectionAssert.AreEqual(new byte[] { 0, 0, 1, 0 }, EvmBoard.Subaddress(board.I2C.I2CDeviceAddress, 70));
        }

        [Test]
        public void AnEnumNameOutsideTheMapIsRefused()
        {
            Board board = new Board("TAS5729");
            // SetPropertyValue only stores the name; the write happens in OnPropertyChanged, which
            // must throw and leave register 70 at zero.
            board.Access.SetPropertyValue("DRC1", "DRCEnable", "Sometimes");
            Assert.Throws<ArgumentException>(() => board.Controller("DRC1").OnPropertyChanged("DRC1", "DRCEnable", "Sometimes", true));
            Assert.AreEqual("00-00-00-00", board.Read(70, 4));
        }
    }
}
