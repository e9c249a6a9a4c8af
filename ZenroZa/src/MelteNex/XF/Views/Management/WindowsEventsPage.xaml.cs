/*
 * Builds an event-list page in code: a data grid with an image column and three text columns, plus
 * one primary and two secondary toolbar items, all wired by bindings whose paths come from
 * StringResources lookups against the page's binding context.
 */
using MelteNex.XF.MarkupExtensions;
using MelteNex.XF.Models;
using MelteNex.XF.Services;
using MelteNex.XF.Views.Controls;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    public class WindowsEventsPage : GridPage
    {
        private MelteNex.XF.Views.Controls.DataGrid grid;

        #region Properties
        /// <summary>
        /// Null until InitializeComponent assigns the grid.
        /// </summary>
        public override MelteNex.XF.Views.Controls.DataGrid Grid => grid;
        #endregion


        #region GridPage 
        public WindowsEventsPage()
        {
            InitializeComponent();
            InitializeToolbarItems();
        }
        #endregion

        /// <summary>
        /// The grid is created first because both secondary actions use it as their command
        /// parameter's binding source.
        /// </summary>
        private void InitializeComponent()
        {
            grid = new MelteNex.XF.Views.Controls.DataGrid();

            this.SetBinding(Page.TitleProperty, StringResources.Lookup(45277));
            SetDynamicResource(VisualElement.BackgroundColorProperty, StringResources.Lookup(45270));
            this.SetBinding(Page.IsBusyProperty, StringResources.Lookup(45722));

            var imageConverter = new ImageConverter();
            Resources.Add(StringResources.Lookup(45715), imageConverter);

            var primaryItem = new ToolbarItem();
            primaryItem.SetValue(MenuItem.TextProperty, StringResources.Lookup(45792));
            primaryItem.SetBinding(MenuItem.CommandProperty, StringResources.Lookup(45816));
            primaryItem.Priority = 0;
            primaryItem.SetValue(MenuItem.IconProperty, RefreshIcon.Create());
            ToolbarItems.Add(primaryItem);

            var firstSecondaryItem = new ToolbarItem();
            firstSecondaryItem.Text = Localize(45769);
            firstSecondaryItem.SetBinding(MenuItem.CommandProperty, StringResources.Lookup(45761));
            firstSecondaryItem.SetBinding(MenuItem.CommandParameterProperty, new Binding(StringResources.Lookup(45611), source: grid));
            firstSecondaryItem.Priority = 1;
            firstSecondaryItem.SetValue(MenuItem.IconProperty, DetailsIcon.Create());
            firstSecondaryItem.Order = ToolbarItemOrder.Secondary;
            SecondaryToolbarItems.Add(firstSecondaryItem);

            var secondSecondaryItem = new ToolbarItem();
            secondSecondaryItem.Text = Localize(45606);
            secondSecondaryItem.SetValue(MenuItem.IconProperty, CopyIcon.Create());
            secondSecondaryItem.Priority = 2;
            secondSecondaryItem.SetBinding(MenuItem.CommandProperty, StringResources.Lookup(45623));
            secondSecondaryItem.SetBinding(MenuItem.CommandParameterProperty, new Binding(StringResources.Lookup(45611), source: grid));
            secondSecondaryItem.Order = ToolbarItemOrder.Secondary;
            SecondaryToolbarItems.Add(secondSecondaryItem);

            grid.SetBinding(SfDataGrid.ItemsSourceProperty, StringResources.Lookup(45571));
            grid.SetBinding(SfDataGrid.SelectedItemProperty, new Binding(StringResources.Lookup(45611), BindingMode.TwoWay));

            var imageColumn = new GridImageColumn();
            imageColumn.SetValue(GridColumn.HeaderTextProperty, "");
            imageColumn.SetValue(GridColumn.MappingNameProperty, StringResources.Lookup(45594));
            imageColumn.DisplayBinding = new Binding(StringResources.Lookup(45594), converter: imageConverter, converterParameter: StringResources.Lookup(45674));
            imageColumn.Width = (double)Application.Current.Resources[StringResources.Lookup(45681)];
            grid.Columns.Add(imageColumn);

            var firstTextColumn = new GridTextColumn();
            firstTextColumn.HeaderText = Localize(45633);
            firstTextColumn.SetValue(GridColumn.MappingNameProperty, StringResources.Lookup(44462));
            firstTextColumn.SetValue(GridColumn.WidthProperty, 80d);
            grid.Columns.Add(firstTextColumn);

            var secondTextColumn = new GridTextColumn();
            secondTextColumn.HeaderText = Localize(44472);
            secondTextColumn.SetValue(GridColumn.MappingNameProperty, StringResources.Lookup(44423));
            grid.Columns.Add(secondTextColumn);

            var thirdTextColumn = new GridTextColumn();
            thirdTextColumn.HeaderText = Localize(44447);
            thirdTextColumn.SetValue(GridColumn.MappingNameProperty, StringResources.Lookup(44541));
            thirdTextColumn.SetValue(GridColumn.WidthProperty, 100d);
            grid.Columns.Add(thirdTextColumn);

            Content = grid;
        }

        private static string Localize(int id)
        {
            // Resolves the key through StringResources, then runs it through the StringExtension
            // markup extension with no service provider and casts the result to string.
            return (string)((IMarkupExtension)new StringExtension { Text = StringResources.Lookup(id) }).ProvideValue(null);
        }
    }
}
