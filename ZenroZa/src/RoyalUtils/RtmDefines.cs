using Xamarin.Forms;

namespace RoyalUtils
{
    public static class RtmDefines
    {
        public const string TargetsAndroid = Device.Android;
        public const string TargetsIOS = Device.iOS;
    }
}
