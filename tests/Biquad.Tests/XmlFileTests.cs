/*
 * Round-trips BiquadStructure through XmlSerializer. The first test serializes a biquad row and a
 * scalar row with non-default values and checks that every field comes back. The second loads a
 * row holding only its instance number and checks the defaults that fill in the rest.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ControlConsole;
using NUnit.Framework;

namespace Biquad.Tests
{
    /// <summary>
    /// Save and Load of the popup: BiquadStructure written as BiquadTab.SerializeBiquads and
    /// btnSave_OnClick do, read back as DeserializeBiquadXML does.
    /// </summary>
    public class XmlFileTests
    {
        /// <summary>
        /// XmlDocument parses the text first, so malformed input fails before deserializing; the
        /// temp file is deleted in finally either way.
        /// </summary>
        private static BiquadStructure Load(string xml)
        {
            string file = Path.GetTempFileName();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                doc.Save(file);
                using (StreamReader sr = new StreamReader(file))
                {
                    return (BiquadStructure)new XmlSerializer(typeof(BiquadStructure)).Deserialize(sr);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Test]
        public void SaveAndLoadKeepEveryRow()
        {
            BiquadStructure saved = new BiquadStructure { ComponentName = "BQ1" };
            // Wherever the second test shows a default, the value here differs from it, e.g.
            // FilterType "Equalizer (Q Factor)" against "All Pass" and Fc 2500 against 1000, so a
            // dropped element would show.
            saved.BiquadInstances.Add(new BiquadInstanceStructure
            {
                Instance = 2, InstanceName = "2", IsGraphed = false, FilterType = "Equalizer (Q Factor)",
                FilterSubType = "ButterWorth 1", Fc = 2500, Gain = -4.5, Bandwidth = 625, Q = 4, Ripple = 0.5, Scale = 0.75,
                Parameters = new FilterCoefficients { B0 = 0.9, B1 = -1.7, B2 = 0.8, A1 = 1.7, A2 = -0.7 }
            });
            saved.ScalarInstances.Add(new ScalarInstanceStructure { Instance = 3, InstanceName = "Inst3", IsGraphed = true, Scale = 0.5 });

            StringWriter text = new StringWriter();
            XmlWriter writer = XmlWriter.Create(text);
            new XmlSerializer(typeof(BiquadStructure)).Serialize(writer, saved);
            // The serialized element names are lowercase, such as <biquadInstance> and <b0>, and
            // the hand-written XML in the next test uses the same names.
            Assert.That(text.ToString(), Does.Contain("<biquadInstance>").And.Contain("<b0>0.9</b0>").And.Contain("<scalarInstance>"));

            BiquadStructure loaded = Load(text.ToString());
            BiquadInstanceStructure bq = loaded.BiquadInstances[0];
            ScalarInstanceStructure sc = loaded.ScalarInstances[0];
            Assert.That(loaded.ComponentName, Is.EqualTo("BQ1"));
            Assert.That(new object[] { bq.Instance, bq.InstanceName, bq.IsGraphed, bq.FilterType, bq.FilterSubType, bq.Fc, bq.Gain, bq.Bandwidth, bq.Q, bq.Ripple, bq.Scale },
                Is.EqualTo(new object[] { 2, "2", false, "Equalizer (Q Factor)", "ButterWorth 1", 2500, -4.5, 625, 4.0, 0.5, 0.75 }));
            Assert.That(new[] { bq.Parameters.B0, bq.Parameters.B1, bq.Parameters.B2, bq.Parameters.A1, bq.Parameters.A2 },
                Is.EqualTo(new[] { 0.9, -1.7, 0.8, 1.7, -0.7 }));
            Assert.That(new object[] { sc.Instance, sc.InstanceName, sc.IsGraphed, sc.Scale }, Is.EqualTo(new object[] { 3, "Inst3", true, 0.5 }));
        }

        [Test]
        public void MissingElementsLoadAsAnAllPassRow()
        {
            // Only componentName and one row's <instance> are given; there is no <scalarInstances>
            // element at all.
            BiquadStructure loaded = Load("<BiquadStructure><componentName>BQ1</componentName><biquadInstances><biquadInstance><instance>4</instance></biquadInstance></biquadInstances></BiquadStructure>");

            BiquadInstanceStructure bq = loaded.BiquadInstances[0];
            // The defaults make an identity All Pass row, with B0 1 and A1 0, named "1" at 1 kHz,
            // while the instance number still comes from the XML.
            Assert.That(new object[] { bq.Instance, bq.InstanceName, bq.FilterType, bq.Fc, bq.Parameters.B0, bq.Parameters.A1 },
                Is.EqualTo(new object[] { 4, "1", "All Pass", 1000, 1.0, 0.0 }));
            // Without a <scalarInstances> element the list loads empty, not null.
            Assert.That(loaded.ScalarInstances, Is.Empty);
        }
    }
}
