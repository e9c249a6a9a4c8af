/*
 * Carries an entry together with the kind of change made to it.
 */
using System;

namespace MelteNex.XF.Providers
{
    public class ProviderEntryChangedEventArgs : EventArgs
    {
        public enum ChangeTypes
        {
            AddedNewEntry,
            RemovedEntry,
            UpdatedEntry,
            Unknown
        }

        public ChangeTypes ChangeType { get; set; }
        public ProviderEntryBase ProviderEntry { get; set; }

        /// <summary>
        /// Unknown is the last enum value, so without this line the default value would read as
        /// AddedNewEntry.
        /// </summary>
        public ProviderEntryChangedEventArgs()
        {
            ChangeType = ChangeTypes.Unknown;
        }
    }
}
