using Xamarin.Essentials;

namespace CytaTro.UpdateHandling
{
    /// <summary>
    /// Folders of the running platform; a folder written with environment variables is expanded where it is used.
    /// </summary>
    public static class FilesystemPath
    {
        public static readonly string DownloadsFolderWindows = FileSystem.CacheDirectory;

        public const string DraroTecCachingPath = @"%ProgramData%\DraroTec";
    }
}
