using System.Threading.Tasks;
using MelteNex.XF.Services;
using MelteNex.XF.Settings;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.Helpers
{
    public static class CoreMethodsHelper
    {
        /// <summary>
        /// Closes the document, forgets it in the settings and rebuilds the document list.
        /// </summary>
        public static void CloseSelectedDocument(DallaRex document)
        {
            var settings = Resolver.Resolve<SettingsProviderBase>();
            settings.UserData.RemoveProviderEntry(document.ID.ToString());
            settings.Write();
            Device.BeginInvokeOnMainThread(() =>
            {
                var navigation = Framework.CurrentDocNavigation;
                if (navigation != null)
                    Framework.RefreshDocumentTree(navigation);
            });
        }
    }

    public static class RoyalPinManager
    {
        /// <summary>
        /// Asks for the lockdown password of the object's document; true when it was entered
        /// right, which lifts the lockdown.
        /// </summary>
        public static async Task<bool> ShowPinPopup(RoyalBase model)
        {
            var document = model.GetDocument();
            var result = await DocumentManager.VerifyPassword(document.Name, p => document.SecurityInterface.VerifyPassword(document.LockdownPasswordHash, p), tryRemembered: false);
            if (result == null)
                return false;
            document.LockdownPassword = result.Password;
            return true;
        }
    }
}
