using MelteNex.XF.Views.Cells;
using MelteNex.XF.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelteNex.XF.Views.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralSettingsPageIOS : GeneralSettingsPage
    {
        public GeneralSettingsPageIOS()
        {
            // InitializeComponent must run first, since it assigns settingsTableView.
            InitializeComponent();

            // Indices follow the TableSection order in the XAML; reordering sections there
            // requires matching changes here.
            this.settingsTableView.AddDescription(0, FirstDescription.Text());
            this.settingsTableView.AddDescription(1, SecondDescription.Text());
            this.settingsTableView.AddDescription(2, ThirdDescription.Text());
            this.settingsTableView.AddDescription(3, FourthDescription.Text());
            this.settingsTableView.AddDescription(4, FifthDescription.Text());
        }
    }
}
