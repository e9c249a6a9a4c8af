/*
 * Renders SettingsMenuCell rows into the navigation row layout, reusing recycled views and caching
 * their child views in a holder kept on the view's Tag. GetCellCore loads a file-based icon tinted
 * with the app theme colour, or clears the icon, and hides the title or detail when blank. The
 * viewHolder field keeps the holder of the latest bound row, which a theme-change message
 * recolours through UpdateTheme.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Themes;
using MelteNex.XF.Views.Cells;
using RoyalUtils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(SettingsMenuCell), typeof(SettingsMenuCellRenderer))]
class SettingsMenuCellRenderer : ViewCellRenderer
{
	private SettingsMenuViewHolder viewHolder;

    protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
    {
        var cell = (SettingsMenuCell)item;

		var view = convertView as ViewGroup;
		// Only a ViewGroup with the row root id is reused, and a new inflation also subscribes
		// this renderer to theme-change messages.
		if (view == null || view.Id != Resource.Id.cell_root_view)
		{
			view = ViewUtils.InflateView<ViewGroup>(Resource.Layout.cell_navigation, null);
			MessagingCenter.Subscribe<object>(this, Constants.Messages.ThemeChanged, OnThemeChanged);
		}

		viewHolder = view.Tag as SettingsMenuViewHolder;
		if (viewHolder == null)
		{
            viewHolder = new SettingsMenuViewHolder(view);
			view.Tag = viewHolder;
		}

        // Only a FileImageSource gives a path; any other ImageSource type yields null, and the
        // icon is cleared to transparent.
        var imageFile = cell.ImageSource as FileImageSource;
        string source = imageFile == null ? null : imageFile.File;
        if (!string.IsNullOrWhiteSpace(source))
        {
            Drawable bitmapimageDrawable = ViewUtils.LoadDrawable(source, 32);
            using (bitmapimageDrawable)
            {
                ViewUtils.TintDrawable(bitmapimageDrawable, Resource.Color.app_theme);

                // The previous bitmap on the icon is released before the new drawable is set.
                ViewUtils.DisposeImageBitmap(viewHolder.Icon);

                viewHolder.Icon.SetImageDrawable(bitmapimageDrawable);
            }
        }
        else
        {
            ViewUtils.DisposeImageBitmap(viewHolder.Icon);
            viewHolder.Icon.SetImageResource(Android.Resource.Color.Transparent);
        }
        viewHolder.TitleTextView.Visibility = string.IsNullOrWhiteSpace(cell.Text) ? ViewStates.Gone : ViewStates.Visible;
		viewHolder.TitleTextView.Text = cell.Text;
        viewHolder.Detail.Visibility = string.IsNullOrWhiteSpace(cell.Detail) ? ViewStates.Gone : ViewStates.Visible;
		viewHolder.Detail.Text = cell.Detail;

		return view;
    }

	void OnThemeChanged(object sender)
	{
		UpdateTheme();
	}

	/// <summary>
	/// Recolours the title and detail of the holder bound most recently with the current app theme
	/// colour.
	/// </summary>
	void UpdateTheme()
	{
		var tint = Theme.AppThemeColor.ToAndroid();

		viewHolder.TitleTextView.SetTextColor(tint);
		viewHolder.Detail.SetTextColor(tint);
	}

    private class SettingsMenuViewHolder : Java.Lang.Object
    {
		public ImageView Icon { get; }

		public TextView TitleTextView { get; }

		public TextView Detail { get; }

        public SettingsMenuViewHolder(ViewGroup viewGroup)
        {
			Icon = viewGroup.FindViewById<ImageView>(Resource.Id.image);
            TitleTextView = viewGroup.FindViewById<TextView>(Resource.Id.text);
            Detail = viewGroup.FindViewById<TextView>(Resource.Id.detail);
        }
    }
}
