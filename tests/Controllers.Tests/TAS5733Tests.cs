using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>TAS5733 setup: AGL (061), input mux (079).</summary>
    public class TAS5733Tests
    {
        // 061: one enable bit per AGL in the last byte of register 0x46, the others kept.
        [TestCase("AGL2", "Enabled", 0x01, "00-00-00-03")]
        [TestCase("AGL1", "Disabled", 0x03, "00-00-00-02")]
        public void AglEnable(string component, string value, int before, string bytes)
        {
            Board board = new Board("TAS5733");
            board.Write(0x46, 0, 0, 0, (byte)before);
            board.Set(component, "AGLEnable", value);
            Assert.AreEqual(bytes, board.Read(0x46, 4));
        }

        // 061: a full update writes alpha/omega (2^23), attack/release (2^18, -2^17) and the threshold (2^27).
        [TestCase("Rate48", 0x30, 8, "00-00-44-32-00-7F-BB-CE")]
        [TestCase("Rate48", 0x38, 8, "00-00-02-58-FF-FF-FE-EF")]
        [TestCase("Rate48", 0x40, 4, "04-02-6E-73")]
        [TestCase("NoSuchRate", 0x38, 8, "00-00-02-8D-FF-FF-FE-D7")]
        public void AglCoefficients(string rate, int register, int length, string bytes)
        {
            Board board = new Board("TAS5733");
            board.Access.BeginUpdate("AGL1");
            board.Set("AGL1", "CurrentRate", rate);
            board.Access.EndUpdate();
            Assert.AreEqual(bytes, board.Read(register, length));
        }

        // 079: bit 0 of the selection in bit 7 of the mux word.
        [TestCase("1", "0F-70-80-80")]
        [TestCase("2", "0F-70-80-00")]
        public void Mux(string select, string bytes)
        {
            Assert.AreEqual(bytes, new Board("TAS5733").Set("Mux1", "MuxSelect", select).Read(0x20, 4));
        }
    }
}
