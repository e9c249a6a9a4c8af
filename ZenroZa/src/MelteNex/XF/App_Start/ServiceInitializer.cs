using System.IO;
using System.Threading.Tasks;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services;
using MelteNex.XF.Settings;
using MelteNex.XF.ViewModels;
using RoyalUtils;
using TaltaBex;
using Xamarin.Forms;
using XLabs.Ioc;

namespace MelteNex.XF
{
	public static class PlatformFlags
	{
		internal static bool servicesInitialized;

		/// <summary>True once the services of the process are registered</summary>
		public static bool ServicesInitialized() => servicesInitialized;
	}

	/// <summary>
	/// Sets up the container with the services that need no platform types; the platform head
	/// registers its own ones in the same container.
	/// </summary>
	public static class ServiceInitializer
	{
		/// <summary>The activity that started the services</summary>
		public static object Activity { get; private set; }

		public static void Initialize(object activity)
		{
			Activity = activity;

			var container = new SimpleContainer();
			container.Register<IDependencyContainer>(container);
			Resolver.SetResolver(container.GetResolver());

			var files = new FileOperations();
			container.Register<IFileOperations>(files);
			container.Register<RoyalStore>(new RoyalStore());
			container.Register<SettingsProviderBase>(new SettingsProvider(files));
			container.Register<IResourceReader>(new ResourceReader());
			container.Register<IDownloader>(new HttpDownloader());
			container.RegisterSingle<ILauncher, Helpers.AppLauncher>();

			PlatformFlags.servicesInitialized = true;
		}
	}

	public static class ResourceSetup
	{
		/// <summary>Creates the storage folders the settings and log files are written to</summary>
		public static void CreateFolders()
		{
			var files = Resolver.Resolve<IFileOperations>();
			Directory.CreateDirectory(files.DocumentDir);
			Directory.CreateDirectory(files.CacheDir);
		}
	}

	public static class ResumeState
	{
		/// <summary>True while the activity resumes</summary>
		internal static bool resuming;

		public static void Set(bool value) => resuming = value;
	}

	public static class StartDocument
	{
		/// <summary>Opens the document file the app was started with and lists it in the flyout</summary>
		public static void Open(string path)
		{
			App.locationArg = path;
			RecentDocuments.AddRecentDocument(path);
		}
	}

	public static class DarkTheme
	{
		public static bool IsActive() => Application.Current?.RequestedTheme == OSAppTheme.Dark;
	}

	public static class ShowMessage
	{
		private static string pendingVersion;

		/// <summary>Shows the release notes after a first start or an update (newVersion is null otherwise)</summary>
		public static Task ReleaseNotes(string oldVersion, string shownVersion, string newVersion)
		{
			if (newVersion == null)
				return Task.CompletedTask;

			pendingVersion = newVersion;
			return App.CurrentMasterDetailPage == null ? Task.CompletedTask : ShowPending();
		}

		/// <summary>Shows release notes that came up before the main page existed</summary>
		internal static Task ShowPending()
		{
			if (pendingVersion == null)
				return Task.CompletedTask;
			pendingVersion = null;
			return Navigation.NavigateTo(new ReleaseNotesViewModel(), true);
		}
	}
}
