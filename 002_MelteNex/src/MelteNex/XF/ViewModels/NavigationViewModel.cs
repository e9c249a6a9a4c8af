using System.Threading.Tasks;
using MelteNex.XF.Services;
using TaltaBex;

namespace MelteNex.XF.ViewModels
{
	public class NavigationViewModel
	{
		/// <summary>A folder opens as a document list, any other object on its properties page</summary>
		public Task DisplayRoyalBaseDetails(RoyalBase royalBase)
		{
			return Navigation.NavigateTo(royalBase is RoyalFolder ? new DocNavigationViewModel(royalBase) : (ViewModel)new PropertiesViewModel(royalBase), true);
		}
	}

	public static class ViewModelNavigation
	{
		public static Task Launch(this ViewModel viewModel, bool animated) => Navigation.NavigateTo(viewModel, animated);

		public static Task DisplayPopup(this ViewModel viewModel, bool animated) => Navigation.PushModalAsync(viewModel, animated);

		public static Task Edit(this ViewModel viewModel, bool animated) => Navigation.PushModalAsync(viewModel, animated);

		public static Task GotoViewModelParallelAsync(this DocNavigationViewModel item, ViewModel viewModel) => Navigation.NavigateTo(viewModel, true);
	}
}
