using System;
using System.Linq;
using MelteNex.XF.Providers.FileProvider;
using MelteNex.XF.Settings;
using TaltaBex;
using XLabs.Ioc;

namespace RoyalUtils
{
    public static class RecentDocuments
    {
        public static void AddRecentDocument(string path)
        {
            SettingsProviderBase settings = Resolver.Resolve<SettingsProviderBase>();
            FileProviderEntry entry = settings.UserData.ProviderEntries.OfType<FileProviderEntry>().FirstOrDefault(e => e.Path == path);
            if (entry != null && Guid.TryParse(entry.Guid, out Guid id) && Resolver.Resolve<RoyalStore>().GetObjectByID(id) is DallaRex)
                return;
            entry = entry ?? new FileProviderEntry { Path = path };
            if (entry.Provider.LoadDocument(entry) == null)
                return;
            settings.UserData.AddProviderEntry(entry);
            settings.Write();
        }
    }
}
