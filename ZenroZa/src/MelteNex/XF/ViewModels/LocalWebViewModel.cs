/*
 * Builds an HTML page from a resource folder derived from the title. It prefers the tablet or
 * phone file, falls back to the other file when the first is missing, and then fills in the theme
 * image and font-size placeholders. The page is rebuilt whenever a RefreshLocalWebView message
 * arrives. Dispose removes that subscription.
 */
using System;
using MelteNex.XF.Interfaces;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels
{
    public class LocalWebViewModel : ViewModel, INavigatable, IDisposable
    {
        private readonly string[] _filenames = { "Base.html", "Info.html" };
        private string _html;
        private readonly string _title;
        private readonly string _baseUrl;
        private bool _isDisposed;

        protected IResourceReader ResourceReader;
        protected string Folder;

        public string Title => _title;

        public string BaseUrl => _baseUrl;

        public string Html
        {
            get => _html;
            private set => SetProperty(ref _html, value);
        }

        public virtual string NavigationKey => Title;

        public LocalWebViewModel(string title)
        {
            _title = title;
            ResourceReader = XLabs.Ioc.Resolver.Resolve<IResourceReader>();
            // Spaces are stripped from the title for the folder name, so a title of "About Us"
            // gives the folder suffix "AboutUs".
            Folder = $"{Enums.Folder.HTML}/{title.Replace(" ", "")}";

            _baseUrl = ResourceReader.GetBaseUrl(Folder);

            Html = GetHtml();

            MessagingCenter.Subscribe<object>(this, MsgTypes.RefreshLocalWebView, (g) => Html = GetHtml());
        }

        protected virtual string GetHtml()
        {
            var index = LayoutIdiom.IsTablet() ? 1 : 0;
            var filename = $"{Folder}/{_filenames[index]}";
            var html = ResourceReader.ReadResource(filename);
            if (html == null)
            {
                // XOR with 1 flips index 0 and 1, so a missing Info.html falls back to Base.html
                // and the other way round.
                index ^= 1;
                filename = $"{Folder}/{_filenames[index]}";
                html = ResourceReader.ReadResource(filename);
            }
            var role = DarkTheme.IsActive() ? Views.Common.Images.LogoLight : Views.Common.Images.LogoDark;

            html = html.Replace("Classes/Base.css", role.File).Replace("__FONTSIZE__", DefaultFontSize.Get());
            return html;
        }


        protected virtual void Dispose(bool disposing)
        {
            // This guard makes a repeated Dispose call do nothing.
            if (_isDisposed) return;
            if (disposing)
                MessagingCenter.Unsubscribe<object>(this, MsgTypes.RefreshLocalWebView);
            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
