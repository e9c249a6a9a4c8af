namespace MelteNex.XF.Views.Management {
[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
public partial class TerminalServicesPage : MelteNex.XF.Views.Controls.GridPage {
    public override MelteNex.XF.Views.Controls.DataGrid Grid {
        get {
            return this.grid;
        }
    }

    public TerminalServicesPage() {
        this.InitializeComponent();
        // Called after InitializeComponent, so the XAML-declared grid and toolbar items already
        // exist.
        InitializeToolbarItems();
    }
}
}
