using System;
using System.Linq;
using MelteNex.XF.ViewModels.Settings;
using TaltaBex;
using Xunit;

namespace MelteNex.Tests
{
    [Collection("App")]
    public class LogLevelTests
    {
        [Fact]
        public void AtWarningChosenInSettingsAnErrorIsKeptAndInformationDropped()
        {
            var store = LogStoreFactory.Get();
            var before = store.LoggingLevel;
            try
            {
                var settings = new GeneralSettingsViewModel();
                settings.LogLevel = Array.IndexOf(settings.LogLevelStrings, nameof(RoyalLogEntry.Severities.Warning));
                string id = Guid.NewGuid().ToString("N");

                AppLog.Log("error " + id, severity: RoyalLogEntry.Severities.Error);
                AppLog.Log("information " + id, severity: RoyalLogEntry.Severities.Information);

                Assert.Equal(RoyalLogEntry.Severities.Warning, store.LoggingLevel);
                Assert.Equal(settings.LogLevel, new GeneralSettingsViewModel().LogLevel);
                var messages = store.SavedEntries.Select(e => e.Message).ToList();
                Assert.Contains("error " + id, messages);
                Assert.DoesNotContain("information " + id, messages);
            }
            finally
            {
                store.LoggingLevel = before;
            }
        }
    }
}
