/*
 * Each test loads the PCM5142 target through Board, sets a SystemControl property as a tab would,
 * and reads the register back over I2C to see which bits the controller changed.
 */
using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>PCM5142 setup: the page-0 register fields of its SystemControl (083).</summary>
    public class PCM5142Tests
    {
        [TestCase("AudioI2SFormat", "LTJ", 40, 0x02, 0x32)]
        [TestCase("AudioI2SLength", "16 Bits", 40, 0x32, 0x30)]
        [TestCase("AudioI2SFormat", "PCM", 40, 0x02, 0x02)]
        [TestCase("DSPLeftVol", "0", 61, 0x00, 0x30)]
        [TestCase("DSPLeftVol", "-103", 61, 0x00, 0xFE)]
        [TestCase("DSPRightVol", "24", 62, 0xFF, 0x00)]
        [TestCase("MuteRightChan", "533 ms", 59, 0x40, 0x43)]
        [TestCase("ControlStandby", "True", 2, 0x01, 0x11)]
        [TestCase("NoSuchProperty", "1", 2, 0x01, 0x01)]
        public void RegisterField(string property, string value, int register, int before, int after)
        {
            Board board = new Board("PCM5142");
            // Seeding a known byte first shows which bits the property owns and that the others
            // survive. The NoSuchProperty case expects the byte untouched.
            board.Write(register, (byte)before);
            board.Set("SystemControl", property, value);
            Assert.AreEqual(after.ToString("X2"), board.Read(register, 1));
        }

        [Test, SetCulture("de-DE")]
        public void DspVolumeIsReadInTheInvariantCulture()
        {
            // Half-dB steps from 0x30 at 0 dB give -0.5 dB as 0x31. Under de-DE the comma is the
            // decimal mark, so 0x31 shows the text was read with a dot as the decimal mark.
            Assert.AreEqual("31", new Board("PCM5142").Set("SystemControl", "DSPLeftVol", "-0.5").Read(61, 1));
        }

        // A GPIO output is written only while its direction is output.
        [TestCase("False", "01")]
        [TestCase("True", "00")]
        public void GpioOutputFollowsDirection(string isInput, string register86)
        {
            Board board = new Board("PCM5142").Set("SystemControl", "GPIODirection1", isInput)
                .Set("SystemControl", "GPIOOutControl1", "Output High");
            Assert.AreEqual(register86, board.Read(86, 1));
        }
    }
}
