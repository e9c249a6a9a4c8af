/*
 * Settings page whose bound view model writes its settings to file once the page is popped.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TerminalConnectionSettingsPage : ContentPage, IPagePopped
    {
        public TerminalConnectionSettingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Requires BindingContext to be a TerminalConnectionSettingsViewModel, otherwise the cast
        /// throws.
        /// </summary>
        public void OnPagePopped()
        {
            ((ViewModels.Settings.TerminalConnectionSettingsViewModel)BindingContext).SaveSettings(writeToFile: true);
        }
    }
}
