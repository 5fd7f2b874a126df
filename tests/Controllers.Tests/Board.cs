using System;
using System.IO;
using System.Xml.Serialization;
using CalteZa.Common;
using CalteZa.Gde;
using ControlConsole;
using StandIns;

namespace Controllers.Tests
{
    /// <summary>
    /// A target's shipped setup loaded the way the console's SetupXML loads it, in run mode, and
    /// the board it talks to, read back through the same II2C the controllers get.
    /// </summary>
    public class Board
    {
        public readonly PropertyAccess Access;
        public readonly string Folder;

        public Board(string target)
        {
            EvmBoard.Reset();
            string bin = Path.GetDirectoryName(new Uri(typeof(Board).Assembly.CodeBase).LocalPath);
            CCDEFStructure setup;
            using (FileStream stream = File.OpenRead(Path.Combine(bin, "TargetLibrary", target, "DefaultSetup.ccdef")))
            {
                setup = (CCDEFStructure)new XmlSerializer(typeof(CCDEFStructure)).Deserialize(stream);
            }
            Folder = Path.Combine(bin, "TargetLibrary", setup.FolderName);
            Access = new PropertyAccess(Folder, setup.Components);
            Access.RunMode = true;
        }

        public II2C I2C
        {
            get
            {
                string fw = Access.GetFrameworkComponent();
                return ConfigFactory.GetII2C(Enums.USBTypeFromString(Access.GetPropertyValue(fw, "USBType")),
                    (byte)int.Parse(Access.GetPropertyValue(fw, "DefaultI2C")), Access.GetPropertyValue(fw, "DeviceType"));
            }
        }

        /// <summary>Sets a property as a tab does; the component's controller writes the board.</summary>
        public Board Set(string component, string property, string value)
        {
            Access.SetPropertyValue(component, property, value);
            return this;
        }

        /// <summary>The bytes of a register block, as "00-80-00-00".</summary>
        public string Read(int register, int length)
        {
            byte[] data = new byte[length];
            Assert(I2C.Read((byte)register, length, ref data));
            return BitConverter.ToString(data);
        }

        public void Write(int register, params byte[] data)
        {
            Assert(I2C.Write((byte)register, data.Length, data));
        }

        static void Assert(I2CStatus status)
        {
            NUnit.Framework.Assert.AreEqual(I2CStatus.success, status, "board access");
        }

        /// <summary>The component's controller, loaded from the target's DLLs folder as the console loads it.</summary>
        public IProcessFlowController Controller(string component)
        {
            return new ProcessFlowControllerManager(Path.Combine(Folder, "DLLs"), Access)
                .GetProcessFlowController((CCComponent)Access.GetComponent(component));
        }
    }
}
