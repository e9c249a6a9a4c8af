using System;
using System.IO;
using CytaTro.Server.DraroTec;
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
            string json;
            using (StreamReader reader = new StreamReader(new MemoryStream(content), true))
                json = reader.ReadToEnd();
            QuasaVanDocumentImporter importer = new QuasaVanDocumentImporter(QuasaVanDocumentImporter.Deserialize(json), null);
            return importer.ImportAsNewDocument(store, fileName).ImportedDocument;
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
