using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>TAS5760 setup: system control (086) and its mode scripts, digital clipper (067).</summary>
    public class TAS5760Tests
    {
        // 086: mute in bit 7 and fade in bit 4 of the volume control, speed in bit 5, gain in bit 3.
        [TestCase("VolFade", "3", 3, 0x01, 0x91)]
        [TestCase("VolFade", "0", 3, 0x91, 0x01)]
        [TestCase("VolSpeed", "1", 3, 0x01, 0x21)]
        [TestCase("VolGain", "1", 6, 0x04, 0x0C)]
        public void SystemControl(string property, string value, int register, int before, int after)
        {
            Board board = new Board("TAS5760");
            board.Write(register, (byte)before);
            board.Set("SystemControl", property, value);
            Assert.AreEqual(after.ToString("X2"), board.Read(register, 1));
        }

        [Test]
        public void ModeRunsItsScriptFromTheTargetFolder()
        {
            Assert.AreEqual("FD", new Board("TAS5760").Set("SystemControl", "Mode", "0").Read(1, 1));
        }

        // 067: the 20-bit linear clip level split 6/8/6 over registers 0x01 (bits 7-2), 0x10 and 0x11 (bits 7-2).
        [TestCase("0", "FF", "FF", "FF", "FFFFF")]
        [TestCase("-6", "83", "13", "73", "804DC")]
        public void DigitalClipper(string value, string reg01, string reg10, string reg11, string hex)
        {
            Board board = new Board("TAS5760");
            board.Write(0x01, 0x03);
            board.Write(0x11, 0x03);
            board.Set("DigitalClipper1", "DigitalClipper", value);
            Assert.AreEqual(reg01 + "-" + reg10, board.Read(0x01, 1) + "-" + board.Read(0x10, 1));
            Assert.AreEqual(reg11, board.Read(0x11, 1));
            Assert.AreEqual(hex, board.Access.GetPropertyHexValue("DigitalClipper1", "DigitalClipper", value));
        }
    }
}
