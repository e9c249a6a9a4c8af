using MelteNex.XF.Resources;
using MelteNex.XF.ViewModels.Store;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Cells
{
    /// <summary>
    /// A label above a value; the value can be copied to the clipboard.
    /// </summary>
    public class TextPropertyCell : Cell
    {
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(TextPropertyCell), null);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextPropertyCell), null);
        public static readonly BindableProperty ClipboardTextProperty = BindableProperty.Create(nameof(ClipboardText), typeof(string), typeof(TextPropertyCell), null);
        public static readonly BindableProperty LabelColorProperty = BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(TextPropertyCell), Color.Default);
        public static readonly BindableProperty FormattedTextColorProperty = BindableProperty.Create(nameof(FormattedTextColor), typeof(Color), typeof(TextPropertyCell), Color.Default);

        public static string MenuCopyText => Strings.Copy;
        public static string MenuRevertText => Texts.GetString(nameof(MenuRevertText));
        public static string MenuUnrevertText => Texts.GetString(nameof(MenuUnrevertText));

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string ClipboardText
        {
            get => (string)GetValue(ClipboardTextProperty);
            set => SetValue(ClipboardTextProperty, value);
        }

        public string DefaultValueText => ClipboardText;

        public Color LabelColor
        {
            get => (Color)GetValue(LabelColorProperty);
            set => SetValue(LabelColorProperty, value);
        }

        public Color FormattedTextColor
        {
            get => (Color)GetValue(FormattedTextColorProperty);
            set => SetValue(FormattedTextColorProperty, value);
        }

        public TextPropertyCell()
        {
        }

        public TextPropertyCell(PropertyDataItem propertyItem)
        {
            Label = propertyItem.LabelText;
            Text = propertyItem.DataText;
            ClipboardText = propertyItem.ClipboardText;
        }
    }

    public class NumericPropertyCell : TextPropertyCell
    {
        public NumericPropertyCell(PropertyDataItem propertyItem) : base(propertyItem)
        {
            Text = propertyItem.DataText ?? propertyItem.Data?.ToString();
        }
    }

    /// <summary>
    /// Shows the item's value as a read-only switch.
    /// </summary>
    public class BoolPropertyCell : SwitchCell
    {
        public BoolPropertyCell(PropertyDataItem propertyItem)
        {
            Text = propertyItem.LabelText;
            On = propertyItem.Data is bool on && on;
            IsEnabled = false;
        }
    }

    /// <summary>
    /// Shows the item's text as an HTML page.
    /// </summary>
    public class HtmlCell : ViewCell
    {
        public HtmlCell(PropertyDataItem propertyItem)
        {
            Height = 150;
            View = new WebView { Source = new HtmlWebViewSource { Html = propertyItem.DataText ?? propertyItem.Data?.ToString() } };
        }
    }
}
