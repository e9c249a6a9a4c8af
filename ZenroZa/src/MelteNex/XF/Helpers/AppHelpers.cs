using System;
using CytaTro.Utils.Interfaces;
using Xamarin.Essentials;

namespace MelteNex.XF.Helpers
{
	/// <summary>Licence state of the app; the app is not the pro version.</summary>
	public static class ProHelper
	{
		public static bool IsPro()
		{
			return false;
		}
	}

	/// <summary>A command whose action runs only in the pro version.</summary>
	public partial class ProVersionCommand
	{
		public ProVersionCommand(Action<object> execute)
			: base(obj => { if (ProHelper.IsPro()) execute(obj); })
		{
		}

		public ProVersionCommand(Action<object> execute, Func<object, bool> canExecute)
			: base(obj => { if (ProHelper.IsPro()) execute(obj); }, canExecute)
		{
		}
	}

	public static class NavigationHelper
	{
		/// <summary>Store page of the app</summary>
		public static string GetProLink()
		{
			return "market://details?id=" + AppInfo.PackageName;
		}
	}

	public static class AppInfoHelper
	{
		public static Version GetVersion()
		{
			return (Version)AppInfo.VersionString;
		}
	}

	public static class AppVersionProvider
	{
		public static Version Get() => AppInfoHelper.GetVersion();
	}

	public static class AppNameProvider
	{
		public static string AppName => AppInfo.Name;

		public static string Get() => AppInfo.Name;
	}

	public static class ApplicationNavigationKeys
	{
		public const string StartPageKey = "StartPage";
	}

	public static class AppServices
	{
		public static ILogger Logger { get; private set; }

		public static void SetLogger(ILogger logger)
		{
			Logger = logger;
		}
	}
}
