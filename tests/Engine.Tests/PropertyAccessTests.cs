/*
 * Checks how PropertyAccess passes property writes to the process-flow controller that it loads
 * from the DLL named in a component's PfcDll. It covers ganging and aliases, batched updates, the
 * hex text of values by type, and the error for a missing controller DLL. RecordingController is
 * that controller; because the engine creates the instance, it logs to a static list that is
 * cleared before each test.
 */
using System;
using System.Collections.Generic;
using CalteZa.Gde;
using ControlConsole;
using NUnit.Framework;
using PT = ControlConsole.CCProperty.PropType;

namespace Engine.Tests
{
    /// <summary>
    /// The controller PropertyAccess loads from this DLL when a component's PfcDll names it: it
    /// records what the engine hands it.
    /// </summary>
    public class RecordingController : IProcessFlowController3
    {
        public static List<string> Calls = new List<string>();

        public void RegisterPropertyAccess(IPropertyAccess prop) { }
        public void RegisterResourceManager(IResourceManager res) { }

        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            Calls.Add(component + "." + property + "=" + value);
        }

        public void UpdateComponent(string component, bool runMode)
        {
            Calls.Add("Update " + component);
        }

        public string GetHexValue(string component, string property, string value)
        {
            // Echoes its arguments, so the test sees exactly what GetPropertyHexValue forwarded.
            return component + "." + property + ":" + value;
        }
    }

    public class PropertyAccessTests
    {
        static CCComponent Biquad(string id, string address)
        {
            // HasAlias, AliasOf, IsGanged and ActiveGangList are the properties that ganging reads
            // and writes; I2CAddress1 is there to show it is not copied.
            return Library.Comp(id, "Biquad", Library.TestDll,
                Library.Prop("HasAlias", PT.Boolean, "False"), Library.Prop("AliasOf", PT.String, "None"),
                Library.Prop("IsGanged", PT.Boolean, "False"), Library.Prop("ActiveGangList", PT.String, ""),
                Library.Prop("Gain", PT.Float, "1"), Library.Prop("I2CAddress1", PT.Int, address));
        }

        [SetUp]
        public void ClearCalls()
        {
            RecordingController.Calls.Clear();
        }

        [Test]
        public void PropertyChangesReachTheControllerThroughGangsAndBatches()
        {
            PropertyAccess pa = new PropertyAccess(Library.Dir, Library.Of(Library.Framework("TAS5721"), Biquad("BQ1", "41"), Biquad("BQ2", "48")));

            pa.SetPropertyValue("BQ1", "Gain", "2");
            // An ordinary write reaches the controller as one OnPropertyChanged call.
            Assert.AreEqual(new[] { "BQ1.Gain=2" }, RecordingController.Calls);
            Assert.AreEqual("BQ1.Gain:0.5", pa.GetPropertyHexValue("BQ1", "Gain", "0.5"));

            // Ganging copies the master's values (not its address) and updates the alias once.
            pa.SetComponentGanging("BQ1", new[] { "BQ1", "BQ2" });
            // BQ2 now names BQ1 in AliasOf and holds its Gain of 2, but keeps its own I2CAddress1
            // of 48.
            Assert.AreEqual(new[] { "BQ1", "2", "48" },
                new[] { pa.GetPropertyValue("BQ2", "AliasOf"), pa.GetPropertyValue("BQ2", "Gain"), pa.GetPropertyValue("BQ2", "I2CAddress1") });
            Assert.Contains("Update BQ2", RecordingController.Calls);

            // A write to the alias goes to the master and from there to every alias.
            RecordingController.Calls.Clear();
            pa.SetPropertyValue("BQ2", "Gain", "3");
            Assert.AreEqual(new[] { "3", "3" }, new[] { pa.GetPropertyValue("BQ1", "Gain"), pa.GetPropertyValue("BQ2", "Gain") });
            // Both values change, yet the controller gets one OnPropertyChanged, reported under
            // BQ2, the component that was written.
            Assert.AreEqual(new[] { "BQ2.Gain=3" }, RecordingController.Calls);

            // A batch holds the per-property calls back and updates each component, aliases too.
            RecordingController.Calls.Clear();
            pa.BeginUpdate("BQ1");
            pa.SetPropertyValue("BQ1", "Gain", "4");
            pa.SetPropertyValue("BQ1", "Gain", "5");
            pa.EndUpdate();
            // Inside BeginUpdate and EndUpdate the two writes send no OnPropertyChanged; EndUpdate
            // sends one UpdateComponent for BQ1 and one for its alias.
            Assert.AreEqual(new[] { "Update BQ1", "Update BQ2" }, RecordingController.Calls);

            pa.ClearComponentGanging("BQ1", new[] { "BQ1", "BQ2" });
            pa.SetPropertyValue("BQ1", "Gain", "6");
            // After the gang is cleared, BQ2 keeps the last copied value, 5, and no longer follows
            // BQ1.
            Assert.AreEqual(new[] { "6", "5" }, new[] { pa.GetPropertyValue("BQ1", "Gain"), pa.GetPropertyValue("BQ2", "Gain") });
        }

        /// <summary>
        /// Int prints as 0x hex. QFixed -1 with 23 fraction bits is -2^23, written in qSize bits:
        /// 2^26 - 2^23 = 0x3800000 for 26 bits, and 0xF800000 for 28. 0.5 in Q1.31 is 2^30 =
        /// 0x40000000, and Float text is left as it was.
        /// </summary>
        [TestCase(PT.Int, 62, 31, "42", "0x2A")]
        [TestCase(PT.QFixed, 24, 23, "-1", "0x800000")]
        [TestCase(PT.QFixed, 26, 23, "-1", "0x3800000")]
        [TestCase(PT.QFixed, 28, 23, "-1", "0xF800000")]
        [TestCase(PT.QFixed, 32, 31, "0.5", "0x40000000")]
        [TestCase(PT.Float, 62, 31, "1.5", "1.5")]
        public void HexFormOfAValueFollowsItsType(PT type, int qSize, int qValue, string value, string hex)
        {
            PropertyAccess pa = new PropertyAccess(Library.Dir, Library.Of(Library.Comp("C", "C", null, Library.Prop("P", type, value, qSize, qValue))));
            Assert.AreEqual(hex, pa.GetPropertyValue("C", "P", true));
        }

        [Test]
        public void ChangeOnComponentWhosePfcDllIsMissingReportsTheFile()
        {
            PropertyAccess pa = new PropertyAccess(Library.Dir, Library.Of(Library.Comp("C", "C", "Missing.dll", Library.Prop("P", PT.Int, "0"))));
            Exception e = Assert.Throws<Exception>(() => pa.SetPropertyValue("C", "P", "1"));
            StringAssert.Contains("Could not find", e.Message);
            StringAssert.EndsWith("Missing.dll.", e.Message);
            // The value is stored before the controller load fails, so it still reads 1
            // afterwards.
            Assert.AreEqual("1", pa.GetPropertyValue("C", "P"));
        }
    }
}
