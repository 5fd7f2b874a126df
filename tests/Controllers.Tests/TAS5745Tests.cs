using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>TAS5745 setup: the framework's sample rate (070), level meter (073).</summary>
    public class TAS5745Tests
    {
        // 070: the rate field in the upper nibble of register 0, the lower nibble kept.
        [TestCase("32kHz", "17")]
        [TestCase("48kHz", "07")]
        [TestCase("96kHz", "A7")]
        public void SampleRate(string rate, string register0)
        {
            Board board = new Board("TAS5745");
            board.Write(0x00, 0xA7);
            board.Set("Framework", "SampleRate", rate);
            Assert.AreEqual(register0, board.Read(0x00, 1));
        }

        // 073: alpha and 1 - alpha of the decay time, in the framework's coefficient format.
        [TestCase("10", "Rate48", "00-00-44-32-00-7F-BB-CE")]
        [TestCase("0", "Rate48", "00-80-00-00-00-00-00-00")]
        public void LevelMeterDecay(string decay, string rate, string bytes)
        {
            Board board = new Board("TAS5745").Set("LevelMeter1", "CurrentRate", rate).Set("LevelMeter1", "Decay", decay);
            Assert.AreEqual(bytes, board.Read(0x62, 8));
        }
    }
}
