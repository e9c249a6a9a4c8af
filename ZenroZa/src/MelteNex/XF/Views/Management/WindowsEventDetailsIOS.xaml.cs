/*
 * Code-behind for a XAML-compiled page whose constructor loads its markup, then sets up toolbar
 * items.
 */
using CytaTro;
using MelteNex.XF.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindowsEventDetailsIOS
    {
        public WindowsEventDetailsIOS()
        {
			InitializeComponent();
			// Runs after InitializeComponent, so the XAML-built page already exists.
			InitializeToolbarItems();
        }
   }
}
