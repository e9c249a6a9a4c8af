using System;
using System.Globalization;
using Android.OS;
using MelteNex.XF.Interfaces;

namespace MelteNex.XF.Android
{
    public class AndroidDevice : IDevice
    {
        public string Id => Build.Id;

        public IDisplay Display { get; } = new AndroidDisplay();

        public string Name => Build.Model;

        public string FirmwareVersion => Build.VERSION.Release;

        public string HardwareVersion => Build.Hardware;

        public string Manufacturer => Build.Manufacturer;

        public long TotalMemory => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;

        public string LanguageCode => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        /// <summary>In hours</summary>
        public double TimeZoneOffset => TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;

        public string TimeZone => TimeZoneInfo.Local.Id;

        public bool HardwareKeyboardConnected => global::Android.App.Application.Context.Resources.Configuration.HardKeyboardHidden == global::Android.Content.Res.HardKeyboardHidden.No;
    }

    public class AndroidDisplay : IDisplay
    {
        static global::Android.Util.DisplayMetrics Metrics => global::Android.App.Application.Context.Resources.DisplayMetrics;

        public int Height => Metrics.HeightPixels;

        public int Width => Metrics.WidthPixels;

        public double Scale => Metrics.Density;
    }
}
