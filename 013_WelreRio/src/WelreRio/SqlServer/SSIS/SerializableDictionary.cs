/*
 * Extends a generic dictionary so that XmlSerializer can write and read it as a flat list of Item
 * elements. Each Item wraps a Key element and a Value element, and their contents come from
 * XmlSerializer instances built for TKey and TValue. WriteXml emits one Item per entry inside the
 * element the caller has already opened. ReadXml consumes that whole element, including its end
 * tag, and adds each pair to the dictionary.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Dictionary which can be serialized to and from XML
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private const string ItemElementName = "Item";
        private const string KeyElementName = "Key";
        private const string ValueElementName = "Value";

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

        #region IXmlSerializable Members

        /// <summary>
        /// Returning null is allowed by IXmlSerializable and means no schema is supplied.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // Emptiness must be read before Read moves past the start tag; a self-closing element
            // such as <dictionary/> has no end tag to consume, so the method returns at once.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
                return;

            // Each pass consumes exactly one Item, from its start tag to its end tag, and the loop
            // stops at the wrapper's end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement(ItemElementName);

                reader.ReadStartElement(KeyElementName);
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement(ValueElementName);
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws on a key repeated in the XML, and the pairs are merged into any
                // entries the dictionary already holds.
                Add(key, value);

                reader.ReadEndElement();
                // MoveToContent skips whitespace so that the loop test sees either the next Item
                // or the closing wrapper.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (TKey key in Keys)
            {
                writer.WriteStartElement(ItemElementName);

                writer.WriteStartElement(KeyElementName);
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement(ValueElementName);
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
