/*
 * Backs the VNC connection settings page. The constructor builds a template picker keyed to the
 * VNC connection type and a color depth override, and both share the one settings provider it is
 * given. Saving runs each child in turn and then writes that provider.
 */
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using System.Diagnostics.CodeAnalysis;

namespace MelteNex.XF.ViewModels.Settings
{
    public class VNCConnectionSettingsViewModel : ViewModel, INavigatable
    {
        private SelectTemplateViewModel selectTemplate;
        private OverrideVNCColorDepthViewModel overrideColorDepth;
        private SettingsProviderBase settings;

        public SelectTemplateViewModel SelectTemplate
        {
            get { return selectTemplate; }
            set { selectTemplate = value; }
        }

        public OverrideVNCColorDepthViewModel OverrideColorDepth
        {
            get { return overrideColorDepth; }
            set { overrideColorDepth = value; }
        }

        public string NavigationKey => "VNCConnectionSettingsPage";

        public VNCConnectionSettingsViewModel(SettingsProviderBase settings)
        {
            this.settings = settings;
            // nameof gives the plain string "RoyalVNCConnection", which the picker receives as its
            // key; the terminal page passes its own type name the same way.
            SelectTemplate = new SelectTemplateViewModel(nameof(TaltaBex.RoyalVNCConnection), settings);
            OverrideColorDepth = new OverrideVNCColorDepthViewModel(settings);
        }
        
        /// <summary>
        /// Both children save without writing, so the file is written once at the end.
        /// SelectTemplate and OverrideColorDepth must be assigned before this runs.
        /// </summary>
        public void SaveSettings(bool writeToFile = true)
        {            
            SelectTemplate.SaveSettings(false);
            OverrideColorDepth.SaveSettings(false);
            // With false, nothing reaches the file here, so a caller that saves several settings
            // can write once for all of them.
            if (writeToFile) settings.Write();
        }
    }

}
