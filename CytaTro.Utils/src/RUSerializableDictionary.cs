using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml;
using System.Collections.Concurrent;

namespace CytaTro.Utils
{
    /// <summary>
    /// Dictionary that writes each entry as item, key, value elements, with each part serialized by
    /// its own XmlSerializer.
    /// </summary>
    [XmlRoot("dictionary")]
    public class RUSerializableDictionary<TKey, TValue>
        : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public RUSerializableDictionary()
            : base()
        {
        }

        public RUSerializableDictionary(Dictionary<TKey, TValue> dictionary) : base(dictionary)
        {
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            XmlSerializer keySerializer = SerializerFactory.Create(typeof(TKey));
            XmlSerializer valueSerializer = SerializerFactory.Create(typeof(TValue));

            // Read before testing lets an empty element be consumed and left at once; otherwise
            // the loop would start on the wrong node.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Duplicate keys in the XML throw, since Add does not overwrite.
                this.Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace so the end-element check sees the next real node.
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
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

    /// <summary>
    /// Caches one serializer per type, since building XmlSerializer is costly and some constructors
    /// emit assemblies that are never unloaded.
    /// </summary>
    public class SerializerFactory
    {
        static ConcurrentDictionary<Type, XmlSerializer> cache = new ConcurrentDictionary<Type, XmlSerializer>();

        public static XmlSerializer Create(Type t)
        {
            // Extra types let string, ulong and ushort arrays be serialized where an object member
            // holds them.
            XmlSerializer serializer = cache.GetOrAdd(t, type => new XmlSerializer(type, new Type[] { typeof(string[]), typeof(ulong[]), typeof(ushort[]) }));

            return serializer;
        }
    }
}
