// Stand-in for App Center Analytics: nothing is sent; the last tracked event is kept.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static string LastEvent { get; private set; }

        public static void TrackEvent(string name)
        {
            LastEvent = name;
        }
    }
}
