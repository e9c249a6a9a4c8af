using System.IO;
using MelteNex.XF.Views.Common;
using TaltaBex;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// The object's custom image when it has one, else the icon file of its type.
        /// </summary>
        public ImageSource GetImageSourceFromFile(RoyalBase item)
        {
            var bytes = Images.GetCustomImage(item);
            if (bytes != null)
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            return ImageSource.FromFile(Images.GetImagePath(Images.GetRoyalObjectIcon(item), 32));
        }

        public ImageSource GetFabImageSource(FileImageSource image) => image;
    }

    public static class ColorPalette
    {
        /// <summary>
        /// White on a dark theme, black otherwise.
        /// </summary>
        public static Color GetDarkAdaptiveFontColor() => Application.Current?.RequestedTheme == OSAppTheme.Dark ? Color.White : Color.Black;
    }

    public enum FileSystem
    {
        TrueSafeArea
    }

    public static class FileSystemDetail
    {
        /// <summary>
        /// Whether the device reserves screen edges (safe area).
        /// </summary>
        public static bool IsAtLeast(FileSystem feature) => feature == FileSystem.TrueSafeArea && Device.RuntimePlatform == Device.iOS;
    }
}
