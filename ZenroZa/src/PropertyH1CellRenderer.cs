/*
 * Renders a PropertyH1Cell as a non-interactive header row with an optional tinted icon and a text
 * label. A recycled view is reused only if its root id matches the H1 layout. Its child views are
 * cached in an IconViewHolder on the view's Tag, so later binds skip the lookups.
 */
using Android.Graphics.Drawables;
using Android.Widget;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using MelteNex.XF.Themes;
using Xamarin.Forms.Xaml;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

[assembly: ExportRenderer(typeof(PropertyH1Cell), typeof(PropertyH1CellRenderer))]

internal class PropertyH1CellRenderer : ViewCellRenderer
{
	protected override AView GetCellCore(Xamarin.Forms.Cell item, AView convertView, ViewGroup parent, global::Android.Content.Context context)
	{
		ViewGroup cellCore = convertView as ViewGroup;
		// A recycled view from a different cell layout has another root id, so a fresh H1 layout
		// is inflated instead.
		if (cellCore == null || cellCore.Id != Resource.Id.property_h1_root)
		{
			cellCore = ViewUtils.InflateView<ViewGroup>(Resource.Layout.property_h1_cell, null);
		}

		IconViewHolder h = cellCore.Tag as IconViewHolder;
		if (h == null)
		{
			cellCore.Tag = h = new IconViewHolder(cellCore);
		}

		// Disabling the root keeps the header from acting as a selectable row.
		cellCore.Enabled = false;
		var h1Cell = (PropertyH1Cell) item;
		if (!string.IsNullOrWhiteSpace(h1Cell.ImagePath))
		{
			// Loads the icon at size 48 and picks the tint resource for the dark or light theme
			// currently active.
			var bitmapDrawable = ViewUtils.LoadDrawable(h1Cell.ImagePath, 48).TintDrawable(MelteNex.XF.DarkTheme.IsActive() ? Resource.Color.icon_tint_dark : Resource.Color.icon_tint);
			// Releases the bitmap held by a recycled view before the new drawable replaces it.
			ViewUtils.DisposeImageBitmap(h.Icon);
			h.Icon.SetImageDrawable(bitmapDrawable);
			bitmapDrawable.Dispose();
		}
		else
		{
			// With no image path, the old bitmap is released and the icon cleared, so a recycled
			// view shows no stale icon.
			ViewUtils.DisposeImageBitmap(h.Icon);
			h.Icon.SetImageBitmap(null);
		}

		h.Label.Text = h1Cell.Text;
		return cellCore;
	}

	/// <summary>
	/// Caches the icon and label views found once in the inflated layout.
	/// </summary>
	private class IconViewHolder : Java.Lang.Object
	{
		public ImageView Icon { get; private set; }
		public TextView Label { get; private set; }

		public IconViewHolder(ViewGroup menuItemView)
		{
			Icon = menuItemView.FindViewById<ImageView>(Resource.Id.property_h1_icon);
			Label = menuItemView.FindViewById<Android.Widget.TextView>(Resource.Id.property_h1_label);
		}
	}
}
