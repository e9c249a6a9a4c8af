/*
 * Exposes general app settings for binding: fuzzy search, crash reporting, log level, and commands
 * to clear passwords or reset everything. The constructor loads the current values straight into
 * the backing fields. The property setters write a change back to the resolved settings provider
 * only when the value differs. Both commands change the provider and then restart the app.
 */
using System.Windows.Input;
using TaltaBex;
using MelteNex.XF.Interfaces;
using MelteNex.XF.Settings;
using MelteNex.XF.Utils;
using RoyalUtils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MelteNex.XF.ViewModels.Settings
{
   public class GeneralSettingsViewModel : ViewModel, INavigatable
   {
      private bool _fuzzySearch;
      private bool _sendCrashReports;
      private string[] _logLevelStrings;
      private int _logLevel;
      private SettingsProviderBase _settings;

      public ICommand ClearPasswords { get; set; }

      public ICommand ResetAll { get; set; }

      public bool FuzzySearch
      {
         get { return _fuzzySearch; }
         set
         {
            if (_fuzzySearch != value)
            {
               _fuzzySearch = value;
               // The provider stores exact search, so the fuzzy flag is written inverted.
               _settings.SetExactSearch(!_fuzzySearch);
            }
         }
      }

      public bool SendCrashReports
      {
         get { return _sendCrashReports; }
         set
         {
            if (_sendCrashReports != value)
            {
               _sendCrashReports = value;
               _settings.SetSendCrashReports(_sendCrashReports);
            }
         }
      }

      public string[] LogLevelStrings
      {
         get { return _logLevelStrings; }
         set { SetProperty(ref _logLevelStrings, value); }
      }

      public int LogLevel
      {
         get { return _logLevel; }
         set
         {
            if (_logLevel != value)
            {
               _logLevel = value;
               // The index must lie within LogLevelStrings (0 to 5), e.g. 2 stores "Warning"; an
               // index outside that range throws.
               _settings.SetLogLevel(LogLevelStrings[_logLevel]);
            }
         }
      }

      public string NavigationKey { get { return nameof(GeneralSettingsViewModel); } }

      public GeneralSettingsViewModel()
      {
         // The logging level enum is cast to an index into LogLevelStrings, so the enum order must
         // match the array order below. The field is set directly because the array does not exist
         // yet and no write-back is wanted.
         _logLevel = (int)LogStoreFactory.Get().LoggingLevel;

         _settings = XLabs.Ioc.Resolver.Resolve<MelteNex.XF.Settings.SettingsProviderBase>();
         LogLevelStrings = new[]
         {
            RoyalLogEntry.Severities.Activity.ToString(),
            RoyalLogEntry.Severities.Error.ToString(),
            RoyalLogEntry.Severities.Warning.ToString(),
            RoyalLogEntry.Severities.Information.ToString(),
            RoyalLogEntry.Severities.Debug.ToString(),
            RoyalLogEntry.Severities.Verbose.ToString(),
         };

         ClearPasswords = new Command(ClearAllCredentials);
         ResetAll = new Command(ResetAllSettings);

         // Backing fields are assigned directly so that loading does not call the provider's
         // setters.
         _fuzzySearch = !_settings.UserData.ExactSearch;
         _sendCrashReports = _settings.UserData.SendCrashReports;
      }

      private void ClearAllCredentials()
      {
         _settings.ClearPasswords();
         Helper.RestartApp();
      }

      private void ResetAllSettings()
      {
         _settings.ResetAll();
         Helper.RestartApp();
      }
   }
}
