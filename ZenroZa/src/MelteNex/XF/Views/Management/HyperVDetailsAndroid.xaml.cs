/*
 * Page constructor that loads its compiled XAML layout, then sets up toolbar items once that
 * layout exists.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HyperVDetailsAndroid : Controls.NavigatableDetailsPage
    {
        public HyperVDetailsAndroid()
        {
            InitializeComponent();
            InitializeToolbarItems();
        }
    }
}
