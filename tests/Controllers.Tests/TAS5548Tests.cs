/*
 * Each test loads the TAS5548 target, sets component properties through Board, and compares the
 * register blocks read back as dash-separated bytes. Some tests bracket the Set calls with
 * BeginUpdate and EndUpdate, so the component is written as one update, as the console does.
 */
using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>TAS5548 setup (DALDAREL process flow): 062, 068, 071, 074, 076, 080, 088, 090.</summary>
    public class TAS5548Tests
    {
        // 090: 0.25 dB steps, 0 dB = 0x48, -127 dB = 0x244, mute one step below.
        [TestCase("Vol1", "Volume", "0", 0xD1, "00-00-00-48")]
        [TestCase("Vol8", "Volume", "-127", 0xD8, "00-00-02-44")]
        [TestCase("Master", "Volume", "18", 0xD9, "00-00-00-00")]
        [TestCase("Master", "Mute", "True", 0xD9, "00-00-02-45")]
        public void Volume(string component, string property, string value, int register, string bytes)
        {
            // For -127 dB, 0x48 + 127 × 4 = 0x244, and 18 dB gives 0x48 - 72 = 0. The second
            // assert checks that GetPropertyHexValue yields the same bytes without the board.
            Board board = new Board("TAS5548").Set(component, property, value);
            Assert.AreEqual(bytes, board.Read(register, 4));
            Assert.AreEqual(bytes, board.Access.GetPropertyHexValue(component, property, value));
        }

        // 076: one 5.23 gain word per channel register.
        [TestCase("Ch2_Gain", "0.5", 0x9B, "00-40-00-00")]
        [TestCase("Ch4_Gain", "-1.0", 0x9D, "FF-80-00-00")]
        public void Mixer(string property, string value, int register, string bytes)
        {
            // 5.23 has 23 fraction bits, so 0.5 × 2^23 = 0x400000. -1.0 is -0x800000, which as a
            // 32-bit word is FF800000.
            Assert.AreEqual(bytes, new Board("TAS5548").Set("Mixer1", property, value).Read(register, 4));
        }

        // 080: the input selection in the top 4 bits of each word, the gain in the 28 below.
        [TestCase("OutputMix1", "Mix_L", "0.5", 0xAA, 8, "00-40-00-00-10-00-00-00")]
        [TestCase("OutputMix1", "Mix_L", "-1.0", 0xAA, 8, "0F-80-00-00-10-00-00-00")]
        [TestCase("OutputMix7", "Mix_R", "-0.5", 0xB0, 12, "00-80-00-00-10-00-00-00-2F-C0-00-00")]
        public void OutputMix(string component, string property, string value, int register, int length, string bytes)
        {
            // -1.0 is -0x800000 cut to 28 bits, 0xF800000. The next word, 0x10000000, is a 1 in
            // the selection nibble over a zero gain.
            Assert.AreEqual(bytes, new Board("TAS5548").Set(component, property, value).Read(register, length));
        }

        // 071: the serial inputs as one 32-byte block, the microphones as one 8-byte block.
        [TestCase("SDIN2_R", "0.25", 0xA2, 32, 12, "00-20-00-00")]
        [TestCase("MIC_R", "-0.5", 0xC2, 8, 4, "FF-C0-00-00")]
        public void InputMix(string property, string value, int register, int length, int offset, string word)
        {
            string bytes = new Board("TAS5548").Set("InputMix1", property, value).Read(register, length);
            // Each byte takes three characters in the dashed string, so offset × 3 finds a word's
            // start and 11 characters cover its four bytes. Offset 12 is the block's fourth word.
            Assert.AreEqual(word, bytes.Substring(offset * 3, 11));
        }

        // 074, 088, 068: written as a whole when the console updates the component.
        [Test]
        public void LoudnessWordsInRegisterOrder()
        {
            Board board = new Board("TAS5548");
            // Both properties are set inside one update. The read after EndUpdate expects LogGain
            // (-1.0) in the first word and Offset (0.5) in the fourth, with the words between them
            // zero.
            board.Access.BeginUpdate("Loudness");
            board.Set("Loudness", "LogGain", "-1.0").Set("Loudness", "Offset", "0.5");
            board.Access.EndUpdate();
            Assert.AreEqual("FF-80-00-00-00-00-00-00-00-00-00-00-00-40-00-00", board.Read(0x92, 16));
        }

        [TestCase("BassF", "6", 0xE4, "12-12-12-0C")]
        [TestCase("TrebleW", "-12", 0xEC, "1E-12-12-12")]
        [TestCase("BassCFR", "3", 0xE0, "01-01-03-01")]
        [TestCase("SlewRate", "5.08ms", 0xD0, "00-00-00-FF")]
        public void Tone(string property, string value, int register, string bytes)
        {
            Board board = new Board("TAS5548");
            board.Access.BeginUpdate("Tone");
            board.Set("Tone", property, value);
            board.Access.EndUpdate();
            Assert.AreEqual(bytes, board.Read(register, 4));
        }

        [Test]
        public void DrcChannel8RoutingAndBypass()
        {
            Board board = new Board("TAS5548").Set("DRC2", "CH8Control", "Post-Volume").Set("DRC2", "CH8Enable", "True");
            // 0x4C reads 2 in its low byte. 0x8A holds two words: zero, then 0x800000, which is
            // 1.0 with 23 fraction bits.
            Assert.AreEqual("00-00-00-02", board.Read(0x4C, 4));
            Assert.AreEqual("00-00-00-00-00-80-00-00", board.Read(0x8A, 8));
        }

        [Test]
        public void DrcThresholdsInHalvings()
        {
            Board board = new Board("TAS5548");
            board.Access.BeginUpdate("DRC1");
            // -6.0206 dB is 20·log10(0.5), one halving, and reads back as 0x800000. 0 dB leaves
            // the second word zero.
            board.Set("DRC1", "Threshold1", "-6.0206").Set("DRC1", "Threshold2", "0");
            board.Access.EndUpdate();
            Assert.AreEqual("00-80-00-00-00-00-00-00", board.Read(0x18, 8));
        }

        // 062 and 068 write registers apart: a DRC enable or update leaves the AutoEq biquads whole.
        [Test]
        public void AutoEqBiquadsKeptByDrcWrites()
        {
            Board board = new Board("TAS5548").Set("AutoEq", "Inst2_I2C_Write", "On").Set("AutoEq", "Inst6_I2C_Write", "On");
            // The write flags go on before the B0 values. A DRC1 enable and an empty DRC2 update
            // then run, and both biquad blocks must still hold B0.
            board.Set("AutoEq", "Inst2_B0", "0.25").Set("AutoEq", "Inst6_B0", "0.25").Set("DRC1", "CH7Enable", "True");
            board.Access.BeginUpdate("DRC2");
            board.Access.EndUpdate();
            // 0.25 × 2^23 = 0x200000, followed by 16 zero bytes for B1, B2, A1 and A2: one 20-byte
            // stage.
            string biquad = "00-20-00-00" + new string('-', 16).Replace("-", "-00");
            Assert.AreEqual(biquad, board.Read(0x52, 20));
            Assert.AreEqual(biquad, board.Read(0x56, 20));
        }

        // 062: the biquad stages whose write flag is on, B0 B1 B2 A1 A2 in 1.23.
        [TestCase("Enabled", "00-40-00-00-00-00-00-00")]
        [TestCase("Disabled", "00-00-00-00-00-00-00-00")]
        public void AutoEqStage(string autoEq, string bytes)
        {
            Board board = new Board("TAS5548").Set("AutoEq", "AutoEq", autoEq);
            // Zeroing the stage first means the Disabled case passes only if nothing is written.
            board.Write(0x51, new byte[20]);
            board.Set("AutoEq", "Inst1_B0", "0.5");
            Assert.AreEqual(bytes, board.Read(0x51, 8));
        }
    }
}
