/*
 * Lists the templates available for one connection type as radio items, split into built-in system
 * templates and user templates, and tracks which one is selected. Setting SelectedTemplate looks
 * the name up among system templates and then among user templates, ticks the radio item whose
 * text matches, and keeps the entry it found. The open, copy and delete commands work on that
 * entry. Copy and delete change both the radio lists and the user template data, and then store
 * the selection through SaveSettings.
 */
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Text = MelteNex.Localisation.Texts.ViewModels.Settings.SelectTemplateViewModel;

namespace MelteNex.XF.ViewModels.Settings
{
    public class SelectTemplateViewModel : ViewModel, INavigatable
    {
        /// <summary>
        /// Built once in the constructor from the system templates of this connection type; no code
        /// here adds or removes items afterwards.
        /// </summary>
        private readonly List<RadioButtonViewModel> _buildInTemplates;
        private readonly ObservableCollection<RadioButtonViewModel> _customTemplates;
        private string _selectedTemplate;
        private ICommand _selectTemplateCommand;
        private ICommand _openSelectTemplate;
        private ICommand _copyTemplateCommand;
        private ICommand _deleteTemplateCommand;

        protected string ConnectionTypeName;
        protected SettingsProviderBase Settings;
        /// <summary>
        /// Entry behind SelectedTemplate; the open, copy and delete commands can only execute while
        /// it is non-null.
        /// </summary>
        private TemplateEntry _selectedEntry;
        private bool _isBuildInTemplate;

        public List<RadioButtonViewModel> BuiltInTemplates => _buildInTemplates;

        public ObservableCollection<RadioButtonViewModel> CustomTemplates =>
            _customTemplates;

        public bool HasCustomTemplates =>
            CustomTemplates != null && CustomTemplates.Count > 0;

        public string SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                if (value == _selectedTemplate)
                    return;

                // System templates are searched first, so a user template with the same display
                // name and type resolves to the system one and is treated as built-in.
                var selectedTemplateEntry = Settings.SystemTemplates.FirstOrDefault(s =>
                    s.ObjectType == ConnectionTypeName && s.DisplayName == value);
                if (selectedTemplateEntry != null)
                    _isBuildInTemplate = true;
                else
                {
                    selectedTemplateEntry = Settings.UserData.UserTemplates
                        .FirstOrDefault(s => s.ObjectType == ConnectionTypeName && s.DisplayName == value);
                    _isBuildInTemplate = false;
                }

                // Items are ticked by text match whether or not an entry was found, so an unknown
                // name leaves every item unticked.
                foreach (var template in BuiltInTemplates.Concat(CustomTemplates))
                {
                    template.IsChecked = template.Text == value;
                }

                // Only a name that matched an entry replaces the stored selection; otherwise the
                // previous name and entry stay.
                if (selectedTemplateEntry != null)
                {
                    _selectedEntry = selectedTemplateEntry;
                    SetProperty(ref _selectedTemplate, value);
                }
            }
        }

        public ICommand SelectTemplateCommand
        {
            get => _selectTemplateCommand;
            private set => _selectTemplateCommand = value;
        }

        public ICommand OpenSelectedTemplate
        {
            get => _openSelectTemplate;
            private set => _openSelectTemplate = value;
        }

        public ICommand CopyTemplateCommand
        {
            get => _copyTemplateCommand;
            private set => _copyTemplateCommand = value;
        }

        public ICommand DeleteTemplateCommand
        {
            get => _deleteTemplateCommand;
            private set => _deleteTemplateCommand = value;
        }

        /// <summary>
        /// For a connection type "X" this gives "SelectTemplate|X", which TryParseParams turns back
        /// into "X".
        /// </summary>
        public string NavigationKey => $"{nameof(ISettingsPanelRegister.SelectTemplate)}|{ConnectionTypeName}";

        public SelectTemplateViewModel(string connectionTypeName, SettingsProviderBase settings)
        {
            ConnectionTypeName = connectionTypeName;
            Settings = settings;
            _buildInTemplates = FindBuiltInTemplates(ConnectionTypeName).ToList();
            _customTemplates = new ObservableCollection<RadioButtonViewModel>(
                FindCustomTemplates(ConnectionTypeName));
            // The command parameter is a template name and goes through the SelectedTemplate
            // setter, so lookup and ticking happen there.
            SelectTemplateCommand = new Command<string>(
                execute: requestedTemplate => SelectedTemplate = requestedTemplate);
            // All three commands share one CanExecute check on the selected entry.
            OpenSelectedTemplate = new Command(OnOpenSelectedTemplate, CanCopyTemplate);
            CopyTemplateCommand = new Command(CopyTemplate, CanCopyTemplate);
            DeleteTemplateCommand = new Command(DeleteTemplate, CanCopyTemplate);
            // Set last, so both radio lists already exist when the setter ticks the matching item.
            SelectedTemplate = settings.GetTemplate(ConnectionTypeName).DisplayName;
        }

        private bool CanCopyTemplate() =>
            _selectedEntry != null;

        protected virtual async void OnOpenSelectedTemplate()
        {
            // The page gets this view model and the copy and delete commands, so actions taken
            // there update these lists.
            await Framework.PageNavigation.PushAsync(
                new TemplateViewModel(_selectedEntry, _isBuildInTemplate, CopyTemplateCommand, DeleteTemplateCommand, this!,
                    Settings), true);
        }

        private async void CopyTemplate()
        {
            // The copy is added already ticked, and setting SelectedTemplate afterwards moves the
            // selection to it, provided the setter can find its name.
            var newEntry = Settings.CopyTemplate(_selectedEntry);

            _customTemplates.Add(new RadioButtonViewModel(newEntry.DisplayName, false)
            {
                IsChecked = true
            });
            SelectedTemplate = newEntry.DisplayName;
            // HasCustomTemplates is computed, so bindings only refresh it when it is raised
            // explicitly.
            NotifyPropertyChanged(nameof(HasCustomTemplates));
            SaveSettings();
        }

        private async void DeleteTemplate()
        {
            // SingleOrDefault throws if two custom items share a name; RenameTemplate refuses
            // names that are already in use.
            var matchingVm = CustomTemplates.SingleOrDefault(ct => ct.Text == _selectedEntry.DisplayName);
            if (matchingVm != null)
                CustomTemplates.Remove(matchingVm);

            Settings.UserData.UserTemplates.Remove(_selectedEntry);
            SaveSettings();
            // After removal, the selection falls back to whatever the settings return as this
            // type's template.
            SelectedTemplate = Settings.GetTemplate(ConnectionTypeName).DisplayName;

            NotifyPropertyChanged(nameof(HasCustomTemplates));
        }

        internal void RenameTemplate(string value)
        {
            // Any existing name is rejected, including the current one, so renaming a template to
            // its own name shows the alert.
            bool isBuiltinTemplate = _buildInTemplates.Any(e => e.Text == value);
            bool isCustomTemplate = _customTemplates.Any(e => e.Text == value);

            if (isBuiltinTemplate || isCustomTemplate)
            {
                AlertDialogService.DisplayAlert(Text.AlertTitle_CustomTemplateNameAlreadyExist,
                    string.Format(Text.AlertDescription_CustomTemplateNameAlreadyExist, value), Text.AlertConfirm_OK);
                return;
            }

            // Update entry in ICollection
            var matchingVm = _customTemplates.SingleOrDefault(ct => ct.Text == SelectedTemplate);
            // The radio item is found by the old name before SelectedTemplate changes, so this
            // must run before the setter call below.
            if (matchingVm != null)
                matchingVm.Text = value;

            if (_selectedEntry != null)
                _selectedEntry.DisplayName = value;

            // The setter finds the renamed entry by its new name; nothing is saved here.
            SelectedTemplate = value;
        }

        /// <summary>
        /// Deferred query; the constructor's ToList turns it into a list.
        /// </summary>
        private IEnumerable<RadioButtonViewModel> FindBuiltInTemplates(string connectionTypeName)
        {
            var builtinTemplates = Settings.SystemTemplates.Where(s => s.ObjectType == connectionTypeName);
            return builtinTemplates.Select(e => new RadioButtonViewModel(e.DisplayName, false));
        }

        private IEnumerable<RadioButtonViewModel> FindCustomTemplates(string connectionTypeName)
        {
            var customTemplates = Settings.UserData.UserTemplates
                .Where(s => s.ObjectType == connectionTypeName);
            return customTemplates.Select(e => new RadioButtonViewModel(e.DisplayName, false));
        }

        /// <summary>
        /// With writeToFile false, the selection is only recorded in the settings object and not
        /// written out.
        /// </summary>
        public void SaveSettings(bool writeToFile = true)
        {
            Settings.SetTemplate(ConnectionTypeName, _selectedEntry);
            if (writeToFile)
                Settings.Write();
        }

        public static bool TryParseParams(string navigationKey, out string connectionType)
        {
            // Removes the prefix wherever it occurs and always returns true.
            connectionType = navigationKey.Replace(nameof(ISettingsPanelRegister.SelectTemplate) + "|", string.Empty);
            return true;
        }

        /// <summary>
        /// Radio item for one template; Text holds the display name, and both properties raise
        /// change notifications through SetProperty.
        /// </summary>
        public class RadioButtonViewModel:ViewModel
        {
            private string _text;
            public string Text
            {
                get => _text;
                set => SetProperty(ref _text, value);
            }
            private bool _isChecked;
            public bool IsChecked 
            {
                get => _isChecked;
                set => SetProperty(ref _isChecked, value);
            }
            public RadioButtonViewModel(string text, bool isChecked)
            {
                Text = text;
                IsChecked = isChecked;
            }
        }
    }
}
