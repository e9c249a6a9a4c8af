/*
 * Renders a PropertyH2Cell as a disabled title row, reusing a recycled view only when its root id
 * matches the H2 layout and caching the title view in a holder on its Tag.
 */
using Android.Widget;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

[assembly: ExportRenderer(typeof(PropertyH2Cell), typeof(PropertyH2CellRenderer))]

class PropertyH2CellRenderer : ViewCellRenderer
{
	protected override AView GetCellCore(Xamarin.Forms.Cell item, AView convertView, ViewGroup parent, global::Android.Content.Context context)
	{
		ViewGroup cellCore = convertView as ViewGroup;
		// A view from another cell layout fails the id check, so the H2 layout is inflated fresh.
		if (cellCore == null || cellCore.Id != Resource.Id.property_h2_root)
		{
			cellCore = ViewUtils.InflateView<ViewGroup>(Resource.Layout.property_h2_cell, null);
		}

		TitleViewHolder h = cellCore.Tag as TitleViewHolder;
		if (h == null)
		{
			cellCore.Tag = h = new TitleViewHolder(cellCore);
		}

		// Disabled so the subheading does not act as a selectable row.
		cellCore.Enabled = false;
		var h2Cell = (PropertyH2Cell) item;
		h.TitleLabel.Text = h2Cell.Text;
		return cellCore;
	}

	/// <summary>
	/// Holds the title view so each bind avoids a FindViewById call.
	/// </summary>
	private class TitleViewHolder : Java.Lang.Object
	{
		public Android.Widget.TextView TitleLabel { get; private set; }

		public TitleViewHolder(ViewGroup menuItemView)
		{
			TitleLabel = menuItemView.FindViewById<Android.Widget.TextView>(Resource.Id.property_h2_title);
		}
	}
}
