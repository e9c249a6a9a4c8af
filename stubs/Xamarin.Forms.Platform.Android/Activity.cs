// Stand-in for Xamarin.Forms' Android activity: LoadApplication keeps the application, and the first resume starts it.
namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        bool started;

        public static int ToolbarResource { get; set; }

        public static int TabLayoutResource { get; set; }

        public Application LoadedApplication { get; private set; }

        protected void LoadApplication(Application application)
        {
            LoadedApplication = application;
            Application.Current = application;
        }

        protected override void OnPostResume()
        {
            base.OnPostResume();
            if (!started && LoadedApplication != null)
            {
                started = true;
                LoadedApplication.SendStart();
            }
        }
    }
}
