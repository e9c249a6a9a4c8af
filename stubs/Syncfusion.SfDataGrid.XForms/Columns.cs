// Stand-in for the paid Syncfusion SfDataGrid: column descriptions, kept as set.
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty MappingNameProperty = BindableProperty.Create(nameof(MappingName), typeof(string), typeof(GridColumn), null);
        public static readonly BindableProperty WidthProperty = BindableProperty.Create(nameof(Width), typeof(double), typeof(GridColumn), double.NaN);

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public string MappingName { get => (string)GetValue(MappingNameProperty); set => SetValue(MappingNameProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public ColumnSizer ColumnSizer { get; set; }
        public TextAlignment HeaderTextAlignment { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public double HeaderCellTextSize { get; set; }
        public double CellTextSize { get; set; }
        public BindingBase DisplayBinding { get; set; }
    }

    public class GridTextColumn : GridColumn
    {
    }

    public class GridImageColumn : GridColumn
    {
    }

    public class GridUnboundColumn : GridColumn
    {
    }

    public class DataGridStyle
    {
        public virtual Color GetDataGridBackgroundColor() => Color.Default;
        public virtual Color GetHeaderBackgroundColor() => Color.Default;
        public virtual Color GetHeaderForegroundColor() => Color.Default;
        public virtual Color GetRecordForegroundColor() => Color.Default;
        public virtual Color GetRecordBackgroundColor() => Color.Default;
        public virtual Color GetSelectionForegroundColor() => Color.Default;
        public virtual Color GetSelectionBackgroundColor() => Color.Default;
        public virtual float GetBorderWidth() => 0f;
    }
}
