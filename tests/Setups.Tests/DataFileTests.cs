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
    }
}
