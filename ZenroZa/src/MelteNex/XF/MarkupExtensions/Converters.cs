using System;
using System.Globalization;
using Xamarin.Forms;

namespace MelteNex.XF.MarkupExtensions
{
    public class BoolConverter : IValueConverter
    {
        public object True { get; set; }

        public object False { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? True : False;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Equals(value, True);
    }

    public class BoolToColorConverter : IValueConverter
    {
        public Color TrueColor { get; set; } = Color.Default;

        public Color FalseColor { get; set; } = Color.Default;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? TrueColor : FalseColor;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class BoolToImageSourceConverter : IValueConverter
    {
        public ImageSource TrueImage { get; set; }

        public ImageSource FalseImage { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is bool b && b ? TrueImage : FalseImage;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True when the bound state has the name given as the parameter.
    /// </summary>
    public class ConnectionStateIsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString() == parameter as string;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class NotNullOrEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !string.IsNullOrEmpty(value?.ToString());

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Gives the image file named by the value, formatted with the parameter when the value is
    /// formattable.
    /// </summary>
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = value is IFormattable formattable ? formattable.ToString(parameter as string, culture) : value?.ToString();
            return string.IsNullOrEmpty(name) ? null : ImageSource.FromFile(name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
