// Stand-in for the SkiaSharp.Views.Android conversion the Android head calls; no pixels are copied.
namespace SkiaSharp.Views.Android
{
    public static class AndroidExtensions
    {
        public static global::Android.Graphics.Bitmap ToBitmap(this SKBitmap skiaBitmap)
        {
            return global::Android.Graphics.Bitmap.CreateBitmap(skiaBitmap.Width, skiaBitmap.Height, global::Android.Graphics.Bitmap.Config.Argb8888);
        }
    }
}
