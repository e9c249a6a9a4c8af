using System;
using System.IO;
using System.Linq;
using Android.Content;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Providers.FileProvider;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using MelteNex.XF.Views;
using MelteNex.XF.Views.Controls;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly AppFixture fixture;

        public StartTests(AppFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartShowsFlyoutWithDocumentsAndStartPage()
        {
            var main = Assert.IsType<AppFlyoutPage>(Application.Current.MainPage);
            Assert.Same(main, App.CurrentMasterDetailPage);

            var flyout = Assert.IsType<NavigationPage>(main.Flyout);
            var docs = Assert.IsType<DocNavigationPage>(flyout.Navigation.NavigationStack[0]);
            Assert.IsType<RootNavigationViewModel>(docs.BindingContext);

            var detail = Assert.IsType<NavigationPage>(main.Detail);
            var start = Assert.IsType<StartPage>(detail.Navigation.NavigationStack[0]);
            var model = Assert.IsType<StartViewModel>(start.BindingContext);

            Assert.True(model.BuyProVisible);
            model.BuyProCommand.Execute(null);
            Assert.Equal(new Uri("market://details?id=" + Xamarin.Essentials.AppInfo.PackageName), Xamarin.Essentials.Launcher.LastOpenedUri);
        }

        [Fact]
        public void SettingsAreWrittenToTheFileAndReadBack()
        {
            var settings = Resolver.Resolve<SettingsProviderBase>();
            bool old = settings.UserData.ExactSearch;
            try
            {
                settings.UserData.ExactSearch = !old;
                settings.Write();

                string xml = File.ReadAllText(Path.Combine(fixture.FilesFolder, "Settings.xml"));
                Assert.Contains($"<ExactSearch>{(!old).ToString().ToLowerInvariant()}</ExactSearch>", xml);

                var read = new SettingsProvider(Resolver.Resolve<IFileOperations>()).ReadData();
                Assert.Equal(!old, read.ExactSearch);
                Assert.Equal(settings.UserData.LogLevel, read.LogLevel);
            }
            finally
            {
                settings.UserData.ExactSearch = old;
                settings.Write();
            }
        }

        [Fact]
        public void LogCallReachesTheLogStoreAndItsFile()
        {
            var store = RoyalApplication.LogStore;
            Assert.Equal(RoyalLogEntry.Severities.Warning, store.LoggingLevel);

            string warning = "start-test warning " + Guid.NewGuid().ToString("N");
            string debug = "start-test debug " + Guid.NewGuid().ToString("N");
            AppLog.Log(warning, severity: RoyalLogEntry.Severities.Warning);
            AppLog.Log(debug, severity: RoyalLogEntry.Severities.Debug);

            var saved = store.SavedEntries;
            var entry = Assert.Single(saved, e => e.Message == warning);
            Assert.Equal(RoyalLogEntry.Severities.Warning, entry.Severity);
            Assert.DoesNotContain(saved, e => e.Message == debug);

            string file = File.ReadAllText(Path.Combine(fixture.FilesFolder, "Log.txt"));
            Assert.Contains(warning, file);
            Assert.DoesNotContain(debug, file);

            var memory = store.LogStores.Single(s => s.GetType().Name == "FileLogStore");
            Assert.Contains(memory.Entries, e => e.Message == warning);
            Assert.DoesNotContain(memory.Entries, e => e.Message == debug);
        }
    }
}
