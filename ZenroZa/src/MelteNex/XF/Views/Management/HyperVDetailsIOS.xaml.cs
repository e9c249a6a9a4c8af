/*
 * Builds a details page from compiled XAML, then sets up its toolbar items.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class HyperVDetailsIOS : Controls.NavigatableDetailsPage {
        public HyperVDetailsIOS () {
            InitializeComponent ();

            // Runs only after the XAML-defined page has loaded.
            InitializeToolbarItems ();
        }
    }
}
