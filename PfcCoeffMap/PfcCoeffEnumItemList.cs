using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


namespace ControlConsole
{
	/// <summary>
	/// This class describes the XML wrapper for the enumerated values a PfcCoeffItem of type Enum may take.
	/// </summary>
	[XmlRoot("pfc_enum_item_list")]
	public class PfcCoeffEnumItemList : IXmlSerializable
	{
		/// <summary>
		/// xml tag for an enumeration item
		/// </summary>
		private const string XMLEnumItem = "pfc_enum_item";
		/// <summary>
		/// xml attribute for the display name of the enumeration item
		/// </summary>
		private const string XMLName = "name";
		/// <summary>
		/// xml attribute for the intermediate type of the value (Int, Int8, Int16, Hex)
		/// </summary>
		private const string XMLType = "type";
		/// <summary>
		/// xml attribute for the enumeration value
		/// </summary>
		private const string XMLValue = "value";

		/// <summary>
		/// List of enumeration items
		/// </summary>
		private List<PfcCoeffEnumItem> list;

		/// <summary>
		/// Constructor: an empty list that grows with usage.
		/// </summary>
		public PfcCoeffEnumItemList()
		{
			this.list = new List<PfcCoeffEnumItem>(5);
		}

		/// <summary>
		/// Gets and sets the list of enumeration items.
		/// </summary>
		public List<PfcCoeffEnumItem> List
		{
			get { return list; }
			set { list = value; }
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
		/// Read the enumeration items of a pfc_enum_item_list element, including its end tag.
		/// </summary>
		/// <param name="reader">XML reader positioned on the pfc_enum_item_list start tag.</param>
		public void ReadXml(System.Xml.XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}

			reader.ReadStartElement();
			reader.MoveToContent();
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == XMLEnumItem)
				{
					List.Add(new PfcCoeffEnumItem(reader.GetAttribute(XMLName), reader.GetAttribute(XMLType), reader.GetAttribute(XMLValue)));
				}
				reader.Skip();
				reader.MoveToContent();
			}
			reader.ReadEndElement();
		}

		/// <summary>
		/// Writes each enumeration item into the pfc_enum_item_list element the caller opened.
		/// </summary>
		/// <param name="writer">XML stream writer.</param>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			foreach (PfcCoeffEnumItem item in this.list)
			{
				writer.WriteStartElement(XMLEnumItem);
				writer.WriteAttributeString(XMLName, item.Name);
				writer.WriteAttributeString(XMLType, item.EnumType);
				writer.WriteAttributeString(XMLValue, item.Value);
				writer.WriteEndElement();
			}
		}
	}
}
