/*
 * Declares one read-only Xamarin.Forms color for grouped table view backgrounds.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    public interface INativeColor
    {
        Xamarin.Forms.Color GroupTableViewBackgroundColor { get; }
    }
}
