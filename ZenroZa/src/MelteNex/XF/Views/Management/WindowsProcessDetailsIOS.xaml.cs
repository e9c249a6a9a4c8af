/*
 * Builds a Xamarin.Forms details page by loading its XAML-defined content first and then setting
 * up its toolbar items.
 */
using MelteNex.XF.Services.Management;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;

namespace MelteNex.XF.Views.Management
{
    public partial class WindowsProcessDetailsIOS : NavigatableDetailsPage
    {
        public WindowsProcessDetailsIOS()
        {
            InitializeComponent();
            InitializeToolbarItems();
        }
    }
}
