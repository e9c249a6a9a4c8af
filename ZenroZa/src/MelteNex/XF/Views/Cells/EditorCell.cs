/*
 * Builds a table cell whose content is one of four editor layouts, chosen by whether Label is
 * empty and whether the cell is read-only on the platform named by StringResources.Lookup(94918).
 * Changes to Label or IsReadOnly rebuild that content through UpdateView, while BackgroundColor
 * changes are only copied onto the current content view. Each content view binds to the cell
 * itself.
 */
namespace MelteNex.XF.Views.Cells
{
	using MelteNex.XF.ViewModels.Store;
	using Xamarin.Forms;
	using Xamarin.Forms.PlatformConfiguration;
	using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

	public class EditorCell : ViewCell
	{
		/// <summary>
		/// Label and IsReadOnly both route changes to OnLayoutPropertyChanged, because either one
		/// can change which layout UpdateView picks.
		/// </summary>
		public static readonly BindableProperty LabelProperty = BindableProperty.Create(StringResources.Lookup(94942), typeof (string), typeof (EditorCell), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(EditorCell.OnLayoutPropertyChanged), null, null, null);
		/// <summary>
		/// Text has no change callback, so the content view sees new text through its binding to
		/// this cell rather than by being rebuilt.
		/// </summary>
		public static readonly BindableProperty TextProperty = BindableProperty.Create(StringResources.Lookup(94769), typeof (string), typeof (EditorCell), null, BindingMode.OneWay, null, null, null, null, null);
		public static readonly BindableProperty IsReadOnlyProperty = BindableProperty.Create(StringResources.Lookup(94756), typeof (bool), typeof (EditorCell), false, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(EditorCell.OnLayoutPropertyChanged), null, null, null);
		public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(StringResources.Lookup(94932), typeof (Xamarin.Forms.Color), typeof (EditorCell), null, BindingMode.TwoWay, null, new BindableProperty.BindingPropertyChangedDelegate(EditorCell.OnBackgroundColorChanged), null, null, null);

		public string Label
		{
			get
			{
				return (string) base.GetValue(EditorCell.LabelProperty);
			}
			set
			{
				base.SetValue(EditorCell.LabelProperty, value);
			}
		}

		public string Text
		{
			get
			{
				return (string) base.GetValue(EditorCell.TextProperty);
			}
			set
			{
				base.SetValue(EditorCell.TextProperty, value);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return (bool) base.GetValue(EditorCell.IsReadOnlyProperty);
			}
			set
			{
				base.SetValue(EditorCell.IsReadOnlyProperty, value);
			}
		}

		public Xamarin.Forms.Color BackgroundColor
		{
			get
			{
				return (Xamarin.Forms.Color) base.GetValue(EditorCell.BackgroundColorProperty);
			}
			set
			{
				base.SetValue(EditorCell.BackgroundColorProperty, value);
			}
		}

		public EditorCell()
		{
			this.UpdateView();
		}

		/// <summary>
		/// The Label and IsReadOnly assignments can each trigger UpdateView through their
		/// callbacks; the final call still builds the view when neither value changed.
		/// </summary>
		public EditorCell(PropertyDataItem propertyItem)
		{
			Label = propertyItem.LabelText;
			Text = propertyItem.DataText;
			IsReadOnly = true;
			base.Height = 150.0;
			base.On<iOS>().SetDefaultBackgroundColor(CellBackground.Get());
			this.UpdateView();
		}

		private static void OnLayoutPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((EditorCell) bindable).UpdateView();
		}

		private static void OnBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
		{
			((EditorCell) bindable).View.BackgroundColor = (Xamarin.Forms.Color) newValue;
		}

		/// <summary>
		/// For example, an empty Label with IsReadOnly true on the matched platform yields
		/// EditorCellNoLabelReadOnlyAndroid, and the same values elsewhere yield EditorCellNoLabel.
		/// </summary>
		private void UpdateView()
		{
			View view;
			if (string.IsNullOrEmpty(Label))
			{
				if (IsReadOnly && Device.RuntimePlatform == StringResources.Lookup(94918))
				{
					view = new EditorCellNoLabelReadOnlyAndroid();
				}
				else
				{
					view = new EditorCellNoLabel();
				}
			}
			else
			{
				if (IsReadOnly && Device.RuntimePlatform == StringResources.Lookup(94918))
				{
					view = new EditorCellWithLabelReadOnlyAndroid();
				}
				else
				{
					view = new EditorCellWithLabel();
				}
			}
			view.BindingContext = this;
			base.View = view;
			base.View.BackgroundColor = BackgroundColor;
		}
	}
}
