/*
 * Abstract entry that a provider loads documents from, holding the document's Guid, display name
 * and local copy path. Both subclasses are registered with XmlInclude so XML serialization can
 * write and read them through this base type.
 */
using System;
using System.Xml.Serialization;
using MelteNex.XF.Providers.DocumentStoreProvider;
using MelteNex.XF.Providers.FileProvider;

namespace MelteNex.XF.Providers
{
    [XmlInclude(typeof(FileProviderEntry))]
    [XmlInclude(typeof(DocumentStoreProviderEntry))]
    /// <summary>
    /// Stores the filename , guid and additional provider info
    /// </summary>
    public abstract class ProviderEntryBase
    {
        /// <summary>
        /// The empty default makes CloseDocument's Guid.Parse throw, which it catches and turns
        /// into false.
        /// </summary>
        public string Guid { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Null means no copy exists yet, and DeleteCopy then does nothing.
        /// </summary>
        public string CopyPath { get; set; }

        [XmlIgnore]
        public abstract IDocumentProvider Provider { get; }

        public override string ToString()
        {
            return $"{Guid} / {Name} / {GetType()}";
        }
    }
}
