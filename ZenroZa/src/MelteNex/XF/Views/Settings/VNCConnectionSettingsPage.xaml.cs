/*
 * Settings page whose XAML is compiled at build time; when popped, it saves settings through its
 * bound view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VNCConnectionSettingsPage : ContentPage, IPagePopped
    {
        public VNCConnectionSettingsPage()
        {
            InitializeComponent();
        }

        public void OnPagePopped()
        {
            // BindingContext must hold a VNCConnectionSettingsViewModel by the time the page is
            // popped, or this cast throws.
            var vm = (ViewModels.Settings.VNCConnectionSettingsViewModel)BindingContext;
            vm.SaveSettings(true);
        }
    }
}
