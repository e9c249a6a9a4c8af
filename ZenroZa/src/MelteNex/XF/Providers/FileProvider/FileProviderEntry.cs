/*
 * Describes one document loaded from a file path and resolves the FileProvider once, then keeps
 * it.
 */
using System;
using System.Xml.Serialization;
using XLabs.Ioc;

namespace MelteNex.XF.Providers.FileProvider
{
    public class FileProviderEntry : ProviderEntryBase
    {
        /// <summary>
        /// Read first on every load; when Name is empty, its file name is used in log messages.
        /// </summary>
        public string Path { get; set; }

        [XmlIgnore]
        private FileProvider _fileProvider;

        [XmlIgnore]
        public override IDocumentProvider Provider => _fileProvider ?? (_fileProvider = Resolver.Resolve<FileProvider>());

        public override string ToString()
        {
            return $"{Guid} / {Name} / {Path} / {GetType()}";
        }
    }
}
