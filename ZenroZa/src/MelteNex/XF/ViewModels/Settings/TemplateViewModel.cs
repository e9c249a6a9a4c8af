using MelteNex.XF.Models;
using MelteNex.XF.Settings;
using MelteNex.XF.Views.Popups;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Settings
{
    public class TemplateViewModel : ViewModel
    {
        #region Properties

        public TemplateEntry Model { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is system template.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is system template; otherwise, <c>false</c>.
        /// </value>
        public bool IsSystemTemplate { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is custom template.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is custom template; otherwise, <c>false</c>.
        /// </value>
        public bool IsCustomTemplate { get; private set; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; private set; }

        public string Name { get; set; }
        public string Template { get; set; }

        /// <summary>
        /// Gets a value indicating whether [show copy password option].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show copy password option]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowCopyPassword { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether [copy password]. 
        /// </summary>
        /// <value>
        /// <c>true</c> if [copy password]; otherwise, <c>false</c>.
        /// </value>
        public bool DoCopyPassword { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [dont show popup].
        /// </summary>
        /// <value>
        /// <c>true</c> if [dont show popup]; otherwise, <c>false</c>.
        /// </value>
        public bool DontShowPopup { get; set; }

        /// <summary>
        /// Gets a value indicating whether ShowMore 
        /// </summary>
        /// <value>
        ///   <c>true</c> if ShowMore; otherwise, <c>false</c>. 
        /// </value>
        public bool ShowMore { get; private set; }

        /// <summary>
        /// Gets the copy template command.
        /// </summary>
        /// <value>
        /// The copy template command.
        /// </value>
        public ICommand CopyTemplateCommand { get; private set; }

        /// <summary>
        /// Gets the delete template command.
        /// </summary>
        /// <value>
        /// The delete template command.
        /// </value>
        public ICommand DeleteTemplateCommand { get; private set; }

        /// <summary>
        /// Gets the open app store command.
        /// </summary>
        /// <value>
        /// The open app store command.
        /// </value>
        public ICommand OpenAppStoreCommand { get; private set; }

        private bool isEditing;

        public bool IsEditing
        {
            get => isEditing;
            private set => SetProperty(ref isEditing, value);
        }

        /// <summary>
        /// Starts editing, or cancels it and restores the stored name and text.
        /// </summary>
        public ICommand Command { get; private set; }

        /// <summary>
        /// Templates hold no certificate, SSH key or crypt key, so these are never offered and
        /// their commands cannot run.
        /// </summary>
        public bool GetCert() => false;

        public bool GetPublicKey() => false;

        public bool CryptKeyHostEnabled() => false;

        public ICommand RegenerateKeyCommand { get; } = new Command(() => { }, () => false);

        public ICommand DeleteSecretKeysCommand { get; } = new Command(() => { }, () => false);
        #endregion

        private SelectTemplateViewModel parentVM;
        private SettingsProviderBase settings;

        /// <summary>
        /// Name and Template are editable copies written back in PageDisappearing; Title keeps the
        /// original name.
        /// </summary>
        public TemplateViewModel(TemplateEntry template, bool isSystemTemplate, ICommand copyTemplateCommand, ICommand deleteTemplateCommand, SelectTemplateViewModel parentVM, SettingsProviderBase settings)
        {
            this.settings = settings;
            Model = template;
            Name = template.DisplayName;
            Template = template.Template;
            Title = template.DisplayName;
            IsSystemTemplate = isSystemTemplate;
            IsCustomTemplate = !isSystemTemplate;
            // Password options are read and saved only when this is true; otherwise DoCopyPassword
            // and DontShowPopup stay false.
            ShowCopyPassword = template.CopyPasswordPossible;
            if (ShowCopyPassword)
            {
                var passwordOptions = settings.UserData.GetPasswordOptions(Model);
                DoCopyPassword = (passwordOptions.HasFlag(CopyPasswordOptions.CopyPassword));
                DontShowPopup = (passwordOptions.HasFlag(CopyPasswordOptions.DontShowPopup));
            }
            // True only for a non-empty MoreInfoURL, which OpenAppStoreCommand passes to the
            // launcher.
            ShowMore = !string.IsNullOrEmpty(template.AppStoreURL);
            DeleteTemplateCommand = deleteTemplateCommand;
            CopyTemplateCommand = copyTemplateCommand;
            this.parentVM = parentVM;
            OpenAppStoreCommand = new Command(async () =>
            {
                await Launcher.OpenAsync(Model.AppStoreURL);
            });
            Command = new Command(() =>
            {
                if (IsEditing)
                {
                    Name = Model.DisplayName;
                    Template = Model.Template;
                    NotifyPropertyChanged(nameof(Name));
                    NotifyPropertyChanged(nameof(Template));
                }
                IsEditing = !IsEditing;
            });
        }

        /// <summary>
        /// Commits edits when the page closes. System templates never get their name or text
        /// written back.
        /// </summary>
        public void PageDisappearing()
        {
            if (IsCustomTemplate)
            {
                // A rename goes through the parent only when the name differs from the model's.
                if (Name != Model.DisplayName)
                    parentVM.RenameTemplate(Name);

                Model.Template = Template;
            }

            if (ShowCopyPassword)
            {
                // Rebuilt from None, so an unchecked option is removed from what was stored. For
                // example, both checked saves CopyPassword | DontShowPopup.
                CopyPasswordOptions copyPasswordOptions = CopyPasswordOptions.None;
                if (DoCopyPassword) copyPasswordOptions |= CopyPasswordOptions.CopyPassword;
                if (DontShowPopup) copyPasswordOptions |= CopyPasswordOptions.DontShowPopup;
                settings.UserData.SavePasswordOptions(Model, copyPasswordOptions);
            }

            // The file is written only when something above could have changed. The write is
            // started but not awaited.
            if(IsCustomTemplate || ShowCopyPassword)
                settings.Write();
        }
    }
}
