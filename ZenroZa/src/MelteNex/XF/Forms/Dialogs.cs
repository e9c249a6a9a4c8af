using System.Threading.Tasks;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views.Popups;
using Rg.Plugins.Popup.Services;

namespace MelteNex.XF.Forms
{
    public class Dialogs
    {
        public static Dialogs Instance { get; } = new Dialogs();

        /// <summary>
        /// Asks for a desktop size in a popup; gives (-1, -1) when the user cancels.
        /// </summary>
        public async Task<(int width, int height)> PromptDesktopSizeAsync(string title, int width, int height)
        {
            var viewModel = new ReadSizeViewModel(title, null, width, height);
            var page = new PopupPage(new ReadSizeView { BindingContext = viewModel }, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            var size = await viewModel.GetValue();
            await PopupNavigation.Instance.RemovePageAsync(page);
            return size;
        }
    }
}
