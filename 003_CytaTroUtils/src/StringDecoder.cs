using System.Globalization;

namespace CytaTro.Utils
{
    /// <summary>
    /// The text table behind these ids is not part of this code; each id stands for itself.
    /// </summary>
    public static class StringDecoder
    {
        public static string GetString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
