using System;
using System.Globalization;
using MelteNex.XF.Helpers;
using MelteNex.XF.ViewModels.Management;
using Xamarin.Forms;

namespace MelteNex.XF.MarkupExtensions
{
    public class RtfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = new Rtf2Spans();
            converter.Parse(value as RtfText);
            var formatted = new FormattedString();
            foreach (var span in converter.Spans)
                formatted.Spans.Add(span);
            return formatted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
