using System;

namespace MelteNex.XF.Helpers
{
    /// <summary>
    /// Reads host and port from a connection address given as a URL, "host", "host:port",
    /// "user@host:port" or "[IPv6]:port".
    /// </summary>
    public static class UriStringExtensions
    {
        public static string GetHost(this string uri)
        {
            if (Uri.TryCreate(uri, UriKind.Absolute, out Uri parsed) && !string.IsNullOrEmpty(parsed.Host))
                return parsed.Host.Trim('[', ']');

            string address = StripUser(uri);
            if (address.StartsWith("["))
                return address.Substring(1, address.IndexOf(']') - 1);

            int colon = address.IndexOf(':');
            return colon >= 0 && colon == address.LastIndexOf(':') ? address.Substring(0, colon) : address;
        }

        public static int GetPort(this string uri, int defaultPort)
        {
            if (Uri.TryCreate(uri, UriKind.Absolute, out Uri parsed) && !string.IsNullOrEmpty(parsed.Host))
                return parsed.IsDefaultPort ? defaultPort : parsed.Port;

            string address = StripUser(uri);
            int colon = address.StartsWith("[") ? address.IndexOf("]:", StringComparison.Ordinal) + 1 : address.IndexOf(':');
            if (colon <= 0 || (!address.StartsWith("[") && colon != address.LastIndexOf(':')))
                return defaultPort;

            return int.Parse(address.Substring(colon + 1));
        }

        static string StripUser(string uri)
        {
            string address = uri.Trim().TrimEnd('/');
            return address.Substring(address.LastIndexOf('@') + 1);
        }
    }
}
