/*
 * Constructs a details page from its compiled XAML layout, then runs toolbar item setup.
 */
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindowsServiceDetailsIOS : NavigatableDetailsPage
    {
        public WindowsServiceDetailsIOS()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML-built elements already exist.
            InitializeToolbarItems();
        }
    }
}
