/*
 * Links a document navigation page to its view model: setting the binding context stores the view
 * model and shows or hides toolbar items by whether their commands can execute, and list taps,
 * search-bar focus and page appearance are passed on to it. The handlers rely on the binding
 * context being set first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MelteNex.XF.ViewModels;
using Xamarin.Forms;

namespace MelteNex.XF.Views
{
    public partial class DocNavigationPage : ContentPage
    {
        DocNavigationViewModel _viewModel;
        public DocNavigationPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A binding context of another type makes this cast throw.
            _viewModel = (DocNavigationViewModel)BindingContext;

            // Toolbar visibility is decided only here, from CanExecute at the moment the context
            // changes.
            addToolbarItem(_viewModel.ReloadDynamicFolderCommand, ReloadToolbarItem);
            addToolbarItem(_viewModel.CloseCommand, cancelToolbarItem);
            // With a null command canExec is false, so the filter item is removed whenever
            // present.
            addToolbarItem(null, filterToolbarItem);

        }

        void addToolbarItem(ICommand cmd, ToolbarItem item)
        {
            // Comparing with true turns the null result from a missing command into false.
            bool canExec = cmd?.CanExecute(null) == true;

            if (canExec)
            {
                if (!ToolbarItems.Contains(item))
                {
                    // A re-added item goes to the front, ahead of the items already shown.
                    ToolbarItems.Insert(0, item);
                }
            }
            else
            {
                if (ToolbarItems.Contains(item))
                {
                    ToolbarItems.Remove(item);
                }
            }
        }

        void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Each tapped item must itself be a DocNavigationViewModel, or the cast throws.
            _viewModel.ItemTappedCommand.Execute((DocNavigationViewModel)e.Item);
        }

        void searchBar_Focused(object sender, FocusEventArgs e)
        {
            _viewModel.SearchFocusedCommand.Execute(sender);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on each appearance, not only the first.
            _viewModel.NotifyStatus();

        }
    }
}
