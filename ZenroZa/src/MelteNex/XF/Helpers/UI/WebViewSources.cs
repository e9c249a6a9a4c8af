using MelteNex.XF.Views.Controls;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers.UI
{
    public static class WebViewSourceProvider
    {
        public static WebViewSource Get(CustomWebView element) => element.Source;
    }

    public static class CredentialsRequestAllowed
    {
        public static bool Get(CustomWebView element) => element.CredentialAutologon;
    }

    public static class CredentialUserNameProvider
    {
        public static string Get(CustomWebView element) => element.EffectiveUsername;
    }

    public static class CredentialPasswordProvider
    {
        public static string Get(CustomWebView element) => element.EffectivePassword;
    }
}
