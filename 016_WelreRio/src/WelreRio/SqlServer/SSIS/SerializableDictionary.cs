/*
 * Lets a Dictionary round-trip through XmlSerializer. WriteXml writes each entry as an ItemNode
 * that holds a KeyNode and a ValueNode, each filled by an XmlSerializer built for the key or value
 * type. ReadXml walks the same layout back and adds each pair.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Dictionary which can be written to and read from XML.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region Constants

        private const string ItemElement = "ItemNode";
        private const string KeyElement = "KeyNode";
        private const string ValueElement = "ValueNode";

        #endregion

        #region Constructor

        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IEqualityComparer<TKey> comparer)
            : base(comparer)
        {
        }

        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }

        #endregion

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty wrapper such as <dictionary/> has no end tag, so the flag is read before
            // Read consumes the element, and the method then returns without adding anything.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty) return;

            // Each pass consumes one ItemNode. MoveToContent skips whitespace so the test sees
            // either the next item or the wrapper's end tag. Pairs are added to what the
            // dictionary already holds, and Add throws on a repeated key.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ItemElement);

                reader.ReadStartElement(KeyElement);
                var key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement(ValueElement);
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var keySerializer = new XmlSerializer(typeof(TKey));
            var valueSerializer = new XmlSerializer(typeof(TValue));

            // Entries are written in the dictionary's enumeration order, inside the wrapper
            // element that XmlSerializer writes around this output.
            foreach (TKey key in Keys)
            {
                writer.WriteStartElement(ItemElement);

                writer.WriteStartElement(KeyElement);
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement(ValueElement);
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
