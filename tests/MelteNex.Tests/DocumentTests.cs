using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.Helpers;
using MelteNex.XF.Services;
using MelteNex.XF.ViewModels.Store;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Popups;
using QuasaVan;
using QuasaVan.Document;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class DocumentTests
    {
        readonly AppFixture app;

        public DocumentTests(AppFixture app)
        {
            this.app = app;
        }

        static RoyalStore Store => Resolver.Resolve<RoyalStore>();

        static string Json(string name, string credential = "Admin") =>
            "{ \"Name\": \"" + name + "\", \"Objects\": [" +
            "{ \"Type\": \"Credential\", \"Name\": \"" + credential + "\", \"ExternalName\": \"cred\", \"Username\": \"CORP\\\\admin\", \"Password\": \"s3cret\"," +
            "  \"CustomProperties\": [ { \"Type\": \"Protected\", \"Name\": \"PIN\", \"Value\": \"1234\" } ] }," +
            "{ \"Type\": \"Folder\", \"Name\": \"Servers\", \"Objects\": [" +
            "  { \"Type\": \"RemoteDesktopConnection\", \"Name\": \"DC01\", \"ComputerName\": \"dc01.example\", \"CredentialID\": \"cred\", \"Description\": \"Domain controller\" } ] }," +
            "{ \"Type\": \"DynamicFolder\", \"Name\": \"Dyn\", \"ScriptInterpreter\": \"server\", \"Script\": \"{ \\\"Objects\\\": [] }\"," +
            "  \"CustomProperties\": [ { \"Type\": \"Text\", \"Name\": \"Owner\", \"Value\": \"ops\" }, { \"Type\": \"YesNo\", \"Name\": \"Prod\", \"Value\": \"True\" } ] } ] }";

        string WriteFile(string name, byte[] content)
        {
            string path = Path.Combine(app.DataFolder, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        static DallaRex Document(string name) => Store.DallaRexs.FirstOrDefault(d => d.Name == name);

        static T Find<T>(RoyalFolder folder, string name) where T : RoyalBase =>
            folder.GetChildren(true).OfType<T>().First(o => o.Name == name);

        static RootNavigationViewModel DocumentList()
        {
            var flyout = (NavigationPage)App.CurrentMasterDetailPage.Flyout;
            return (RootNavigationViewModel)flyout.RootPage.BindingContext;
        }

        static PasswordFormViewModel WaitForPasswordPopup()
        {
            for (int i = 0; i < 50; i++)
            {
                if (PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext is PasswordFormViewModel viewModel)
                    return viewModel;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no password popup");
        }

        [Fact]
        public void OpensADocumentFileHandedInByPath()
        {
            string path = WriteFile("path-doc.json", Encoding.UTF8.GetBytes(Json("PathDoc")));
            app.OpenWith(path);
            Assert.Equal(path, App.locationArg);
            DallaRex doc = Document("PathDoc");
            Assert.NotNull(doc);
            Assert.Equal(path, doc.FileName);
            Assert.Equal("s3cret", Find<RoyalCredential>(doc, "Admin").Password);
            Assert.Contains(DocumentList().Children, c => c.Model == doc);
        }

        [Fact]
        public void StartPageOpenDocumentPicksAFileThroughTheChooser()
        {
            string path = WriteFile("picked-doc.json", Encoding.UTF8.GetBytes(Json("PickedDoc")));
            new StartViewModel().OpenDocumentCommand.Execute(null);
            app.Activity.DispatchActivityResult(10001, Result.Ok, new Intent { Data = Android.Net.Uri.Parse(new Uri(path).AbsoluteUri) });
            DallaRex doc = Document("PickedDoc");
            Assert.NotNull(doc);
            Assert.Equal("dc01.example", Find<RoyalConnection>(doc, "DC01").URI);
            Assert.Contains(DocumentList().Children, c => c.Model == doc);
        }

        [Fact]
        public void CancelledChooserOpensNothing()
        {
            int count = Store.DallaRexs.Count;
            new StartViewModel().OpenDocumentCommand.Execute(null);
            app.Activity.DispatchActivityResult(10001, Result.Canceled, null);
            Assert.Equal(count, Store.DallaRexs.Count);
        }

        static byte[] SecureContainer(string json, string password) =>
            new RoyalSecurityInterface().GetSecureContainerContent(new SecureContainerConfiguration
            {
                Password = password,
                ContainerItems = new List<SecureContainerItem> { new SecureContainerItem { ItemType = SecureContainerItemTypes.ConfigurationFile, ItemContent = Encoding.UTF8.GetBytes(json) } }
            });

        [Fact]
        public void ProtectedDocumentOpensOnlyWithTheRightPassword()
        {
            string path = WriteFile("Locked.rtsz", SecureContainer(Json("LockedDoc", "Vault"), "pw"));
            app.OpenWith(path);
            DallaRex doc = Document("Locked");
            Assert.NotNull(doc);
            Assert.Empty(doc.GetChildren(true));

            RootNavigationViewModel list = DocumentList();
            DocNavigationViewModel item = list.Children.Single(c => c.Model == doc);
            list.ItemTappedCommand.Execute(item);
            PasswordFormViewModel popup = WaitForPasswordPopup();
            popup.Password = "wrong";
            popup.OKCommand.Execute(null);
            Assert.Empty(doc.GetChildren(true));
            Assert.Contains(PopupNavigation.Instance.PopupStack, p => p.BindingContext == popup);

            popup.Password = "pw";
            popup.OKCommand.Execute(null);
            RoyalCredential credential = Find<RoyalCredential>(doc, "Vault");
            Assert.Equal("s3cret", credential.Password);
            Assert.NotEqual("s3cret", credential.Password_AlreadyEncrypted);
            Assert.Equal("1234", credential.CustomPropertiesList.Single(p => p.Name == "PIN").DecodedValue);
            PropertyDataItem row = Resolver.Resolve<PropertyDataService>().CreateAllCategories(credential).SelectMany(r => r).Single(r => r.ClipboardText == "s3cret");
            Assert.NotEqual("s3cret", row.DataText);
            Assert.True(doc.VerifyPassword("pw"));
            Assert.False(doc.VerifyPassword("wrong"));
        }

        [Fact]
        public void ImportsIntoAFolderAndAsANewDocument()
        {
            DallaRex target = new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(Json("ImportTarget")), null)
                .ImportAsNewDocument(Store, "import-target.json").ImportedDocument;
            Assert.True(target.IsDynamic);
            target.Password = "docpw";
            target.ReEncryptPasswords();
            RoyalFolder servers = Find<RoyalFolder>(target, "Servers");

            QuasaVanDocument prepared = QuasaVanDocumentImporter.DeserializeAndPrepareForImport(Json("Extra", "Imported"), target);
            QuasaVanDocumentImportResult result = new QuasaVanDocumentImporter(prepared, null).Import(servers);
            Assert.Empty(result.IgnoredExceptions);
            RoyalCredential imported = Find<RoyalCredential>(servers, "Imported");
            Assert.Same(servers, imported.Parent);
            Assert.Equal("s3cret", imported.Password);
            Assert.Equal("s3cret", RoyalBase.Decrypt(target.SecurityInterface, "docpw", imported.Password_AlreadyEncrypted));
            RoyalFolder nested = servers.GetChildren().OfType<RoyalFolder>().Single(f => f.Name == "Servers");
            Assert.Equal(imported.ID, Find<RoyalConnection>(nested, "DC01").CredentialID);
        }

        [Fact]
        public void ExportsADynamicFolderAndImportsItBack()
        {
            DallaRex doc = new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(Json("ExportSource")), null)
                .ImportAsNewDocument(Store, null).ImportedDocument;
            RoyalDynamicFolder folder = Find<RoyalDynamicFolder>(doc, "Dyn");
            string path = Path.Combine(app.DataFolder, "dyn." + QuasaVanDynamicFolderExporter.FILE_EXTENSION);
            File.WriteAllText(path, new QuasaVanDynamicFolderExporter(folder) { Indented = true, IncludeCustomProperties = true, AnonymizeCustomProperties = true }.Export());

            DallaRex back = new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(File.ReadAllText(path)), null)
                .ImportAsNewDocument(Store, path).ImportedDocument;
            RoyalDynamicFolder copy = Find<RoyalDynamicFolder>(back, "Dyn");
            Assert.Equal("server", copy.ScriptInterpreter);
            Assert.Equal(folder.ScriptContent, copy.ScriptContent);
            // Anonymizing blanks the text value and keeps the yes/no value.
            Assert.Equal(new[] { "Owner=", "Prod=True" }, copy.CustomPropertiesList.Select(p => p.Name + "=" + p.EncodedValue));
        }

        [Fact]
        public void ReplacesVariablesOfAConnectionAndCredential()
        {
            DallaRex doc = new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(Json("VarDoc")), null)
                .ImportAsNewDocument(Store, null).ImportedDocument;
            RoyalConnection dc = Find<RoyalConnection>(doc, "DC01");
            var credential = new CredentialInfo(Find<RoyalCredential>(doc, "Admin"));
            var replacer = Resolver.Resolve<VariableReplacer>();
            Assert.Equal("CORP admin s3cret CORP\\admin Domain controller",
                replacer.Replace("$Domain$ $StrippedUsername$ $Password$ $Username$ $Description$", dc, credential, false));
            Assert.Equal("u=CORP%5Cadmin", replacer.Replace("u=$Username$", dc, credential, true));
            Assert.Equal("x  y", replacer.Replace("x $Notes$ y", dc, credential, false));
            var settings = Resolver.Resolve<SettingsProviderBase>().UserData;
            settings.RDPDesktopWidth = 1280;
            settings.RDPDesktopHeight = 800;
            Assert.Equal("host=dc01.example gw= size=1280x800", replacer.GetResolvedTemplate("host=$URI$ gw=$RDGATEWAYHOSTNAME$ size=$DESKTOPWIDTH$x$DESKTOPHEIGHT$", dc, credential, null));
        }
    }
}
