using MelteNex.XF.ViewModels;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Cells
{
    /// <summary>
    /// One entry of a document tree list, bound to a DocNavigationViewModel.
    /// </summary>
    public class DocNavigationCell : ViewCell
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(DocNavigationCell), null);
        public static readonly BindableProperty DetailProperty = BindableProperty.Create(nameof(Detail), typeof(string), typeof(DocNavigationCell), null);
        public static readonly BindableProperty ImageBitmapProperty = BindableProperty.Create(nameof(ImageBitmap), typeof(byte[]), typeof(DocNavigationCell), null);
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(string), typeof(DocNavigationCell), null);
        public static readonly BindableProperty ActiveProperty = BindableProperty.Create(nameof(Active), typeof(bool), typeof(DocNavigationCell), false);
        public static readonly BindableProperty CanBeDeletedProperty = BindableProperty.Create(nameof(CanBeDeleted), typeof(bool), typeof(DocNavigationCell), false);
        public static readonly BindableProperty tintProperty = BindableProperty.Create(nameof(tint), typeof(string), typeof(DocNavigationCell), null);

        public DocNavigationCell()
        {
            SetBinding(TextProperty, new Binding(nameof(DocNavigationViewModel.DisplayName)));
            SetBinding(DetailProperty, new Binding(nameof(DocNavigationViewModel.Detail)));
            SetBinding(ImageBitmapProperty, new Binding(nameof(DocNavigationViewModel.IconBytes)));
            SetBinding(ImageSourceProperty, new Binding(nameof(DocNavigationViewModel.Icon)));
            SetBinding(ActiveProperty, new Binding(nameof(DocNavigationViewModel.TintIcon)));
            SetBinding(CanBeDeletedProperty, new Binding(nameof(DocNavigationViewModel.HasChildren)));
            SetBinding(tintProperty, new Binding(nameof(DocNavigationViewModel.Color)));
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Detail
        {
            get => (string)GetValue(DetailProperty);
            set => SetValue(DetailProperty, value);
        }

        public byte[] ImageBitmap
        {
            get => (byte[])GetValue(ImageBitmapProperty);
            set => SetValue(ImageBitmapProperty, value);
        }

        public string ImageSource
        {
            get => (string)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        /// <summary>
        /// The icon is tinted.
        /// </summary>
        public bool Active
        {
            get => (bool)GetValue(ActiveProperty);
            set => SetValue(ActiveProperty, value);
        }

        /// <summary>
        /// The row shows the arrow that leads to its children.
        /// </summary>
        public bool CanBeDeleted
        {
            get => (bool)GetValue(CanBeDeletedProperty);
            set => SetValue(CanBeDeletedProperty, value);
        }

        /// <summary>
        /// Text colour as hex; empty for the theme colour.
        /// </summary>
        public string tint
        {
            get => (string)GetValue(tintProperty);
            set => SetValue(tintProperty, value);
        }
    }
}
