// Stand-in for Xamarin.Forms' Android activity: LoadApplication keeps the application, and the first resume starts it.
// The main page is platform-enabled once set, and the alerts the app shows are kept for the host to read and answer.
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        bool started;

        public static int ToolbarResource { get; set; }

        public static int TabLayoutResource { get; set; }

        public Application LoadedApplication { get; private set; }

        public List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        protected void LoadApplication(Application application)
        {
            LoadedApplication = application;
            Application.Current = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    EnableMainPage(application);
            };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                lock (Alerts)
                    Alerts.Add(alert);
            });
            EnableMainPage(application);
        }

        static void EnableMainPage(Application application)
        {
            if (application.MainPage != null)
                application.MainPage.IsPlatformEnabled = true;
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
