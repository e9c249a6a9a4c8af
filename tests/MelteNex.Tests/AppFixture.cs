using System;
using System.IO;
using System.Threading;
using Android.Content;
using MelteNex.XF.Android;
using Xamarin.Forms;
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
    }

    [CollectionDefinition("App")]
    public sealed class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
