using MelteNex.XF.Interfaces;
using Xamarin.Forms;

namespace MelteNex.XF.Android
{
    /// <summary>
    /// Enables or disables the native menu item shown for a toolbar item.
    /// </summary>
    public class ToolbarItemManager : IToolbarItemManager
    {
        public void SetEnabled(ToolbarItem button, bool enabled)
        {
            ViewUtils.FindMenuItem(button)?.SetEnabled(enabled);
        }
    }
}
