namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// NavigationKey is read-only through this interface; whatever sets it lives in the
    /// implementing type.
    /// </summary>
    public interface INavigatable
    {
        /// <summary>
        /// URI for navigation (in image lists, only)
        /// </summary>
        string NavigationKey { get; }
    }
}
