/*
 * Declares enabling or disabling a given Xamarin.Forms toolbar item.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    public interface IToolbarItemManager
    {
        void SetEnabled(ToolbarItem button, bool enabled);
    }
}
