using Syncfusion.SfDataGrid.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WindowsProcessDetailsAndroid : MelteNex.XF.Views.Controls.NavigatableDetailsPage
    {
        public WindowsProcessDetailsAndroid ()
        {

            // Loads the compiled XAML page, so it must run before any other setup in the
            // constructor.
            InitializeComponent();
            // Toolbar items are added only after the compiled XAML layout has been loaded.
            InitializeToolbarItems();
        }
    }
}
