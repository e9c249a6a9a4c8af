// Stand-in for the AndroidX and Google Material types the Android head calls; nothing is drawn.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context) : base(context, null, 0)
        {
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public IMenu Menu { get; }
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id)
        {
            return 0;
        }

        public static Drawable GetDrawable(Context context, int id)
        {
            return id == 0 ? null : new Drawable();
        }
    }

    public static class FileProvider
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            return Android.Net.Uri.Parse("content://" + authority + "/" + Uri.EscapeDataString(System.IO.Path.GetFileName(file.AbsolutePath)));
        }
    }
}

namespace AndroidX.Core.Graphics
{
    public enum BlendModeCompat
    {
        Multiply = 14,
    }

    public static class BlendModeColorFilterCompat
    {
        public static ColorFilter CreateBlendModeColorFilterCompat(int color, BlendModeCompat blendModeCompat)
        {
            return new ColorFilter();
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    public static class DrawableCompat
    {
        public static Android.Graphics.Drawables.Drawable Wrap(Android.Graphics.Drawables.Drawable drawable)
        {
            return drawable;
        }

        public static void SetTint(Android.Graphics.Drawables.Drawable drawable, int tint)
        {
            drawable.SetTint(tint);
        }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : ViewGroup
    {
        public CardView(Context context) : base(context)
        {
        }

        public bool PreventCornerOverlap { get; set; }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : global::Android.Widget.ImageView
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : global::Android.Widget.LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
            EditText = new global::Android.Widget.EditText(context);
            AddView(EditText);
        }

        public global::Android.Widget.EditText EditText { get; }

        public string Hint { get; set; }
    }
}
