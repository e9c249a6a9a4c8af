/*
 * Renders DocNavigationCell rows in an Android list by inflating or reusing a navigation row
 * layout and caching its child views in a holder stored on the view's Tag. GetCellCore binds the
 * icon, title and detail text, and adds or removes a trailing arrow depending on whether the cell
 * can be deleted. It then calls UpdateTheme last, so the colours apply to the final set of views.
 * UpdateTheme runs again when the list's selection flag on the cell changes or a theme-change
 * message arrives. It reads that flag through a BindableProperty fetched by reflection from the
 * Xamarin.Forms list adapter.
 */
using System;
using System.ComponentModel;
using MelteNex.XF.Themes;
using MelteNex.XF.Views.Cells;
using RoyalUtils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Views;
using Android.Widget;

[assembly: ExportRenderer(typeof(DocNavigationCell), typeof(DocNavigationCellRenderer))]

class DocNavigationCellRenderer : ViewCellRenderer
{
    #region Private members

    /// <summary>
    /// _cell and _viewHolder hold the row bound by the latest GetCellCore call, and UpdateTheme and
    /// the message callback work on these.
    /// </summary>
    private DocNavigationCell _cell;
    private DocNavigationViewHolder _viewHolder;

    static BindableProperty _isSelectedProperty;
    private static BindableProperty IsSelectedProperty
    {
        get
        {
            // Looked up by reflection from the non-public static field of Xamarin.Forms' internal
            // ListViewAdapter and cached in the static field, so later reads skip the reflection.
            if (_isSelectedProperty == null)
            {
                var type = typeof(ListViewRenderer).Assembly.GetType("Xamarin.Forms.Platform.Android.ListViewAdapter");
                var field = type.GetField("IsSelectedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                _isSelectedProperty = (BindableProperty)field.GetValue(null);
            }
            return _isSelectedProperty;
        }
    }
    #endregion

    #region Public methods

    protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
    {
        _cell = (DocNavigationCell)item;

        var view = convertView as ViewGroup;
        // A recycled view is reused only if it is a ViewGroup whose id is the row root; anything
        // else is inflated fresh, and only a fresh inflation subscribes to theme-change messages.
        if (view == null || view.Id != Resource.Id.cell_root_view)
        {
            view = ViewUtils.InflateView<ViewGroup>(Resource.Layout.cell_navigation, null);
            MessagingCenter.Subscribe<object>(this, Constants.Messages.ThemeChanged, OnThemeChanged);
        }

        // The holder lives in the view's Tag, so a recycled row skips the FindViewById lookups; it
        // must be assigned before UpdateSource, which writes to its Image.
        _viewHolder = view.Tag as DocNavigationViewHolder;
        if (_viewHolder == null)
        {
            _viewHolder = new DocNavigationViewHolder(view);
            view.Tag = _viewHolder;
        }

        UpdateSource(_cell);

        // Active is copied to the holder before UpdateTheme, which uses it to decide whether to
        // tint the icon.
        _viewHolder.Active = _cell.Active;
        _viewHolder.TitleTextView.Visibility = string.IsNullOrWhiteSpace(_cell.Text) ? ViewStates.Gone : ViewStates.Visible;
        _viewHolder.TitleTextView.Text = _cell.Text;
        _viewHolder.DetailTextView.Visibility = string.IsNullOrWhiteSpace(_cell.Detail) ? ViewStates.Gone : ViewStates.Visible;
        _viewHolder.DetailTextView.Text = _cell.Detail;

        if (_cell.CanBeDeleted)
        {
            UpdateImageDrawable(context, view);
        }
        else
        {
            RemoveImageView(view);
        }

        // Runs after the arrow has been added or removed, so the arrow that is present gets the
        // tint for the current selection state.
        UpdateTheme();

        return view;
    }

    /// <summary>
    /// Picks the icon in order: the decoded ImageBitmap, then the ImageSource drawable at size 32,
    /// then a transparent fill; a step that yields null falls through to the next. Each branch
    /// releases the bitmap currently on the ImageView before replacing it.
    /// </summary>
    void UpdateSource(DocNavigationCell cell)
    {
		if (cell.ImageBitmap != null)
		{
			using (var bitmap = ViewUtils.DecodeBitmap(cell.ImageBitmap))
			{
				if (bitmap != null)
				{
					ViewUtils.DisposeImageBitmap(_viewHolder.Image);

					_viewHolder.Image.SetImageBitmap(bitmap);
					return;
				}
			}
		}

		if (!string.IsNullOrWhiteSpace(cell.ImageSource))
		{
			using (var bitmap = ViewUtils.LoadDrawable(cell.ImageSource, 32))
			{
				if (bitmap != null)
				{
					ViewUtils.DisposeImageBitmap(_viewHolder.Image);

					_viewHolder.Image.SetImageDrawable(bitmap);
					return;
				}
			}
		}

		ViewUtils.DisposeImageBitmap(_viewHolder.Image);

		_viewHolder.Image.SetImageResource(Android.Resource.Color.Transparent);
    }

	protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
	{
		base.OnCellPropertyChanged(sender, args);
		// A change to the adapter's selection property recolours the text, the icon and the arrow.
		if (args.PropertyName == IsSelectedProperty.PropertyName)
		{
			UpdateTheme();
		}
	}

	void OnThemeChanged(object sender)
	{
		UpdateTheme();
	}

	void UpdateTheme()
    {
        var isSelected = (bool)_cell.GetValue(IsSelectedProperty);

        var tint = Theme.AppThemeColor;

        // A non-blank hex string in the cell's tint replaces the app theme colour for unselected
        // text.
        if (!string.IsNullOrWhiteSpace(_cell.tint))
		{
			tint = Color.FromHex(_cell.tint);
		}

		if (_viewHolder.Active)
        {
            ViewUtils.TintDrawable(_viewHolder.Image.Drawable, isSelected ? Resource.Color.white_300 : Resource.Color.app_theme);
        }

        // Selected rows show white text whatever the tint.
        _viewHolder.TitleTextView.SetTextColor(isSelected ? Color.White.ToAndroid() : tint.ToAndroid());
        _viewHolder.DetailTextView.SetTextColor(isSelected ? Color.White.ToAndroid() : tint.ToAndroid());

        var rightImage = _viewHolder.Arrow;
        if (rightImage != null)
        {
            ViewUtils.TintDrawable(rightImage.Drawable, isSelected ? Resource.Color.white_300 : Resource.Color.navigation_arrow);
        }
    }

    /// <summary>
    /// Creates the arrow only when the holder has none: a 24 dp square, centred, appended as the
    /// last child of the row, for example 48 px per side at density 2. An existing arrow is only
    /// retinted, and UpdateTheme may then override that tint for a selected row.
    /// </summary>
    void UpdateImageDrawable(Context context, ViewGroup view)
    {
		if (_viewHolder.Arrow == null)
		{
            _viewHolder.Arrow = new ImageView(context);

            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent)
            {
                Width = (int)context.ToPixels(24),
                Height = (int)context.ToPixels(24),
                Gravity = Android.Views.GravityFlags.Center
            };

			using (var imageDrawable = ViewUtils.LoadDrawable("navigation_arrow", 24))
			{
				_viewHolder.Arrow.SetImageDrawable(imageDrawable);
			}

            using (layoutParams)
            {
                view.AddView(_viewHolder.Arrow, layoutParams);
            }
		}
		else
		{
			ViewUtils.TintDrawable(_viewHolder.Arrow.Drawable, Resource.Color.navigation_arrow);
		}
    }

    /// <summary>
    /// Detaches and releases the arrow and clears it from the holder, so a later bind of a
    /// deletable cell creates a new one.
    /// </summary>
    void RemoveImageView(ViewGroup view)
    {
		var rightImage = _viewHolder.Arrow;
		if (rightImage == null)
		{
			return;
		}

		view.RemoveView(rightImage);
		ViewUtils.DisposeImageBitmap(rightImage);
		_viewHolder.Arrow = null;
    }

    private class DocNavigationViewHolder : Java.Lang.Object
    {
		public ImageView Image { get; }

		public TextView TitleTextView { get; }

		public TextView DetailTextView { get; }

		public ImageView Arrow { get; set; }

		public bool Active { get; set; }

        public DocNavigationViewHolder(ViewGroup viewGroup)
        {
            Image = viewGroup.FindViewById<ImageView>(Resource.Id.image);
            TitleTextView = viewGroup.FindViewById<TextView>(Resource.Id.text);
            DetailTextView = viewGroup.FindViewById<TextView>(Resource.Id.detail);
            // A recycled root with exactly three children is taken to already carry the arrow that
            // UpdateImageDrawable appended as its third child.
            Arrow = viewGroup.ChildCount == 3 ? (ImageView)viewGroup.GetChildAt(2) : null;
        }
    }

    #endregion
}
