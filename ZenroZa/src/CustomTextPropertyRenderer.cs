/*
 * Shows a table cell's label and detail text on Android, reusing an inflated layout whose view
 * holder is kept in the view's Tag. GetCellCore binds the holder to the current cell and moves the
 * property-changed subscription to that cell. It also hooks a touch handler that feeds a gesture
 * detector. A long press opens a popup with a copy item, plus a revert/unrevert item when the
 * cell's text differs from its default. Both menu actions await ToggleTaskProvider.RunAsync before
 * they act, and _tapped tracks whether the detail view currently shows the default text.
 */
using System;
using System.ComponentModel;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Android;
using MelteNex.XF.Views.Cells;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Cells.TextPropertyCell), typeof(TextPropertyCellRenderer))]

internal class TextPropertyCellRenderer : CellRenderer {
	const int CellRootViewId = Resource.Id.text_property_root;
	const int CellLayoutResourceId = Resource.Layout.text_property_cell;
	const int TitleViewId = Resource.Id.text_property_title;
	const int DetailViewId = Resource.Id.text_property_detail;

	CellViewHolder _binding;
	TextPropertyCell _textPropertyCell;
	GestureDetector _gestureDetector;
	bool _hasSetValue;
	bool _tapped;
	private ColorStateList _defaultLabelTextColor;

	protected override AView GetCellCore(Xamarin.Forms.Cell view, AView convertView, ViewGroup parent, Context context) {
		var inner = convertView as ViewGroup;

		// A convert view is reused only if it is a ViewGroup whose id matches this layout's root;
		// anything else is inflated fresh.
		if (inner == null || inner.Id != CellRootViewId) {
			inner = ViewUtils.InflateView<ViewGroup>(CellLayoutResourceId, null);
		}

		// The holder caches the title and detail lookups on the view itself, so a recycled view
		// skips FindViewById.
		_binding = inner.Tag as CellViewHolder;

		if (_binding == null) {
			inner.Tag = _binding = new CellViewHolder(inner);
		}

		// Read before any custom color is applied, so a later Color.Default restores this value on
		// both the title and the detail.
		_defaultLabelTextColor = _binding.TitleView.TextColors;

		// Unsubscribes from the earlier cell, so a renderer reused for another cell stops reacting
		// to the old one.
		if (_textPropertyCell != null) {
			_textPropertyCell.PropertyChanged -= OnCellPropertyChanged;
		}

		_textPropertyCell = (TextPropertyCell)view;

		// Syncs once before subscribing, so the views are filled even if no property changes
		// afterwards.
		OnCellPropertyChanged();
		_textPropertyCell.PropertyChanged += OnCellPropertyChanged;

		var listenerLongPress = new ActionGestureListener(LongPress);
		_gestureDetector = new GestureDetector(context, listenerLongPress);
		// The handler is stored on the holder so that a reused view drops its old subscription,
		// leaving one touch handler per view.
		if (_binding.TouchHandler != null) {
			inner.Touch -= _binding.TouchHandler;
		}
		_binding.TouchHandler = OnTouch;
		inner.Touch += _binding.TouchHandler;

		return inner;
	}

	void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e) {
		// Only these five property names, read from StringResources, trigger a full refresh; any
		// other change is ignored.
		if (e.PropertyName == StringResources.Lookup(23135) ||
			e.PropertyName == StringResources.Lookup(23125) ||
			e.PropertyName == StringResources.Lookup(21928) ||
			e.PropertyName == StringResources.Lookup(21926) ||
			e.PropertyName == StringResources.Lookup(21939)) {

			OnCellPropertyChanged();
		}
    }

    void OnCellPropertyChanged()
    {
        _binding.TitleView.Text = _textPropertyCell.Label;

        if (_textPropertyCell.LabelColor != Xamarin.Forms.Color.Default) {
			_binding.TitleView.SetTextColor(ColorExtensions.ToAndroid(_textPropertyCell.LabelColor));
		} else {
			_binding.TitleView.SetTextColor(_defaultLabelTextColor);
		}

        // True when the text differs from its default; the copy action checks it before copying.
        _hasSetValue = _textPropertyCell.Text != _textPropertyCell.DefaultValueText;
		_binding.DetailView.Text = _textPropertyCell.Text;

		if (_textPropertyCell.FormattedTextColor != Xamarin.Forms.Color.Default)
        {
			_binding.DetailView.SetTextColor(ColorExtensions.ToAndroid(_textPropertyCell.FormattedTextColor));
        } else {
			_binding.DetailView.SetTextColor(_defaultLabelTextColor);
		}
    }

	void OnTouch(object sender, AView.TouchEventArgs e) {
		_gestureDetector.OnTouchEvent(e.Event);
	}

    void LongPress(MotionEvent e)
    {
		var itemCopy = new Xamarin.Forms.MenuItem {
			Text = TextPropertyCell.MenuCopyText,
			Command = new Xamarin.Forms.Command(CopyTextToClipboardAsync)
		};

		var itemRevert = new Xamarin.Forms.MenuItem();
		// The label follows _tapped: revert while the detail shows the cell's text, unrevert while
		// it shows the default.
		itemRevert.Text = !_tapped ? TextPropertyCell.MenuRevertText : TextPropertyCell.MenuUnrevertText;
		itemRevert.Command = new Xamarin.Forms.Command(ToggleRevertText);

		var cell = (TextPropertyCell)Cell;

		Xamarin.Forms.MenuItem[] actions;

		// The revert item is offered only when the text differs from its default; otherwise the
		// menu holds copy alone.
		if (cell.Text != cell.DefaultValueText) {
			actions = new[] { itemCopy, itemRevert };
		} else {
			actions = new[] { itemCopy };
		}

		var menu = new MenuPopup();
		// The popup is anchored to the root view at the long press's x coordinate.
		menu.Popup(actions, _binding.RootView, (int)e.GetX());
	}

	async void CopyTextToClipboardAsync(object parameter) {
		// If the text equals its default, copying proceeds at once; otherwise it proceeds only
		// when RunAsync returns true.
		var canCopy = !_hasSetValue;

		if (!canCopy) {
			canCopy = await ToggleTaskProvider.RunAsync();
		}

		if (canCopy) {
			// Copies the default value text, not the text currently shown.
			new ClipboardService().CopyText(((TextPropertyCell)Cell).DefaultValueText);
		}
	}

	async void ToggleRevertText(object parameter) {

		if (await ToggleTaskProvider.RunAsync()) {
			// Changes only the displayed detail text; the cell's Text property is left as it is.
			this._tapped = !_tapped;
			var cell = (TextPropertyCell)Cell;
			_binding.DetailView.Text = !_tapped ? cell.Text : cell.DefaultValueText;
		}
	}

	/// <summary>
	/// Derives from Java.Lang.Object so it can be stored in an Android view's Tag.
	/// </summary>
	class CellViewHolder : Java.Lang.Object
	{
		readonly AView _rootView;
		readonly TextView _titleView;
		readonly TextView _detailView;

		public EventHandler<AView.TouchEventArgs> TouchHandler;

		public AView RootView => _rootView;
		public TextView TitleView => _titleView;
		public TextView DetailView => _detailView;

		public CellViewHolder(ViewGroup root)
		{
			_rootView = root;
			_titleView = root.FindViewById<TextView>(TitleViewId);
			_detailView = root.FindViewById<TextView>(DetailViewId);
		}
	}
}

/// <summary>
/// Passes long presses to a delegate; every other gesture keeps the base listener's behaviour.
/// </summary>
class ActionGestureListener : GestureDetector.SimpleOnGestureListener {
	Action<MotionEvent> _action;

	public ActionGestureListener(Action<MotionEvent> action) {
		_action = action;
	}

	public override void OnLongPress(MotionEvent e) {
		_action(e);
	}
}
