/*
 * Loads the page's XAML layout, gives two toolbar items icons, then sets up the toolbar, and
 * exposes the layout's data grid to the base page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management {
    public partial class PowerShellConnectionGridPage : global::MelteNex.XF.Views.Controls.GridPage {

        public override global::MelteNex.XF.Views.Controls.DataGrid Grid {
            get {
                return this.dataGrid;
            }
        }

        public PowerShellConnectionGridPage() {
            // Must come first, since it creates the XAML-named fields used below.
            this.InitializeComponent();
            this.settingsItem.IconImageSource = RefreshIcon.Create();
            this.clearItem.IconImageSource = CopyIcon.Create();
            this.InitializeToolbarItems();
        }
    }
}
