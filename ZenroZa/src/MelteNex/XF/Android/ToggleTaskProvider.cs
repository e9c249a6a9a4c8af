using System.Linq;
using System.Threading.Tasks;
using TaltaBex;
using XLabs.Ioc;

namespace MelteNex.XF.Android
{
    public static class ToggleTaskProvider
    {
        /// <summary>False while an open document hides its passwords under lockdown</summary>
        public static Task<bool> RunAsync()
        {
            var documents = Resolver.Resolve<RoyalStore>().DallaRexs;
            return Task.FromResult(!documents.Any(d => d.IsCurrentlyLockedDown() && d.IsFeatureLockdownConfigured(RoyalExtensions.HidePasswordsLockdown)));
        }
    }
}
