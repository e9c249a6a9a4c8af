using System;
using System.IO;
using System.Linq;
using CytaTro.Server.DraroTec;
using QuasaVan;
using QuasaVan.Document;
using TaltaBex;

namespace MelteNex.XF.Services.Document
{
    public static class DocStoreService
    {
        const string EncodedFilenamePrefix = "docstore:";

        public static DallaRex LoadDocument(RoyalStore store, string fileName, Func<byte[]> getContent)
        {
            byte[] content = getContent();
            if (content == null)
                return null;
            if (content.Length < 2 || content[0] != 'P' || content[1] != 'K')
                return new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(GetText(content)), null).ImportAsNewDocument(store, fileName).ImportedDocument;
            DallaRex document = new QuasaVanDocumentImporter(new QuasaVanDocument(), null).ImportAsNewDocument(store, fileName).ImportedDocument;
            document.OpenSecureContainer = password =>
            {
                SecureContainerConfiguration container;
                try
                {
                    container = document.SecurityInterface.GetSecureContainerFromRawData(content, password);
                }
                catch (Exception)
                {
                    return false;
                }
                document.OpenSecureContainer = null;
                document.Password = password;
                document.ReEncryptPasswords();
                QuasaVanDocument json = QuasaVanDocumentImporter.DeserializeAndPrepareForImport(GetText(container.ContainerItems.First(i => i.ItemType == SecureContainerItemTypes.ConfigurationFile).ItemContent), document);
                new QuasaVanDocumentImporter(json, null).Import(document);
                return true;
            };
            return document;
        }

        static string GetText(byte[] content)
        {
            using (StreamReader reader = new StreamReader(new MemoryStream(content), true))
                return reader.ReadToEnd();
        }

        public static bool IsEncodedFilename(string fileName)
        {
            return fileName != null && fileName.StartsWith(EncodedFilenamePrefix, StringComparison.Ordinal) && fileName.Split(':').Length >= 4;
        }

        public static DocStoreEncodedFilename DecodeFilename(string fileName)
        {
            string[] parts = fileName.Split(new[] { ':' }, 4);
            return new DocStoreEncodedFilename(Guid.Parse(parts[1]), Guid.Parse(parts[2]), parts[3]);
        }

        public static string EncodeFilename(DocStoreEncodedFilename encodedFilename)
        {
            return $"{EncodedFilenamePrefix}{encodedFilename.FileProviderID}:{encodedFilename.DocumentId}:{encodedFilename.OriginalFilename}";
        }
    }
}
