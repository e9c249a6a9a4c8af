using System;
using Xamarin.Forms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.GridCommon.ScrollAxis;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Management;
using CytaTro.Utils;

namespace MelteNex.XF.Views.Controls
{
	public class DataGrid : SfDataGrid
	{
		#region Fields

		/// <summary>
		/// One-way bindable source table, default null; its change callback rebuilds the columns
		/// through SetTable.
		/// </summary>
		public static BindableProperty TableProperty = BindableProperty.Create(nameof(Table),
			typeof(RUDataTable), typeof(DataGrid), null, BindingMode.OneWay, null, TablePropertyChanged);

		/// <summary>
		/// -1 means nothing has been recorded; while it stays negative, DataGrid_ItemsSourceChanged
		/// does nothing.
		/// </summary>
		private int _LastSelectedIndex = -1;

		#endregion

		#region Properties

		public RUDataTable Table
		{
			get => (RUDataTable)GetValue(TableProperty);
			set => SetValue(TableProperty, value);
		}

		#endregion

		#region Control lifecycle

		public DataGrid()
		{
			AllowSorting = true;
			AllowMultiSorting = true;
			AllowTriStateSorting = true;
			AllowResizingColumn = true;
			ColumnSizer = ColumnSizer.Star;
			AutoGenerateColumns = false;
			EnableDataVirtualization = true;
			VerticalOverScrollMode = VerticalOverScrollMode.None;
			SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.None;

			SetGridStyle();

			// The app-level handler holds the grid only weakly, so the event does not keep the
			// grid alive; once the grid is collected, the next theme change removes the handler.
			// themeHandler is declared as null first so the lambda can refer to itself when it
			// unsubscribes.
			var weakSelf = new WeakReference<DataGrid>(this);
			EventHandler<AppThemeChangedEventArgs> themeHandler = null;
			themeHandler = (s, e) =>
			{
				if (weakSelf.TryGetTarget(out var grid))
					grid.Current_RequestedThemeChanged(s, e);
				else
					App.Current.RequestedThemeChanged -= themeHandler;
			};
			App.Current.RequestedThemeChanged += themeHandler;

			GridLoaded += DataGrid_GridLoaded;
			SelectionChanged += DataGrid_SelectionChanged;
			ItemsSourceChanged += DataGrid_ItemsSourceChanged;
			QueryRowHeight += DataGrid_QueryRowHeight;
			QueryUnboundColumnValue += DataGrid_QueryUnboundColumnValue;
		}

		#endregion

		#region Event Handlers

		private void Current_RequestedThemeChanged(object sender, AppThemeChangedEventArgs e)
		{
			SetGridStyle();
		}

		private void DataGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
		{
			_LastSelectedIndex = SelectedIndex;
		}

		/// <summary>
		/// The selection is restored by position, not by item, so whichever record now sits at the
		/// old index becomes selected and is scrolled to the centre.
		/// </summary>
		private void DataGrid_ItemsSourceChanged(object sender, GridItemsSourceChangedEventArgs e)
		{
			if (_LastSelectedIndex >= 0)
			{
				SelectedIndex = _LastSelectedIndex;

				ScrollToRowIndex(_LastSelectedIndex, false, ScrollToPosition.Center);
			}
		}

		/// <summary>
		/// Only the header row's height is supplied, taken from GetRowHeight; for any other row
		/// Handled stays false and the grid keeps its default height.
		/// </summary>
		private void DataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
		{
			var handleIndex = GridIndexResolver.GetHeaderIndex(this);
			if (e.RowIndex == handleIndex)
			{
				e.Height = this.GetRowHeight(e.RowIndex);
				e.Handled = true;
			}
		}

		/// <summary>
		/// A new style is built on every call from the current UIConstants values; the cell
		/// background colour is used for both the grid background and the record background.
		/// </summary>
		private void SetGridStyle()
		{
			GridStyle = new ColorDataGridStyle(UIConstants.CellBackgroundColor, UIConstants.HeaderTextColor, UIConstants.HeaderBackgroundColor,
				UIConstants.CellTextColor, UIConstants.CellBackgroundColor, UIConstants.HighlightTextColor, UIConstants.HighlightColor);
		}

		/// <summary>
		/// Applies the header and cell text settings to every column present when the grid loads,
		/// not only to the columns SetTable adds.
		/// </summary>
		private void DataGrid_GridLoaded(object sender, GridLoadedEventArgs e)
		{
			foreach (var column in Columns)
				SetHeaderProperties(column);
		}

		private void SetHeaderProperties(GridColumn column)
		{
			column.HeaderTextAlignment = TextAlignment.Start;
			column.TextAlignment = TextAlignment.Start;

			column.HeaderCellTextSize = 17;
			column.CellTextSize = 14;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Columns are cleared first, so a null table leaves the grid with no columns. Each table
		/// column becomes an unbound column keyed by its Name, and a caption of "NullPassword" is
		/// shown as "Password".
		/// </summary>
		private void SetTable(RUDataTable table)
		{
			Columns.Clear();
			if (table == null)
				return;

			foreach (var col in table.Columns)
			{
				var item = new GridUnboundColumn
				{
					MappingName = col.Name,
					HeaderText = col.Caption == "NullPassword" ? "Password" : col.Caption
				};

				SetHeaderProperties(item);
				Columns.Add(item);
			}
		}

		/// <summary>
		/// Assumes every record is an RUDataRow; its indexer is read with the column's MappingName,
		/// which SetTable set to the table column's Name.
		/// </summary>
		private void DataGrid_QueryUnboundColumnValue(object sender, GridUnboundColumnEventArgs e)
		{
			var value = ((RUDataRow)e.Record)[e.Column.MappingName];
			e.Value = value;
		}

		/// <summary>
		/// Static callback required by BindableProperty.Create; it forwards the new value to the
		/// instance that changed.
		/// </summary>
		private static void TablePropertyChanged(BindableObject sender, object oldValue, object newValue)
		{
			(sender as DataGrid).SetTable((RUDataTable)newValue);
		}

		#endregion

		#region ColorDataGridStyle class

		/// <summary>
		/// Grid style that returns colours fixed at construction; a theme change replaces the whole
		/// instance instead of changing these fields.
		/// </summary>
		private class ColorDataGridStyle : DataGridStyle
		{
			private readonly Color _dataGridBackgroundColor;
			private readonly Color _headerForegroundColor;
			private readonly Color _headerBackgroundColor;
			private readonly Color _recordForegroundColor;
			private readonly Color _recordBackgroundColor;
			private readonly Color _selectionForegroundColor;
			private readonly Color _selectionBackgroundColor;

			public ColorDataGridStyle(Color dataGridBackgroundColor, Color headerForegroundColor, Color headerBackgroundColor,
				Color recordForegroundColor, Color recordBackgroundColor, Color selectionForegroundColor, Color selectionBackgroundColor)
			{
				_dataGridBackgroundColor = dataGridBackgroundColor;
				_headerForegroundColor = headerForegroundColor;
				_headerBackgroundColor = headerBackgroundColor;
				_recordForegroundColor = recordForegroundColor;
				_recordBackgroundColor = recordBackgroundColor;
				_selectionForegroundColor = selectionForegroundColor;
				_selectionBackgroundColor = selectionBackgroundColor;
			}

			#region Color methods

			public override Color GetDataGridBackgroundColor()
			{
				return _dataGridBackgroundColor;
			}

			public override Color GetHeaderBackgroundColor()
			{
				return _headerBackgroundColor;
			}

			public override Color GetHeaderForegroundColor()
			{
				return _headerForegroundColor;
			}

			public override Color GetRecordForegroundColor()
			{
				return _recordForegroundColor;
			}

			public override Color GetRecordBackgroundColor()
			{
				return _recordBackgroundColor;
			}

			public override Color GetSelectionForegroundColor()
			{
				return _selectionForegroundColor;
			}

			public override Color GetSelectionBackgroundColor()
			{
				return _selectionBackgroundColor;
			}

			/// <summary>
			/// The border width is fixed at 1 whatever the colours are.
			/// </summary>
			public override float GetBorderWidth()
			{
				return 1f;
			}

			#endregion
		}

		#endregion
	}
}
