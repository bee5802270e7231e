using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CALVAVO
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read, as
    /// &lt;item&gt;&lt;key&gt;…&lt;/key&gt;&lt;value&gt;…&lt;/value&gt;&lt;/item&gt; elements.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary2<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Static fields are per closed generic type, so each TKey/TValue pair builds its
        /// serializers once.
        /// </summary>
        private static readonly XmlSerializer _keySerializer = new XmlSerializer(typeof(TKey));
        private static readonly XmlSerializer _valueSerializer = new XmlSerializer(typeof(TValue));

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // IsEmptyElement must be read before Read moves past the start tag. An empty
            // <dictionary/> has no end tag to consume.
            var empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
            {
                return;
            }
            reader.MoveToContent();
            // Each item must hold key before value, in exactly that order, or ReadStartElement
            // throws.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                var key = (TKey)_keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                var value = (TValue)_valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadEndElement();
                // The indexer lets a repeated key keep the last value, where Add would throw.
                this[key] = value;
                reader.MoveToContent();
            }
            // Consumes the container's end tag, so the reader is left after this element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes only the items. The surrounding element is written by XmlSerializer.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                _keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                _valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
