/*
 * Abstract base for list pages whose Grid is supplied by a subclass and whose BindingContext is a
 * DataGridViewModelBase. Double-tapping a row edits its ViewModel unless editing is already in
 * progress. A long press selects the row and opens a context menu at that row's position. The
 * up/down navigation methods move Grid.SelectedIndex one step and return the newly selected item.
 */
using MelteNex.XF.Interfaces;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Management;
using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.SfDataGrid.XForms;
using System;

namespace MelteNex.XF.Views.Controls
{
    public abstract class GridPage : ContentPageWithSecondaryToolbar, INavigatableListPage
    {
        #region Properties

        public abstract DataGrid Grid { get; }

        /// <summary>
        /// A direct cast, so the navigation methods that use it throw if BindingContext is another
        /// type; GridDoubleTapped checks with "as" instead.
        /// </summary>
        private DataGridViewModelBase _GridViewModel
        {
            get { return (DataGridViewModelBase)BindingContext; }
        }

        #endregion

        protected override void InitializeToolbarItems()
        {
            base.InitializeToolbarItems();

            // The grid handlers are attached during toolbar setup, so Grid must already exist by
            // then.
            Grid.GridDoubleTapped += GridDoubleTapped;
            Grid.GridLongPressed += GridLongPressed;
        }

        private void GridLongPressed(object sender, GridLongPressedEventArgs e)
        {
            // The pressed row is selected before the menu opens at the point of that row and
            // column.
            Grid.SelectedIndex = e.RowColumnIndex.RowIndex;
            var point = Grid.RowColumnIndexToPoint(e.RowColumnIndex);
            this.ShowContextMenu(point);
        }

        private async void GridDoubleTapped(object sender, GridDoubleTappedEventArgs e)
        {
            // Nothing happens when there is no suitable view model or when it is already editing,
            // so a second double tap cannot start another edit.
            if ((BindingContext as DataGridViewModelBase) is null || (BindingContext as DataGridViewModelBase).IsEditing)
                return;

            if (e.RowData is ViewModel row)
                await row.Edit(true);
        }

        public bool CanNavigateDown()
        {
            return Grid.SelectedIndex < _GridViewModel.Rows.Count;
        }

        public ViewModel NavigateDown()
        {
            var i = Grid.SelectedIndex;
            if (i < _GridViewModel.Rows.Count)
            {
                Grid.SelectedIndex = i + 1;
                return (ViewModel)Grid.SelectedItem;
            }

            return null;
        }

        public bool CanNavigateUp()
        {
            // Index 1 is the lowest position NavigateUp moves to; at 1 or below it returns null
            // without changing the selection.
            return Grid.SelectedIndex > 1;
        }

        public ViewModel NavigateUp()
        {
            var i = Grid.SelectedIndex;
            if (i > 1)
            {
                Grid.SelectedIndex = i - 1;
                return (ViewModel)Grid.SelectedItem;
            }

            return null;
        }
    }
}
