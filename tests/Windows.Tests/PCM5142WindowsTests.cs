using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using CalteZa.Common;
using CalteZa.Gde;
using ControlConsole;
using NUnit.Framework;
using StandIns;

namespace Windows.Tests
{
    /// <summary>The PCM5142 windows of PCM5142BlockDiagramTab on the PCM5142 setup and its controller (083).</summary>
    public class PCM5142WindowsTests
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(PCM5142WindowsTests).Assembly.CodeBase).LocalPath);

        /// <summary>
        /// A window's combo box selects the stored value when it loads and writes the picked item as
        /// the SystemControl property; the controller must turn each item into its own register
        /// content (an item it doesn't know is dropped without a write).
        /// </summary>

        [TestCase("AudioInterfaceGUI/AudioInterfaceGUI.xaml", "cbFormat=AudioI2SFormat", "cbLength=AudioI2SLength",
            "cbLeftDAC=AudioLeftDACData", "cbRightDAC=AudioRightDACData", "cbSDIO=AudioSDIOSelect")]
        [TestCase("DACGUI/dacgui.xaml", "cbFreqUp=DACRampUpFreq", "cbStepUp=DACRampUpStep",
            "cbFreqDown=DACRampDownFreq", "cbStepDown=DACRampDownStep", "cbFreqEmergDown=DACEmergRampDownFreq",
            "cbStepEmergDown=DACEmergRampDownStep", "cbRLVol=DACLRVolume", "cbDACMode=DACMode")]
        [TestCase("DSPControlGUI/DSPControlGUI.xaml", "cbProg=DSPProgram")]
        [TestCase("GPIOControlPCM5142GUI/GPIOControlPCM5142GUI.xaml", "cbOutputGPIO#=GPIOOutSelection#",
            "cbPolarityGPIO#=GPIOPolarity#", "cbOutControlGPIO#=GPIOOutControl#")]
        public void EveryItemIsWritten(string xaml, params string[] comboToProperty)
        {
            XElement window = XElement.Load(Path.Combine(Bin, "..", xaml));
            foreach (string pair in comboToProperty.SelectMany(p => p.Contains('#')
                ? Enumerable.Range(1, 6).Select(n => p.Replace("#", n.ToString())) : new[] { p }))
            {
                string comboBox = pair.Split('=')[0], property = pair.Split('=')[1];
                List<string> items = window.Descendants().Single(e => e.Name.LocalName == "ComboBox"
                        && e.Attributes().Any(a => a.Name.LocalName == "Name" && a.Value == comboBox))
                    .Elements().Select(e => e.Value).ToList();

                PropertyAccess access = LoadPCM5142();
                // GPIO outputs are written only while the pin is an output (the window shows them only then).
                for (int n = 1; n <= 6; n++)
                {
                    access.SetPropertyValue("SystemControl", "GPIODirection" + n, "False");
                }
                CollectionAssert.Contains(items, access.GetPropertyValue("SystemControl", property), comboBox);

                HashSet<string> registers = new HashSet<string>();
                foreach (string item in items)
                {
                    access.SetPropertyValue("SystemControl", property, item);
                    Assert.IsTrue(registers.Add(Page0()), comboBox + ": \"" + item + "\" wrote nothing new");
                }
            }
        }

        /// <summary>
        /// Audio Interface and DSP Control ask each other to read the status again through the
        /// SystemControl property %%Refresh%% (tagged "Audio", "DSP"); the controller writes nothing for it.
        /// </summary>
        [Test]
        public void RefreshReachesTheOtherWindows()
        {
            PropertyAccess access = LoadPCM5142();
            string tag = null;
            access.PropertyChange += (sender, e) => { if (e.ComponentName == "SystemControl" && e.PropertyName == "%%Refresh%%") tag = e.Value; };
            string registers = Page0();
            access.SetPropertyValue("SystemControl", "%%Refresh%%", "Audio");
            Assert.AreEqual("Audio", tag);
            Assert.AreEqual(registers, Page0());
        }

        static PropertyAccess LoadPCM5142()
        {
            EvmBoard.Reset();
            ConfigFactory.Reset();
            CCDEFStructure setup;
            using (FileStream stream = File.OpenRead(Path.Combine(Bin, "TargetLibrary", "PCM5142", "DefaultSetup.ccdef")))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(stream);
            }
            PropertyAccess access = new PropertyAccess(Path.Combine(Bin, "TargetLibrary", setup.FolderName), setup.Components);
            access.RunMode = true;
            return access;
        }

        /// <summary>Registers 1-127 of page 0 of the PCM5142 (slave 0x98).</summary>
        static string Page0()
        {
            return BitConverter.ToString(Enumerable.Range(1, 127).Select(r => EvmBoard.Register(0x98, 0, 0, r)).ToArray());
        }
    }
}
