using MelteNex.XF.Settings;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.ViewModels
{
    public partial class SearchViewModel
    {
        public SearchViewModel()
        {
            _settingsProvider = Resolver.Resolve<SettingsProviderBase>();
            _lastSearched = string.Empty;
            DoSearchCommand = new Command(DoSearch);
            ItemTappedCommand = new Command<DocNavigationViewModel>(ItemTapped);
            OpenSettingsCommand = new Command<DocNavigationViewModel>(async item => await ItemTapped(item.Model));
        }
    }
}
