/*
 * Builds a read-only details page in code: one table section with a cell per row of PropertyRows,
 * in array order. Each cell's label is looked up and localized, and its displayed text and
 * clipboard text are both bound to the same looked-up property path on the page's binding context.
 */
using MelteNex.XF.MarkupExtensions;
using MelteNex.XF.Views.Cells;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    public class WindowsServiceDetailsAndroid : NavigatableDetailsPage
    {
        // Each row: resource id of the label text, resource id of the bound property path.
        private static readonly int[,] PropertyRows =
        {
            { 86964, 87017 },
            { 87013, 86976 },
            { 86982, 86840 },
            { 86837, 86802 },
            { 86890, 86862 },
            { 86877, 86708 },
            { 86662, 86779 },
            { 86775, 86571 },
            { 86566, 86530 },
            { 86553, 86649 },
            { 86640, 86613 },
            { 85409, 85376 },
            { 85402, 85501 },
            { 85495, 85461 },
            { 85290, 85260 },
            { 85273, 85369 },
            { 85360, 85331 },
            { 85165, 85134 },
            { 85146, 85247 },
            { 85195, 85037 },
            { 85030, 85023 },
            { 85103, 85068 }
        };

        public WindowsServiceDetailsAndroid()
        {
            InitializeComponent();
            InitializeToolbarItems();
        }

        /// <summary>
        /// Adding a row to PropertyRows adds a cell; the table allows uneven row heights.
        /// </summary>
        private void InitializeComponent()
        {
            Title = Localize(StringResources.Lookup(86515));
            SetDynamicResource(BackgroundColorProperty, StringResources.Lookup(86951));

            var section = new TableSection();
            var root = new TableRoot();
            var tableView = new TableView();
            tableView.HasUnevenRows = true;

            for (int row = 0; row < PropertyRows.GetLength(0); row++)
            {
                string path = StringResources.Lookup(PropertyRows[row, 1]);
                var cell = new TextPropertyCell();
                cell.Label = Localize(StringResources.Lookup(PropertyRows[row, 0]));
                cell.SetBinding(TextPropertyCell.TextProperty, new Binding(path));
                cell.SetBinding(TextPropertyCell.ClipboardTextProperty, new Binding(path));
                section.Add(cell);
            }

            root.Add(section);
            tableView.Root = root;
            Content = tableView;
        }

        /// <summary>
        /// Runs StringExtension directly with a null service provider to turn a looked-up key into
        /// display text.
        /// </summary>
        private static string Localize(string key)
        {
            IMarkupExtension extension = new StringExtension { Text = key };
            return (string)extension.ProvideValue(null);
        }
    }
}
