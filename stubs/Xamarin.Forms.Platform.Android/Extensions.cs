// Stand-in for the Xamarin.Forms Android helpers the Android head calls: colour, pixel and keyboard conversions and drawable ids.
using System;
using System.Linq;
using System.Reflection;
using global::Android.Text;
using AColor = global::Android.Graphics.Color;
using AContext = global::Android.Content.Context;

namespace Xamarin.Forms.Platform.Android
{
    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self)
        {
            static int Part(double value) => (int)Math.Round(Math.Clamp(value, 0, 1) * 255);
            return new AColor((Part(self.A) << 24) | (Part(self.R) << 16) | (Part(self.G) << 8) | Part(self.B));
        }
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this AContext self, double dp)
        {
            return (float)Math.Ceiling(dp * (self?.Resources.DisplayMetrics.Density ?? 1));
        }
    }

    public static class KeyboardExtensions
    {
        public static InputTypes ToInputType(this Keyboard self)
        {
            if (self == Keyboard.Numeric)
                return InputTypes.ClassNumber;
            return self == Keyboard.Url ? InputTypes.ClassText | InputTypes.TextVariationUri : InputTypes.ClassText;
        }
    }

    public static class ResourceManager
    {
        public static int GetDrawableId(AContext context, string name)
        {
            if (context == null || string.IsNullOrEmpty(name))
                return 0;
            Type drawable = context.GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == "Drawable" && t.DeclaringType?.Name == "Resource");
            FieldInfo field = drawable?.GetField(System.IO.Path.GetFileNameWithoutExtension(name), BindingFlags.Public | BindingFlags.Static);
            return field?.GetValue(null) is int id ? id : 0;
        }
    }
}
