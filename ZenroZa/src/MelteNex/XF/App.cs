using System;
using System.Linq;
using System.Threading.Tasks;
using MelteNex.XF.App_Start;
using MelteNex.XF.Helpers;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using MelteNex.XF.Views.Common;
using MelteNex.XF.Views.Controls;
using Rg.Plugins.Popup.Services;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF
{
	public class App : Application
	{
		public static App MainApplication { get; private set; }

		/// <summary>Path of the document file the app was started with</summary>
		public static string locationArg;

		public static RoyalGatewayBase EffectiveGateway { get; set; }

		public static FlyoutPage CurrentMasterDetailPage { get; private set; }

		public static AppServiceProvider ServiceProvider { get; } = new AppServiceProvider();

		public AppPlatformServices PlatformServices { get; } = new AppPlatformServices();

		public App()
		{
			MainApplication = this;
			Resources.MergedDictionaries.Add(new ApplicationResources());
			Resources.MergedDictionaries.Add(new ColorsAndroidLight());

			IoCConfig.RegisterTypes();
			Resolver.Resolve<TunnelConnectionHandler>();
			Images.Init();
			Resolver.Resolve<PaletteThemeManager>().ApplyTheme(RequestedTheme == OSAppTheme.Dark ? OSAppTheme.Dark : OSAppTheme.Light);
			Start();
		}

		private async void Start()
		{
			await Resolver.Resolve<SettingsProviderBase>().Init();

			var root = new RootNavigationViewModel();
			var detail = new NavigationPage(ViewFactory.CreatePage(new StartViewModel()));
			detail.Popped += (sender, e) => (e.Page as IPagePopped)?.OnPagePopped();
			MainPage = CurrentMasterDetailPage = new AppFlyoutPage
			{
				Flyout = new NavigationPage(ViewFactory.CreatePage(root)) { Title = root.DisplayName },
				Detail = detail
			};
			PlatformServices.ShowPending();
			await ShowMessage.ShowPending();
		}

		/// <summary>View model of the popup on top, null when no popup is open</summary>
		public static Task<object> GetOpenPopupPageViewModel()
		{
			return Task.FromResult(PopupNavigation.Instance.PopupStack.LastOrDefault()?.BindingContext);
		}

		public static void WriteToLog(string message, string category, string source, RoyalLogEntry.Severities severity, RoyalBase obj = null, Exception exception = null, string details = null)
		{
			AppLog.Log(message, details, string.IsNullOrEmpty(category) ? source : $"{category}: {source}", severity, obj, exception);
		}
	}

	public class AppServiceProvider
	{
		public object GetRequiredService(Type type)
		{
			return Resolver.Resolve(type);
		}
	}

	public class AppPlatformServices
	{
		private Action pendingAlerts;

		public void ShowAlert(string message, string title, string button)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				if (Application.Current.MainPage == null)
				{
					pendingAlerts += () => ShowAlert(message, title, button);
					return;
				}
				await Application.Current.MainPage.DisplayAlert(title, message, button);
			});
		}

		/// <summary>Shows alerts that came up before the main page existed</summary>
		internal void ShowPending()
		{
			Action alerts = pendingAlerts;
			pendingAlerts = null;
			alerts?.Invoke();
		}

		public Task<bool> ShowAlertAsync(string title, string message, string accept, string cancel)
		{
			return Application.Current.MainPage.DisplayAlert(title, message, accept, cancel);
		}
	}
}
