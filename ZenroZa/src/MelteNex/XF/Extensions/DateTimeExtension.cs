using System;
using System.Globalization;

namespace MelteNex.XF.Extensions
{
    public static class DateTimeExtension
    {
        public static string ToPrettyString(this DateTime value)
        {
            return value.ToString("g", CultureInfo.CurrentCulture);
        }
    }
}
