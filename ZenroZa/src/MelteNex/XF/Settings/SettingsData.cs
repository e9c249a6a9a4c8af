/*
 * Holds the application's persisted settings: provider entries, user and default templates, cached
 * passwords, RDP and VNC display options, per-template copy-password options and UI state. The
 * ProviderEntryChanged delegate is excluded from XML serialization, while the lists and other
 * public properties are not. AddProviderEntry and RemoveProviderEntry change ProviderEntries first
 * and then raise ProviderEntryChanged, so subscribers see the list after the change. Copy-password
 * options are matched to a template by its display name first, then by its id.
 */
using MelteNex.XF.Providers;

using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Xamarin.Essentials;

namespace MelteNex.XF.Settings
{
    public class SettingsData
    {
        private List<ProviderEntryBase> _ProviderEntries = new List<ProviderEntryBase>();

        public List<ProviderEntryBase> ProviderEntries
        {
            get
            {
                return this._ProviderEntries;
            }
            set
            {
                this._ProviderEntries = value;
            }
        }

        private List<TemplateEntry> _UserTemplates = new List<TemplateEntry>();

        public List<TemplateEntry> UserTemplates
        {
            get
            {
                return this._UserTemplates;
            }
            set
            {
                this._UserTemplates = value;
            }
        }

        private List<string> _DefaultTemplates = new List<string>();

        public List<string> DefaultTemplates
        {
            get
            {
                return this._DefaultTemplates;
            }
            set
            {
                this._DefaultTemplates = value;
            }
        }

        private List<string> _CachedPasswords = new List<string>();

        public List<string> CachedPasswords
        {
            get
            {
                return this._CachedPasswords;
            }
            set
            {
                this._CachedPasswords = value;
            }
        }

        public int RDPDesktopWidth { get; set; }
        public int RDPDesktopHeight { get; set; }
        public bool AlwaysOverrideRDPDesktopSize { get; set; }

        public int RDPColorDepth { get; set; }
        public bool AlwaysOverrideRDPColorDepth { get; set; }

        public bool AlwaysUseVNCEightBitMode { get; set; }
        public bool VNCEigthBitMode { get; set; }

        private List<TemplatePasswordOptions> _CopyPasswordOptions = new List<TemplatePasswordOptions>();
        /// <summary>
        /// Each item's TemplateName may hold a template's display name or its id;
        /// GetPasswordOptions and SavePasswordOptions check both.
        /// </summary>
        public List<TemplatePasswordOptions> CopyPasswordOptions            {
            get            {
                return _CopyPasswordOptions;
            }
            set            {
                _CopyPasswordOptions = value;
            }
        }

        public bool SendCrashReports { get; set; }

        public string LogLevel { get; set; }

        /// <summary>
        /// Being ignored by XmlSerializer, a deserialized instance starts with no subscribers;
        /// handlers must be attached again after loading.
        /// </summary>
        [XmlIgnore]
        public System.EventHandler<ProviderEntryChangedEventArgs> ProviderEntryChanged;

        public bool ExactSearch { get; set; }

        public bool AskForDocumentPasswords { get; set; }

        public string CurrentFlyout { get; set; }

        public string CurrentDetail { get; set; }

        public string ReleaseNotesShown { get; set; }

        /// <summary>
        /// XmlSerializer runs this constructor before applying stored values, so the platform
        /// default colour depth (15 on Android, 24 elsewhere) only remains when the XML carries no
        /// RDPColorDepth.
        /// </summary>
        public SettingsData()
        {
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                this.RDPColorDepth = 15;
            }
            else
            {
                this.RDPColorDepth = 24;
            }
        }

        public void RaiseProviderEntryChanged(ProviderEntryChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot leave a null handler to invoke.
            var handler = this.ProviderEntryChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, args);
        }

        /// <summary>
        /// Entries are keyed by Guid. A matching entry is replaced and the event reports
        /// UpdatedEntry; otherwise AddedNewEntry. For example, with [A(g1), B(g2)], adding A'(g1)
        /// leaves [B, A'], so a replaced entry moves to the end.
        /// </summary>
        public void AddProviderEntry(ProviderEntryBase entry)
        {
            ProviderEntryChangedEventArgs.ChangeTypes changeType = ProviderEntryChangedEventArgs.ChangeTypes.AddedNewEntry;

            var existingEntry = this.ProviderEntries.FirstOrDefault(a => a.Guid == entry.Guid);
            if (existingEntry != null)
            {
                this.ProviderEntries.Remove(existingEntry);
                changeType = ProviderEntryChangedEventArgs.ChangeTypes.UpdatedEntry;
            }

            this.ProviderEntries.Add(entry);
            this.RaiseProviderEntryChanged(new ProviderEntryChangedEventArgs() { ChangeType = changeType, ProviderEntry = entry });
        }

        /// <summary>
        /// An unknown guid does nothing and raises no event.
        /// </summary>
        public void RemoveProviderEntry(string guid)
        {
            var entry = this.ProviderEntries.FirstOrDefault(a => a.Guid == guid);
            if (entry != null)
            {
                this.RemoveProviderEntry(entry);
            }
        }

        /// <summary>
        /// A null entry is ignored, so the guid overload and direct callers can pass a failed
        /// lookup straight in.
        /// </summary>
        public void RemoveProviderEntry(ProviderEntryBase entry)
        {
            if (entry == null)
            {
                return;
            }

            // The owning provider closes the entry's document before the entry leaves the list and
            // subscribers are notified.
            entry.Provider.CloseDocument(entry);

            this.ProviderEntries.Remove(entry);
            this.RaiseProviderEntryChanged(new ProviderEntryChangedEventArgs() { ChangeType = ProviderEntryChangedEventArgs.ChangeTypes.RemovedEntry, ProviderEntry = entry });
        }

        /// <summary>
        /// Returns None when no stored options match. For a template with display name "Mail" and
        /// id "x", an item stored under "x" is still found by the second lookup.
        /// </summary>
        public Models.CopyPasswordOptions GetPasswordOptions(TemplateEntry template)
        {
            TemplatePasswordOptions templatePasswordOptions = this.CopyPasswordOptions.FirstOrDefault(a => a.TemplateName == template.DisplayName);
            if (templatePasswordOptions == null)
            {
                //It might be stored as the GUID
                templatePasswordOptions = this.CopyPasswordOptions.FirstOrDefault(a => a.TemplateName == template.Id);
            }

            if (templatePasswordOptions != null)
            {
                return templatePasswordOptions.PasswordOptions;
            }

            return Models.CopyPasswordOptions.None;
        }

        /// <summary>
        /// An existing item is updated in place and keeps whichever key it was found under; only a
        /// template with no stored item gets a new item keyed by its display name.
        /// </summary>
        public void SavePasswordOptions(TemplateEntry template, Models.CopyPasswordOptions copyPasswordOptions)
        {
            TemplatePasswordOptions templatePasswordOptions = this.CopyPasswordOptions.FirstOrDefault(a => a.TemplateName == template.DisplayName);
            if (templatePasswordOptions == null)
            {
                //It might be stored as the GUID
                templatePasswordOptions = this.CopyPasswordOptions.FirstOrDefault(a => a.TemplateName == template.Id);
            }

            if (templatePasswordOptions != null)
            {
                templatePasswordOptions.PasswordOptions = copyPasswordOptions;
                return;
            }

            //Create a new entry
            this.CopyPasswordOptions.Add(new TemplatePasswordOptions() { TemplateName = template.DisplayName, PasswordOptions = copyPasswordOptions });
        }
    }
}
