/*
 * Grid subclass that adds no members; its constructor only calls the base Grid constructor.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class AutoSizeGrid : Grid
    {
        public AutoSizeGrid() : base()
        {
        }
    }
}
