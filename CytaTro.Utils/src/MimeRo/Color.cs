using Newtonsoft.Json;

namespace CytaTro.Utils.MimeRo
{
    public class Color
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("defaultColor")]
        public string DefaultColor { get; set; }

        [JsonProperty("lightColor")]
        public string LightColor { get; set; }

        [JsonProperty("darkColor")]
        public string DarkColor { get; set; }

        [JsonProperty("terminalMapping")]
        public string TerminalMapping { get; set; }
    }
}
