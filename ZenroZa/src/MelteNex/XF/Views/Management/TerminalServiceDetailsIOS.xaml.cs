/*
 * Code-behind for a NavigatableDetailsPage whose constructor loads the page's XAML and then sets
 * up toolbar items.
 */
using MelteNex.XF.Extensions;
using MelteNex.XF.Resources;
using MelteNex.XF.ViewModels.Management;
using MelteNex.XF.Views.Controls;
using System.Security.Cryptography.X509Certificates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TerminalServiceDetailsIOS : NavigatableDetailsPage
    {
        public TerminalServiceDetailsIOS()
        {
            InitializeComponent();

            // Called after InitializeComponent, so the elements declared in XAML already exist
            // when toolbar setup runs.
            InitializeToolbarItems();
        }

#region UI
#endregion UI
    }
}
