/*
 * Lets XmlSerializer store dictionaries. Both dictionary classes hand ReadXml and WriteXml to
 * shared helpers, which write each entry as an item element holding a key element and a value
 * element, each serialized by an XmlSerializer for its type. Write writes only the items, inside
 * the wrapper element the caller opens; Read consumes that wrapper too.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CalteZa.Common
{
    /// <summary>
    /// Reads and writes the entries of a dictionary as &lt;item&gt;&lt;key/&gt;&lt;value/&gt;&lt;/item&gt;
    /// elements, so that XmlSerializer can store it (FWID.xml, the .ccdef setup file).
    /// </summary>
    internal static class DictionaryXml
    {
        public static void Read<TKey, TValue>(IDictionary<TKey, TValue> dictionary, XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            // IsEmptyElement must be taken before Read moves past the start tag. An empty
            // dictionary element is consumed and adds nothing.
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
            {
                return;
            }
            reader.MoveToContent();
            // MoveToContent skips whitespace and comments, so this sees either the next item or
            // the wrapper's end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // Add throws on a key already present, so duplicate keys in the file fail the
                // whole read.
                dictionary.Add(key, value);
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public static void Write<TKey, TValue>(IDictionary<TKey, TValue> dictionary, XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> pair in dictionary)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// XmlRoot names the element only when the dictionary is the serialized root object.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema() { return null; }
        public void ReadXml(XmlReader reader) { DictionaryXml.Read(this, reader); }
        public void WriteXml(XmlWriter writer) { DictionaryXml.Write(this, writer); }
    }

    [XmlRoot("dictionary")]
    public class SerializableSortedDictionary<TKey, TValue> : SortedDictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema() { return null; }
        public void ReadXml(XmlReader reader) { DictionaryXml.Read(this, reader); }
        public void WriteXml(XmlWriter writer) { DictionaryXml.Write(this, writer); }
    }
}
