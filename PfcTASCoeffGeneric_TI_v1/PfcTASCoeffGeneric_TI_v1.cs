/*
 * Turns a component's coefficient properties into I2C register writes. A coefficient map is read
 * on every run-mode call, from a pfc_coeff_map.xml file under a ComponentLibrary folder beside the
 * loaded DLL or else from the component's "pfc_coeff_map" property. The framework component's USB,
 * I2C and device settings then open a device. For each map list whose address property exists,
 * every item's value is parsed by its type and packed big-endian into a buffer at its start byte.
 * The block is written when an item matches the changed property or on an update-all.
 * RegisterPropertyAccess must run before any property change or update call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    public class PfcTASCoeffGeneric_TI_v1 : IProcessFlowController, IProcessFlowController2
    {
        /// <summary>
        /// Supplies every setting and property value read here, so it must be set before
        /// OnPropertyChanged or UpdateComponent runs.
        /// </summary>
        private IPropertyAccess pAccess;
        /// <summary>
        /// Holds the last map read; it is not cleared between calls, so a map from an earlier call
        /// stays if neither source is found later.
        /// </summary>
        private PfcCoeffMap map;

        public PfcTASCoeffGeneric_TI_v1()
        {
            this.map = null;
        }

        public void RegisterPropertyAccess(IPropertyAccess prop)
        {
            this.pAccess = prop;
        }

        public void RegisterResourceManager(IResourceManager res)
        {
            // no resources in this handler
        }

        /// <summary>
        /// Fills the map from the XML file when it exists, otherwise from the component's property;
        /// when neither exists the map is left as it was.
        /// </summary>
        private void ReadPfcI2CMap(string component)
        {
            string currdir1 = Assembly.GetAssembly(typeof(PfcTASCoeffGeneric_TI_v1)).CodeBase;
            // CodeBase is a file URI; its local path is the folder the DLL was loaded from.
            string currDir = Path.GetDirectoryName(new Uri(currdir1).LocalPath);
            string modifiedName;

            // The match ignores case, so any casing of "dlls" in the assembly path is replaced and
            // the rest of the path keeps its own case.
            modifiedName = Regex.Replace(currDir, "DLLS", "ComponentLibrary", RegexOptions.IgnoreCase);

            // directory for XML
            string path = Path.Combine(modifiedName, component, "pfc_coeff_map.xml");

            XmlSerializer mapSerializer = new XmlSerializer(typeof(PfcCoeffMap));
            // The file wins over the property whenever both exist.
            if (File.Exists(path))
            {
                // Deserialize from the XML file
                FileStream stream = new FileStream(Path.Combine(modifiedName, component, "pfc_coeff_map.xml"), FileMode.Open, FileAccess.Read);  
                this.map = (PfcCoeffMap)mapSerializer.Deserialize(stream);
                stream.Close();
            }
            else if (pAccess.HasProperty(component, "pfc_coeff_map"))
            {
                string xml = pAccess.GetPropertyValue(component, "pfc_coeff_map");
                using (TextReader reader = new StringReader(xml))
                {
                    this.map = (PfcCoeffMap)mapSerializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Does nothing outside run mode; in run mode the map is reread and every list is rebuilt
        /// in full, though only lists touched by the change are written.
        /// </summary>
        public void OnPropertyChanged(string component, string property, string value, bool runMode)
        {
            if (runMode == true)
            {
                this.ReadPfcI2CMap(component);

                // Only a first call with neither map source reaches this, since an earlier map is
                // kept otherwise.
                if (this.map == null)
                {
                    throw new NullReferenceException("Failure to read map.");
                }

                string frameworkComponent = pAccess.GetFrameworkComponent();

                // USB
                string USBStr = pAccess.GetPropertyValue(frameworkComponent, "USBType");
                // The setting must parse as a decimal int, otherwise int.Parse throws before any
                // device is opened.
                Byte DefaultI2C = (Byte)int.Parse(pAccess.GetPropertyValue(frameworkComponent, "DefaultI2C"));
                string DeviceTypeStr = pAccess.GetPropertyValue(frameworkComponent, "DeviceType");

                // USB Handle
                II2CHandler i2cnonbook = new II2CHandler();
                i2cnonbook.I2C = ConfigFactory.GetII2C(CalteZa.Common.Enums.USBTypeFromString(USBStr), DefaultI2C, DeviceTypeStr);

                II2CHandler i2c = i2cnonbook;
                // With no handler or a failed connect the method returns quietly without writing
                // anything.
                if (i2c.I2C != null && i2c.I2C.DeviceConnect() == I2CStatus.SUCCESS)
                {
                    // Used only as the sign-bit position for MFIXED items.
                    Int32 coefWidth = Int32.Parse(pAccess.GetPropertyValue(frameworkComponent, "CoefWidth"));
                    
                  
                    foreach (PfcCoeffItemList coefItemList in this.map.CoefMap)
                    {
                        // Turns true when any item in this list matches the changed property, so a
                        // single match sends the whole list.
                        bool write = false;
                        // Running byte count of all item sizes in the list; it sets how many
                        // buffer bytes are sent.
                        byte total = 0;

                        // Array to hold all properties
                        byte[] writeStream = new byte[1024];

                        // initialize to zero
                        for (int i = 0; i < writeStream.GetUpperBound(0); i++)
                        {
                            writeStream[i] = 0x00;
                        }

                        // A list whose address property is absent from the component is skipped
                        // entirely.
                        if (this.pAccess.HasProperty(component, coefItemList.CoeffAddress))
                        {
                            // Get the register address number (list address in XML)
                            Byte pageNum = Byte.Parse(this.pAccess.GetPropertyValue(component, coefItemList.CoeffAddress));
                       
                         
                            foreach (PfcCoeffItem coefItem in coefItemList.List)
                            {
                                // Throwing here stops the whole update, and lists written earlier
                                // in the loop stay written.
                                if (coefItem.NumBytes == 0)
                                {
                                    string error = string.Format("Number of bytes not specified for: {0}\n", coefItem.AssocProperty);

                                    throw new ArgumentException(error);
                                }

                                int numBytes = coefItem.NumBytes;
                                int startByte = coefItem.StartByte;
                                string assocProperty = coefItem.AssocProperty;
                                string type = coefItem.Type;
                                PfcCoeffEnumItemList enumItemList = coefItem.EnumList;

                                // For "UpdateAll" events, coefficients should still be updated even if the
                                // current property was not in this coefficient list.
                                if (assocProperty == property || property == "%%UpdateAll%%")
                                {
                                    write = true;
                                }

                                string propValueStr;
                                Int64 coefValue; 

                                // For constants the associated-property text is itself the number,
                                // so no property is looked up.
                                if (type == "IntegerConstant")
                                {
                                    // The constant is parsed later in the INTEGERCONSTANT case,
                                    // which accepts whatever TryParseIntOrHex takes into an Int64.
                                    propValueStr = assocProperty;
                                }
                                else
                                {
                                    try
                                    {
                                        propValueStr = this.pAccess.GetPropertyValue(component, assocProperty);
                                        // GetPropertyValue answers null for a property the
                                        // component does not have.
                                        if (propValueStr == null)
                                        {
                                            throw new ArgumentException(assocProperty);
                                        }
                                    }
                                    catch (ArgumentException)
                                    {
                                        // If the assoc Property is not available, we still want to send zero
                                        propValueStr = "0";
                                        // A missing property still takes up its byte slot as zero.
                                        type = "Int";
                                    }
                                }

                                // Convert any "Enum" types to one of the following intermediate types:
                                // Int, Int8, Int16, Hex
                                if (type == "Enum")
                                {
                                    // Matching is by exact name; the first matching entry supplies
                                    // both the raw value and the type it is parsed as.
                                    foreach (PfcCoeffEnumItem item in enumItemList.List)
                                    {
                                        if (item.Name == propValueStr)
                                        {
                                            propValueStr = item.Value;
                                            type = item.EnumType;
                                            break;
                                        }
                                    }
                                }

                                // Still "Enum" means no entry matched, which is an error rather
                                // than a zero write.
                                if (type == "Enum")
                                {
                                    string error = string.Format("{0}: No corresponding enum value found for: {1}\n", assocProperty, propValueStr);
                                    throw new ArgumentException(error);
                                }

                                // The switch ignores case, while the earlier "IntegerConstant" and
                                // "Enum" checks need that exact casing.
                                switch (type.ToUpper())
                                {
                                    case "INT16":
                                        Int16 val16;
                                        if (!SDS_NumUtils.TryParseIntOrHex(propValueStr, out val16))
                                        {
                                            string error = string.Format("{0}: Invalid Int16 value: {1}\n", assocProperty, propValueStr);
                                            throw new ArgumentException(error);
                                        }

                                        // Widening to Int64 keeps the sign, so -1 becomes all
                                        // one-bits and packs as 0xFF in every byte.
                                        coefValue = val16;
                                        break;
                                    case "INT8":
                                        sbyte val8;
                                        if (!SDS_NumUtils.TryParseIntOrHex(propValueStr, out val8))
                                        {
                                            string error = string.Format("{0} : Invalid Int8 value: {1}\n", assocProperty, propValueStr);
                                            throw new ArgumentException(error);
                                        }

                                        coefValue = val8;
                                        break;
                                    case "INT":
                                        int valInt;
                                        if (!SDS_NumUtils.TryParseIntOrHex(propValueStr, out valInt))
                                        {
                                            string error = string.Format("{0}: Invalid Int value: {1}\n", assocProperty, propValueStr);
                                            throw new ArgumentException(error);
                                        }

                                        coefValue = valInt;
                                        break;
                                    case "INTEGERCONSTANT":
                                        if (!SDS_NumUtils.TryParseIntOrHex(propValueStr, out coefValue))
                                        {
                                            throw new ArgumentException(string.Format("{0}: Invalid constant declaration in pfc_i2c_map.xml: {1}", component, propValueStr));
                                        }

                                        break;
                                    case "QFIXED":
                                        {
                                            // Each item gives its own QSize and QValue to the
                                            // fixed-point conversion.
                                            coefValue = new QFixed(propValueStr, coefItem.QSize, coefItem.QValue).ToLong();
                                            break;
                                        }
                                        case "MFIXED":
                                            {
                                                // The device-wide width replaces a per-item size;
                                                // with CoefWidth 24 and MValue 1 the call is
                                                // QFixed(value, 24, 23).
                                                int signBit = coefWidth;
                                                coefValue = new QFixed(propValueStr, signBit, signBit - coefItem.MValue).ToLong();
                                                break;
                                        }

                                    default:
                                        {
                                            string error = string.Format("{0}: Unsupported property type: {1}\n", assocProperty, type);
                                            throw new ArgumentException(error);
                                        }
                                }

                                // Take numBytes 8-bit parts from n and put it into the array
                                for (int idx = numBytes - 1; idx >= 0; idx--)
                                {
                                    // For numBytes 2, startByte 4 and value 0x1234, idx 1 stores
                                    // 0x34 at index 5, then idx 0 stores 0x12 at index 4.
                                    byte temp = (byte)(coefValue & 0xff);
                                    writeStream[startByte + idx] = temp;
                                    coefValue >>= 8;
                                }

                                // Every item counts toward the length sent, a missing property
                                // as its zero bytes.
                                total += (byte)numBytes;
                            }

                            if (write)
                            {
                                // Holds a copy of the first total bytes of the buffer.
                                byte[] dataStream = new byte[total];

                                for (int i = 0; i < total; i++)
                                {
                                    dataStream[i] = writeStream[i];
                                }

                                // Write out the registers in one block.
                                i2c.I2CWrite(0x00,pageNum, total, writeStream);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The update-all marker makes every item match, so every list whose address property
        /// exists is written.
        /// </summary>
        public void UpdateComponent(string component, bool runMode)
        {
            // Pass on call to OnPropertyChanged()
            this.OnPropertyChanged(component, "%%UpdateAll%%", "None", runMode);
        }
    }
}
