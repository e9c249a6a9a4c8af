using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using MelteNex.XF.Android;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MelteNex.Tests
{
    /// <summary>
    /// Starts the app once, as the host does: MainActivity through the Android stand-in, with its data in a folder of its own.
    /// </summary>
    public sealed class AppFixture
    {
        public AppFixture()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "meltenex-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MELTENEX_DATA", DataFolder);
            Activity = new MainActivity { Intent = new Intent("android.intent.action.MAIN") };
            Activity.PerformCreate(null);
            Activity.PerformResume();
            for (int i = 0; i < 100 && Application.Current?.MainPage == null; i++)
            {
                Thread.Sleep(100);
            }
        }

        public string DataFolder { get; }

        public MainActivity Activity { get; }

        public string FilesFolder => Path.Combine(DataFolder, "files");

        /// <summary>"Open with": LaunchFileActivity hands the path on to the running MainActivity.</summary>
        public void OpenWith(string path)
        {
            var launcher = new LaunchFileActivity { Intent = new Intent("android.intent.action.VIEW", Android.Net.Uri.Parse(new Uri(path).AbsoluteUri)) };
            launcher.PerformCreate(null);
            Activity.PerformNewIntent(launcher.StartedActivities.Single());
            Activity.PerformResume();
        }

        /// <summary>The alerts the app shows from now on.</summary>
        public List<AlertArguments> ClearedAlerts()
        {
            lock (Activity.Alerts)
                Activity.Alerts.Clear();
            return Activity.Alerts;
        }
    }

    [CollectionDefinition("App")]
    public sealed class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
