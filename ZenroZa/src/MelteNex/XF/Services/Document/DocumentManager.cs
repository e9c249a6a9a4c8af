using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels.Popups;
using MelteNex.XF.Views.Popups;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using XLabs.Ioc;

namespace MelteNex.XF.Services
{
    public static class DocumentManager
    {
        public static List<RoyalConnection> ConnectionTemplates => Resolver.Resolve<RoyalStore>().GetObjectList<RoyalConnection>().Where(c => c.IsConnectionTemplate).ToList();

        public static void Open()
        {
            Resolver.Resolve<IFileChooser>().Open();
        }

        public static async Task<PasswordDialogValues> VerifyPassword(string name, Func<string, bool> verifyPassword, bool tryRemembered = true)
        {
            string remembered = tryRemembered ? Resolver.Resolve<SettingsProviderBase>().PasswordCache[name] : null;
            if (remembered != null && verifyPassword(remembered))
                return new PasswordDialogValues { Password = remembered, RememberPassword = true };

            PasswordFormViewModel viewModel = new PasswordFormViewModel(verifyPassword) { Title = name };
            PopupPage page = new PopupPage(new PasswordFormView { BindingContext = viewModel }, viewModel);
            await PopupNavigation.Instance.PushAsync(page);
            PasswordDialogValues result = await viewModel.GetValues();
            await PopupNavigation.Instance.RemovePageAsync(page);
            return result;
        }
    }
}
