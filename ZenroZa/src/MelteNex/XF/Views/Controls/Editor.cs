/*
 * Editor subclass that adds a bindable MyIsReadOnly flag, default false, registered under the name
 * SRDevicesApp.MyIsReadOnly; this class only stores the flag.
 */
using RoyalStringResources;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Controls
{
    public class Editor : Xamarin.Forms.Editor
    {
        public static readonly BindableProperty MyIsReadOnlyProperty = BindableProperty.Create(SRDevicesApp.MyIsReadOnly,
            typeof(bool), typeof(Editor), false);
        public bool MyIsReadOnly
        {
            get => (bool)GetValue(MyIsReadOnlyProperty);
            set => SetValue(MyIsReadOnlyProperty, value);
        }
    }
}
