using Xamarin.Forms;

namespace MelteNex.XF.ViewModels
{
    public partial class DocNavigationViewModel
    {
        public DocNavigationViewModel()
        {
            ItemTappedCommand = new Command<DocNavigationViewModel>(OnItemTapped);
            OpenSettingsCommand = new Command(OpenSettingsAsync);
            OpenFolderPropertiesCommand = new Command(OpenFolderProperties, CanOpenFolderProperties);
            SearchFocusedCommand = new Command(SearchFocused);
            ReloadDynamicFolderCommand = new Command(ReloadDynamicFolder, CanExecuteContextMenu);
        }

        /// <summary>
        /// Called when the page shows this entry again; the lock state may have changed meanwhile.
        /// </summary>
        public void NotifyStatus()
        {
            UpdateUnlockMenuText();
        }
    }
}
