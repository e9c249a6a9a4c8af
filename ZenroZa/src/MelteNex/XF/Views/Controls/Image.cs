/*
 * Adds a bindable TintColor property to the Xamarin.Forms image, held in the bindable property
 * store.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    /// <summary>
    /// An image drawn in one colour.
    /// </summary>
    public class Image : Xamarin.Forms.Image
    {
        /// <summary>
        /// Without a set value or binding, TintColor reads as Color.Default.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(Image), Color.Default);

        public Color TintColor
        {
            get => (Color)GetValue(TintColorProperty);
            set => SetValue(TintColorProperty, value);
        }
    }
}
