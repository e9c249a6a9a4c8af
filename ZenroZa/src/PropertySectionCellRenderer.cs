/*
 * Renders a PropertySectionCell as a row with a title, an optional detail line and an accessory
 * image. Views are recycled only when the root id matches the section layout, and the looked-up
 * children are cached in a SectionViewHolder on the Tag. Unlike the header cells, the root is left
 * enabled, so these rows can be tapped.
 */
using Android.Views;
using Android.Widget;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Android.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

[assembly: ExportRenderer(typeof(PropertySectionCell), typeof(PropertySectionCellRenderer))]

internal class PropertySectionCellRenderer : ViewCellRenderer
{
	protected override AView GetCellCore(Xamarin.Forms.Cell item, AView convertView, ViewGroup parent, global::Android.Content.Context context)
	{
		ViewGroup cellCore = convertView as ViewGroup;
		// A view from a different layout has another root id, so the section layout is inflated
		// fresh.
		if (cellCore == null || cellCore.Id != Resource.Id.property_section_root)
		{
			cellCore = ViewUtils.InflateView<ViewGroup>(Resource.Layout.property_section_cell, null);
		}

		SectionViewHolder h = cellCore.Tag as SectionViewHolder;
		if (h == null)
		{
			cellCore.Tag = h = new SectionViewHolder(cellCore);
		}

		var propertySectionCell = (PropertySectionCell) item;
		// A blank or whitespace title is hidden with Gone, so it takes no space and the row
		// collapses around the detail.
		h.Title.Visibility = string.IsNullOrWhiteSpace(propertySectionCell.Text) ? ViewStates.Gone : ViewStates.Visible;
		h.Title.Text = propertySectionCell.Text;
		// The detail line follows the same rule: Visible only when it has non-blank text.
		h.Detail.Visibility = string.IsNullOrWhiteSpace(propertySectionCell.Detail) ? ViewStates.Gone : ViewStates.Visible;
		h.Detail.Text = propertySectionCell.Detail;
		// Set on every bind so a recycled view always shows the accessory.
		h.Accessory.Visibility = ViewStates.Visible;
		return cellCore;
	}

	/// <summary>
	/// Caches the title, detail and accessory views of one inflated section row.
	/// </summary>
	private class SectionViewHolder : Java.Lang.Object
	{
		public TextView Title { get; private set; }
		public TextView Detail { get; private set; }
		public ImageView Accessory { get; set; }

		public SectionViewHolder(ViewGroup menuItemView)
		{
			Title = menuItemView.FindViewById<Android.Widget.TextView>(Resource.Id.property_section_title);
			Detail = menuItemView.FindViewById<Android.Widget.TextView>(Resource.Id.property_section_detail);
			Accessory = menuItemView.FindViewById<ImageView>(Resource.Id.property_section_accessory);
		}
	}
}
