/*
 * Xamarin.Forms search page that puts keyboard focus on its search bar each time it appears, and
 * passes each tapped list item to the bound view model's command.
 */
using Xamarin.Forms;
using MelteNex.XF.Helpers;
using MelteNex.XF.ViewModels;

namespace MelteNex.XF.Views
{
    public partial class SearchPage : ContentPage
    {
        /// <summary>
        /// Cached from BindingContext whenever it changes, so the tap handler can reach the command
        /// without casting again.
        /// </summary>
        SearchViewModel viewModel;

        public SearchPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            SearchBar.Focus();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast throws if the binding context is anything other than a SearchViewModel.
            this.viewModel = (SearchViewModel)BindingContext;
        }

        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The list's items must be DocNavigationViewModel instances, or this cast throws.
            this.viewModel.ItemTappedCommand.Execute((DocNavigationViewModel)e.Item);
        }
    }
}
