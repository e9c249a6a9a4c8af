// Stand-in for the paid Syncfusion SfDataGrid: the event data its events carry.
using System;
using Syncfusion.GridCommon.ScrollAxis;

namespace Syncfusion.GridCommon.ScrollAxis
{
    public struct RowColumnIndex
    {
        public int RowIndex { get; set; }
    }
}

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridLoadedEventArgs : EventArgs
    {
    }

    public class GridSelectionChangedEventArgs : EventArgs
    {
    }

    public class GridItemsSourceChangedEventArgs : EventArgs
    {
    }

    public class QueryRowHeightEventArgs : EventArgs
    {
        public int RowIndex { get; set; }
        public double Height { get; set; }
        public bool Handled { get; set; }
    }

    public class GridUnboundColumnEventArgs : EventArgs
    {
        public object Record { get; set; }
        public GridColumn Column { get; set; }
        public object Value { get; set; }
    }

    public class GridDoubleTappedEventArgs : EventArgs
    {
        public object RowData { get; set; }
    }

    public class GridLongPressedEventArgs : EventArgs
    {
        public RowColumnIndex RowColumnIndex { get; set; }
    }
}
