using LorroFen.BrowserExtensions;
using TaltaBex;

namespace RoyalUtils
{
    /// <summary>
    /// Builds the autofill scripts of a web connection. Passwords stay hidden while the
    /// connection's document is locked down.
    /// </summary>
    public static class RoyalScriptBuilder
    {
        public static string GetPageFormFillScript(RoyalWebConnection connection, bool includeJson, CredentialInfo credentialInfo, int delayInMilliseconds, object caller)
        {
            return BrowserPluginUtils.GetAutoFillContentScriptForWebConnection(connection, includeJson, IsLockedDown(connection), delayInMilliseconds, credentialInfo);
        }

        public static string GetPageFormFillExecutionScript(RoyalWebConnection connection, CredentialInfo credentialInfo, int delayInMilliseconds, object caller)
        {
            return BrowserPluginUtils.GetAutoFillExecutionScriptForWebConnection(connection, IsLockedDown(connection), delayInMilliseconds, credentialInfo);
        }

        static bool IsLockedDown(RoyalWebConnection connection) => connection.Document?.IsCurrentlyLockedDown() == true;
    }
}
