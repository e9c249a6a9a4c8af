/*
 * Constructs a page deriving from NavigatableDetailsPage by loading its XAML layout, then running
 * toolbar setup.
 */
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    public partial class VMwareDetailsIOS : NavigatableDetailsPage
    {
        public VMwareDetailsIOS()
        {
            this.InitializeComponent();
            InitializeToolbarItems();
        }
    }
}
