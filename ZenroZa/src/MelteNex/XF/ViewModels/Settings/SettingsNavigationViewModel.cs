using MelteNex.XF.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Settings
{
    public class SettingsNavigationViewModel : ViewModel, INavigatable
    {
        /// <summary>
        /// Opens the settings page of the tapped key. When a popup is open, the key reached this
        /// page's command instead of the popup, and it is only logged.
        /// </summary>
        async void SettingSubmenuTapped_clicked(string key)
        {
            var vm = await App.GetOpenPopupPageViewModel();
            if (vm != null)
            {
                TaltaBex.AppLog.Log("Popup didn't catch SettingncSubmenuTapped command: " + key, severity: TaltaBex.RoyalLogEntry.Severities.Error);
            }
            else
            {
                await Services.Navigation.NavigateToKey(key);
            }
        }

        public ICommand SettingSubmenuTapped { get; set; }

        public string NavigationKey => "SettingsNavigationPage";

        public SettingsNavigationViewModel()
        {
            SettingSubmenuTapped = new Command<string>(SettingSubmenuTapped_clicked);
        }
    }
}
