using MelteNex.XF.ViewModels.Store;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Cells
{
    public class PropertyH1Cell : ViewCell
    {
        public PropertyH1Cell(H1DataItem item)
        {
            Text = item.LabelText;
            ImagePath = item.Icon;
        }

        public string Text { get; set; }

        public string ImagePath { get; set; }
    }

    public class PropertyH2Cell : ViewCell
    {
        public PropertyH2Cell(H2DataItem item)
        {
            Text = item.LabelText;
        }

        public string Text { get; set; }
    }

    public class PropertyH3Cell : ViewCell
    {
        public PropertyH3Cell(H3DataItem item)
        {
            Text = item.LabelText;
        }

        public string Text { get; set; }
    }

    public class PropertySectionCell : ViewCell
    {
        public PropertySectionCell(CategoryDataItem item)
        {
            Text = item.LabelText;
            Detail = item.DataText;
        }

        public string Text { get; set; }

        public string Detail { get; set; }
    }
}
