using Xamarin.Forms;

namespace RoyalUtils
{
    public static class Constants
    {
        public static bool IsMobile => Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS;

        public static class Messages
        {
            /// <summary>Sent when the app theme changes, so views restyle themselves</summary>
            public const string ThemeChanged = MelteNex.XF.Services.Message.ThemeChanged;
        }
    }
}
