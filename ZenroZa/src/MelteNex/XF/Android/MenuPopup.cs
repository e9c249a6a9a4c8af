using System.Linq;
using Android.Widget;
using Xamarin.Forms;
using AView = Android.Views.View;

namespace MelteNex.XF.Android
{
    /// <summary>
    /// Lists the menu items in a popup at the anchor and runs the command of the one tapped.
    /// </summary>
    public class MenuPopup
    {
        public void Popup(MenuItem[] items, AView anchor, int x)
        {
            var popup = new ListPopupWindow(anchor.Context) { AnchorView = anchor, HorizontalOffset = x };
            popup.SetAdapter(new ArrayAdapter<string>(anchor.Context, global::Android.Resource.Layout.SimpleListItem1, items.Select(i => i.Text).ToArray()));
            popup.ItemClick += (sender, e) =>
            {
                popup.Dismiss();
                items[e.Position].Command?.Execute(items[e.Position].CommandParameter);
            };
            popup.Show();
        }
    }
}
