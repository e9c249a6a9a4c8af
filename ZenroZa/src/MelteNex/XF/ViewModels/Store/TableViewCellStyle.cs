namespace MelteNex.XF.ViewModels.Store
{
    /// <summary>
    /// Enum introduced to specify collection styles (cell styles, main property, H1,.. H3)
    /// </summary>
    public enum TableViewCellStyle
    {
        /// <summary>
        /// Default is 0, so a cell with no style set gets Default.
        /// </summary>
        Default,
        MainProperty,
        H1,
        H2,
        H3,
        Category
    }
}
