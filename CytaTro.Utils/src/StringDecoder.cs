using System.Globalization;

namespace CytaTro.Utils
{
    public static class StringDecoder
    {
        public static string GetString(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
