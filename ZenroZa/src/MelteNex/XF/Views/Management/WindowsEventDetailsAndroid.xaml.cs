/*
 * Code-behind for a compiled XAML details page that builds its layout, then sets up its toolbar
 * items when constructed.
 */
using Xamarin.Forms;
using MelteNex.XF.Views.Cells;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WindowsEventDetailsAndroid : Controls.NavigatableDetailsPage
    {
        public WindowsEventDetailsAndroid()
        {
            InitializeComponent();
            // Runs after InitializeComponent, once the XAML-defined content exists.
            InitializeToolbarItems(); 
        }
    }
}
