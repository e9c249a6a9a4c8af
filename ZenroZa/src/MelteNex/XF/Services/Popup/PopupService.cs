using System.Threading.Tasks;
using MelteNex.XF.Helpers.UI;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MelteNex.XF.Services.Popup
{
    /// <summary>
    /// Prompts shown as pop-ups over the current page; each call waits until the user closes it.
    /// </summary>
    public class PopupService
    {
        public static async Task<string> ReadString(string title, string message, string defaultValue, bool answerIsSecure)
        {
            var viewModel = new ReadStringInPopupViewModel(title, message, defaultValue, answerIsSecure);
            var page = new PopupPage(new ReadStringInPopupView { BindingContext = viewModel }, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            string result = await viewModel.GetValue();
            await PopupNavigation.Instance.RemovePageAsync(page);
            return result;
        }

        public static async Task<PasswordDialogValues> ShowPasswordDialog(string title, string message, string placeholder)
        {
            var viewModel = new PasswordFormViewModel(password => true) { Title = title, Text = message, RememberPasswordIsVisible = false };
            var view = new PasswordFormView { BindingContext = viewModel };
            view.FindByName<Entry>("Entry").Placeholder = placeholder;
            var page = new PopupPage(view, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            PasswordDialogValues result = await viewModel.GetValues();
            await PopupNavigation.Instance.RemovePageAsync(page);
            return result;
        }

        public async Task<SelectedCredential> RequestCredential(string title = null, string text = null, string username = null, string password = null)
        {
            var viewModel = new SelectCredentialViewModel { Title = title ?? MelteNex.XF.Resources.Strings.CredentialPopup_PickerTitle, Text = text ?? MelteNex.XF.Resources.Strings.CredentialPopup_Text, Username = username, Password = password };
            var page = new PopupPage(new SelectCredentialView { BindingContext = viewModel }, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            bool ok = await viewModel.GetValues();
            await PopupNavigation.Instance.RemovePageAsync(page);
            return ok ? new SelectedCredential(viewModel.SelectedCredential, viewModel.Username, viewModel.Password) : null;
        }
    }
}
