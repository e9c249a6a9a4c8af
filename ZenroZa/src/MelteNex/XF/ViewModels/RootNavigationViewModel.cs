/*
 * Root node of the document navigation tree. Each store document except the application document
 * becomes a child node. The child list is built lazily and rebuilt after Refresh, which runs
 * whenever the user settings raise ProviderEntryChanged. Tapping a child may first ask for its
 * password and cache it, then pushes that child's page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;
using TaltaBex;
using MelteNex.XF.Services;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views;
using RoyalUtils;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.ViewModels
{
    public class RootNavigationViewModel : DocNavigationViewModel
    {
        public override IList<DocNavigationViewModel> Children
        {
            get
            {
                // The list is built on first access and again after Refresh has set Children to
                // null, so changes in the store appear only at those points.
                if (children == null)
                {
                    children =
                        _store.DallaRexs.Where(a => a != _store.ApplicationDocument)
                              .Select(a => new DocNavigationViewModel(a))
                              .ToList();
                }

                return children;
            }
        }

        public override string NavigationKey => nameof(RootNavigationViewModel);

        readonly RoyalStore _store;

        public RootNavigationViewModel()
        {
            _store = Resolver.Resolve<RoyalStore>();
            HasChildren = _store.DallaRexs.Count > 0;
            DisplayName = "Connections";
            OpenFileCommand = new Command(DocumentManager.Open);
            // Refreshes the tree whenever a settings entry changes; the handler is never removed
            // here.
            Resolver.Resolve<SettingsProviderBase>().UserData.ProviderEntryChanged += (sender, e) => Refresh();
        }
        /// <summary>
        /// Reinitializes the list of documents.
        /// </summary>
        public void Refresh()
        {
            HasChildren = _store.DallaRexs.Count > 0;
            Children = null;
        }
        public override async void OnItemTapped(DocNavigationViewModel selectedItem)
        {
            var doc = selectedItem.Model as DallaRex;
            if (DallaRex.TestFilePassword(doc))
            {
                var result = await DocumentManager.VerifyPassword(doc.Name, doc.VerifyPassword);

                // A null result means the prompt gave no password, so the document gets no
                // password and is not opened.
                if (result == null)
                    return;

                // Password and PasswordOld both take the entered value, which is written to the
                // settings cache under the document name only when RememberPassword is set.
                doc.Password = result.Password;
                doc.PasswordOld = result.Password;
                doc.PasswordAllowedForReuse = result.RememberPassword;
                if (result.RememberPassword)
                {
                    var sps = Resolver.Resolve<SettingsProviderBase>();
                    sps.PasswordCache[doc.Name] = result.Password;
                    sps.Write();
                }
            }

            // The application document is never pushed as a page.
            if (doc != _store.ApplicationDocument)
                await Framework.PageNavigation.PushAsync(selectedItem,true);
        }

        internal override async void OpenSettingsAsync()
        {
            // The start view opens only when the opendefaultonstart preference is set and no
            // location argument was given.
            if (Xamarin.Essentials.Preferences.Get("opendefaultonstart", false) && string.IsNullOrEmpty(App.locationArg))
            {
                var si = new StartViewModel();
                await SelectedItem.GotoViewModelParallelAsync(si);
            }
        }
    }
}
