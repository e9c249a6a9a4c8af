/*
 * Declares three ways to show toolbar items, differing only in what they are placed against, each
 * taking a tint color and width.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MelteNex.XF.Interfaces
{
    /// <summary>
    /// INtended use: to show ToolbarButton in column shaped DropdownButton
    /// </summary>
    public interface IShowActions
    {
        void DisplayToolbarItems(IEnumerable<ToolbarItem> toolbarItems, ToolbarItem button, Color menuitemTintColor, int width);
        void DisplayToolbarItems(IEnumerable<ToolbarItem> toolbarItems, VisualElement anchor, Color menuitemTintColor, int width);
        /// <summary>
        /// This overload takes a Point, so placement comes from coordinates rather than from a
        /// button or visual element.
        /// </summary>
        void DisplayToolbarItems(IEnumerable<ToolbarItem> toolbarItems, Point position, Color menuitemTintColor, int width);
    }
}
