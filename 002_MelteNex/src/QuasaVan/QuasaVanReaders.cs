using System.Collections.Generic;
using QuasaVan;
using QuasaVan.Document;
using TaltaBex;

static class RootObjectsProvider { public static QuasaVanObject[] r(QuasaVanDocument d) => d.RootLevelObjects; }
static class NestedObjectsProvider { public static QuasaVanObject[] r(QuasaVanObject o) => o.Children; }
static class MainPasswordReader { public static string r(QuasaVanObject o) => o.Password; }
static class SecureGatewayPasswordReader { public static string r(QuasaVanObject o) => o.SecureGatewayPassword; }
static class RemoteDesktopGatewayPasswordReader { public static string r(QuasaVanObject o) => o.RDSGatewaySimplePassword; }
static class KeyFilePassphraseReader { public static string r(QuasaVanObject o) => o.Passphrase; }
static class CustomField11Reader { public static string r(QuasaVanObject o) => o.CustomField11; }
static class CustomField12Reader { public static string r(QuasaVanObject o) => o.CustomField12; }
static class CustomField13Reader { public static string r(QuasaVanObject o) => o.CustomField13; }
static class CustomField14Reader { public static string r(QuasaVanObject o) => o.CustomField14; }
static class CustomField15Reader { public static string r(QuasaVanObject o) => o.CustomField15; }
static class CustomField16Reader { public static string r(QuasaVanObject o) => o.CustomField16; }
static class CustomField17Reader { public static string r(QuasaVanObject o) => o.CustomField17; }
static class CustomField18Reader { public static string r(QuasaVanObject o) => o.CustomField18; }
static class CustomField19Reader { public static string r(QuasaVanObject o) => o.CustomField19; }
static class CustomField20Reader { public static string r(QuasaVanObject o) => o.CustomField20; }
static class CustomPropertiesReader { public static QuasaVanCustomProperty[] r(QuasaVanObject o) => o.CustomProperties; }
static class CustomPropertyTypeReader { public static QuasaVanCustomPropertyTypes r(QuasaVanCustomProperty p) => p.Type; }
static class CustomPropertyNameReader { public static string r(QuasaVanCustomProperty p) => p.Name; }
static class CustomPropertyStringValueReader { public static string r(QuasaVanCustomProperty p) => p.Value?.ToString(); }
static class CustomPropertyObjectValueReader { public static object r(QuasaVanCustomProperty p) => p.Value; }
static class DynamicCredentialUserNameReader { public static string r(QuasaVanDynamicCredential c) => c.Username; }
static class DynamicCredentialPasswordReader { public static string r(QuasaVanDynamicCredential c) => c.Password; }
static class DynamicCredentialPassphraseReader { public static string r(QuasaVanDynamicCredential c) => c.Passphrase; }
static class DynamicCredentialPrivateKeyContentReader { public static string r(QuasaVanDynamicCredential c) => c.PrivateKeyContent; }
static class DynamicCredentialPrivateKeyPathReader { public static string r(QuasaVanDynamicCredential c) => c.PrivateKeyPath; }
static class awm { public static Dictionary<string, System.Guid> r(RoyalFolder f) => f.GetExternalToInternalIDMapping(); }
static class awo { public static QuasaVanDocument r(string json, DallaRex d) => QuasaVanDocumentImporter.DeserializeAndPrepareForImport(json, d); }
static class awp { public static IEnumerable<string> r(QuasaVanDocumentImportResult result) => result.RoyalPropertyNames; }
static class awq { public static QuasaVanDynamicCredential r(string json) => QuasaVanDocument.DeserializeFromJSON<QuasaVanDynamicCredential>(json); }
static class awr { public static CredentialInfo r(RoyalDynamicCredential c, QuasaVanDynamicCredential j) => QuasaVanDynamicCredentialUtils.GetCredentialInfo(c, j); }
