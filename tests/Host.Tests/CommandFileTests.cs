using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using ControlConsole;
using NUnit.Framework;

namespace Host.Tests
{
    [TestFixture]
    public class CommandFileTests
    {
        [Test]
        public void Tas5760SoftwareCommandFilesAreMaskWritesOfTheBitsTheyName()
        {
            // Register, data and mask of each setting (TAS5760M/L data sheet: 0x03 Mute R/L bits 1:0,
            // 0x06 PBTL Enable bit 7 and PWM Rate Select bits 6:4).
            var settings = new Dictionary<string, string> {
                { "SWMuteON", "03 03 03" }, { "SWMuteOFF", "03 00 03" }, { "SWFreq384", "06 10 70" },
                { "SWFreq768", "06 50 70" }, { "SWPBTLPBTL", "06 80 80" }, { "SWPBTLBTL", "06 00 80" } };
            var maskWrite = (Regex)typeof(ConnectionHelper).GetField("mCmdAIC", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string dir = Path.Combine(Path.GetDirectoryName(typeof(CommandFileTests).Assembly.Location), "..", "TargetLibrary", "TAS5760");
            foreach (KeyValuePair<string, string> setting in settings)
            {
                var writes = new List<string>();
                // Split as the Direct I2C tab's Execute splits a loaded file; CFGExecute skips # lines.
                foreach (string line in Regex.Split(File.ReadAllText(Path.Combine(dir, "TAS5760_" + setting.Key + ".cfg")), "\r\n"))
                {
                    if (line.StartsWith("#") || line == "") continue;
                    Match m = maskWrite.Match(line);
                    Assert.IsTrue(m.Success, line);
                    Assert.AreEqual("D8", m.Groups["devaddr"].Value); // the setup's DefaultI2C, 216
                    writes.Add(m.Groups["register"] + " " + m.Groups["data"] + " " + m.Groups["mask"]);
                }
                CollectionAssert.Contains(writes, setting.Value, setting.Key);
            }
        }
    }
}
