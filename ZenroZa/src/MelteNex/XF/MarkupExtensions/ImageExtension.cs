using System;
using MelteNex.XF.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.MarkupExtensions
{
    /// <summary>
    /// Gives the file image for Name at Size, named as Images.GetImagePath names it.
    /// </summary>
    public class ImageExtension : IMarkupExtension<ImageSource>
    {
        public string Name { get; set; }

        public string Size { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            int.TryParse(Size, out var size);
            return ImageSource.FromFile(Images.GetImagePath(Name, size));
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
