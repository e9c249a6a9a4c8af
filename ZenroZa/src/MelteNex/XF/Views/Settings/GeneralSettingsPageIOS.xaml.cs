/*
 * Builds the iOS form of the general settings page by loading its compiled XAML, then attaching a
 * localized description to settingsTableView at indexes 0 through 4.
 */
using MelteNex.XF.Resources;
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
            // This must run first, because it assigns settingsTableView from the XAML, which the
            // calls below then use.
            InitializeComponent();

            // Each call pairs an index with one description string, so these indexes should stay
            // in step with the layout in the XAML.
            this.settingsTableView.AddDescription(0, Strings.GeneralSettings_CachedPasswords_Description);
            this.settingsTableView.AddDescription(1, Strings.GeneralSettings_ResetAll_Description);
            this.settingsTableView.AddDescription(2, Strings.GeneralSettings_Search_Description);
            this.settingsTableView.AddDescription(3, Strings.GeneralSettings_LogLevel_Description);
            this.settingsTableView.AddDescription(4, Strings.GeneralSettings_Analytics_Description);
        }
    }
}
