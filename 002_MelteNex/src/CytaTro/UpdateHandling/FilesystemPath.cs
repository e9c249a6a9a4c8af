namespace CytaTro.UpdateHandling
{
    /// <summary>
    /// Folders written with environment variables, expanded where they are used.
    /// </summary>
    public static class FilesystemPath
    {
        public const string DownloadsFolderWindows = @"%USERPROFILE%\Downloads";

        public const string DraroTecCachingPath = @"%ProgramData%\DraroTec";
    }
}
