using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace LorroFen.BrowserExtensions
{
    /// <summary>
    /// This has the same shape as AutoFillResult, except that AutoFillMappings arrives as a string
    /// holding a JSON array.
    /// </summary>
    public class AutoFillResultWithBrokenJson
    {
		private bool _allFieldsFound = false;
		private string _brokenAutoFillMappingsJson;

        [JsonProperty]
		public bool AllFieldsFound
		{
			get { return this._allFieldsFound; }
			set { this._allFieldsFound = value; }
		}

        [JsonProperty]
		public string AutoFillMappings
		{
			get { return this._brokenAutoFillMappingsJson; }
			set { this._brokenAutoFillMappingsJson = value; }
		}

		/// <summary>
		/// Fallback decoder for results whose AutoFillMappings are delivered
		/// as a JSON string embedded in the enclosing JSON. The mappings string
		/// is deserialized separately into the AutoFill elements.
		/// </summary>
		/// <returns>An AutoFillResult containing the scan results</returns>
		/// <param name="json">The JSON string to decode</param>
		public static AutoFillResult FromJson(string json)
		{
			AutoFillResultWithBrokenJson arwbj = JsonConvert.DeserializeObject<AutoFillResultWithBrokenJson>(json);
			// The mappings string is parsed as a separate JSON document. AllFieldsFound is copied
			// across unchanged.
			AutoFillElement[] allAutoFillElements = JsonConvert.DeserializeObject<AutoFillElement[]>(arwbj.AutoFillMappings);

			return new AutoFillResult()
			{
				AllFieldsFound = arwbj.AllFieldsFound,
				AutoFillMappings = allAutoFillElements
			};
		}
	}
}
