/*
 * Code-behind for a XAML page whose markup is compiled; the page adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelteNex.XF.MarkupExtensions;

namespace MelteNex.XF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        public StartPage()
        {
            // Builds the elements declared in the page's XAML; named elements stay null before
            // this call.
            InitializeComponent();
        }
    }
}
