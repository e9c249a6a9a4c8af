using System;
using System.Linq;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Views.Common;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    /// <summary>
    /// Details page with up and down items that step through the rows of the list page below it.
    /// </summary>
    public class NavigatableDetailsPage : ContentPageWithSecondaryToolbar
    {
        public string ToolbarItemsToIgnore { get; set; }

        INavigatableListPage ListPage => Navigation.NavigationStack.Concat(Application.Current?.MainPage?.Navigation.NavigationStack ?? Enumerable.Empty<Page>())
            .OfType<INavigatableListPage>().LastOrDefault();

        protected override void InitializeToolbarItems()
        {
            ToolbarItems.Add(new ToolbarItem(null, Images.ArrowUp?.File, () => Step(p => p.CanNavigateUp(), p => p.NavigateUp())));
            ToolbarItems.Add(new ToolbarItem(null, Images.ArrowDown?.File, () => Step(p => p.CanNavigateDown(), p => p.NavigateDown())));
            base.InitializeToolbarItems();
        }

        void Step(Func<INavigatableListPage, bool> can, Func<INavigatableListPage, object> move)
        {
            var listPage = ListPage;
            if (listPage != null && can(listPage))
                BindingContext = move(listPage) ?? BindingContext;
        }
    }
}
