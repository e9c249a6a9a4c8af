/*
 * Entry subclass that adds two bindable values for use elsewhere: HasBorder, default true, and
 * Label, default null. Their property names come from SRDevicesApp, and this class only stores
 * them.
 */
using RoyalStringResources;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class Entry : Xamarin.Forms.Entry
    {
        public static readonly BindableProperty HasBorderProperty = BindableProperty.Create(SRDevicesApp.HasBorder,
            typeof(bool), typeof(Entry), true);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(SRDevicesApp.Label,
            typeof(string), typeof(Entry), default(string));

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        public string Label
        {
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
    }
}
