using System;
using System.Linq;
using System.Threading.Tasks;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.ViewModels.Settings;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.Services
{
	/// <summary>
	/// View model first navigation: the page registered for the view model is shown on the detail
	/// navigation of the flyout page.
	/// </summary>
	public static class Navigation
	{
		private static INavigation Detail => App.CurrentMasterDetailPage.Detail.Navigation;

		public static Task NavigateTo(object viewModel, bool animated)
		{
			return Detail.PushAsync(ViewFactory.CreatePage(viewModel), animated);
		}

		/// <summary>Completes when the page of the view model is popped off the detail navigation</summary>
		public static Task PoppedAsync(object viewModel)
		{
			var popped = new TaskCompletionSource<bool>();
			var detail = (NavigationPage)App.CurrentMasterDetailPage.Detail;
			EventHandler<NavigationEventArgs> handler = null;
			handler = (sender, e) =>
			{
				if (e.Page.BindingContext != viewModel)
					return;
				detail.Popped -= handler;
				popped.TrySetResult(true);
			};
			detail.Popped += handler;
			return popped.Task;
		}

		public static Task PushModalAsync(object viewModel, bool animated)
		{
			return Detail.PushModalAsync(ViewFactory.CreatePage(viewModel), animated);
		}

		public static Task NavigateToSettings()
		{
			return NavigateTo(Resolver.Resolve<SettingsNavigationViewModel>(), true);
		}

		/// <summary>Opens the settings page whose view model has the navigation key</summary>
		public static Task NavigateToKey(string navigationKey)
		{
			var viewModel = ViewFactory.ViewModelTypes
				.Where(t => t.Namespace == typeof(SettingsNavigationViewModel).Namespace)
				.Select(t => Resolver.Resolve(t) as INavigatable)
				.FirstOrDefault(vm => vm?.NavigationKey == navigationKey);
			return viewModel == null ? Task.CompletedTask : NavigateTo(viewModel, true);
		}
	}
}
