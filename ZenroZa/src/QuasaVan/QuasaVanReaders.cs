using System.Collections.Generic;
using QuasaVan;
using QuasaVan.Document;
using TaltaBex;

static class RootObjectsProvider { public static QuasaVanObject[] Get(QuasaVanDocument d) => d.RootLevelObjects; }
static class NestedObjectsProvider { public static QuasaVanObject[] Get(QuasaVanObject o) => o.Children; }
static class MainPasswordReader { public static string Read(QuasaVanObject o) => o.Password; }
static class SecureGatewayPasswordReader { public static string Read(QuasaVanObject o) => o.SecureGatewayPassword; }
static class RemoteDesktopGatewayPasswordReader { public static string Read(QuasaVanObject o) => o.RDSGatewaySimplePassword; }
static class KeyFilePassphraseReader { public static string Read(QuasaVanObject o) => o.Passphrase; }
static class CustomField11Reader { public static string Read(QuasaVanObject o) => o.CustomField11; }
static class CustomField12Reader { public static string Read(QuasaVanObject o) => o.CustomField12; }
static class CustomField13Reader { public static string Read(QuasaVanObject o) => o.CustomField13; }
static class CustomField14Reader { public static string Read(QuasaVanObject o) => o.CustomField14; }
static class CustomField15Reader { public static string Read(QuasaVanObject o) => o.CustomField15; }
static class CustomField16Reader { public static string Read(QuasaVanObject o) => o.CustomField16; }
static class CustomField17Reader { public static string Read(QuasaVanObject o) => o.CustomField17; }
static class CustomField18Reader { public static string Read(QuasaVanObject o) => o.CustomField18; }
static class CustomField19Reader { public static string Read(QuasaVanObject o) => o.CustomField19; }
static class CustomField20Reader { public static string Read(QuasaVanObject o) => o.CustomField20; }
static class CustomPropertiesReader { public static QuasaVanCustomProperty[] Read(QuasaVanObject o) => o.CustomProperties; }
static class CustomPropertyTypeReader { public static QuasaVanCustomPropertyTypes Read(QuasaVanCustomProperty p) => p.Type; }
static class CustomPropertyNameReader { public static string Read(QuasaVanCustomProperty p) => p.Name; }
static class CustomPropertyStringValueReader { public static string Read(QuasaVanCustomProperty p) => p.Value?.ToString(); }
static class CustomPropertyObjectValueReader { public static object Read(QuasaVanCustomProperty p) => p.Value; }
static class DynamicCredentialUserNameReader { public static string Read(QuasaVanDynamicCredential c) => c.Username; }
static class DynamicCredentialPasswordReader { public static string Read(QuasaVanDynamicCredential c) => c.Password; }
static class DynamicCredentialPassphraseReader { public static string Read(QuasaVanDynamicCredential c) => c.Passphrase; }
static class DynamicCredentialPrivateKeyContentReader { public static string Read(QuasaVanDynamicCredential c) => c.PrivateKeyContent; }
static class DynamicCredentialPrivateKeyPathReader { public static string Read(QuasaVanDynamicCredential c) => c.PrivateKeyPath; }
static class ExternalIdMapping { public static Dictionary<string, System.Guid> Get(RoyalFolder f) => f.GetExternalToInternalIDMapping(); }
static class ImportPreparation { public static QuasaVanDocument Prepare(string json, DallaRex d) => QuasaVanDocumentImporter.DeserializeAndPrepareForImport(json, d); }
static class ImportedPropertyNames { public static IEnumerable<string> Get(QuasaVanDocumentImportResult result) => result.RoyalPropertyNames; }
static class DynamicCredentialParser { public static QuasaVanDynamicCredential Parse(string json) => QuasaVanDocument.DeserializeFromJSON<QuasaVanDynamicCredential>(json); }
static class DynamicCredentialInfo { public static CredentialInfo Get(RoyalDynamicCredential c, QuasaVanDynamicCredential j) => QuasaVanDynamicCredentialUtils.GetCredentialInfo(c, j); }
