/*
 * Checks two ways of loading a setup. The shipped TAS5721 DefaultSetup.ccdef is deserialized into
 * CCDEFStructure, its Components go into PropertyAccess, and serializing it again must give an XML
 * tree equal to the file. A ComponentLibrary folder with one XML file per component must load
 * through the constructor that takes only a folder.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;
using ControlConsole;
using NUnit.Framework;

namespace Engine.Tests
{
    public class SetupTests
    {
        [Test]
        public void ShippedTAS5721SetupLoadsIntoPropertyAccessAndSavesBackUnchanged()
        {
            string file = Path.Combine(Library.Dir, "TargetLibrary", "TAS5721", "DefaultSetup.ccdef");
            XmlSerializer ser = new XmlSerializer(typeof(CCDEFStructure));
            CCDEFStructure setup;
            using (FileStream fs = File.OpenRead(file))
            {
                setup = (CCDEFStructure)ser.Deserialize(fs);
            }
            Assert.AreEqual(new[] { "ControlConsole", "TAS5721" }, new[] { setup.Product, setup.FolderName });

            // The setup's folder is the base directory, which GetPopupDll later combines with
            // DLLs\BiquadGUI.dll.
            PropertyAccess pa = new PropertyAccess(Path.GetDirectoryName(file), setup.Components);
            string fw = pa.GetFrameworkComponent();
            Assert.AreEqual(new[] { "TAS_TUSB1020B", "TAS5721", "48000" },
                new[] { pa.GetPropertyValue(fw, "USBType"), pa.GetPropertyValue(fw, "DeviceType"), pa.GetCurrentSampleRate() });
            // What the TAS5721 tabs and their controls read.
            foreach (string cp in new[] { "Framework.CoefWidth", "Framework.CoefDefaultQ", "SystemControl.Shutdown", "Master.Mute",
                "Pre Output.Volume", "VolumeConfiguration.Vol4_Value", "Chan1.Ch4_Gain", "Mix4.Ch2_Gain", "Mux3.MuxSelect",
                "MuxDRCConfiguration.Mux5", "BQ11.CurrentRate", "DRC2.Energy0", "Graph3.CurrentRate" })
            {
                string[] parts = cp.Split('.');
                Assert.IsTrue(pa.HasProperty(parts[0], parts[1]), cp);
            }
            Assert.AreEqual(Path.Combine(Library.Dir, "TargetLibrary", "TAS5721", "DLLs", "BiquadGUI.dll"), pa.GetPopupDll("BQ1", "BQ"));

            StringWriter saved = new StringWriter();
            ser.Serialize(saved, setup);
            // XDocument drops insignificant whitespace on both sides, so only element and
            // attribute names, values and order must match the file.
            Assert.IsTrue(XNode.DeepEquals(XDocument.Load(file), XDocument.Parse(saved.ToString())));
        }

        [Test]
        public void SetupWithComponentLibraryFolderLoadsItsComponents()
        {
            // A GUID-named temp folder keeps runs apart, and finally deletes it even when an
            // assertion fails.
            string dir = Path.Combine(Path.GetTempPath(), "EngineTests" + Guid.NewGuid().ToString("N"));
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(CCComponent));
                foreach (CCComponent c in Library.Of(Library.Framework("TAS5721"),
                    Library.Comp("Master", "Volume", null, Library.Prop("Volume", CCProperty.PropType.Float, "-10"))).Values)
                {
                    // Each component is written to ComponentLibrary/<InstanceId>/<InstanceId>.xml.
                    string compDir = Path.Combine(dir, "ComponentLibrary", c.InstanceId);
                    Directory.CreateDirectory(compDir);
                    using (FileStream fs = File.Create(Path.Combine(compDir, c.InstanceId + ".xml")))
                    {
                        ser.Serialize(fs, c);
                    }
                }

                PropertyAccess pa = new PropertyAccess(dir);
                Assert.AreEqual("Framework", pa.GetFrameworkComponent());
                Assert.AreEqual(new[] { "TAS5721", "-10", "Volume" },
                    new[] { pa.GetPropertyValue("Framework", "DeviceType"), pa.GetPropertyValue("Master", "Volume"), pa.GetComponentName("Master") });
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
