using Xamarin.Forms;

namespace MelteNex.XF.Views.Popups
{
    /// <summary>
    /// Content of the desktop size popup: the message and two numeric fields bound to a
    /// ReadSizeViewModel.
    /// </summary>
    public class ReadSizeView : ContentView
    {
        public ReadSizeView()
        {
            var message = new Label();
            message.SetBinding(Label.TextProperty, nameof(ViewModels.Popups.ReadSizeViewModel.Message));
            message.SetDynamicResource(StyleProperty, "LabelStyle");

            var layout = new StackLayout { Children = { message, SizeEntry(nameof(ViewModels.Popups.ReadSizeViewModel.Width)), SizeEntry(nameof(ViewModels.Popups.ReadSizeViewModel.Height)) } };
            layout.SetDynamicResource(StyleProperty, "PopupContentStyle");
            Content = layout;
        }

        static Entry SizeEntry(string path)
        {
            var entry = new Entry { Keyboard = Keyboard.Numeric };
            entry.SetBinding(Entry.TextProperty, path);
            entry.SetDynamicResource(BackgroundColorProperty, "EntryBackgroundColor");
            return entry;
        }
    }
}
