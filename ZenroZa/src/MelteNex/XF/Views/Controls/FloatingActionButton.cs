/*
 * A View with no visual content of its own that exposes two bindable values, TappedCommand and
 * Image, both defaulting to null. This class only stores them and neither runs the command nor
 * draws the image.
 */
using RoyalStringResources;
using System.Windows.Input;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class FloatingActionButton : View
    {
        /// <summary>
        /// Registered under the name SRDevicesApp.TappedCommand with no change callback.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = BindableProperty.Create(SRDevicesApp.TappedCommand,
            typeof(ICommand), typeof(FloatingActionButton), default(ICommand));
        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(SRDevicesApp.Image,
            typeof(ImageSource), typeof(FloatingActionButton), default(ImageSource));
        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }
    }
}
