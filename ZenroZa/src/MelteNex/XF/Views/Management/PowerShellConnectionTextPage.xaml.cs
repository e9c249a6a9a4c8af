/*
 * Code-behind for a page whose constructor loads its XAML layout, then runs the inherited toolbar
 * setup.
 */
using MelteNex.XF.Views.Controls;

namespace MelteNex.XF.Views.Management
{
    public partial class PowerShellConnectionTextPage : ContentPageWithSecondaryToolbar
    {
        public PowerShellConnectionTextPage()
        {
            InitializeComponent ();
            InitializeToolbarItems();
        }
    }
}
