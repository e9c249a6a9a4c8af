/*
 * Builds a details page from its XAML markup when constructed, then sets up its toolbar items.
 */
using MelteNex.XF.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Management
{
    public partial class VMwareDetailsAndroid : NavigatableDetailsPage
    {
        public VMwareDetailsAndroid()
        {
            InitializeComponent();
            // Called after InitializeComponent, so the XAML-defined content is already loaded at
            // this point.
            InitializeToolbarItems();
        }
    }
}
