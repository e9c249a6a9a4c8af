namespace QuasaVan.Document
{
    public static class RR
    {
        public const string QuasaVanDocumentImporter_ConnectionType = "ConnectionType";
        public const string QuasaVanDocumentImporter_ConnectionType_SSH = "SSH";
        public const string QuasaVanDocumentImporter_ConnectionType_Telnet = "Telnet";
        public const string QuasaVanDocumentImporter_ConnectionType_Serial = "Serial";
        public const string QuasaVanDocumentImporter_ConnectionType_OSX = "OSX";
        public const string QuasaVanDocumentImporter_DefaultSeperator = "/";
        public const string QuasaVanDocumentImporter_DocumentRootMarker = nameof(QuasaVanDocumentImporter_DocumentRootMarker);
        public const string QuasaVanDocumentImporter_DynamicFolderName = "RoyalFolderObjectType";
        public const string QuasaVanDocumentImporter_ErrorEmptyObjectName = nameof(QuasaVanDocumentImporter_ErrorEmptyObjectName);
        public const string QuasaVanDocumentImporter_ErrorExternalNameIsNotUnique = nameof(QuasaVanDocumentImporter_ErrorExternalNameIsNotUnique);
        public const string QuasaVanDocumentImporter_ErrorMissingDestinationDocument = nameof(QuasaVanDocumentImporter_ErrorMissingDestinationDocument);
        public const string QuasaVanDocumentImporter_ErrorMissingDestinationStore = nameof(QuasaVanDocumentImporter_ErrorMissingDestinationStore);
        public const string QuasaVanDocumentImporter_Name = nameof(QuasaVanDocumentImporter_Name);
    }
}
