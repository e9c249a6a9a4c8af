/*
 * Builds a small text-prompt view in code: a styled stack layout holding a label above an entry.
 * The label text, entry text and password masking are data-bound, so they resolve against the
 * view's BindingContext.
 */
using Xamarin.Forms;

namespace MelteNex.XF.Views.Popups {
    public class ReadStringInPopupView : global::Xamarin.Forms.ContentView {
        public ReadStringInPopupView() {
            global::Xamarin.Forms.StackLayout stackLayout1 = new global::Xamarin.Forms.StackLayout();
            // Read once through the indexer, so a missing key throws and later resource changes
            // are not picked up, unlike the dynamic resources below.
            stackLayout1.Style = (global::Xamarin.Forms.Style)global::Xamarin.Forms.Application.Current.Resources[StringResources.Lookup(60972)];

            global::Xamarin.Forms.Label label1 = new global::Xamarin.Forms.Label();
            label1.SetBinding(global::Xamarin.Forms.Label.TextProperty, StringResources.Lookup(61212));
            label1.SetDynamicResource(global::Xamarin.Forms.VisualElement.StyleProperty, StringResources.Lookup(61124));
            stackLayout1.Children.Add(label1);

            global::Xamarin.Forms.Entry entry1 = new global::Xamarin.Forms.Entry();
            // Entry text binds two-way by default, so typed input is written back to the source.
            entry1.SetBinding(global::Xamarin.Forms.Entry.TextProperty, StringResources.Lookup(60978));
            entry1.SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, StringResources.Lookup(61196));
            entry1.SetBinding(global::Xamarin.Forms.Entry.IsPasswordProperty, StringResources.Lookup(61151));
            // Parses the looked-up name into a Keyboard once, at construction.
            entry1.Keyboard = (global::Xamarin.Forms.Keyboard)new global::Xamarin.Forms.KeyboardTypeConverter().ConvertFromInvariantString(StringResources.Lookup(61204));
            stackLayout1.Children.Add(entry1);

            // Set last, after the tree is assembled.
            Content = stackLayout1;
        }
    }
}
