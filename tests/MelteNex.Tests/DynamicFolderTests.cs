using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android.Content;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.Providers.DocumentStoreProvider;
using MelteNex.XF.Providers.FileProvider;
using MelteNex.XF.Resources;
using MelteNex.XF.Resx;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using TaltaBex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XLabs.Ioc;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class DynamicFolderTests
    {
        readonly AppFixture app;

        public DynamicFolderTests(AppFixture app)
        {
            this.app = app;
        }

        static string Children(params string[] names) =>
            "{ \"Objects\": [" + string.Join(",", names.Select(n => "{ \"Type\": \"TerminalConnection\", \"Name\": \"" + n + "\", \"ComputerName\": \"" + n + ".example\" }")) + "] }";

        static string Escape(string json) => json.Replace("\"", "\\\"");

        DocNavigationViewModel OpenDocument(string name)
        {
            string json = "{ \"Name\": \"" + name + "\", \"Objects\": [" +
                "{ \"Type\": \"DraroTec\", \"Name\": \"Endpoint\", \"ExternalName\": \"endpoint\", \"ComputerName\": \"127.0.0.1\", \"Port\": 1 }," +
                "{ \"Type\": \"DynamicFolder\", \"Name\": \"Local\", \"ScriptInterpreter\": \"server\", \"Script\": \"" + Escape(Children("First")) + "\" }," +
                "{ \"Type\": \"DynamicFolder\", \"Name\": \"Managed\", \"ScriptInterpreter\": \"powershell\", \"ManagementEndpointID\": \"endpoint\", \"Script\": \"Get-Folder\" }," +
                "{ \"Type\": \"DynamicFolder\", \"Name\": \"Python\", \"ScriptInterpreter\": \"python\", \"Script\": \"print(1)\" } ] }";
            string path = Path.Combine(app.DataFolder, name + ".json");
            File.WriteAllText(path, json);
            app.OpenWith(path);
            var list = (RootNavigationViewModel)((NavigationPage)App.CurrentMasterDetailPage.Flyout).RootPage.BindingContext;
            return list.Children.Single(c => c.Model.Name == name);
        }

        static DocNavigationViewModel Item(DocNavigationViewModel document, string name) => document.Children.Single(c => c.Model.Name == name);

        static void Reload(DocNavigationViewModel item)
        {
            item.ReloadDynamicFolderCommand.Execute(null);
            for (int i = 0; i < 100 && item.DynamicFolderIsReloading; i++)
                Thread.Sleep(100);
            Assert.False(item.DynamicFolderIsReloading);
        }

        static AlertArguments WaitForAlert(List<AlertArguments> alerts, string title)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (alerts)
                {
                    AlertArguments alert = alerts.FirstOrDefault(a => a.Title == title);
                    if (alert != null)
                        return alert;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no alert " + title);
        }

        [Fact]
        public void FolderWithoutCredentialReloadsItsChildren()
        {
            DocNavigationViewModel folder = Item(OpenDocument("NoCredentialDoc"), "Local");
            Assert.Null(folder.Model.GetEffectiveCredential());
            Reload(folder);
            Assert.Equal(new[] { "First" }, folder.Children.Select(c => c.DisplayName));
        }

        [Fact]
        public void SecondReloadRunsTheScriptAgainAndATapWhileReloadingCancels()
        {
            DocNavigationViewModel folder = Item(OpenDocument("ReloadTwiceDoc"), "Local");
            Reload(folder);
            ((RoyalDynamicFolder)folder.Model).ScriptContent = Children("Second", "Third");
            Reload(folder);
            Assert.Equal(new[] { "Second", "Third" }, folder.Children.Select(c => c.DisplayName));

            folder.ReloadDynamicFolderCommand.Execute(null);
            Assert.True(folder.DynamicFolderIsReloading);
            folder.ReloadDynamicFolderCommand.Execute(null);
            Assert.False(folder.DynamicFolderIsReloading);
            for (int i = 0; i < 100 && ((RoyalDynamicFolder)folder.Model).IsLoading; i++)
                Thread.Sleep(100);
            Assert.False(((RoyalDynamicFolder)folder.Model).IsLoading);
        }

        [Fact]
        public void FolderWithAManagementEndpointShowsTheFailedSend()
        {
            List<AlertArguments> alerts = app.ClearedAlerts();
            DocNavigationViewModel folder = Item(OpenDocument("ManagedDoc"), "Managed");
            Reload(folder);
            Assert.Equal(Intl.DynamicFolder_UnableLoad, WaitForAlert(alerts, Intl.Main_Error).Message);
            Assert.False(((RoyalDynamicFolder)folder.Model).IsLoading);
        }

        [Fact]
        public void InvalidInterpreterAlertLeavesTheFolderReadyToReloadAgain()
        {
            DocNavigationViewModel folder = Item(OpenDocument("PythonDoc"), "Python");
            for (int tap = 0; tap < 2; tap++)
            {
                List<AlertArguments> alerts = app.ClearedAlerts();
                folder.ReloadDynamicFolderCommand.Execute(null);
                WaitForAlert(alerts, Intl.Main_Error).SetResult(true);
                for (int i = 0; i < 100 && folder.DynamicFolderIsReloading; i++)
                    Thread.Sleep(100);
                Assert.False(folder.DynamicFolderIsReloading);
            }
        }

        [Fact]
        public void SavedStoreEntryEndsInTheStoreErrorAtTheStart()
        {
            string dataFolder = Path.Combine(app.DataFolder, "store-start");
            string document = Path.Combine(dataFolder, "StoreEndpointDoc.json");
            string settingsFile = Path.Combine(dataFolder, "files", "Settings.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(settingsFile));
            Guid endpoint = Guid.NewGuid();
            File.WriteAllText(document, "{ \"Name\": \"StoreEndpointDoc\", \"Objects\": [ { \"Type\": \"DraroTec\", \"ExternalName\": \"" + endpoint + "\", \"Name\": \"Endpoint\", \"ComputerName\": \"127.0.0.1\", \"Port\": 1 } ] }");
            var saved = Resolver.Resolve<SettingsProviderBase>();
            var data = new SettingsData { ReleaseNotesShown = saved.UserData.ReleaseNotesShown };
            data.ProviderEntries.Add(new FileProviderEntry { Guid = Guid.NewGuid().ToString(), Name = "StoreEndpointDoc", Path = document });
            data.ProviderEntries.Add(new DocumentStoreProviderEntry { DocumentProviderId = endpoint, Guid = Guid.NewGuid().ToString(), Name = "Stored" });
            File.WriteAllText(settingsFile, saved.XmlSerialize(data));

            // A start of its own: the host example runs MainActivity on that data and prints the activity's alerts.
            var start = new ProcessStartInfo("dotnet", "AndroidHost.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true };
            start.Environment["MELTENEX_DATA"] = dataFolder;
            using (Process host = Process.Start(start))
            {
                string output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                Assert.Equal(0, host.ExitCode);
                Assert.Contains("alert: \"" + RoyalMobileResource.DocumentStoreToastTitle + "\"", output);
            }
            Assert.DoesNotContain("DocumentStoreProviderEntry", File.ReadAllText(settingsFile));
        }
    }
}
