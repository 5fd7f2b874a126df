using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


namespace ControlConsole
{
	/// <summary>
	/// This class describes the display value for an enumerated list controlling a PfcCoeffItem buffer.
	/// </summary>
	public class PfcCoeffEnumItem
	{
		/// <summary>
		/// Display name for list item.
		/// </summary>
		private string name;

		/// <summary>
		/// The enum type from PmPwrTrainIntf.h
		/// </summary>
		private string enumType;

		/// <summary>
		/// The value from a PMI enum in PmPwrTrainIntf.h
		/// </summary>
		private string value;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public PfcCoeffEnumItem()
		{
		}


		/// <summary>
		/// Secondary Constructor
		/// </summary>
		/// <param name="name">name to be displayed in UI for this coefficient value</param>
		/// <param name="type">enum type from PmPwrTrainIntf.h</param>
		/// <param name="value">enum value from PmPwrTrainIntf.h</param>
		public PfcCoeffEnumItem(string name, string type, string value)
		{
			this.name = name;
			this.enumType = type;
			this.value = value;
		}


		/// <summary>
		/// Gets and sets the display name of the enumeration.
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}


		/// <summary>
		/// Gets and sets the enum type.
		/// </summary>
		public string EnumType
		{
			get { return enumType; }
			set { enumType = value; }
		}

		/// <summary>
		/// Gets and sets the enum value.
		/// </summary>
		public string Value
		{
			// The getter has no parameter named value, so this name refers to the field.
			get { return value; }
			// this is needed because the setter's implicit parameter hides the field of the same
			// name.
			set { this.value = value; }
		}
	}


	/// <summary>
	/// This class describes a single coefficient from a complicated PFC firmware control structure.
	/// </summary>
	public class PfcCoeffItem
	{
		/// <summary>
		/// The byte that the PFC coefficient starts at in the PFC control structure
		/// </summary>
		private int startByte;

		/// <summary>
		/// The number of bytes in the PFC coefficient value.
		/// </summary>
		private int numBytes;

		/// <summary>
		/// The PFC property to associate this coefficient with.
		/// </summary>
		private string assocProperty;

		/// <summary>
		/// The type of PFC coefficient that this class describes.
		/// May be one of the following:
		/// QFixed - fixed point with a Q portion and an M portion
		/// Enum - an enumeration value from the list below
		/// </summary>
		private string type;

		/// <summary>
		/// List of allowed enum values for a particular coefficient
		/// </summary>
		private PfcCoeffEnumItemList enumList;

		/// <summary>
		/// These are set only for QFixed (qSize, qValue) or MFixed (mValue) items. For other types
		/// they stay 0, and they are not written.
		/// </summary>
		private int qSize;
		private int qValue;
		private int mValue;

		// Constructor
		public PfcCoeffItem()
		{
			// The list exists before ReadXml calls item.EnumList.ReadXml on an Enum item.
			enumList = new PfcCoeffEnumItemList();
		}

		// Constructor
		public PfcCoeffItem(int startByte, int numBytes, string assocProperty, string type)
		{
			this.StartByte = startByte;
			this.NumBytes = numBytes;
			this.AssocProperty = assocProperty;
			this.Type = type;
			enumList = new PfcCoeffEnumItemList();
		}


		// Constructor
		public PfcCoeffItem(int startByte, int numBytes, string assocProperty, string type, int qSize, int qValue)
		{
			this.StartByte = startByte;
			this.NumBytes = numBytes;
			this.AssocProperty = assocProperty;
			this.Type = type;
			this.QSize = qSize;
			this.QValue = qValue;
			enumList = new PfcCoeffEnumItemList();
		}


		// Constructor
		public PfcCoeffItem(int startByte, int numBytes, string assocProperty, string type, PfcCoeffEnumItemList enumList)
		{
			this.StartByte = startByte;
			this.NumBytes = numBytes;
			this.AssocProperty = assocProperty;
			this.Type = type;
			// The given list is stored as passed, and null is not replaced with an empty list.
			this.enumList = enumList;
		}

		/// <summary>
		/// Gets and sets the I2C start byte of the coefficient in the buffer
		/// </summary>
		public int StartByte
		{
			get { return startByte; }
			set { startByte = value; }
		}


		/// <summary>
		/// Gets and sets the number of bytes in the coefficient
		/// </summary>
		public int NumBytes
		{
			get { return numBytes; }
			set { numBytes = value; }
		}


		/// <summary>
		/// Gets and sets the PFC property to associate with the coefficient
		/// </summary>
		public string AssocProperty
		{
			get { return assocProperty; }
			set { assocProperty = value; }
		}
		
		/// <summary>
		/// Gets and sets the type of PFC coefficient that this class describes.
		/// May be one of the following:
		///		QFixed - fixed point with a Q portion and an M portion
		///		Enum - an enumeration value from the list below
		///		String - a user entered string of some maximum size
		/// </summary>
		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Gets and sets the enumerated coefficient values that this item may contain.
		/// The list contains the PMI enumeration type and name as well as a UI list display value.
		/// </summary>
		public PfcCoeffEnumItemList EnumList
		{
			get { return enumList; }
			set { enumList = value; }
		}


		public int QSize
		{
			get { return qSize; }
			set { qSize = value; }
		}

		public int QValue
		{
			get { return qValue; }
			set { qValue = value; }
		}

		public int MValue
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}




	/// <summary>
	/// This class describes XML wrapper for the PFC coefficient item.
	/// </summary>
	[XmlRoot("pfc_coeff_item_list")]
	public class PfcCoeffItemList : IXmlSerializable
	{
		/// <summary>
		/// xml global tag for list of I2C Coefficient Items
		/// </summary>
		public const string XMLI2CCoefItemList = "pfc_coeff_item_list";
		/// <summary>
		/// xml tag for an I2C Coefficient Item
		/// </summary>
		private const string XMLI2CCoefItem = "pfc_coeff_item";
		/// <summary>
		/// xml attribute for the group coefficient address
		/// </summary>
		private const string XMLI2CAddress = "coeff_address";
		/// <summary>
		/// xml attribute for the start byte of the PFC coefficient
		/// </summary>
		private const string XMLStartByte = "start_byte";
		/// <summary>
		/// xml attribute for the number of bytes in the PFC coefficient
		/// </summary>
		private const string XMLNumBytes = "num_bytes";
		/// <summary>
		/// xml attribute for a mapped PFC property to this coefficient
		/// </summary>
		private const string XMLAssocProperty = "assoc_property";
		/// <summary>
		/// xml attribute for coefficient type
		/// such as Q fixed point, enumerated list, or string
		/// </summary>
		private const string XMLType = "type";
		/// <summary>
		/// xml attribute for the Q size from PmPwrTrainIntf.h
		/// </summary>
		private const string XMLQSize = "qsize";
		/// <summary>
		/// xml attribute for the Q value from PmPwrTrainIntf.h
		/// </summary>
		private const string XMLQValue = "qvalue";
		/// <summary>
		/// xml attribute for the M value from the PMI
		/// </summary>
		private const string XMLMValue = "mvalue";
		/// <summary>
		/// xml element for the I2C Coefficient group address
		/// </summary>
		private string coeffAddress;

		/// <summary>
		/// List of I2C Coefficient Items
		/// </summary>
		private List<PfcCoeffItem> list;


		/// <summary>
		/// Constructor for grouped PFC I2C coefficient list object.
		/// Initializes the coefficient list with 5 coefficients. This will grow dynamically with usage.
		/// </summary>
		public PfcCoeffItemList()
		{
			// The capacity of 5 is only a starting size, and the list grows past it as items are
			// added.
			this.list = new List<PfcCoeffItem>(5);
		}


		/// <summary>
		/// Gets and sets the list of PFC I2C coefficients according to the grouped I2C address.
		/// </summary>
		public List<PfcCoeffItem> List
		{
			get { return list; }
			set { list = value; }
		}


		/// <summary>
		/// Gets and sets the I2C coefficient address group that these PFC coefficients utilize.
		/// </summary>
		public string CoeffAddress
		{
			get { return coeffAddress; }
			set { coeffAddress = value; }
		}

		/// <summary>
		/// No schema added.  Reserved for future use.
		/// </summary>
		/// <returns>null - reserved</returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>
		/// Read an XML PfcCoeffItemList belonging to one I2C Firmware address group.
		/// </summary>
		/// <param name="reader">XML with PfcCoeffItemList attributes.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			// Skip moves past a self-closing list so the caller's loop can continue. CoeffAddress
			// then stays null and the list stays empty.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			// Read I2C address for the group of coefficients.
			this.CoeffAddress = reader.GetAttribute(XMLI2CAddress);
			// GetAttribute only works while the reader sits on the start tag, so the group address
			// must be read before ReadStartElement moves into the children.
			reader.ReadStartElement();

			reader.MoveToContent();
			// MoveToContent skips whitespace and comments, so each pass starts on an element or on
			// this list's own end tag.
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				// Every child element is read as a coefficient item whatever its name. Only
				// non-element nodes reach the Skip below.
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					PfcCoeffItem item = new PfcCoeffItem();

					// Read the I2C start byte.
					int startByte;
					// A missing or non-numeric attribute makes TryParse fail, so the field keeps
					// its default of 0 instead of throwing.
					if (Int32.TryParse(reader.GetAttribute(XMLStartByte), out startByte))
						item.StartByte = startByte;

					// Read the number of bytes to associate with this coefficient item.
					int numBytes;
					if (Int32.TryParse(reader.GetAttribute(XMLNumBytes), out numBytes))
						item.NumBytes = numBytes;

					// Read the PFC property to associate with this coefficient item.
					item.AssocProperty = reader.GetAttribute(XMLAssocProperty);

					// Read the PFC coefficient type
					item.Type = reader.GetAttribute(XMLType);
					// The type comparison is case-sensitive. A missing or unrecognised type still
					// produces an item carrying only the common attributes.
					if (item.Type == "Enum")
					{
						// Read the enumeration list for this coefficient.
						reader.ReadToDescendant("pfc_enum_item_list");
						item.EnumList.ReadXml(reader);
						// ReadEndElement requires an end tag to be the next node, so nothing may
						// follow the enum list inside the item.
						reader.ReadEndElement();
					}
					else if (item.Type == "QFixed")
					{
						int qSize;
						// The Q attributes are read while the reader is still on the item's start
						// tag, before ReadElementString moves past the element.
						if (Int32.TryParse(reader.GetAttribute(XMLQSize), out qSize))
							item.QSize = qSize;
						int qValue;
						if (Int32.TryParse(reader.GetAttribute(XMLQValue), out qValue))
							item.QValue = qValue;
						// ReadElementString consumes the whole item, but it throws if the item
						// holds child elements, so a QFixed item may contain only text.
						reader.ReadElementString();
					}
					else if (item.Type == "MFixed")
					{
						int mValue;
						if (Int32.TryParse(reader.GetAttribute(XMLMValue), out mValue))
							item.MValue = mValue;
						reader.ReadElementString();
					}
					else
						reader.ReadElementString();

					// Add a new entry to our coefficient list
					List.Add(item);
				}
				else
					reader.Skip();

				reader.MoveToContent();
			}

			// This consumes the list's end tag, leaving the caller's reader on the next sibling.
			reader.ReadEndElement();
		}


		/// <summary>
		/// Writes the PfcI2CCoeffItemList in XML format, including a definition for each contained coefficient.
		/// </summary>
		/// <param name="writer">XML stream writer.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// The caller has already opened the list element, so the address is written as its
			// attribute before any child item.
			writer.WriteAttributeString(XMLI2CAddress, this.CoeffAddress);

			// Write out each individual I2C coefficient.
			foreach (PfcCoeffItem item in this.list)
			{
				writer.WriteStartElement(XMLI2CCoefItem);

				// The I2C start byte.
				writer.WriteAttributeString(XMLStartByte, item.StartByte.ToString());

				// The number of bytes to associate with this coefficient item.
				writer.WriteAttributeString(XMLNumBytes, item.NumBytes.ToString());

				// The PFC property to associate with this coefficient item.
				writer.WriteAttributeString(XMLAssocProperty, item.AssocProperty);

				// The PFC coefficient type
				writer.WriteAttributeString(XMLType, item.Type);
				// XmlWriter rejects attributes once child content has been written. The type
				// attribute therefore comes before the enum list, and the Q or M attributes are
				// written only for the other types. Type matches at most one branch, so no
				// attribute ever follows a child element.
				if (item.Type == "Enum")
				{
					// Write the enumeration list for this coefficient.
					writer.WriteStartElement("pfc_enum_item_list");
					item.EnumList.WriteXml(writer);
					writer.WriteEndElement();
				}
				if (item.Type == "QFixed")
				{
					// Write the Q size and Q value for this coefficient.
					writer.WriteAttributeString(XMLQSize, item.QSize.ToString());
					writer.WriteAttributeString(XMLQValue, item.QValue.ToString());
				}
				if (item.Type == "MFixed")
				{
					// Write the M value for this coefficient.
					writer.WriteAttributeString(XMLMValue, item.MValue.ToString());
				}
				// This closes the pfc_coeff_item element opened at the top of the loop.
				writer.WriteEndElement();
			}
		}
	}


	/// <summary>
	/// This class provides a container and XML wrapper for a list of PfcCoeffItem objects.
	/// </summary>
	[XmlRoot("pfc_coeff_map")]
	public class PfcCoeffMap : IXmlSerializable
	{
		/// <summary>
		/// xml global tag for PFC I2C Coefficient Map
		/// </summary>
		private const string XMLI2CCoefMap = "pfc_coeff_map";

		/// <summary>
		/// List of coefficients populated from a list definition in XML
		/// </summary>
		private List<PfcCoeffItemList> coefMap;

		/// <summary>
		/// List of i2c addresses to map PFC properties to
		/// </summary>
		private List<PfcI2CItem> i2cMap;

		/// <summary>
		/// Gets and sets the list of PFC I2C coefficients
		/// </summary>
		public List<PfcCoeffItemList> CoefMap
		{
			get { return coefMap; }
			set { coefMap = value; }
		}

		/// <summary>
		/// Gets and sets the list of PFC I2C addresses
		/// </summary>
		public List<PfcI2CItem> I2CMap
		{
			get { return i2cMap; }
			set { i2cMap = value; }
		}

		/// <summary>
		/// This constructor will create associated coefficient and i2c lists with an initial length of 5 entries.
		/// The lists may grow in size as needed to accomodate all the coefficients in our map.
		/// </summary>
		public PfcCoeffMap()
		{
			// Both lists start at capacity 5 and grow as groups and address items are read.
			this.coefMap = new List<PfcCoeffItemList>(5);
			this.i2cMap = new List<PfcI2CItem>(5);
		}

		/// <summary>
		/// No schema added.  Reserved for future use.
		/// </summary>
		/// <returns>null - reserved for future use.</returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}


		/// <summary>
		/// Read a PFC I2C coefficient map from XML.
		/// </summary>
		/// <param name="reader">XML stream describing the coefficient map.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			// A self-closing map leaves both lists empty.
			if (reader.IsEmptyElement)
				return;
			// Ensure the XML stream we have is indeed a pfc coefficient structure
			if (reader.Name != PfcCoeffMap.XMLI2CCoefMap)
			{
				string message = String.Format("Expected XML tag {0}, found {1}", XMLI2CCoefMap, reader.Name);
				throw new System.SystemException(message);
			}

			// Start reading the XML
			reader.ReadStartElement();

			// Get all of our I2C items.
			reader.MoveToContent();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				// Read in a set of specific PFC coefficient groups
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "pfc_coeff_item_list")
				{
					PfcCoeffItemList coeffList = new PfcCoeffItemList();
					// The list reader consumes its whole element, including the end tag, before
					// the loop resumes.
					coeffList.ReadXml(reader);
					this.CoefMap.Add(coeffList);
				}
				else if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "pfc_i2c_item")
				{
					PfcI2CItem i2cItem = new PfcI2CItem();
					// The item reader takes its attributes and then skips the entire element,
					// children included.
					i2cItem.ReadXml(reader);
					this.I2CMap.Add(i2cItem);
				}
				else
					reader.Skip();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Write out a PFC coefficient map to XML.
		/// </summary>
		/// <param name="writer">writer for XML stream.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// Write out each list of I2C coefficients in the main set.
			foreach (PfcCoeffItemList coefItemList in this.CoefMap)
			{
				// The wrapper element is opened and closed here because the list's WriteXml writes
				// only attributes and child items into it.
				writer.WriteStartElement("pfc_coeff_item_list");
				coefItemList.WriteXml(writer);
				writer.WriteEndElement();
			}

			// Write out each I2C address item.
			foreach (PfcI2CItem i2cItem in this.I2CMap)
			{
				writer.WriteStartElement(PfcI2CItem.XMLI2CItem);
				i2cItem.WriteXml(writer);
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// This class provides access to a PFC I2C address mapping.
	/// </summary>
	[XmlRoot("pfc_i2c_item")]
	public class PfcI2CItem : IXmlSerializable
	{
		/// <summary>
		/// xml global tag for individual PFC I2C Item
		/// </summary>
		public const string XMLI2CItem = "pfc_i2c_item";

		private const string XMLI2CPage = "page";
		private const string XMLI2CRegister = "register";
		private const string XMLMask = "mask";
		private const string XMLAssocProperty = "assoc_property";

		/// <summary>
		/// I2C Address (page)
		/// </summary>
		private string i2c_page;
		
		/// <summary>
		/// I2C Register offset
		/// </summary>
		private string i2c_register;
		
		/// <summary>
		/// B%ytemask for IO
		/// </summary>
		private string mask;
		
		/// <summary>
		/// Associated PFC Property
		/// </summary>
		private string assoc_property;

		/// <summary>
		/// Gets and sets the I2C page associated with the PFC property
		/// </summary>
		public string I2C_Page
		{
			get { return i2c_page; }
			set { i2c_page = value; }
		}

		/// <summary>
		/// Gets and sets the I2C register offset associated with the PFC property
		/// </summary>
		public string I2C_Register
		{
			get { return i2c_register; }
			set { i2c_register = value; }
		}

		/// <summary>
		/// Gets and sets the I2C mask to apply to the PFC property
		/// </summary>
		public string Mask
		{
			get { return mask; }
			set { mask = value; }
		}

		/// <summary>
		/// Gets adn sets the PFC property associated with the I2C page and register
		/// </summary>
		public string Assoc_Property
		{
			get { return assoc_property; }
			set { assoc_property = value; }
		}


		/// <summary>
		/// No schema added.  Reserved for future use.
		/// </summary>
		/// <returns>null - reserved for future use.</returns>
		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Read a PFC I2C XML node
		/// </summary>
		/// <param name="reader">XML stream reader.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			// GetAttribute returns null for an absent attribute, so the matching property is left
			// null.
			this.I2C_Page = reader.GetAttribute(XMLI2CPage);
			this.I2C_Register = reader.GetAttribute(XMLI2CRegister);
			this.Mask = reader.GetAttribute(XMLMask);
			this.Assoc_Property = reader.GetAttribute(XMLAssocProperty);

			reader.Skip();
		}

		/// <summary>
		/// Write out the PFC I2C mapping to XML.
		/// </summary>
		/// <param name="writer">XML stream writer.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			// Only attributes are written here. The caller owns the surrounding start and end
			// tags.
			writer.WriteAttributeString(XMLI2CPage, this.I2C_Page);
			writer.WriteAttributeString(XMLI2CRegister, this.I2C_Register);
			writer.WriteAttributeString(XMLMask, this.Mask);
			writer.WriteAttributeString(XMLAssocProperty, this.Assoc_Property);
		}
	}
}
