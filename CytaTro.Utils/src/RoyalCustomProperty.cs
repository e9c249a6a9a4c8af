/*
 * Holds one named, typed value that is written to XML with XmlSerializer and read from JSON with
 * DataContractJsonSerializer; in both forms the value travels as text in Value. Setting
 * EncodedValue only parks that text, and the first read of DecodedValue decodes it according to
 * Type, so the order in which a serializer sets Value and Type does not matter. Reading
 * EncodedValue re-encodes the decoded value on every call, and the typed accessors are casts over
 * DecodedValue. List properties nest further properties as an XML string, which
 * ConvertToFlatCustomPropertyList can lift into the parent list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Json;


#endregion

namespace CytaTro.Utils
{
    [DataContract]
    public class RoyalCustomProperty : ICloneable
    {
        #region Constants

        /// <summary>
        /// TYPE_HEADER and TYPE_LIST share the value "List", so header and list properties take the
        /// same list branch in DecodeValue and EncodeValue.
        /// </summary>
        public const string TYPE_HEADER = "List";
        public const string TYPE_STRING = "String";
        public const string TYPE_ENCRYPTEDSTRING = "EncryptedString";
        public const string TYPE_URL = "URL";
        public const string TYPE_EMAIL = "Email";
        public const string TYPE_ADDRESS = "Address";
        public const string TYPE_PHONE = "Phone";
        public const string TYPE_DATE = "Date";
        public const string TYPE_BOOLEAN = "Boolean";
        public const string TYPE_DATA = "Data";
        public const string TYPE_PLACEHOLDER = "Placeholder";
        public const string TYPE_LIST = "List";

        public const string DATECOMPONENTS_DAYMONTHYEAR = "";
        public const string DATECOMPONENTS_MONTHYEAR = "MY";

        #endregion

        #region Primary Properties

        [XmlAttribute("ID")]
        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [XmlAttribute("Name")]
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Keeps only the letters and digits of Name, so "Server Name 2" gives "ServerName2". Name
        /// must not be null, because ToCharArray is called on it.
        /// </summary>
        public string ReplacementTokenString
        {
            get
            {
                return new string(Name.ToCharArray().Where(c => Char.IsLetterOrDigit(c)).ToArray());
            }
        }

        [XmlAttribute("Type")]
        [DataMember(Name = "Type")]
        public string Type { get; set; }

        [XmlAttribute("DateComponents")]
        [DataMember(Name = "DateComponents")]
        public string DateComponents { get; set; }

        /// <summary>
        /// SuggestedValues has XmlIgnore but also DataMember, so it is read from JSON but never
        /// written to XML, and ToXML and Clone drop it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SuggestedValues")]
        public IEnumerable<string> SuggestedValues { get; set; }
        #endregion

        #region Secondary Properties

        /// <summary>
        /// Each get encodes the current DecodedValue again. The set only stores the text, which
        /// DecodedValue decodes later once Type is known.
        /// </summary>
        [XmlElement("Value")]
        [DataMember(Name = "Value")]
        public string EncodedValue
        {
            get { return EncodeValue(this.DecodedValue); }
            set { m_encodedValueTemp = value; }
        }
        /// <summary>
        /// Encoded text waiting to be decoded; it is null once it has been decoded or once a value
        /// has been set directly.
        /// </summary>
        private string m_encodedValueTemp = null;

        [XmlIgnore]
        public object DecodedValue
        {
            get
            {
                // Decoding happens only while no decoded value is held. If a value is already
                // held, a later EncodedValue set stays pending and the held value keeps being
                // returned.
                bool firstAccessOfDecodedValue = ((m_encodedValueTemp != null) && (m_decodedValue == null));
                if (firstAccessOfDecodedValue)
                {
                    m_decodedValue = DecodeValue(m_encodedValueTemp);
                    // Clearing the text stops a null decode result from being decoded again on the
                    // next read.
                    m_encodedValueTemp = null;
                }
                return m_decodedValue;
            }
            // Setting a value discards any pending encoded text, so that text cannot replace this
            // value later.
            set { m_decodedValue = value; m_encodedValueTemp = null; }
        }
        private object m_decodedValue = null;

        /// <summary>
        /// Returns null when the decoded value is not a List&lt;RoyalCustomProperty&gt;, for
        /// example when Type is String.
        /// </summary>
        [XmlIgnore]
        public List<RoyalCustomProperty> ListValue
        {
            get { return this.DecodedValue as List<RoyalCustomProperty>; }
            set { this.DecodedValue = value; }
        }

        [XmlIgnore]
        public string StringValue
        {
            get { return this.DecodedValue as string; }
            set { this.DecodedValue = value; }
        }

        /// <summary>
        /// The URL, email, address, phone and encrypted-string accessors all read and write the
        /// same StringValue; setting any of them leaves Type unchanged.
        /// </summary>
        [XmlIgnore]
        public string URLValue
        {
            get { return this.StringValue; }
            set { this.StringValue = value; }
        }

        [XmlIgnore]
        public string EmailValue
        {
            get { return this.StringValue; }
            set { this.StringValue = value; }
        }

        [XmlIgnore]
        public string AddressValue
        {
            get { return this.StringValue; }
            set { this.StringValue = value; }
        }

        [XmlIgnore]
        public string PhoneValue
        {
            get { return this.StringValue; }
            set { this.StringValue = value; }
        }

        [XmlIgnore]
        public string EncryptedStringValue
        {
            get { return this.StringValue; }
            set { this.StringValue = value; }
        }

        [XmlIgnore]
        public DateTime DateValue
        {
            get
            {
                // Any decoded value that is not a DateTime, including null, reads as
                // DateTime.MinValue.
                return (this.DecodedValue as DateTime?) ?? DateTime.MinValue;
            }
            set { this.DecodedValue = value; }
        }

        [XmlIgnore]
        public bool BooleanValue
        {
            // Returns true only for a boxed bool true; a string "true" held under a non-Boolean
            // Type reads as false.
            get { return ((this.DecodedValue is Boolean) && ((Boolean)this.DecodedValue == true)); }
            set { this.DecodedValue = value; }
        }

        [XmlIgnore]
        public byte[] DataValue
        {
            get
            {
                // A missing or non-byte-array value reads as a new empty array, so callers never
                // receive null.
                return (this.DecodedValue as byte[]) ?? new byte[0];
            }
            set { this.DecodedValue = value; }
        }

        #endregion

        /// <summary>
        /// This member is not serialized, so every constructed, deserialized or cloned instance
        /// gets a fresh Guid.
        /// </summary>
        [XmlIgnore]
        public Guid InternalID { get; set; } = Guid.NewGuid();

        #region Public Static Methods

        /// <summary>
        /// All the Create*Property methods go through this factory and differ only in the Type
        /// constant and the value; header and placeholder properties start with a null value.
        /// </summary>
        public static RoyalCustomProperty CreateProperty(string type, string id, string name, object value)
        {
            RoyalCustomProperty customProperty = new RoyalCustomProperty();
            customProperty.Type = type;
            customProperty.ID = id;
            customProperty.Name = name;
            customProperty.DecodedValue = value;
            return customProperty;
        }

        public static RoyalCustomProperty CreateHeaderProperty(string id, string name)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_HEADER, id, name, null);
        }

        public static RoyalCustomProperty CreateStringProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_STRING, id, name, value);
        }

        public static RoyalCustomProperty CreateEncryptedStringProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_ENCRYPTEDSTRING, id, name, value);
        }

        public static RoyalCustomProperty CreateURLProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_URL, id, name, value);
        }

        public static RoyalCustomProperty CreateEmailProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_EMAIL, id, name, value);
        }

        public static RoyalCustomProperty CreateAddressProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_ADDRESS, id, name, value);
        }

        public static RoyalCustomProperty CreatePhoneProperty(string id, string name, string value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_PHONE, id, name, value);
        }

        public static RoyalCustomProperty CreateDateProperty(string id, string name, DateTime value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_DATE, id, name, value);
        }

        public static RoyalCustomProperty CreateBooleanProperty(string id, string name, bool value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_BOOLEAN, id, name, value);
        }

        public static RoyalCustomProperty CreateDataProperty(string id, string name, byte[] value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_DATA, id, name, value);
        }

        public static RoyalCustomProperty CreatePlaceholderProperty(string id, string name)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_PLACEHOLDER, id, name, null);
        }

        public static RoyalCustomProperty CreateListProperty(string id, string name, List<RoyalCustomProperty> value)
        {
            return RoyalCustomProperty.CreateProperty(RoyalCustomProperty.TYPE_LIST, id, name, value);
        }

        #endregion

        #region XML

        /// <summary>
        /// Builds new settings on each access. The XML declaration is omitted so that a nested
        /// list's XML can sit as text inside the parent's Value element. Character checking is off
        /// here and in the reader, so text written without checks is also read back without
        /// rejection.
        /// </summary>
        private static System.Xml.XmlWriterSettings XmlWriterSettings
        {
            get
            {
                System.Xml.XmlWriterSettings xmlWriterSettings = new System.Xml.XmlWriterSettings();
                xmlWriterSettings.Encoding = Encoding.UTF8;
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.OmitXmlDeclaration = true;
                xmlWriterSettings.CheckCharacters = false;
                xmlWriterSettings.NamespaceHandling = NamespaceHandling.OmitDuplicates;
                return xmlWriterSettings;
            }
        }

        private static System.Xml.XmlReaderSettings XmlReaderSettings
        {
            get
            {
                System.Xml.XmlReaderSettings xmlWriterSettings = new System.Xml.XmlReaderSettings();
                xmlWriterSettings.CheckCharacters = false;
                return xmlWriterSettings;
            }
        }

        private static string Serialize<T>(T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = XmlWriterSettings;

            using (StringWriter textWriter = new StringWriter())
            {
                // The XmlWriter is disposed before textWriter.ToString(), which flushes its
                // buffered output. Reading the string inside this block could return incomplete
                // XML.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                {
                    serializer.Serialize(xmlWriter, value);
                }
                return textWriter.ToString();
            }
        }

        private static T Deserialize<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            XmlReaderSettings settings = XmlReaderSettings;

            using (StringReader textReader = new StringReader(xml))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                {
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }

        public static RoyalCustomProperty FromXML(string xml)
        {
            return RoyalCustomProperty.Deserialize<RoyalCustomProperty>(xml);
        }

        public string ToXML()
        {
            return RoyalCustomProperty.Serialize(this);
        }

        #endregion

        #region JSON

        protected static RoyalCustomProperty FromJSON(string json)
        {
            // The JSON is turned into UTF-8 bytes because the serializer reads from a stream.
            // Members map by their DataMember names, and the value still arrives as encoded text
            // in Value.
            using (MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(RoyalCustomProperty));
                return serializer.ReadObject(memoryStream) as RoyalCustomProperty;
            }
        }

        #endregion

        public object Clone()
        {
            // Makes a deep copy by an XML round trip, so nested list children are copied too, but
            // SuggestedValues is dropped and InternalID is regenerated.
            return RoyalCustomProperty.FromXML(this.ToXML());
        }

        #region Encondings

        private object DecodeValue(string encodedValue)
        {
            switch (this.Type)
            {
                // Nested properties are stored as the XML of a List<RoyalCustomProperty>. Each
                // child is decoded in turn when its own DecodedValue is first read.
                case "List":
                {
                    return RoyalCustomProperty.Deserialize<List<RoyalCustomProperty>>(encodedValue);
                }

                case RoyalCustomProperty.TYPE_STRING:
                case RoyalCustomProperty.TYPE_ENCRYPTEDSTRING:
                case RoyalCustomProperty.TYPE_URL:
                case RoyalCustomProperty.TYPE_EMAIL:
                case RoyalCustomProperty.TYPE_ADDRESS:
                case RoyalCustomProperty.TYPE_PHONE:
                {
                    return encodedValue;
                }

                case RoyalCustomProperty.TYPE_DATE:
                {
                    // Blank text decodes to DateTime.MinValue; any other text is parsed with the
                    // invariant culture, the same culture EncodeValue writes with.
                    return string.IsNullOrWhiteSpace(encodedValue) ? DateTime.MinValue : DateTime.Parse(encodedValue, CultureInfo.InvariantCulture);
                }

                case RoyalCustomProperty.TYPE_BOOLEAN:
                {
                    // Blank text decodes to false. Boolean.Parse accepts "True" and "False" in any
                    // case, so it reads back what ToString writes.
                    return string.IsNullOrWhiteSpace(encodedValue) ? false : Boolean.Parse(encodedValue);
                }

                case RoyalCustomProperty.TYPE_DATA:
                {
                    // Empty or null text decodes to an empty array; for example, bytes {1, 2, 3}
                    // are stored as "AQID".
                    return string.IsNullOrEmpty(encodedValue) ? new byte[0] : Convert.FromBase64String(encodedValue);
                }
            }

            // Placeholder and any unrecognised Type keep the text exactly as given.
            return encodedValue;
        }

        private string EncodeValue(object decodedValue)
        {
            switch (this.Type)
            {
                // Serializing the children calls EncodedValue on each of them, so nested lists are
                // encoded to any depth.
                case "List":
                {
                    return RoyalCustomProperty.Serialize((List<RoyalCustomProperty>)decodedValue);
                }

                case RoyalCustomProperty.TYPE_STRING:
                case RoyalCustomProperty.TYPE_ENCRYPTEDSTRING:
                case RoyalCustomProperty.TYPE_URL:
                case RoyalCustomProperty.TYPE_EMAIL:
                case RoyalCustomProperty.TYPE_ADDRESS:
                case RoyalCustomProperty.TYPE_PHONE:
                {
                    return decodedValue as string;
                }

                case RoyalCustomProperty.TYPE_DATE:
                {
                    // The Date, Boolean and Data branches cast or dereference the value, so these
                    // types need a non-null value of the matching type to encode. The invariant
                    // date text carries no fractional seconds, so those are lost on a round trip.
                    return ((DateTime)decodedValue).ToString(CultureInfo.InvariantCulture);
                }

                case RoyalCustomProperty.TYPE_BOOLEAN:
                {
                    return decodedValue.ToString();
                }

                case RoyalCustomProperty.TYPE_DATA:
                {
                    return Convert.ToBase64String((byte[])decodedValue);
                }
            }

            // Any other type writes ToString() of the value, or an empty string for null.
            return decodedValue != null ? decodedValue.ToString() : string.Empty;
        }

        #endregion

        /// <summary>
        /// Lifts the children of each non-empty list property into customPropertyList right after
        /// that property and leaves the property holding an empty list; for example, [A, L(x, y),
        /// B] becomes [A, L(), x, y, B]. The list is changed in place. Children that are themselves
        /// lists are not flattened, because the candidates are collected before any insertion.
        /// </summary>
        public static void ConvertToFlatCustomPropertyList(ref List<RoyalCustomProperty> customPropertyList)
        {
            List<RoyalCustomProperty> listProperties = new List<RoyalCustomProperty>();
            // Candidates are gathered first because inserting into the list while enumerating it
            // would make the foreach throw.
            foreach (RoyalCustomProperty customProperty in customPropertyList)
            {
                if ((customProperty.Type == RoyalCustomProperty.TYPE_LIST) && (customProperty.ListValue != null) && (customProperty.ListValue.Count > 0))
                {
                    listProperties.Add(customProperty);
                }
            }
            foreach (RoyalCustomProperty listProperty in listProperties)
            {
                List<RoyalCustomProperty> listPropertiesFound = listProperty.ListValue;
                listProperty.ListValue = new List<RoyalCustomProperty>();
                // The index is looked up again for each property because earlier insertions shift
                // every position after them.
                int indexOfHeader = customPropertyList.IndexOf(listProperty);
                customPropertyList.InsertRange(indexOfHeader + 1, listPropertiesFound);
            }
        }
    }

}
