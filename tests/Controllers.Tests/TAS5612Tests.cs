using NUnit.Framework;

namespace Controllers.Tests
{
    /// <summary>TAS5612 setup: its EVM's TAS5548 processor, through the TAS5612 framework and the
    /// controllers of its DLLs folder (080).</summary>
    public class TAS5612Tests
    {
        // 080: the gain in the 28 bits below the input selection.
        [Test]
        public void ProcessorOutputMix()
        {
            Assert.AreEqual("0F-80-00-00-10-00-00-00", new Board("TAS5612").Set("OutputMix1", "Mix_L", "-1.0").Read(0xAA, 8));
        }
    }
}
