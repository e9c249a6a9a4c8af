/*
 * Backs the start screen. The constructor builds four commands: one opens the local
 * getting-started web page, one opens a document, one goes to settings and one launches the pro
 * purchase link. It also fills the version label and decides whether the purchase option shows;
 * these values are set once, at construction.
 */
using MelteNex.XF.Enums;
using MelteNex.XF.Helpers;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Services;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels
{
    public class StartViewModel : ViewModel, INavigatable
    {

        private ICommand gettingstartedCommand;
        private ICommand openDocumentCommand;
        private ICommand settingsCommand;
        private ICommand buyProCommand;
        private string version;
        /// <summary>
        /// Computed once from ProHelper.IsPro in the constructor. The setter assigns the field
        /// without SetProperty, so a later change raises no notification.
        /// </summary>
        private bool buyproVisible;

        public ICommand GettingStartedCommand
        {
            get { return gettingstartedCommand; }
            private set { gettingstartedCommand = value; }
        }

        public ICommand OpenDocumentCommand
        {
            get { return openDocumentCommand; }
            private set { openDocumentCommand = value; }
        }

        public ICommand SettingsCommand
        {
            get { return settingsCommand; }
            private set { settingsCommand = value; }
        }

        public ICommand BuyProCommand
        {
            get { return buyProCommand; }
            private set { buyProCommand = value; }
        }

        public string Version
        {
            get { return version; }
            private set { version = value; }
        }

        public bool BuyProVisible
        {
            get { return buyproVisible; }
            private set { buyproVisible = value; }
        }

        /// <summary>
        /// The getting-started command reuses this same key for the web page it opens.
        /// </summary>
        public string NavigationKey { get { return ApplicationNavigationKeys.StartPageKey; } }

        public StartViewModel()
        {
            GettingStartedCommand = new Command(async () => { await Navigation.NavigateTo(new LocalWebViewModel(ApplicationNavigationKeys.StartPageKey), true); });
            // Passed as a method group, so the command calls DocumentManager.Open directly and
            // ignores any command parameter.
            OpenDocumentCommand = new Command(DocumentManager.Open);
            SettingsCommand = new Command(async () => await Navigation.NavigateToSettings());
            BuyProCommand = new Command(async () => { await Launcher.OpenAsync(NavigationHelper.GetProLink()); });

            // Prefixes the version's text with "v", so a version whose ToString gives 1.4.2 shows
            // as v1.4.2.
            Version = "v" + AppInfoHelper.GetVersion().ToString();
            BuyProVisible = !ProHelper.IsPro();
        }

    }
}
