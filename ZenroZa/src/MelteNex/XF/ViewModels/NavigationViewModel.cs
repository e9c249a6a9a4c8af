using System.Threading.Tasks;
using MelteNex.XF.Connections;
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
		/// <summary>A connection is prepared and started once its page shows, and the task ends when the page is left</summary>
		public static async Task Launch(this ViewModel viewModel, bool animated)
		{
			await Navigation.NavigateTo(viewModel, animated);
			if (viewModel is ConnectionViewModel connection)
			{
				Task left = Navigation.PoppedAsync(viewModel);
				await connection.PrepareConnection(true);
				await connection.ConnectAsync();
				await left;
			}
		}

		public static Task DisplayPopup(this ViewModel viewModel, bool animated) => Navigation.PushModalAsync(viewModel, animated);

		public static Task Edit(this ViewModel viewModel, bool animated) => Navigation.PushModalAsync(viewModel, animated);

		public static Task GotoViewModelParallelAsync(this DocNavigationViewModel item, ViewModel viewModel) => Navigation.NavigateTo(viewModel, true);
	}
}
