using AndroidX.Core.Content;
using MelteNex.XF.Android;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;

namespace MelteNex.XF.Themes
{
    /// <summary>
    /// Colours of the current theme, for the views the renderers build natively.
    /// </summary>
    public static class Theme
    {
        public static Color AppThemeColor => Color.FromUint((uint)ContextCompat.GetColor(ActivityHolder.Get(), MelteNex.XF.Android.Resource.Color.app_theme));

        public static Color BgColor1 => UIConstants.HeaderBackgroundColor;

        public static Color PrimaryColor => UIConstants.CellBackgroundColor;
    }
}
