using System;
using CytaTro.SSHTunneling;

namespace MelteNex.XF.Helpers.UI
{
    internal static class CredentialsQuery
    {
        internal static Guid Get(TunnelEventArgs e) => e.Identifier;
    }

    internal static class CredentialsHostQuery
    {
        internal static string Get(TunnelEventArgs e) => e.Name;
    }

    internal static class CredentialsUserQuery
    {
        internal static string Get(TunnelEventArgs e) => e.Description;
    }

    internal static class CredentialsKeyQuery
    {
        internal static string Get(TunnelEventArgs e) => e.Message;
    }

    internal static class CredentialsPassphraseQuery
    {
        internal static byte[] Get(TunnelEventArgs e) => e.Data;
    }

    internal static class CredentialsKeyFileQuery
    {
        internal static string Get(TunnelEventArgs e) => e.Reason;
    }

    public static class ItemResponse
    {
        public static string Get(SSHTunnelAuthenticationRequestItem item) => item.Response;
    }

    public static class ItemIsSecret
    {
        public static bool Get(SSHTunnelAuthenticationRequestItem item) => item.IsSecret;
    }

    public static class HostNameResolver
    {
        public static string Resolve(SSHTunnel tunnel) => tunnel.Settings.GatewayHost;
    }
}
