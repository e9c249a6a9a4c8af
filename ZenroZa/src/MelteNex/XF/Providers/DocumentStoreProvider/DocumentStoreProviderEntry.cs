/*
 * Describes one document-store document by the store object ID of its endpoint plus the inherited
 * Guid and Name, and resolves its provider once, then keeps it.
 */
using System;
using System.Xml.Serialization;
using XLabs.Ioc;

namespace MelteNex.XF.Providers.DocumentStoreProvider
{
    public class DocumentStoreProviderEntry : ProviderEntryBase
    {
        /// <summary>
        /// LoadDocument looks this ID up in the store and returns null unless it names a
        /// RoyalManagementEndpoint.
        /// </summary>
        public Guid DocumentProviderId { get; set; }

        [XmlIgnore]
        private DocumentStoreProvider _documentStoreProvider;


        [XmlIgnore]
        public override IDocumentProvider Provider => _documentStoreProvider ?? (_documentStoreProvider = Resolver.Resolve<DocumentStoreProvider>());

        public override string ToString()
        {
            return $"{Guid} / {Name} / {DocumentProviderId} / {GetType()}";
        }
    }
}
