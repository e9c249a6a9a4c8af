using Newtonsoft.Json;

namespace CytaTro.Utils.MimeRo
{
    public class Palette
    {
        [JsonProperty("paletteName")]
        public string PaletteName { get; set; }

        [JsonProperty("userInterface")]
        public virtual bool UserInterface { get; set; }

        [JsonProperty("terminal")]
        public virtual bool Terminal { get; set; }

        [JsonProperty("colors")]
        public virtual Color[] Colors { get; set; }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(PaletteName) && Colors != null;
        }
    }
}
