using MelteNex.XF.Views.Controls;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers.UI
{
    public static class CompassHolder
    {
        public static WebViewSource r(CustomWebView element) => element.Source;
    }

    public static class CredentialsRequestAllowed
    {
        public static bool r(CustomWebView element) => element.CredentialAutologon;
    }

    public static class CredentialUserNameProvider
    {
        public static string r(CustomWebView element) => element.EffectiveUsername;
    }

    public static class CredentialPasswordProvider
    {
        public static string r(CustomWebView element) => element.EffectivePassword;
    }
}
