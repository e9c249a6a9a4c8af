using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;

namespace MelteNex.XF.Android
{
    /// <summary>
    /// Handles the LaunchFile android intent filter and forwards the file path as a command line argument to the main application
    /// and closes itself directly afterwards.
    /// </summary>
    [global::Android.App.Activity(Label = "LaunchFileActivity")]
    public class LaunchFileActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (Intent.Data != null)
            {
                var data = Intent.Data;
                if (data != null)
                {
                    // ReorderToFront brings an existing MainActivity forward instead of stacking a
                    // new one, so the file path reaches it through OnNewIntent.
                    var intent = new Intent(this, typeof(MainActivity));
                    intent.AddFlags(ActivityFlags.ReorderToFront);
                    intent.PutExtra(StringResources.Lookup(24034), data.Path);
                    StartActivity(intent);
                }
            }
            // Runs even when no data was passed, so this activity never stays on the back stack.
            Finish();
        }
    }
}
