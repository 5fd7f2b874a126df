using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

using CalteZa.Common;

namespace ControlConsole
{
    /// <summary>
    /// One byte of a register in a .CCREG file, written as hex (&lt;RegValue&gt;2A&lt;/RegValue&gt;).
    /// </summary>
    public class RegisterByte
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] RegValue { get; set; }
    }

    /// <summary>
    /// One register of a .CCREG file: its address, its name (shown by the Registers tab) and its
    /// bytes, written as one block from regAddr.
    /// </summary>
    public class RegisterDes
    {
        public int regAddr;

        public string Name;

        public List<RegisterByte> Bytes = new List<RegisterByte>();
    }

    /// <summary>
    /// A .CCREG register file: the XML of one simulated device on the bus (its USB type, I²C address
    /// and device type, as in a setup's Framework component) and the values its registers start with,
    /// keyed by register address. The simulation and the Direct I²C tab's logging read them from the
    /// target folder through ControlConsoleGUI.GetRegisterList.
    /// </summary>
    [XmlRoot("RegList")]
    public class RegList
    {
        public string USBType;

        public int DefaultI2C;

        public string DeviceType;

        public SerializableSortedDictionary<int, RegisterDes> Regs = new SerializableSortedDictionary<int, RegisterDes>();

        /// <summary>
        /// Reads a .CCREG file; null when it is missing or not a register list.
        /// </summary>
        public static RegList Load(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }

            try
            {
                using (var reader = new XmlTextReader(fileName) { XmlResolver = null })
                {
                    return (RegList)new XmlSerializer(typeof(RegList)).Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
