using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Content;
using Android.Widget;
using MelteNex.XF;
using MelteNex.XF.Android;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Views.Controls;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XLabs.Ioc;
using Xunit;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using CellRenderer = Xamarin.Forms.Platform.Android.CellRenderer;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class PropertiesTests
    {
        readonly AppFixture app;

        public PropertiesTests(AppFixture app)
        {
            this.app = app;
        }

        static string Json(string name) =>
            "{ \"Name\": \"" + name + "\", \"Objects\": [" +
            "{ \"Type\": \"Credential\", \"Name\": \"Admin\", \"ExternalName\": \"cred\", \"Username\": \"CORP\\\\admin\", \"Password\": \"s3cret\" }," +
            "{ \"Type\": \"Folder\", \"Name\": \"Servers\", \"Objects\": [" +
            "  { \"Type\": \"RemoteDesktopConnection\", \"Name\": \"DC01\", \"ComputerName\": \"dc01.example\", \"CredentialID\": \"cred\" } ] } ] }";

        string WriteFile(string folder, string name, byte[] content)
        {
            string dir = Path.Combine(app.DataFolder, folder);
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, content);
            return path;
        }

        DallaRex OpenWith(string path)
        {
            app.OpenWith(path);
            return Resolver.Resolve<RoyalStore>().DallaRexs.Single(d => d.FileName == path);
        }

        static RootNavigationViewModel DocumentList() => (RootNavigationViewModel)((NavigationPage)App.CurrentMasterDetailPage.Flyout).RootPage.BindingContext;

        static T WaitFor<T>(Func<T> find) where T : class
        {
            for (int i = 0; i < 50; i++)
            {
                T found = find();
                if (found != null)
                    return found;
                Thread.Sleep(100);
            }
            throw new TimeoutException(typeof(T).Name);
        }

        static Page Top => ((NavigationPage)App.CurrentMasterDetailPage.Detail).CurrentPage;

        static DocNavigationViewModel Tap(DocNavigationViewModel list, string name)
        {
            list.ItemTappedCommand.Execute(list.Children.Single(c => c.Model.Name == name));
            return WaitFor(() => Top.BindingContext is DocNavigationViewModel shown && shown.Model.Name == name ? shown : null);
        }

        PropertiesPage OpenDC01(string docName)
        {
            DallaRex doc = OpenWith(WriteFile(docName, docName + ".json", Encoding.UTF8.GetBytes(Json(docName))));
            DocNavigationViewModel servers = Tap(Tap(DocumentList(), doc.Name), "Servers");
            servers.ItemTappedCommand.Execute(servers.Children.Single(c => c.Model.Name == "DC01"));
            return WaitFor(() => Top is PropertiesPage page && ((PropertiesViewModel)page.BindingContext).Model.Name == "DC01" ? page : null);
        }

        static List<Cell> Cells(PropertiesPage page) => page.FindByName<PropertiesTableView>("Table").Root.SelectMany(section => section).ToList();

        AView Render(Cell cell, out CellRenderer renderer)
        {
            renderer = Registrar.Registered.GetHandlerForObject<CellRenderer>(cell);
            return renderer.GetCell(cell, null, null, app.Activity);
        }

        static string Clipboard => ((ClipboardManager)Android.App.Application.Context.GetSystemService(Context.ClipboardService)).PrimaryClip.GetItemAt(0).Text;

        [Fact]
        public void CopyingARowPutsItsValueOnTheClipboard()
        {
            List<TextPropertyCell> rows = Cells(OpenDC01("CopyDoc")).OfType<TextPropertyCell>().ToList();
            TextPropertyCell password = rows.Single(r => r.Label == StringResources.Lookup(67177));
            Assert.Equal(password.Text, Render(password, out CellRenderer renderer).FindViewById<TextView>(Resource.Id.text_property_detail).Text);
            MethodInfo copy = renderer.GetType().GetMethod("CopyTextToClipboardAsync", BindingFlags.NonPublic | BindingFlags.Instance);
            copy.Invoke(renderer, new object[] { null });
            Assert.Equal("s3cret", Clipboard);

            TextPropertyCell user = rows.Single(r => r.Label == StringResources.Lookup(67102));
            Render(user, out renderer);
            copy.Invoke(renderer, new object[] { null });
            Assert.Equal("CORP\\admin", Clipboard);
        }

        [Fact]
        public void TappingACategoryRowPushesThatCategorysPage()
        {
            PropertiesPage page = OpenDC01("CategoryDoc");
            PropertySectionCell category = Cells(page).OfType<PropertySectionCell>().First();
            ((ITableViewController)page.FindByName<PropertiesTableView>("Table")).Model.RowSelected(category);
            var shown = WaitFor(() => Top != page ? Top as PropertiesPage : null);
            Assert.Equal(category.Text, ((PropertiesViewModel)shown.BindingContext).Category);

            page.Navigation.PopAsync(false);
            WaitFor(() => Top == page ? page : null);
            ((ITableViewController)page.FindByName<PropertiesTableView>("Table")).Model.RowSelected(Cells(page).OfType<PropertySectionCell>().Last());
            var all = (PropertiesViewModel)WaitFor(() => Top != page ? Top as PropertiesPage : null).BindingContext;
            Assert.True(all.Properties.Count > 1);
        }

        static PasswordFormViewModel PasswordPopup() => PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext as PasswordFormViewModel;

        DallaRex OpenProtected(string folder, string password)
        {
            byte[] content = new RoyalSecurityInterface().GetSecureContainerContent(new SecureContainerConfiguration
            {
                Password = password,
                ContainerItems = new List<SecureContainerItem> { new SecureContainerItem { ItemType = SecureContainerItemTypes.ConfigurationFile, ItemContent = Encoding.UTF8.GetBytes(Json("Remembered")) } }
            });
            DallaRex doc = OpenWith(WriteFile(folder, "Remembered.rtsz", content));
            DocumentList().ItemTappedCommand.Execute(DocumentList().Children.Single(c => c.Model == doc));
            return doc;
        }

        [Fact]
        public void ARememberedPasswordOpensTheDocumentWithoutThePopup()
        {
            OpenProtected("first", "pw");
            PasswordFormViewModel popup = WaitFor(PasswordPopup);
            popup.Password = "pw";
            popup.RememberPassword = true;
            popup.OKCommand.Execute(null);
            Assert.Contains("Remembered\tpw", File.ReadAllText(Path.Combine(app.FilesFolder, "Settings.xml")));

            DallaRex again = OpenProtected("again", "pw");
            WaitFor(() => again.GetChildren(true).Any() ? again : null);
            Assert.Null(PasswordPopup());

            DallaRex changed = OpenProtected("changed", "new");
            PasswordFormViewModel asked = WaitFor(PasswordPopup);
            Assert.Empty(changed.GetChildren(true));
            asked.CancelCommand.Execute(null);
        }

        [Fact]
        public void DocumentListCellRendererFillsItsViews()
        {
            DallaRex doc = OpenWith(WriteFile("ListDoc", "ListDoc.json", Encoding.UTF8.GetBytes(Json("ListDoc"))));
            var listView = ((NavigationPage)App.CurrentMasterDetailPage.Flyout).RootPage.FindByName<Xamarin.Forms.ListView>("listView");
            var cell = (DocNavigationCell)listView.ItemTemplate.CreateContent();
            cell.BindingContext = DocumentList().Children.Single(c => c.Model == doc);

            var view = (AViewGroup)Render(cell, out _);
            Assert.Equal(doc.Name, view.FindViewById<TextView>(Resource.Id.text).Text);
            Assert.NotNull(view.FindViewById<ImageView>(Resource.Id.image));
            Assert.IsType<ImageView>(view.GetChildAt(2));
        }

        [Fact]
        public void PropertiesHeaderCellRendererFillsItsViews()
        {
            Cell header = Cells(OpenDC01("HeaderDoc")).OfType<PropertyH1Cell>().Single();
            AView view = Xamarin.Forms.Platform.Android.CellFactory.GetCell(header, null, null, app.Activity, null);
            Assert.Equal("DC01", view.FindViewById<TextView>(Resource.Id.property_h1_label).Text);
            Assert.NotNull(view.FindViewById<ImageView>(Resource.Id.property_h1_icon).Drawable);
        }
    }
}
