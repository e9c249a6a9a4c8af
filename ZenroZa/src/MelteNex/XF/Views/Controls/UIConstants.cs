using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    /// <summary>
    /// Colours of the current theme, read from the application's resources at each call.
    /// </summary>
    public static class UIConstants
    {
        public static Color CellBackgroundColor => Get("CellBackgroundColor", Color.White);
        public static Color CellTextColor => Get("TextColor", Color.Black);
        public static Color HeaderBackgroundColor => Get("PageBackgroundColor", Color.White);
        public static Color HeaderTextColor => Get("TextColor", Color.Black);
        public static Color HighlightColor => Get("AccentColor", Color.Accent);
        public static Color HighlightTextColor => Get("ButtonTextColor", Color.White);

        static Color Get(string key, Color fallback)
        {
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is Color color ? color : fallback;
        }
    }

    /// <summary>
    /// Keys of the colours that buttons take from the application's resources.
    /// </summary>
    public static class ColorStyles
    {
        public const string ButtonBackgroundColor = nameof(ButtonBackgroundColor);
        public const string ButtonForegroundColor = nameof(ButtonForegroundColor);
        public const string ForegroundColor = nameof(ForegroundColor);
    }
}
