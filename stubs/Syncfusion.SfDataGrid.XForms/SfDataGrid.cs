// Stand-in for the paid Syncfusion SfDataGrid: keeps columns, items and selection; nothing is drawn.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using Syncfusion.GridCommon.ScrollAxis;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { None, Star, Auto, SizeToHeader }

    public enum VerticalOverScrollMode { None }

    public enum SelectionMode { None, SingleDeselect }

    public class Columns : ObservableCollection<GridColumn>
    {
    }

    public class SfDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).ItemsSourceChanged?.Invoke(b, new GridItemsSourceChangedEventArgs()));

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfDataGrid), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).OnSelectedItemChanged(o, n));

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfDataGrid), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((SfDataGrid)b).OnSelectedIndexChanged((int)n));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public SelectionMode SelectionMode { get; set; }
        public ColumnSizer ColumnSizer { get; set; }

        public Columns Columns { get; } = new Columns();
        public DataGridStyle GridStyle { get; set; } = new DataGridStyle();
        public bool AllowSorting { get; set; }
        public bool AllowMultiSorting { get; set; }
        public bool AllowTriStateSorting { get; set; }
        public bool AllowResizingColumn { get; set; }
        public bool AutoGenerateColumns { get; set; } = true;
        public bool EnableDataVirtualization { get; set; }
        public VerticalOverScrollMode VerticalOverScrollMode { get; set; }

        public event EventHandler<GridLoadedEventArgs> GridLoaded;
        public event EventHandler<GridSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<GridItemsSourceChangedEventArgs> ItemsSourceChanged;
        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;
        public event EventHandler<GridUnboundColumnEventArgs> QueryUnboundColumnValue;
        public event EventHandler<GridDoubleTappedEventArgs> GridDoubleTapped;
        public event EventHandler<GridLongPressedEventArgs> GridLongPressed;

        private const double RowHeight = 48;

        private bool _syncing;

        protected override void OnParentSet()
        {
            base.OnParentSet();
            if (Parent != null)
                GridLoaded?.Invoke(this, new GridLoadedEventArgs());
        }

        private IList Rows => ItemsSource as IList;

        // Index 0 is the header row, so records start at 1.
        private void OnSelectedIndexChanged(int index)
        {
            if (_syncing)
                return;
            _syncing = true;
            SelectedItem = Rows != null && index >= 1 && index <= Rows.Count ? Rows[index - 1] : null;
            _syncing = false;
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (_syncing)
                return;
            _syncing = true;
            SelectedIndex = newItem != null && Rows != null && Rows.Contains(newItem) ? Rows.IndexOf(newItem) + 1 : -1;
            _syncing = false;
            SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs());
        }

        public double GetRowHeight(int rowIndex) => RowHeight;

        public void ScrollToRowIndex(int rowIndex, bool canAnimate, ScrollToPosition position)
        {
        }

        public Point RowColumnIndexToPoint(RowColumnIndex rowColumnIndex)
        {
            return new Point(0, rowColumnIndex.RowIndex * RowHeight);
        }
    }

    public static class GridIndexResolver
    {
        public static int GetHeaderIndex(SfDataGrid dataGrid) => 0;
    }
}
