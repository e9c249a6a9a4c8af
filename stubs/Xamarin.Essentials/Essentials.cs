// Stand-in for the Xamarin.Essentials members the app calls; the launcher and the clipboard keep what they were given.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static global::Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle)
        {
            CurrentActivity = activity;
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public static class Launcher
    {
        public static Uri LastOpenedUri { get; private set; }

        public static Task<bool> CanOpenAsync(Uri uri)
        {
            return Task.FromResult(uri != null && uri.IsAbsoluteUri);
        }

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            LastOpenedUri = uri ?? throw new ArgumentNullException(nameof(uri));
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        static string text;

        public static Task SetTextAsync(string text)
        {
            Clipboard.text = text;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync()
        {
            return Task.FromResult(text);
        }
    }

    public static class AppInfo
    {
        static AssemblyName Entry => Assembly.GetEntryAssembly()?.GetName();

        public static string Name => Entry?.Name;

        public static string VersionString => Entry?.Version?.ToString(3);

        public static string PackageName => "zenroza.android";
    }

    public static class FileSystem
    {
        public static string AppDataDirectory => Folder("files");

        public static string CacheDirectory => Folder("cache");

        static string Folder(string name)
        {
            string root = Environment.GetEnvironmentVariable("MELTENEX_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.PackageName);
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }
    }

    public static class Preferences
    {
        public static bool Get(string key, bool defaultValue)
        {
            return defaultValue;
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override bool Equals(object obj) => obj is DevicePlatform other && name == other.name;

        public override int GetHashCode() => name?.GetHashCode() ?? 0;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.name == right.name;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left.name != right.name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        public static string VersionString => global::Android.OS.Build.VERSION.Release;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4,
    }

    public enum ConnectionProfile
    {
        Unknown = 0,
        Ethernet = 2,
        WiFi = 4,
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None;

        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.NetworkInterfaceType switch
                {
                    NetworkInterfaceType.Wireless80211 => ConnectionProfile.WiFi,
                    NetworkInterfaceType.Ethernet => ConnectionProfile.Ethernet,
                    _ => ConnectionProfile.Unknown,
                })
                .Distinct()
                .ToArray();
    }

    public enum PermissionStatus
    {
        Granted = 3,
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new()
        {
            return false;
        }
    }
}
