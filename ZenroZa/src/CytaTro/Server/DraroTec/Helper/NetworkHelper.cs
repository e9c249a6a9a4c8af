/*
 * Static, stateless helpers that read this machine's network addresses and classify host strings.
 * One lists addresses of active interfaces of a given type, one decides whether a host string
 * names this machine, and one tests for an IPv6 literal.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CytaTro.Server.DraroTec.Helper
{
    public abstract class NetworkHelper
    {
        /// <summary>
        /// Returns both IPv4 and IPv6 unicast addresses, as strings, of interfaces that are up and
        /// match the given type; the list is empty when none match.
        /// </summary>
        public static List<string> GetLocalIPv4(NetworkInterfaceType _type)
        {
            var ret = new List<string>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.OperationalStatus == OperationalStatus.Up)
                {
                    if (item.NetworkInterfaceType == _type)
                    {
                        foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork || ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                            {
                                ret.Add(ip.Address.ToString());
                            }
                        }
                    }
                }
            }
            return ret;
        }

        public static bool DestinationIsLocalhost(List<string> localHostRepresentations, string hostname)
        {
            // Common loopback spellings match without any lookup.
            if (hostname == "127.0.0.1" || hostname == "localhost" || hostname == "::1" || hostname == "[::1]")
            {
                return true;
            }

            // Any exception from the DNS lookup or the list check is swallowed and yields false,
            // so a failing lookup also skips the list check.
            try
            {
                // An empty name resolves the local host's own entry; only its IPv4 addresses are
                // compared, so this machine's IPv6 addresses match only through the supplied list.
                IPHostEntry entry = Dns.GetHostEntry(string.Empty);
                IPAddress[] addresses = entry.AddressList;

                for (int i = 0; i < addresses.Length; ++i)
                {
                    if (addresses[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        if (hostname == addresses[i].ToString())
                        {
                            return true;
                        }
                    }
                }

                if (localHostRepresentations.Contains(hostname))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        public static bool IsIPV6(string host)
        {
            AddressFamily addressFamily = AddressFamily.Unknown;
            // A hostname or unparsable text leaves the family Unknown, so only IPv6 literals such
            // as ::1 return true.
            if (IPAddress.TryParse(host, out IPAddress ret))
            {
                addressFamily = ret.AddressFamily;
            }

            if (addressFamily == AddressFamily.InterNetworkV6)
            {
                return true;
            }

            return false;
        }
    }
}
