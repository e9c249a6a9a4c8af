// Stand-in for the Android app, content and OS types the Android head calls; activities are driven by the host, nothing is shown.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public static class Application
    {
        static Android.Content.Context context;

        public static Android.Content.Context Context => context ??= new Android.Content.Context();
    }

    public class Activity : Android.Content.Context
    {
        public Activity()
        {
            Window = new Window(this);
            LayoutInflater = new LayoutInflater(this);
        }

        public Android.Content.Intent Intent { get; set; }

        public Window Window { get; }

        public LayoutInflater LayoutInflater { get; }

        public virtual void SetTheme(int resid)
        {
        }

        public virtual void Finish()
        {
        }

        public virtual void StartActivityForResult(Android.Content.Intent intent, int requestCode)
        {
            StartedActivities.Add(intent);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Android.Content.Intent intent)
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        // What the system does to an activity; the host calls these in Android's order.
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        public void PerformNewIntent(Android.Content.Intent intent)
        {
            OnNewIntent(intent);
        }

        public void PerformResume()
        {
            OnPostResume();
        }

        public void DispatchActivityResult(int requestCode, Result resultCode, Android.Content.Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";

        static readonly ClipboardManager clipboard = new ClipboardManager();

        public virtual Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual string PackageName => Assembly.GetEntryAssembly()?.GetName().Name?.ToLowerInvariant();

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Java.IO.File CacheDir
        {
            get
            {
                string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), PackageName ?? "app", "cache");
                System.IO.Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public List<Intent> StartedActivities { get; } = new List<Intent>();

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == ClipboardService ? clipboard : null;
        }

        public virtual void StartActivity(Intent intent)
        {
            StartedActivities.Add(intent);
        }

        public Android.Content.Res.TypedArray ObtainStyledAttributes(Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            return new Android.Content.Res.TypedArray();
        }
    }

    public class ActivityNotFoundException : Exception
    {
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly Item item;

        ClipData(Item item)
        {
            this.item = item;
        }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(new Item(text));
        }

        public Item GetItemAt(int index)
        {
            return item;
        }

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ReorderToFront = 0x20000,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
        }

        public Intent(string action)
        {
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Data = uri;
        }

        public Android.Net.Uri Data { get; set; }

        public Bundle Extras => extras.Count == 0 ? null : new Bundle(new Dictionary<string, object>(extras));

        public Intent AddFlags(ActivityFlags flags)
        {
            return this;
        }

        public Intent AddCategory(string category)
        {
            return this;
        }

        public Intent SetType(string type)
        {
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, IParcelable[] value)
        {
            extras[name] = value;
            return this;
        }

        public void RemoveExtra(string name)
        {
            extras.Remove(name);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return target;
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeFile = "file";
        public const string SchemeContent = "content";

        public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
        {
            if (uri.Scheme == SchemeFile)
                return System.IO.File.OpenRead(uri.Path);
            throw new System.IO.FileNotFoundException(uri.Path);
        }

        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return null;
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        SingleInstance = 3,
    }

    public enum Permission
    {
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public Configuration Configuration { get; } = new Configuration();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            return 0;
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public HardKeyboardHidden HardKeyboardHidden { get; set; } = HardKeyboardHidden.Yes;
    }

    public enum HardKeyboardHidden
    {
        Undefined = 0,
        No = 1,
        Yes = 2
    }

    public class ColorStateList : Java.Lang.Object
    {
    }

    public class TypedArray : Java.Lang.Object
    {
        public int GetDimensionPixelSize(int index, int defValue)
        {
            return defValue;
        }

        public Android.Graphics.Color GetColor(int index, int defValue)
        {
            return new Android.Graphics.Color(defValue);
        }

        public void Recycle()
        {
        }
    }
}

namespace Android.Database
{
    public interface ICursor
    {
        bool MoveToFirst();
        string[] GetColumnNames();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly System.Uri uri;
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out uri);
        }

        public string Scheme => uri?.Scheme;

        public string Path => uri == null ? text : System.Uri.UnescapeDataString(uri.AbsolutePath);

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }
    }

    public class ProxyInfo : Java.Lang.Object, IParcelable
    {
        ProxyInfo()
        {
        }

        public static ProxyInfo BuildDirectProxy(string host, int port)
        {
            return new ProxyInfo();
        }
    }
}

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values;

        internal Bundle(Dictionary<string, object> values)
        {
            this.values = values;
        }

        public string GetString(string key)
        {
            return values.TryGetValue(key, out object value) ? value as string : null;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
    }

    public static class Build
    {
        public const string Unknown = "unknown";

        public static string Id => Unknown;

        public static string Hardware => Unknown;

        public static string Manufacturer => Unknown;

        public static string Model => Unknown;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)33;

            public static string Release => "13";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class JavaDictionary : Java.Lang.Object
    {
        public System.Collections.ICollection Keys { get; } = Array.Empty<object>();
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public enum ComplexUnitType
    {
        Px = 0,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; } = 1f;

        public int WidthPixels { get; }

        public int HeightPixels { get; }
    }

    public class ArrayMap : Java.Lang.Object
    {
        public System.Collections.ICollection Values()
        {
            return Array.Empty<object>();
        }

        public System.Collections.ICollection KeySet()
        {
            return Array.Empty<object>();
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 0x1,
        ClassNumber = 0x2,
        TextVariationUri = 0x10,
        TextVariationPassword = 0x80,
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; }
    }

    public static class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt()
            {
            }

            public static TruncateAt End { get; } = new TruncateAt();
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Color
        {
            public const int Transparent = 17170445;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}
