using System.Threading.Tasks;
using MelteNex.XF.Resources;

namespace MelteNex.XF.Core.Dialogs
{
    public class DialogService
    {
        public static Task<bool> ConfirmAsync(string title, string message) => ConfirmDialogService.ShowAsync(title, message, Strings.OK, Strings.Cancel);

        public Task<bool> DisplayConfirmationAsync(string title, string message, string accept, string cancel) => ConfirmDialogService.ShowAsync(title, message, accept, cancel);

        public void ShowError(string title, string message, object options) => AlertDialogService.Show(title, message, Strings.OK);
    }
}
