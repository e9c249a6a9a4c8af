using System;
using System.IO;
using System.Threading.Tasks;
using ValviRex.Security.HaveIBeenPwned;
using MelteNex.XF.Settings;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.Helpers
{
    /// <summary>
    /// Saves launch files into the app's cache folder and hands them to the system to open.
    /// </summary>
    public class AppLauncher : LauncherBase
    {
        public AppLauncher(SettingsProviderBase settings, VariableReplacer replacer, HaveIBeenPwnedClient hibpClient) : base(settings, replacer, hibpClient)
        {
        }

        public override async Task<string> SaveFile(string content, string filename)
        {
            string path = Path.Combine(FileSystem.CacheDirectory, filename);
            await File.WriteAllTextAsync(path, content);
            return path;
        }

        public override async Task<bool> LaunchFile(string filename, string mimetype, ToolbarItem anchorButton)
        {
            Uri file = new Uri(Path.GetFullPath(filename));
            if (!await Launcher.CanOpenAsync(file))
                return false;

            await Launcher.OpenAsync(file);
            return true;
        }
    }
}
