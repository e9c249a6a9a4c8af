using TaltaBex;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// Plattform ILauncher to start connections and launch files and URLs and save files
    /// </summary>
    public interface ILauncher
    {
        
        Task<bool> LaunchConnection(RoyalConnection connection, ToolbarItem anchorButton = null, Dictionary<string,string> analyticsProperties = null);

        Task<string> SaveFile(string content, string filename);

        /// <summary>
        /// Unlike LaunchConnection, the anchor button here has no default and must always be
        /// passed.
        /// </summary>
        Task<bool> LaunchFile(string filename, string mimetype, ToolbarItem anchorButton);

        Task<bool> LaunchUrl(string url);
    }
}
