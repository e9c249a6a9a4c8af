using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.ViewModels.Settings;
using MelteNex.XF.Views;
using MelteNex.XF.Views.Controls;
using MelteNex.XF.Views.Management;
using MelteNex.XF.Views.Settings;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        readonly AppFixture app;

        public SettingsTests(AppFixture app)
        {
            this.app = app;
        }

        static INavigation Detail => App.CurrentMasterDetailPage.Detail.Navigation;

        static T Open<T>(string navigationKey) where T : Page
        {
            MelteNex.XF.Services.Navigation.NavigateToKey(navigationKey).Wait();
            return Assert.IsType<T>(Detail.NavigationStack.Last());
        }

        static void GoBack() => Detail.PopAsync().Wait();

        static SettingsData SecondStart() => new SettingsProvider(Resolver.Resolve<IFileOperations>()).ReadData();

        static byte[] Gunzip(byte[] content)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(new MemoryStream(content), CompressionMode.Decompress))
                    gzip.CopyTo(output);
                return output.ToArray();
            }
        }

        [Fact]
        public void PagesReadingHiddenResourceKeysAreCreated()
        {
            var page = Open<RDPConnectionSettingsPage>("RDPConnectionSettings");
            var colorDepth = Assert.IsType<RDPConnectionSettingsViewModel>(page.BindingContext).OverrideColorDepth;
            Assert.Equal(6, colorDepth.BitsPerPixelStrings.Distinct().Count());
            colorDepth.BitsPerPixelSelectedIndex = colorDepth.BitsPerPixelStrings.IndexOf("24");

            // An emptied size field keeps the prompt open; the size typed next is taken.
            var size = ((RDPConnectionSettingsViewModel)page.BindingContext).OverrideDesktopSize;
            size.DensitySelectedIndex = size.DensityStrings.Count - 1;
            var prompt = Assert.IsType<ReadSizeViewModel>(PopupNavigation.Instance.PopupStack.Last().BindingContext);
            prompt.Width = "";
            prompt.OKCommand.Execute(null);
            Assert.Contains(PopupNavigation.Instance.PopupStack, p => p.BindingContext == prompt);
            prompt.Width = "1700";
            prompt.Height = "1000";
            prompt.OKCommand.Execute(null);
            Assert.True(SpinWait.SpinUntil(() => size.DensityStrings.Any(d => d.StartsWith("1700 x ")), 5000));
            GoBack();
            Assert.Equal(24, SecondStart().RDPColorDepth);
            Assert.Equal(1700, SecondStart().RDPDesktopWidth);
            Assert.Equal(40d, new WindowsEventsPage().Grid.Columns[0].Width);
        }

        [Fact]
        public void VncChoicesAreSavedOnLeavingAndReadBack()
        {
            var page = Open<VNCConnectionSettingsPage>("VNCConnectionSettingsPage");
            var model = (VNCConnectionSettingsViewModel)page.BindingContext;
            Assert.Equal(3, model.OverrideColorDepth.PickerValues.Count);
            Assert.Equal("VNC", model.SelectTemplate.SelectedTemplate);
            model.OverrideColorDepth.SelectedIndex = 1;
            GoBack();
            SettingsData read = SecondStart();
            Assert.True(read.AlwaysUseVNCEightBitMode && read.VNCEigthBitMode);
            Assert.Contains("RoyalVNCConnection;VNC", read.DefaultTemplates);
        }

        [Fact]
        public void TerminalChoiceIsSavedOnLeavingThePage()
        {
            var page = Open<TerminalConnectionSettingsPage>("TerminalConnectionSettingsPage");
            var model = (TerminalConnectionSettingsViewModel)page.BindingContext;
            Resolver.Resolve<SettingsProviderBase>().UserData.DefaultTemplates.RemoveAll(t => t.StartsWith("RoyalSSHConnection;"));
            model.SelectTemplate.SelectTemplateCommand.Execute("SSH");
            Assert.DoesNotContain("RoyalSSHConnection;SSH", SecondStart().DefaultTemplates);
            GoBack();
            Assert.Contains("RoyalSSHConnection;SSH", SecondStart().DefaultTemplates);
        }

        [Fact]
        public void ClearedLogListsNothingUntilANewEntry()
        {
            AppLog.Log("before clear", severity: RoyalLogEntry.Severities.Warning);
            var page = Open<LogPage>("Log");
            var model = (LogViewModel)page.BindingContext;
            Assert.NotEmpty(model.ListData);

            RoyalApplication.LogStore.LogStores.GetLogStore<RoyalLogStoreDirectFile>().Clear();
            model.Refresh();
            Assert.Empty(model.ListData);
            Assert.False(model.IsBusy);
            Assert.Empty(Gunzip(LogViewModel.GetCompressedLogFile()));

            string message = "after clear " + Guid.NewGuid().ToString("N");
            AppLog.Log(message, severity: RoyalLogEntry.Severities.Warning);
            model.Refresh();
            Assert.Equal(message, Assert.Single(model.ListData).Event);

            // A path's backslash before a "t" stays escaped in the log line, so the entry is read back.
            string path = @"C:\temp\" + message;
            AppLog.Log(path, severity: RoyalLogEntry.Severities.Warning);
            model.Refresh();
            Assert.Contains(path, model.ListData.Select(e => e.Event));
            GoBack();
        }

        [Fact]
        public async Task GettingStartedAndContactSupportOpenAndSupportMailCarriesTheLog()
        {
            new StartViewModel().GettingStartedCommand.Execute(null);
            var start = Assert.IsType<LocalWebPage>(Detail.NavigationStack.Last());
            Assert.DoesNotContain("__FONTSIZE__", ((LocalWebViewModel)start.BindingContext).Html);
            Assert.Equal(((LocalWebViewModel)start.BindingContext).Html, ((HtmlWebViewSource)((LocalWebView)start.Content).Source).Html);
            GoBack();
            await ShowMessage.ReleaseNotes(null, "1.0.0", "Version Label");
            var notes = Assert.IsType<LocalWebPage>(Detail.NavigationStack.Last());
            Assert.Equal(Assert.IsType<ReleaseNotesViewModel>(notes.BindingContext).Html, ((HtmlWebViewSource)((LocalWebView)notes.Content).Source).Html);
            GoBack();

            AppLog.Log("support log", severity: RoyalLogEntry.Severities.Warning);
            var page = Open<ContactSupportPage>(nameof(ContactSupportViewModel));
            var model = (ContactSupportViewModel)page.BindingContext;
            var send = ((StackLayout)((ScrollView)page.Content).Content).Children.OfType<Button>().Single();
            model.TicketType = "Bug";
            model.Description = "It stops";
            Assert.False(send.IsEnabled);
            model.Subject = "Crash";
            Assert.True(send.IsEnabled);

            int started = app.Activity.StartedActivities.Count;
            await Task.Run(() => send.Command.Execute(null));
            var mail = app.Activity.StartedActivities.Skip(started).Single().Extras;
            Assert.Equal("[Bug] Crash", mail.GetString(StringResources.Lookup(20882)));
            string body = mail.GetString(StringResources.Lookup(20942));
            Assert.StartsWith("It stops\n\nApp: ", body);
            Assert.Contains("Platform: Android", body);
            string attachment = Path.Combine(ActivityHolder.Get().CacheDir.AbsolutePath, Xamarin.Essentials.AppInfo.Name.Replace(" (Android)", "") + ".log");
            Assert.Equal(File.ReadAllBytes(Path.Combine(app.FilesFolder, "Log.txt")), Gunzip(File.ReadAllBytes(attachment)));
            app.Activity.DispatchActivityResult(10002, Android.App.Result.Ok, null);
            Assert.False(File.Exists(attachment));
            GoBack();
        }

        [Fact]
        public async Task SettingsMenuKeysCreateEverySettingsViewModel()
        {
            int depth = Detail.NavigationStack.Count;
            await MelteNex.XF.Services.Navigation.NavigateToKey(StringResources.Lookup(50406));
            Assert.Equal(depth, Detail.NavigationStack.Count);
        }
    }
}
