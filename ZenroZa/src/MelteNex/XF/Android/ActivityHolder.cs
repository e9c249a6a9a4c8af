using Android.App;

namespace MelteNex.XF.Android
{
    public static class ActivityHolder
    {
        /// <summary>The activity the services were started with</summary>
        public static Activity Get() => (Activity)ServiceInitializer.Activity;
    }
}
