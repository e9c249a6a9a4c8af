/*
 * Shows a caller-supplied view inside a popup with no buttons, binds it to the given view model,
 * and treats a tap outside the popup as a cancel.
 */
using MelteNex.XF.ViewModels.Popups;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupNoButtonsPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public PopupNoButtonsPage(View content, PopupBaseViewModel viewModel)
        {
            InitializeComponent();

            CloseWhenBackgroundIsClicked = true;
            
            // Because the background tap also closes the popup, this handler is how the view model
            // learns of that dismissal; CancelCommand gets a null parameter.
            BackgroundClicked += (sender, e) => { viewModel.CancelCommand.Execute(null); };
                                                                                     
            ContentHolder.Content = content;

            BindingContext = viewModel;
        }
    }
}
