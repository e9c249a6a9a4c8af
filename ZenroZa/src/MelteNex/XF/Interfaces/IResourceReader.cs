namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// Plattform interface: To read app ressources
    /// </summary>
    public interface IResourceReader
    {
        /// <summary>
        /// Returns the resource as text, so binary resources do not fit this call.
        /// </summary>
        string ReadResource(string resourceName);
        string GetBaseUrl();
        string GetBaseUrl(string folderName);
    }
}
