/*
 * Checks parts of the console host that run without a board or UI. It covers loading CCREG
 * register lists through RegList.Load and the shipped TAS5760 list against its DefaultSetup.ccdef.
 * It also covers the internal SetupXML.RelativePath rule, reached by reflection, and the private
 * regexes ConnectionHelper uses to read config-script lines. Each test gets a fresh temporary
 * folder from SetUp, Write puts inline files there, and TearDown deletes the folder with its
 * contents, so no files carry over between tests.
 */
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using CalteZa.Common;
using ControlConsole;
using NUnit.Framework;

namespace Host.Tests
{
    [TestFixture]
    public class HostTests
    {
        private string dir;

        [SetUp]
        public void SetUp()
        {
            // A random file name keeps repeated or concurrent runs from colliding in the temp
            // folder.
            dir = Path.Combine(Path.GetTempPath(), "HostTests_" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
        }

        [TearDown]
        public void TearDown()
        {
            // The delete is recursive because tests leave written files in the folder.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes the text into the test folder and returns the full path for RegList.Load to take.
        /// </summary>
        private string Write(string name, string text)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        [Test]
        public void CcregFileGivesTheDeviceAndItsRegisterBlocks()
        {
            // The XML follows the serialized shape: Regs is a list of item/key/value entries keyed
            // by an int, and each RegValue is hex text.
            string file = Write("AIC3254.CCREG",
                "<RegList><USBType>AIC_TUSB1020B</USBType><DefaultI2C>48</DefaultI2C><DeviceType>None</DeviceType><Regs>" +
                "<item><key><int>16</int></key><value><RegisterDes><regAddr>16</regAddr><Bytes>" +
                "<RegisterByte><RegValue>2A</RegValue></RegisterByte><RegisterByte><RegValue>FF</RegValue></RegisterByte>" +
                "</Bytes></RegisterDes></value></item></Regs></RegList>");

            RegList list = RegList.Load(file);

            // The stored USBType text is mapped through Enums.USBTypeFromString, and this string
            // must map to USBType.AIC3254.
            Assert.That(Enums.USBTypeFromString(list.USBType), Is.EqualTo(Enums.USBType.AIC3254));
            // DefaultI2C is read as decimal, so 48 in the file is 0x30.
            Assert.That(list.DefaultI2C, Is.EqualTo(0x30));
            Assert.That(list.DeviceType, Is.EqualTo("None"));
            RegisterDes reg = list.Regs[16];
            Assert.That(reg.regAddr, Is.EqualTo(0x10));
            // Each RegValue is a byte array, and the texts "2A" and "FF" must come back as 0x2A
            // and 0xFF.
            Assert.That(new[] { reg.Bytes[0].RegValue[0], reg.Bytes[1].RegValue[0] }, Is.EqualTo(new byte[] { 0x2A, 0xFF }));
        }

        [TestCase("missing.CCREG", null)]
        [TestCase("setup.CCREG", "<structure><product>ControlConsole</product></structure>")]
        [TestCase("broken.CCREG", "<RegList><DefaultI2C>x</DefaultI2C></RegList>")]
        public void UnreadableCcregFileGivesNoList(string name, string text)
        {
            // A null text leaves the file unwritten, so the first case loads a path that doesn't
            // exist. The other cases are a file with another root element and a non-numeric
            // DefaultI2C, and all three must give null rather than throw.
            string file = text == null ? Path.Combine(dir, name) : Write(name, text);
            Assert.That(RegList.Load(file), Is.Null);
        }

        [Test]
        public void ShippedTas5760RegisterListIsOfTheSetupDeviceAndTheRegistersItsControllersWrite()
        {
            // The list the Registers tab shows for TAS5760, laid out as the build lays it out.
            string targetDir = Path.Combine(Path.GetDirectoryName(typeof(HostTests).Assembly.Location), "TargetLibrary", "TAS5760");
            // Files are read from the test assembly's folder, so the build must have copied them
            // there under TargetLibrary/TAS5760.
            RegList list = RegList.Load(Path.Combine(targetDir, "TAS5760.CCREG"));
            CCDEFStructure setup;
            // With XmlResolver set to null, the reader doesn't resolve external references while
            // deserializing.
            using (XmlTextReader reader = new XmlTextReader(Path.Combine(targetDir, "DefaultSetup.ccdef")) { XmlResolver = null })
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(reader);
            }

            var framework = setup.Components["Framework"].PropertyList;
            Assert.That(list.USBType, Is.EqualTo(framework["USBType"].Value));
            // DefaultI2C is compared as its decimal text, which is how the setup holds the
            // property value.
            Assert.That(list.DefaultI2C.ToString(), Is.EqualTo(framework["DefaultI2C"].Value));
            Assert.That(list.DeviceType, Is.EqualTo(framework["DeviceType"].Value));
            // SystemControl (086) writes its I2CAddress1/2, the digital clipper (067) 0x01, 0x10, 0x11.
            var system = setup.Components["SystemControl"].PropertyList;
            // The two I2CAddress values are parsed as decimal ints, and each listed register must
            // have an entry in Regs that keeps its own address and carries a name.
            foreach (int reg in new[] { int.Parse(system["I2CAddress1"].Value), int.Parse(system["I2CAddress2"].Value), 0x01, 0x10, 0x11 })
            {
                Assert.That(list.Regs[reg].regAddr, Is.EqualTo(reg));
                Assert.That(list.Regs[reg].Name, Is.Not.Empty);
            }
        }

        [TestCase(@"C:\Program Files\folder1\folder2", @"C:\Program Files\file.txt", @"..\..\file.txt")]
        [TestCase(@"C:\PPC", @"C:\PPC\TargetLibrary\Common\CommonCC.dll", @"TargetLibrary\Common\CommonCC.dll")]
        [TestCase(@"C:\PPC\", @"C:\PPC\TargetLibrary\Common\CommonCC.dll", @"TargetLibrary\Common\CommonCC.dll")]
        [TestCase(@"D:\PPC", @"C:\Other\Tab.dll", @"C:\Other\Tab.dll")]
        public void SavedSetupNamesItsTabsRelativeToTheDataFolder(string dataFolder, string tabDll, string expected)
        {
            // SetupXML is internal to the console; its path rule runs without WPF.
            MethodInfo relativePath = typeof(ControlConsoleSetup).Assembly.GetType("ControlConsole.SetupXML").GetMethod("RelativePath");
            // The method is static, so the invoke target is null. A path under the folder becomes
            // relative, and a trailing separator on the folder makes no difference. A path in a
            // sibling tree gets ..\ steps, as in ..\..\file.txt, and one on another drive stays
            // absolute.
            Assert.That(relativePath.Invoke(null, new object[] { dataFolder, tabDll }), Is.EqualTo(expected));
        }

        private static Match Cfg(string command, string line)
        {
            // The command argument is the name of a private static Regex field on
            // ConnectionHelper, and its match against the line is returned.
            var regex = (Regex)typeof(ConnectionHelper).GetField(command, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return regex.Match(line);
        }

        [TestCase("wCmdAIC", "w 30 10 AA BB", "devaddr=30;register=10;data=AA BB")]
        [TestCase("gtrCmdAIC", "> CC DD", "data=CC DD")]
        [TestCase("mCmdAIC", "m 30 10 05 0F", "devaddr=30;register=10;data=05;mask=0F")]
        [TestCase("rCmdAIC", "r 30 10 4 AA BB", "devaddr=30;register=10;length=4;data=AA BB")]
        [TestCase("fCmdAIC", "f 30 24 1x0 0A 10", "devaddr=30;i2creg=24;flagmask=1x0;inter_read_delay=0A;retry_count=10")]
        [TestCase("fCmdAIC", "f 30 24 1x0", "devaddr=30;i2creg=24;flagmask=1x0;inter_read_delay=;retry_count=")]
        [TestCase("tCmdAIC", "t 30 3", "slaveaddr=30;data=3")]
        [TestCase("dCmdAIC", "d 100", "delay=100")]
        [TestCase("iCmdAIC", "i gpio", "bus=gpio")]
        [TestCase("xCmdTAS", "X20 01 02 03", "address=20;data=01 02 03")]
        [TestCase("sCmdTAS", "S 34", "slaveaddr=34")]
        public void CfgLineIsReadIntoItsFields(string command, string line, string fields)
        {
            Match match = Cfg(command, line);
            Assert.That(match.Success, Is.True);
            foreach (string field in fields.Split(';'))
            {
                string[] kv = field.Split('=');
                // Named groups are compared trimmed. A group that took no part in the match has an
                // empty Value, so the optional fields of the short f line match as empty.
                Assert.That(match.Groups[kv[0]].Value.Trim(), Is.EqualTo(kv[1]), kv[0]);
            }
        }
    }
}
