
/*
 * Code-behind for a Xamarin.Forms page: it loads its compiled XAML layout and exposes the markup's
 * grid to the GridPage base class.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MelteNex.XF.Views.Management
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HyperVConnectionPage : MelteNex.XF.Views.Controls.GridPage
    {
        /// <summary>
        /// The XAML-named grid field is only set once InitializeComponent has run.
        /// </summary>
        public override MelteNex.XF.Views.Controls.DataGrid Grid { get => grid; }



        // Constructor
        public HyperVConnectionPage()
        {
            InitializeComponent();



            InitializeToolbarItems();
            
        }

        
    }
}
