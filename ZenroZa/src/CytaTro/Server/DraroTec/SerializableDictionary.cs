/*
 * A generic dictionary that XmlSerializer can read and write, as an element holding one item
 * element per entry with key and value children. Keys and values are each serialized with a
 * serializer from SerializerFactory for their type, and ReadXml expects exactly the layout that
 * WriteXml produces.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace CytaTro.Server.DraroTec
{
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>,
          IXmlSerializable
    {
        public SerializableDictionary()
        {
        }

        public override string ToString()
        {
            string colNames = "";

            foreach (TKey key in this.Keys)
            {
                // Entries are concatenated with no separator, so entries a to 1 and b to 2 give "a
                // = 1b = 2"; null values print as empty text.
                colNames += string.Format("{0} = {1}", key, this[key]?.ToString() ?? "");
            }
            return colNames;
        }

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = SerializerFactory.Create(typeof(TKey));
            XmlSerializer valueSerializer = SerializerFactory.Create(typeof(TValue));

            // The empty flag is read before Read moves past the start tag, because a self-closing
            // element has no end tag and the method must return without the final ReadEndElement.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Dictionary.Add throws on a duplicate key, so input with a repeated key fails
                // partway through reading.
                this.Add(key, value);

                reader.ReadEndElement();

                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = SerializerFactory.Create(typeof(TKey));
            XmlSerializer valueSerializer = SerializerFactory.Create(typeof(TValue));

            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
