/*
 * Hosts a Xamarin.Forms PropertiesTableView on Android as a ScrollView that stacks one card per
 * table section, each card holding a list view sized to its own content. OnElementChanged builds
 * the native tree and hooks refreshes, from both the element's OnRefresh event and the
 * ThemeChanged message. Each refresh re-tints the background, rebuilds every section card and
 * scrolls back to the top. Row clicks are passed back to the Forms table model, and each row's
 * native view comes from CellFactory through SectionAdapter.
 */
using System;
using Android.Content;
using Android.Database;
using Android.Util;
using AndroidX.CardView.Widget;
using Android.Views;
using Android.Widget;
using MelteNex.XF.Views.Controls;
using RoyalUtils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MelteNex.XF.Views.Controls.PropertiesTableView), typeof(MelteNex.XF.Android.Renderers.PropertiesTableViewRenderer))]

namespace MelteNex.XF.Android.Renderers
{
	public class PropertiesTableViewRenderer : Xamarin.Forms.Platform.Android.AppCompat.ViewRenderer<PropertiesTableView, global::Android.Widget.ScrollView>
	{
		public PropertiesTableViewRenderer(global::Android.Content.Context context) : base(context)
		{
		}
		
		protected override void OnElementChanged(ElementChangedEventArgs<PropertiesTableView> e)
		{
			base.OnElementChanged(e);

			// Detaching from the old element stops its refreshes from rebuilding this renderer's
			// views.
			if (e.OldElement != null)
				e.OldElement.OnRefresh -= Element_OnRefresh;

			if (e.NewElement != null)
			{
				// Reuses an existing ScrollView when the element is swapped, and fills it before
				// SetNativeControl only on first creation.
				var scrollView = Control ?? CreateNativeControl();
				SetContents(scrollView);

				if (Control == null)
				{
					SetNativeControl(scrollView);
				}

				Element.OnRefresh += Element_OnRefresh;
				
				// The theme subscription is made only on first attach, so swapping elements does
				// not subscribe twice; it is removed when the element goes to null or on dispose.
				if (e.OldElement == null)
				{
					MessagingCenter.Subscribe<object>(this, Constants.Messages.ThemeChanged, Element_OnRefresh);
				}
			}
			else
			{
				MessagingCenter.Unsubscribe<object>(this, Constants.Messages.ThemeChanged);
			}
		}

		/// <summary>
		/// Rebuilds the whole tree rather than updating rows, so any open scroll position is lost
		/// and reset to the top.
		/// </summary>
		void Element_OnRefresh(object sender, EventArgs e)
		{
			Control.SetBackgroundColor(global::MelteNex.XF.Themes.Theme.BgColor1.ToAndroid());
			SetContents(Control);
			Control.ScrollTo(0, 0);
		}

		protected override global::Android.Widget.ScrollView CreateNativeControl()
		{
			global::Android.Widget.ScrollView scrollView = new global::Android.Widget.ScrollView(Context);
			scrollView.FillViewport = true;
			scrollView.SetBackgroundColor(global::MelteNex.XF.Themes.Theme.BgColor1.ToAndroid());
			return scrollView;
		}

		void SetContents(global::Android.Widget.ScrollView scrollView)
		{
			// A new LinearLayout is built on each call, and the old content is only removed after
			// it is complete.
			LinearLayout linearLayout = new LinearLayout(Context);
			linearLayout.Orientation = Orientation.Vertical;
			// Converts 8 device-independent units to pixels, used as the margin on all four sides
			// of every section card.
			int marginBetweenSections = (int) Context.ToPixels(8);
			foreach (var section in Element.Root)
			{
				AutoHeightListView listView = new AutoHeightListView(Context);
				listView.Adapter = new SectionAdapter(section, Element);
				listView.ItemClick += ListView_ItemClick;
				listView.Focusable = false;
				// The list itself does not take focus but lets its row views take it.
				listView.DescendantFocusability = global::Android.Views.DescendantFocusability.AfterDescendants;
				CardView listCardView = new CardView(Context);
				listCardView.PreventCornerOverlap = true;
				listCardView.SetBackgroundColor(global::MelteNex.XF.Themes.Theme.PrimaryColor.ToAndroid());
				listCardView.AddView(listView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
				linearLayout.AddView(listCardView, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
				{
					TopMargin = marginBetweenSections,
					BottomMargin = marginBetweenSections,
					LeftMargin = marginBetweenSections,
					RightMargin = marginBetweenSections
				});
			}
			// Clears the previous content first, since a ScrollView accepts only one direct child.
			scrollView.RemoveAllViews();
			scrollView.AddView(linearLayout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			// The sender is the list of one section, so its adapter maps the clicked position to
			// that section's Cell.
			global::Android.Widget.ListView list = e.Parent as global::Android.Widget.ListView;
			
			if (list != null)
			{
				SectionAdapter adapter = (SectionAdapter) list.Adapter;
				Cell cell = adapter[e.Position];
				((ITableViewController) Element).Model.RowSelected(cell);
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				MessagingCenter.Unsubscribe<object>(this, Constants.Messages.ThemeChanged);
			}
		}

		/// <summary>
		/// Matches the MessagingCenter callback signature and forwards to the event handler.
		/// </summary>
		void Element_OnRefresh(object sender)
		{
			Element_OnRefresh(null, null);
		}

		/// <summary>
		/// Lets a ListView grow to its full content height inside the outer ScrollView instead of
		/// scrolling by itself.
		/// </summary>
		class AutoHeightListView : global::Android.Widget.ListView
		{
			public AutoHeightListView(Context context) : base(context)
			{
			}

			public AutoHeightListView(Context context, IAttributeSet attrs) : base(context, attrs)
			{
			}

			public AutoHeightListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
			{
			}

			protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
			{
				// Swaps the parent's height spec for an AtMost limit, then pins the layout height
				// to the measured result so the card wraps every row.
				int expandSpec = MeasureSpec.MakeMeasureSpec(536870911, MeasureSpecMode.AtMost);
				base.OnMeasure(widthMeasureSpec, expandSpec);
				LayoutParameters.Height = MeasuredHeight;
			}
		}

		/// <summary>
		/// Presents the cells of one TableSection to a ListView and builds their native views
		/// through CellFactory.
		/// </summary>
		class SectionAdapter : global::ListAdapter<Cell>
		{
			TableView _tableView;

			public override int ViewTypeCount
			{
				// Android requires a view type count of at least 1, so an empty section reports 1,
				// while a section of 4 cells reports 4.
				get { return Math.Max(1, Count); }
			}
			
			public SectionAdapter(TableSection section, TableView tableView)
			{
				Items = section;
				_tableView = tableView;
			}

			public override AView GetView(int position, AView convertView, ViewGroup parent)
			{
				Cell cell = this[position];
				// The TableView is passed along so CellFactory builds the row in the context of
				// its owning table.
				return CellFactory.GetCell(cell, convertView, parent, parent.Context, _tableView);
			}
		}
	}
}
