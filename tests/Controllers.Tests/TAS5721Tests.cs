using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>
    /// TAS5721 setup: volumes (089), mixers (075, 077), muxes (072, 078, 081), DRC (069). Its
    /// biquads (063), system control (084) and EVM board (064) reach the console's window, which
    /// doesn't load here.
    /// </summary>
    public class TAS5721Tests
    {
        // 089: the master register in half-dB steps, 0x30 = 0 dB, -104 dB and below the last code.
        [TestCase("Master", "Volume", "0", 7, 1, "30")]
        [TestCase("Master", "Volume", "24", 7, 1, "00")]
        [TestCase("Master", "Volume", "-103.5", 7, 1, "FF")]
        [TestCase("Master", "Volume", "-104", 7, 1, "FF")]
        [TestCase("Pre Output", "Volume", "0", 87, 4, "00-02-00-00")]
        [TestCase("Post Output", "Volume", "-6", 86, 4, "00-40-26-E7")]
        [TestCase("VolumeConfiguration", "VolumeConfiguration", "2", 14, 1, "D1")]
        public void Volume(string component, string property, string value, int register, int length, string bytes)
        {
            Board board = new Board("TAS5721").Set(component, property, value);
            Assert.AreEqual(bytes, board.Read(register, length));
            Assert.AreEqual(bytes, board.Access.GetPropertyHexValue(component, property, value));
        }

        [Test]
        public void MasterMute()
        {
            Assert.AreEqual("FF", new Board("TAS5721").Set("Master", "Mute", "True").Read(7, 1));
            Assert.AreEqual("44", new Board("TAS5721").Set("Master", "Volume", "-10").Set("Master", "Mute", "True").Set("Master", "Mute", "False").Read(7, 1));
        }

        // 089: the layout decides which channel register a stage writes and which stage mirrors it.
        [TestCase("0", "Vol3_Value", 9, "Vol2")]
        [TestCase("3", "Vol3_Value", 10, "Vol4")]
        [TestCase("1", "Vol4_Value", 8, "Vol1")]
        [TestCase("2", "Vol4_Value", 10, null)]
        public void VolumeLayout(string layout, string stage, int register, string mirror)
        {
            Board board = new Board("TAS5721").Set("VolumeConfiguration", "VolumeConfiguration", layout)
                .Set("VolumeConfiguration", stage, "40");
            Assert.AreEqual("28", board.Read(register, 1));
            if (mirror != null)
            {
                Assert.AreEqual("40", board.Access.GetPropertyValue(mirror, "Volume"));
            }
        }

        // 075: the gains of a mixer packed highest channel first, 3.23.
        [TestCase("Chan1", "Ch2_Gain", "0.5", 0x53, 16, "00-80-00-00-00-80-00-00-00-40-00-00-00-80-00-00")]
        [TestCase("Chan3", "Ch1_Gain", "-1.0", 0x55, 8, "00-80-00-00-FF-80-00-00")]
        [TestCase("Mix1", "Ch3_Gain", "0.25", 0x51, 12, "00-20-00-00-00-00-00-00-00-80-00-00")]
        // 077: one register per gain.
        [TestCase("Mix4", "Ch2_Gain", "0.5", 0x62, 4, "00-40-00-00")]
        [TestCase("Mix4", "Ch1_Gain", "-0.5", 0x61, 4, "FF-C0-00-00")]
        public void Mixer(string component, string property, string value, int register, int length, string bytes)
        {
            Assert.AreEqual(bytes, new Board("TAS5721").Set(component, property, value).Read(register, length));
        }

        // 072 and 081: bit fields of the input and output mux registers, the other bits kept.
        [TestCase("InputMux", "Chan1Mode", "BD", 0x20, 0x00, "00-80-00-00")]
        [TestCase("InputMux", "Chan1Route", "GROUND", 0x20, 0x00, "00-60-00-00")]
        [TestCase("InputMux", "Chan2Route", "RIGHT", 0x20, 0xFF, "00-F9-FF-00")]
        [TestCase("InputMux", "Chan2Mode", "Other", 0x20, 0xFF, "00-F7-FF-00")]
        [TestCase("OutputMux", "OutA", "PWM3", 0x25, 0xFF, "00-E7-FF-00")]
        [TestCase("OutputMux", "OutD", "PWM2", 0x25, 0xFF, "00-FF-FD-00")]
        [TestCase("OutputMux", "OutE", "PWM2", 0x25, 0xFF, "00-FF-FF-00")]
        public void MuxFields(string component, string property, string value, int register, int before, string bytes)
        {
            Board board = new Board("TAS5721");
            board.Write(register, 0, (byte)before, (byte)before, 0);
            board.Set(component, property, value);
            Assert.AreEqual(bytes, board.Read(register, 4));
        }

        // 078: each mux register has its own word; bit 0 of the selection goes to its mux bit.
        [TestCase("Mux3", "0", 0x21, "00-00-42-03")]
        [TestCase("Mux3", "1", 0x21, "00-00-43-03")]
        [TestCase("Mux4", "1", 0x46, "00-00-00-20")]
        [TestCase("Mux1", "1", 0x50, "0F-70-80-80")]
        public void MuxSelect(string component, string select, int register, string bytes)
        {
            Assert.AreEqual(bytes, new Board("TAS5721").Set(component, "MuxSelect", select).Read(register, 4));
        }

        [Test]
        public void DrcConfigurationSelectsBothDrcMuxes()
        {
            Board board = new Board("TAS5721").Set("MuxDRCConfiguration", "Mux4", "1");
            Assert.AreEqual(new[] { "1", "1" }, new[] { board.Access.GetPropertyValue("Mux4", "MuxSelect"), board.Access.GetPropertyValue("Mux5", "MuxSelect") });
            Assert.AreEqual("00-00-00-20", board.Read(0x46, 4));
        }

        // 069: the enable bit of each DRC in register 0x46, the other bits kept.
        [TestCase("DRC2", "Enabled", 0x01, "00-00-00-03")]
        [TestCase("DRC1", "Disabled", 0x03, "00-00-00-02")]
        public void DrcEnable(string component, string value, int before, string bytes)
        {
            Board board = new Board("TAS5721");
            board.Write(0x46, 0, 0, 0, (byte)before);
            board.Set(component, "DRCEnable", value);
            Assert.AreEqual(bytes, board.Read(0x46, 4));
        }

        // 069: a full update; the decay time constant and the offset (linear / 15.5, 9.23).
        [TestCase("Decay0", "100", 0x3C, "00-00-06-D3")]
        [TestCase("Offset1", "0", 0x42, "00-08-42-11")]
        public void DrcCoefficients(string property, string value, int register, string bytes)
        {
            Board board = new Board("TAS5721");
            board.Access.BeginUpdate("DRC1");
            board.Set("DRC1", property, value);
            board.Access.EndUpdate();
            Assert.AreEqual(bytes, board.Read(register, 4));
        }
    }
}
