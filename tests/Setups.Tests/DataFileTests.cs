using System.IO;
using CalteZa.Common;
using NUnit.Framework;

namespace Setups.Tests
{
    public class DataFileTests
    {
        [Test]
        public void EveryTargetFolderHoldsTheFwidListTheFwidPopupReads()
        {
            string library = Path.Combine(Path.GetDirectoryName(typeof(DataFileTests).Assembly.Location), "TargetLibrary");
            foreach (string setup in Directory.GetFiles(library, "DefaultSetup.ccdef", SearchOption.AllDirectories))
            {
                // EvmFwidPopup reads FWID.xml from the setup's folder (PropertyAccess.GetBaseDir);
                // TestFile is the same read without the message box.
                FWIDStrings fwid = new FWIDStrings();
                Assert.IsTrue(fwid.TestFile(Path.GetDirectoryName(setup)), setup);
                Assert.AreEqual(8, fwid.fwidStrings.Count, setup);
            }
        }

        [Test]
        public void TheShippedAddressFileSizesTheDumpOfEachBiquadByItsSetupLength()
        {
            // DirectI2CAccessTab loads <target>/Default.addr through this reader; a register it
            // doesn't name reads as four bytes.
            string addr = Path.Combine(Path.GetDirectoryName(typeof(DataFileTests).Assembly.Location), "TargetLibrary", "TAS5721", "Default.addr");
            I2CAddressTable table = new I2CAddressFileReader(new StreamReader(addr)).GetI2CAddressTable();
            Assert.AreEqual(20, table[0x29]);
            Assert.AreEqual(1, table[0x07]);
            Assert.AreEqual(4, table[0x00]);
        }
    }
}
