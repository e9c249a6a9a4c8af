/*
 * Backs the terminal connection settings page by exposing a template selector built for the SSH
 * connection type name, and saves that selector when asked.
 */
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;

namespace MelteNex.XF.ViewModels.Settings
{
    public class TerminalConnectionSettingsViewModel : ViewModel, INavigatable
    {
        public SelectTemplateViewModel SelectTemplate
        {
            get { return selectTemplate; }
            set { selectTemplate = value; }
        }

        public string NavigationKey => "TerminalConnectionSettingsPage";

        private SelectTemplateViewModel selectTemplate;
        private SettingsProviderBase settings;

        public TerminalConnectionSettingsViewModel(SettingsProviderBase settings)
        {
            this.settings = settings;
            SelectTemplate = new SelectTemplateViewModel(nameof(TaltaBex.RoyalSSHConnection), settings);
        }

        public void SaveSettings(bool writeToFile = true)
        {
            // The selector is called with false, and the file is written below only when
            // writeToFile is true, so one save ends in at most one write.
            SelectTemplate.SaveSettings(false);

            if (writeToFile) settings.Write();
        }
    }
}
