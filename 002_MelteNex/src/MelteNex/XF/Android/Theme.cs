using AndroidX.Core.Content;
using MelteNex.XF.Android;
using Xamarin.Forms;

namespace MelteNex.XF.Themes
{
    /// <summary>
    /// Colours of the current theme, for the views the renderers build natively.
    /// </summary>
    public static class Theme
    {
        public static Color AppThemeColor => Color.FromUint((uint)ContextCompat.GetColor(ActivityHolder.r(), MelteNex.XF.Android.Resource.Color.app_theme));

        public static Color BgColor1 => ResourceColor("PageBackgroundColor");

        public static Color PrimaryColor => ResourceColor("CellBackgroundColor");

        static Color ResourceColor(string key)
        {
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value) && value is Color color ? color : Color.Default;
        }
    }
}
