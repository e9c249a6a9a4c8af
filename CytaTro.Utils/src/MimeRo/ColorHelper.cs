using System;

namespace CytaTro.Utils.MimeRo
{
    public static class ColorHelper
    {
        public static string ConvertRgbToHex(int r, int g, int b)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        /// <summary>
        /// Takes components from 0 to 1.
        /// </summary>
        public static string ConvertRgbaToHex(decimal r, decimal g, decimal b)
        {
            return ConvertRgbToHex(ToByte(r), ToByte(g), ToByte(b));
        }

        private static int ToByte(decimal component)
        {
            return (int)Math.Round(Math.Min(1m, Math.Max(0m, component)) * 255m, MidpointRounding.AwayFromZero);
        }
    }
}
