/*
 * Registers the app's pages and services at startup: it installs the application logger, pairs
 * each page type with its view model in ViewFactory, and adds shared helpers to the XLabs
 * container and one analytics service to Xamarin's DependencyService. Detail, settings, template
 * and log-entry pages have separate Android and iOS variants. Android gets its own variant, and
 * every other platform gets the iOS variant.
 */
using System.Net.Http;
using ValviRex.Security.HaveIBeenPwned;
using TaltaBex;
using MelteNex.XF.Helpers;
using MelteNex.XF.ViewModels;
using MelteNex.XF.ViewModels.Management;
using MelteNex.XF.ViewModels.Settings;
using MelteNex.XF.Views;
using MelteNex.XF.Views.Management;
using MelteNex.XF.Views.Settings;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF.App_Start
{
	public class IoCConfig
	{
		public static void RegisterTypes()
		{
			AppServices.SetLogger(new RoyalLogger(LogStoreFactory.GetCompoundStore()));
			ViewFactory.Register<StartPage, StartViewModel>();
			ViewFactory.Register<SearchPage, SearchViewModel>();
			ViewFactory.Register<DocNavigationPage, DocNavigationViewModel>();
			// DocNavigationPage is paired with two view models, as LocalWebPage is below. The same
			// page type can therefore host different view models.
			ViewFactory.Register<DocNavigationPage, RootNavigationViewModel>();
			ViewFactory.Register<PropertiesPage, PropertiesViewModel>();
			ViewFactory.Register<LocalWebPage, ReleaseNotesViewModel>();
			ViewFactory.Register<LocalWebPage, LocalWebViewModel>();
			ViewFactory.Register<WebConnectionPage, WebConnectionViewModel>();
			ViewFactory.Register<TextPage, TextPageViewModel>();
			ViewFactory.Register<PowerShellConnectionTextPage, PowerShellConnectionTextViewModel>();
			ViewFactory.Register<PowerShellConnectionGridPage, PowerShellConnectionGridViewModel>();
			ViewFactory.Register<TerminalServicesPage, TerminalServicesViewModel>();
			ViewFactory.Register<VMwareConnectionPage, VMwareConnectionViewModel>();
			ViewFactory.Register<WindowsServicesPage, WindowsServicesViewModel>();
			ViewFactory.Register<HyperVConnectionPage, HyperVConnectionViewModel>();
			ViewFactory.Register<WindowsEventsPage, WindowsEventsViewModel>();
			ViewFactory.Register<WindowsProcessesPage, WindowsProcessesViewModel>();
			// The container comes from the XLabs Resolver, so a resolver must already be set when
			// RegisterTypes runs.
			var container = Resolver.Resolve<IDependencyContainer>();
			container.Register<CellFactory, CellFactory>();
			// This passes an instance built once, here, instead of a type mapping. The same holds
			// for the client, log store and diagnostics logger registered below.
			container.Register<PaletteThemeManager>(new PaletteThemeManager());
			container.RegisterSingle<DynamicFolderScriptRunner, DynamicFolderScriptRunner>();
			// A new HttpClient is created here and handed to the breach-check client when it is
			// built.
			container.Register<HaveIBeenPwnedClient>(new HaveIBeenPwnedClient(new HttpClient()));
			container.Register<RoyalLogStoreBase>(LogStoreFactory.Create());
			container.Register<DiagnosticsLogger>(DiagnosticsLoggerHolder.GetLogger());
			container.RegisterSingle<TunnelConnectionHandler, TunnelConnectionHandler>();
			// This goes into Xamarin's DependencyService rather than the XLabs container, so it
			// must be resolved through DependencyService.
			DependencyService.RegisterSingleton<IAppCenterService>(AnalyticsService.Get());

			// This is a strict equality test against Android, so any other RuntimePlatform value
			// falls through to the iOS pages.
			if (Device.RuntimePlatform == Device.Android)
			{
				ViewFactory.Register<HyperVDetailsAndroid, HyperVViewModel>();
				ViewFactory.Register<TerminalServiceDetailsAndroid, TerminalServiceViewModel>();
				ViewFactory.Register<VMwareDetailsAndroid, VMwareViewModel>();
				ViewFactory.Register<WindowsEventDetailsAndroid, WindowsEventViewModel>();
				ViewFactory.Register<WindowsProcessDetailsAndroid, WindowsProcessViewModel>();
				ViewFactory.Register<WindowsServiceDetailsAndroid, WindowsServiceViewModel>();
			}
			else
			{
				ViewFactory.Register<HyperVDetailsIOS, HyperVViewModel>();
				ViewFactory.Register<TerminalServiceDetailsIOS, TerminalServiceViewModel>();
				ViewFactory.Register<VMwareDetailsIOS, VMwareViewModel>();
				ViewFactory.Register<WindowsEventDetailsIOS, WindowsEventViewModel>();
				ViewFactory.Register<WindowsProcessDetailsIOS, WindowsProcessViewModel>();
				ViewFactory.Register<WindowsServiceDetailsIOS, WindowsServiceViewModel>();
			}

			ViewFactory.Register<RDPConnectionSettingsPage, RDPConnectionSettingsViewModel>();
			ViewFactory.Register<VNCConnectionSettingsPage, VNCConnectionSettingsViewModel>();
			ViewFactory.Register<TerminalConnectionSettingsPage, TerminalConnectionSettingsViewModel>();

			// Only the general settings page is split by platform. The RDP, VNC and terminal
			// settings pages above use one type everywhere.
			if (Device.RuntimePlatform == Device.Android)
			{
				ViewFactory.Register<GeneralSettingsPageAndroid, GeneralSettingsViewModel>();
			}
			else
			{
				ViewFactory.Register<GeneralSettingsPageIOS, GeneralSettingsViewModel>();
			}

			ViewFactory.Register<SettingsNavigationPage, SettingsNavigationViewModel>();

			if (Device.RuntimePlatform == Device.Android)
			{
				ViewFactory.Register<TemplatePageAndroid, TemplateViewModel>();
			}
			else
			{
				ViewFactory.Register<TemplatePageIOS, TemplateViewModel>();
			}

			ViewFactory.Register<ContactSupportPage, ContactSupportViewModel>();
			ViewFactory.Register<LogPage, LogViewModel>();

			// LogPage is shared across platforms, but its entry detail page has a variant for each
			// platform.
			if (Device.RuntimePlatform == Device.Android)
			{
				ViewFactory.Register<LogEntryPageAndroid, LogEntryViewModel>();
			}
			else
			{
				ViewFactory.Register<LogEntryPageIOS, LogEntryViewModel>();
			}
		}
	}
}
