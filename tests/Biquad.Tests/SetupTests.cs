using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ControlConsole;
using NUnit.Framework;

namespace Biquad.Tests
{
    /// <summary>
    /// The shipped TAS5721 setup opens gui "BQ" of its biquad and graph components from
    /// BiquadGUI.dll in its DLLs folder, and the popup lists the components of type "Biquad".
    /// </summary>
    public class SetupTests
    {
        [Test]
        public void ShippedSetupNamesThePopupDll()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(SetupTests).Assembly.Location), "TargetLibrary", "TAS5721", "DefaultSetup.ccdef");
            CCDEFStructure setup;
            using (FileStream fs = File.OpenRead(file))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(fs);
            }
            PropertyAccess pa = new PropertyAccess(Path.GetDirectoryName(file), setup.Components);

            Assert.That(pa.GetAllComponentNames("Biquad"), Has.Count.EqualTo(11));
            Assert.That(pa.GetAllComponentNames("Graph"), Has.Count.EqualTo(3));
            foreach (string bq in pa.GetAllComponentNames("Biquad"))
            {
                // The rows InstanceReader builds, and the format BiquadCoefficientWriter.Run takes
                // from Inst1_B0 and RunSilent from CoefWidth/CoefDefaultQ: they must agree.
                Assert.That(pa.GetPropertyValue(bq, "Instances"), Is.EqualTo("1"), bq);
                Assert.That(pa.GetPropertyValue(bq, "Inst1_FilterType"), Is.EqualTo("All Pass"), bq);
                Assert.That(new[] { pa.GetQFixedSize(bq, "Inst1_B0"), pa.GetQFixedQValue(bq, "Inst1_A2") },
                    Is.EqualTo(new[] { int.Parse(pa.GetPropertyValue(bq, "CoefWidth")), int.Parse(pa.GetPropertyValue(bq, "CoefDefaultQ")) }), bq);
            }
            foreach (string component in new[] { "BQ1", "BQ11", "Graph2" })
            {
                // As PopUpGUIManager.CreatePopUpInstance: the per-gui DLL, its IPopUp4 type.
                Assert.That(pa.TryGetPopupDll(component, "BQ", out string dll), Is.True, component);
                Assembly popup = Assembly.LoadFrom(dll);
                Assert.That(popup.GetType("ControlConsole.BiquadAccess").GetInterface("IPopUp4"), Is.Not.Null);
            }
        }
    }
}
