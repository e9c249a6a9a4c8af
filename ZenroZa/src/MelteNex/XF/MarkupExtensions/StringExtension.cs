using System;
using MelteNex.XF.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.MarkupExtensions
{
    /// <summary>
    /// Gives the text stored under Text in Strings, or the key itself when Strings has no such
    /// key.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class StringExtension : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            if (string.IsNullOrEmpty(Text))
                return Text;
            return Texts.GetString(Text);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
