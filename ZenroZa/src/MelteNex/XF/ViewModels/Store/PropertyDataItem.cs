/*
 * Rows for a property table in the store views: each item pairs a label with a data text, and its
 * CellStyle tells the table how to draw the row. The heading and category subclasses pass null
 * data text and only swap the style, with H1 also carrying an icon.
 */
using MelteNex.XF.Common;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Store
{
	public class PropertyDataItem : ViewModel
	{
		#region Properties

		private string _labelText;
		/// <summary>
		/// The setters here only store the value; unlike the rest of the view model code, none of
		/// them calls SetProperty.
		/// </summary>
		public string LabelText
		{
			get { return _labelText; }
			set { _labelText = value; }
		}

		private string _dataTextText;
		public string DataText
		{
			get { return _dataTextText; }
			set { _dataTextText = value; }
		}
		/// <summary>
		/// No constructor sets Data, so it stays null unless a caller assigns it.
		/// </summary>
		private object _data;
		public object Data
		{
			get { return _data; }
			set { _data = value; }
		}

		private string _clipboardText;
		public string ClipboardText
		{
			get { return _clipboardText; }
			set { _clipboardText = value; }
		}

		private string _navigationCommand;
		public string NavigationCommand
		{
			get { return _navigationCommand; }
			set { _navigationCommand = value; }
		}

		private TableViewCellStyle _cellStyle;
		public TableViewCellStyle CellStyle
		{
			get { return _cellStyle; }
			set { _cellStyle = value; }
		}


		#endregion

		#region Construction

		/// <summary>
		/// ClipboardText starts as a copy of dataText, so copying a row yields its shown value.
		/// </summary>
		public PropertyDataItem(string labelText, string dataText)
		{
			this.LabelText = labelText;
			this.DataText = dataText;
			this.NavigationCommand = string.Empty;
			this.ClipboardText = dataText;
			this.CellStyle = TableViewCellStyle.Default;
		}

		#endregion
	}

	public class H1DataItem : PropertyDataItem
	{
		#region Properties

		private string _icon;
		public string Icon
		{
			get { return _icon; }
			set { _icon = value; }
		}

		#endregion

		#region Construction

		/// <summary>
		/// Because the base gets null, both DataText and ClipboardText are null for a heading.
		/// </summary>
		public H1DataItem(string labelText, string icon) : base(labelText, null)
		{
			this.Icon = icon;
			this.CellStyle = TableViewCellStyle.H1;
		}

		#endregion
	}

	public class H2DataItem : PropertyDataItem
	{
		#region Construction

		public H2DataItem(string labelText) : base(labelText, null)
		{
			this.CellStyle = TableViewCellStyle.H2;
		}

		#endregion
	}

	public class H3DataItem : PropertyDataItem
	{
		#region Construction

		public H3DataItem(string labelText) : base(labelText, null)
		{
			this.CellStyle = TableViewCellStyle.H3;
		}

		#endregion
	}

	public class CategoryDataItem : PropertyDataItem
	{
		#region Construction

		public CategoryDataItem(string labelText) : base(labelText, null)
		{
			this.CellStyle = TableViewCellStyle.Category;
		}

		#endregion
	}
}
