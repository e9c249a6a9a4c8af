/*
 * Subclasses the Xamarin.Forms entry cell without adding behaviour, so it acts like the base cell.
 */
namespace MelteNex.XF.Views.Cells
{
    public class EntryCell : Xamarin.Forms.EntryCell
    {
        /// <summary>
        /// The empty body leaves all setup to the parameterless base constructor.
        /// </summary>
        public EntryCell()
        {
        }
    }
}
