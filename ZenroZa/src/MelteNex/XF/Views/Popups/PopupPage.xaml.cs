/*
 * Shows a caller-supplied view in a popup bound to the given view model, hiding one of two XAML
 * layouts per platform.
 */
using MelteNex.XF.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupPage(View content, ViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
            Content.Content = content;
            // Tapping outside the popup does not close it.
            CloseWhenBackgroundIsClicked = false;

            if (Device.RuntimePlatform == Device.Android)
            {
                // only For Android
                RelativeLayout.IsVisible = false;
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                // Platforms other than Android and iOS keep both layouts visible.
                GridLayout.IsVisible = false;
            }
        }
    }
}
