using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace CytaTro.Utils
{
    /// <summary>
    /// JSON data contract for a property template; member names are fixed by DataMember so property
    /// renames do not change the wire format.
    /// </summary>
    [DataContract]
    public class RoyalCustomPropertyTemplate
    {
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [DataMember(Name = "CustomImageName")]
        public string CustomImageName { get; set; }

        [DataMember(Name = "Properties")]
        public IEnumerable<RoyalCustomProperty> Properties { get; set; }

        /// <summary>
        /// Returns a fresh list of clones on every read, so callers can edit the result without
        /// touching Properties; null stays null, and an empty template yields an empty list.
        /// </summary>
        public IEnumerable<RoyalCustomProperty> ClonedProperties
        {
            get
            {
                if (Properties == null)
                {
                    return null;
                }

                List<RoyalCustomProperty> properties = new List<RoyalCustomProperty>();
                foreach (RoyalCustomProperty property in Properties)
                {
                    RoyalCustomProperty clone = property.Clone() as RoyalCustomProperty;
                    properties.Add(clone);
                }

                return properties;
            }
        }

        /// <summary>
        /// Protected so instances come from FromJSON or subclasses; every member starts non-null,
        /// with Properties as an empty array.
        /// </summary>
        protected RoyalCustomPropertyTemplate()
        {
            Name = string.Empty;
            ID = string.Empty;
            CustomImageName = string.Empty;
            Properties = new RoyalCustomProperty[0];
        }

        /// <summary>
        /// Throws on malformed JSON; returns null if the payload does not map to this type.
        /// </summary>
        internal static RoyalCustomPropertyTemplate FromJSON(string json)
        {
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                DataContractJsonSerializer deserializer = new DataContractJsonSerializer(typeof(RoyalCustomPropertyTemplate));
                var template = deserializer.ReadObject(ms) as RoyalCustomPropertyTemplate;

                if (template != null && template.Properties != null)
                {
                    foreach (var property in template.Properties)
                    {
                        // Any Date property whose value reads as MinValue, or whose getter throws,
                        // is set to the current local time.
                        if (property.Type == "Date")
                        {
                            bool isUnset;
                            try
                            {
                                isUnset = property.DateValue == System.DateTime.MinValue;
                            }
                            catch
                            {
                                isUnset = true;
                            }

                            if (isUnset)
                            {
                                property.DateValue = System.DateTime.Now;
                            }
                        }
                    }
                }

                return template;
            }
        }
    }
}
