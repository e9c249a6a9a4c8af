using System.Threading.Tasks;
using MelteNex.XF.Models;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views.Popups;
using Rg.Plugins.Popup.Services;

namespace MelteNex.XF.Helpers
{
    /// <summary>
    /// Asks how a connection's password is handed over; Cancelled when the user closes the pop-up.
    /// </summary>
    public static class PasswordOptionsDialog
    {
        public static async Task<CopyPasswordOptions> DisplayPassphraseOptions(CopyPasswordOptions options)
        {
            var viewModel = new TwoQuestionsViewModel
            {
                Title = MelteNex.XF.Resources.Strings.CopyPasswordOptionsPopup_Title,
                Text = MelteNex.XF.Resources.Strings.CopyPasswordOptionsPopup_Text,
                Question1 = MelteNex.XF.Resources.Strings.CopyPasswordOptionsPopup_Question1,
                Question2 = MelteNex.XF.Resources.Strings.CopyPasswordOptionsPopup_Question2,
                Answer1 = options.HasFlag(CopyPasswordOptions.CopyPassword),
                Answer2 = options.HasFlag(CopyPasswordOptions.DontShowPopup)
            };
            var page = new PopupPage(new TwoQuestionsView { BindingContext = viewModel }, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            bool ok = await viewModel.GetValues();
            await PopupNavigation.Instance.RemovePageAsync(page);
            if (!ok)
                return CopyPasswordOptions.Cancelled;
            return (viewModel.Answer1 ? CopyPasswordOptions.CopyPassword : CopyPasswordOptions.None) | (viewModel.Answer2 ? CopyPasswordOptions.DontShowPopup : CopyPasswordOptions.None);
        }
    }
}
