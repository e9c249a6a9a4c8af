namespace MelteNex.XF.Extensions
{
    public static class StringExtension
    {
        /// <summary>
        /// True when the characters of the search text occur in the value in the same order, not
        /// necessarily next to each other, ignoring case. E.g. "wsrv" is found in "Web Server".
        /// </summary>
        public static bool ContainsFuzzy(this string value, string search)
        {
            int i = 0;
            foreach (char c in value ?? string.Empty)
                if (i < search.Length && char.ToLowerInvariant(c) == char.ToLowerInvariant(search[i]))
                    i++;
            return i == search.Length;
        }
    }
}
