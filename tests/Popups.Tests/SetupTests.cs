using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ControlConsole;
using NUnit.Framework;

namespace Popups.Tests
{
    /// <summary>
    /// Each shipped setup opens its popups as PopUpGUIManager does: the component's DLL for the
    /// gui id, found in the target's DLLs folder, holds the IPopUp4 class; the popup lists the
    /// component among those of its type, finds the CurrentRate it reads (rated) and parses the
    /// limits it reads.
    /// </summary>
    public class SetupTests
    {
        [TestCase("TAS5721", "DRC2", "DRC", "ControlConsole.DRCAccess", "DRC", true, "Energy0", "Attack0", "Decay0")]
        [TestCase("TAS5733", "AGL2", "AGL", "ControlConsole.AGLAccess", "AGL", false, "Threshold", "Softening", "Attack", "Release")]
        [TestCase("TAS5745", "LevelMeter1", "Level Meter", "ControlConsole.LevelMeterAccess", null, false)]
        [TestCase("TAS5548", "DRC2", "DRC", "ControlConsole.DRCAccess", "DRC", true)]
        [TestCase("TAS5548", "Loudness", "Loudness", "ControlConsole.LoudnessAccess", null, false, "LogOffset", "Offset", "LogGain", "Gain")]
        [TestCase("TAS5548", "Tone", "Tone", "ControlConsole.ToneAccess", null, true, "BassF", "TrebleF", "BassR", "TrebleR", "BassC", "TrebleC", "BassW", "TrebleW")]
        public void ShippedSetupOpensThePopup(string target, string component, string gui, string access, string type, bool rated, params string[] limited)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(SetupTests).Assembly.Location), "TargetLibrary", target, "DefaultSetup.ccdef");
            CCDEFStructure setup;
            using (FileStream fs = File.OpenRead(file))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(fs);
            }
            PropertyAccess pa = new PropertyAccess(Path.GetDirectoryName(file), setup.Components);

            Assert.That(pa.TryGetPopupDll(component, gui, out string dll), Is.True);
            Assert.That(Assembly.LoadFrom(dll).GetType(access).GetInterface("IPopUp4"), Is.Not.Null);
            if (type != null)
            {
                Assert.That(pa.GetAllComponentNames(type), Does.Contain(component));
            }
            if (rated)
            {
                Assert.That(pa.GetPropertyValue(component, "CurrentRate"), Is.Not.Null);
            }
            foreach (string property in limited)
            {
                double min = double.Parse(pa.GetPropertyMin(component, property)), max = double.Parse(pa.GetPropertyMax(component, property));
                Assert.That(double.Parse(pa.GetPropertyValue(component, property)), Is.InRange(min, max), property);
            }
        }
    }
}
