// Stand-in for App Center Analytics: nothing is sent.
namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name)
        {
        }
    }
}
