using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace QuasaVan
{
    public class QuasaVanDocument
    {
        static readonly JsonSerializerSettings ReadSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() }
        };

        static readonly JsonSerializerSettings WriteSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            NullValueHandling = NullValueHandling.Ignore,
            DefaultValueHandling = DefaultValueHandling.Ignore
        };

        [JsonProperty("Name")]
        public string DocumentName { get; set; }

        [JsonProperty("Objects")]
        public QuasaVanObject[] RootLevelObjects { get; set; }

        [JsonIgnore]
        public string DocumentPasswordUsedForEncryptionOfPreparedValues { get; set; }

        public static QuasaVanDocument DeserializeFromJSON(string json)
        {
            return JsonConvert.DeserializeObject<QuasaVanDocument>(json, ReadSettings);
        }

        public static T DeserializeFromJSON<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, ReadSettings);
        }

        public string Serialize(bool indented)
        {
            return JsonConvert.SerializeObject(this, indented ? Formatting.Indented : Formatting.None, WriteSettings);
        }
    }
}
