namespace LorroFen.BrowserExtensions
{
    public static class AutoFillUtils
    {
        /// <summary>
        /// Separates name, value and input type in a mapping of the old format.
        /// </summary>
        public const char oldMappingSplitChar = '|';
    }

    public static class Constants
    {
        public const string QUOTED_JSON_FIELD_WITH_DETAIL = "\"{0}\" ({1})";

        public const string UNKNOWN = nameof(UNKNOWN);
    }
}
