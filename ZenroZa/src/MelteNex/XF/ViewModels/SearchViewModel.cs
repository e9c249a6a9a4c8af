/*
 * Backs a search screen: each change to the search text starts a background search over the
 * store's non-application documents and their descendants, and publishes the matches as navigation
 * view models in Results. A newer search cancels the token of the queued one, and a shared lock
 * runs searches one at a time against the text that is current when the lock is taken. The last
 * searched text is remembered, so repeats are skipped and a text extending the previous one only
 * filters the existing results. The search text also round-trips through a navigation key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CytaTro.Utils;
using TaltaBex;
using MelteNex.XF.Commands;
using MelteNex.XF.Extensions;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using XLabs.Ioc;

namespace MelteNex.XF.ViewModels

{
    public partial class SearchViewModel : ViewModel, INavigatable
    {
        #region Attributes

        private List<DocNavigationViewModel> results;
        private String searchText;
        private DocNavigationViewModel selectedItem;
        private ICommand doSearchCommand;
        private ICommand itemTappedCommand;
        private ICommand openSettingsCommand;
        private SettingsProviderBase _settingsProvider;
        /// <summary>
        /// Token source of the most recently queued search; it is replaced on each text change and
        /// cleared once a search publishes its results.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Text whose matches are currently in Results; it drives the repeat check and the
        /// prefix-narrowing shortcut.
        /// </summary>
        private String _lastSearched;
        /// <summary>
        /// Serializes searches so that Results and _lastSearched are updated by one search at a
        /// time.
        /// </summary>
        private readonly object _searchLock = new object();

        #endregion


        #region Properties

        public virtual List<DocNavigationViewModel> Results
        {
            get => results;
            set => SetProperty(ref results, value);
        }

        public virtual String SearchText
        {
            get => searchText;
            set
            {
                if (value == searchText) return;
                searchText = value;
                NotifyPropertyChanged();
                // The search runs off the calling thread, so the setter returns before Results
                // changes.
                Task.Run(DoSearch);
            }
        }

        public DocNavigationViewModel SelectedItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value);
        }

        public ICommand DoSearchCommand { get => doSearchCommand; protected set => doSearchCommand = value; }
        public ICommand ItemTappedCommand { get => itemTappedCommand; protected set => itemTappedCommand = value; }

        public ICommand OpenSettingsCommand
        {
            get => openSettingsCommand;
            private set => openSettingsCommand = value;
        }

        public String NavigationKey => "search?searchText=" + ResolveRelevantParams();

        #endregion


        #region Constructors

        /// <summary>
        /// Setting SearchText here starts an initial background search for the given string.
        /// </summary>
        public SearchViewModel(string searchString) : this()
        {
            SearchText = searchString;
        }

        #endregion

        #region Methods

        private void DoSearch()
        {
            #region Cancellation

            // Cancelling only stops a queued Do that has not started yet; a search already inside
            // the lock runs to completion.
            if (_cancellationTokenSource != null)
            {
                try
                {
                    _cancellationTokenSource.Cancel();
                }
                catch
                {
                }
            }

            var cancellationTokenSource = new CancellationTokenSource();
            _cancellationTokenSource = cancellationTokenSource;
            Task.Run(Do, cancellationTokenSource.Token);

            #endregion
        }

        private void Do()
        {
            lock (_searchLock)
            {
                // SearchText is read when the lock is taken, so a queued search uses the latest
                // text rather than the text that triggered it.
                Search(SearchText);
            }
        }

        private void Search(string searchString)
        {
            // Repeating the text that produced the current Results does nothing.
            if (searchString == _lastSearched) return;

            if (searchString.Length == 0)
            {
                _cancellationTokenSource = null;
                Results = new List<DocNavigationViewModel>();
                _lastSearched = searchString;
                return;
            }
            
            // Example: after a search for 'ab', typing 'abc' filters the existing 'ab' results
            // instead of rescanning the store, because under the plain substring match every name
            // containing 'abc' also contains 'ab'.
            if (_lastSearched.Length > 0 && searchString.StartsWith(_lastSearched))
            {
                var result = new List<DocNavigationViewModel>();
                foreach (var docNavigationViewModel in Results)
                    if (Helper(docNavigationViewModel.Model, searchString)) result.Add(docNavigationViewModel);

                _cancellationTokenSource = null;
                Results = result;
                _lastSearched = searchString;
                
                return;
            }

            var results = new List<RoyalBase>();
            var allDallaRexs = Resolver.Resolve<RoyalStore>().DallaRexs;
            var relevantDallaRexs = allDallaRexs.Where(a => !a.IsApplicationDocument);
            foreach (DallaRex dallaRex in relevantDallaRexs)
            {
                if (Helper(dallaRex, searchString)) results.Add(dallaRex);
                // Children are tested on their own, so a matching child is added even when its
                // parent does not match.
                results.AddRange(dallaRex.GetChildren(true).Where(a => Helper(a, searchString)));
            }

            _cancellationTokenSource = null;
            
            Results = results.Select(a => new DocNavigationViewModel(a)).ToList();
            _lastSearched = searchString;
        }

        bool Helper(RoyalBase royalbase, string searchstring)
        {
            // Fuzzy matching applies when the fuzzy option holds its default setting; otherwise
            // the test is a case-insensitive substring check, so 'Srv' matches 'my srv01'.
            if (_settingsProvider.IsDefaultSetting(SettingsProviderBase.SettingsKeys.OPTION_SEARCH_FUZZY)) return royalbase.Name.ContainsFuzzy(searchstring);
            return royalbase.Name.ToLowerInvariant().Contains(searchstring.ToLowerInvariant());
        }

        private async void ItemTapped(DocNavigationViewModel tappedItem)
        {
            await XLabs.Ioc.Resolver.Resolve<NavigationViewModel>().DisplayRoyalBaseDetails(tappedItem.Model);
        }

        /// <summary>
        /// Shows the properties popup and passes false only when the item is a folder.
        /// </summary>
        private async Task ItemTapped(RoyalBase royalBase)
        {
            await new PropertiesViewModel(royalBase, null).DisplayPopup(!(royalBase is RoyalFolder));
        }

        private string ResolveRelevantParams()
        {
            // Each '?' in the text becomes the navigator's separator, so the only '?' left in the
            // key is the one before searchText.
            return SearchText.Replace("?", RoyalNavigator.PARAMSEPARATOR);
        }

        public static bool TryParseParams(string navigationKey, out string searchText)
        {
            // Reverses the NavigationKey encoding by removing the '?searchText=' marker and
            // turning separators back into '?'. No input is rejected, so the method always returns
            // true.
            searchText = navigationKey.Replace("?searchText=", string.Empty).Replace(RoyalNavigator.PARAMSEPARATOR, "?");
            return true;
        }
        
        #endregion
    }
}
