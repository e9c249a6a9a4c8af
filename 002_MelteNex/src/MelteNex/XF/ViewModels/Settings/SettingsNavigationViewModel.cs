using MelteNex.XF.Interfaces;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Settings
{
    public class SettingsNavigationViewModel : ViewModel, INavigatable
    {
        /// <summary>
        /// Only logs: when a popup is open, the tapped key reached this page's command instead of
        /// the popup, and nothing else happens.
        /// </summary>
        async void SettingSubmenuTapped_clicked(string key)
        {
            var vm = await App.GetOpenPopupPageViewModel();
            if (vm != null)
            {
                TaltaBex.Utils.WriteExceptionsToLogFile("Popup didn't catch SettingncSubmenuTapped command: " + key);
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
