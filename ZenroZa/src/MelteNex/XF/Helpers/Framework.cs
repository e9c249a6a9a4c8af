using System.Threading.Tasks;
using MelteNex.XF.ViewModels;
using TaltaBex;
using Xamarin.Forms;

namespace MelteNex.XF
{
	public static class Framework
	{
		public static bool BlockDocumentTapping { get; set; }

		public static bool SingleThreaded { get; set; }

		public static bool HasLockdownMenuOpen { get; set; }

		public static bool IsPhone => Device.Idiom == TargetIdiom.Phone;

		/// <summary>The document list shown on top of the detail navigation, else the one in the flyout</summary>
		public static DocNavigationViewModel CurrentDocNavigation
		{
			get
			{
				var page = App.CurrentMasterDetailPage;
				return ((page?.Detail as NavigationPage)?.CurrentPage?.BindingContext as DocNavigationViewModel)
					?? ((page?.Flyout as NavigationPage)?.CurrentPage?.BindingContext as DocNavigationViewModel);
			}
		}

		/// <summary>Drops the cached children, so the list is rebuilt when it is read next, and takes the loading state of a dynamic folder</summary>
		public static void RefreshDocumentTree(DocNavigationViewModel viewModel)
		{
			viewModel.Children = null;
			if (viewModel.Model is RoyalDynamicFolder df)
				viewModel.DynamicFolderIsReloading = df.IsLoading;
		}

		public static class PageNavigation
		{
			public static Task PushAsync(object viewModel, bool animated) => Services.Navigation.NavigateTo(viewModel, animated);
		}
	}

	public static class ModalNavigation
	{
		public static Task PushModalAsync(object viewModel, bool animated) => Services.Navigation.PushModalAsync(viewModel, animated);
	}
}
