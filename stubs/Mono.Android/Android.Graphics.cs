// Stand-in for the Android graphics types the Android head calls; colours are kept, nothing is drawn.
using System;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent => new Color(0);

        public int ToArgb()
        {
            return argb;
        }

        public static implicit operator int(Color color)
        {
            return color.argb;
        }
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap()
        {
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            return new Bitmap();
        }

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            return data == null || length <= 0 ? null : new Bitmap();
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public void DrawRect(Rect r, Paint paint)
        {
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        readonly int left, top, right, bottom;

        public Rect(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public bool Contains(int x, int y)
        {
            return left < right && top < bottom && x >= left && x < right && y >= top && y < bottom;
        }
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public static class PorterDuff
    {
        public enum Mode
        {
            SrcAtop = 9,
        }
    }

    public enum TypefaceStyle
    {
        Normal = 0,
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface()
        {
        }

        public static Typeface Default { get; } = new Typeface();

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            return new Typeface();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public void SetColorFilter(int color, PorterDuff.Mode mode)
        {
        }

        public void SetColorFilter(ColorFilter colorFilter)
        {
        }

        public void ClearColorFilter()
        {
        }

        public virtual void SetTint(int tintColor)
        {
        }

        public virtual Drawable Mutate()
        {
            return this;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
        }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Android.Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
