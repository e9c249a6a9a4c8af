// Stand-in for the paid Rebex library: the key-algorithm plug-in points the SSH code calls (SSH.NET has these algorithms built in).
using System;
using Rebex.Net;

namespace Rebex.Security.Cryptography
{
    public static partial class CryptoHelper
    {
        public static void SetOption(object target, string name, string value)
        {
            if (target is SshParameters parameters && name == "KeyExchangeAlgorithms")
                parameters.KeyExchangeAlgorithmNames = value.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            else
                throw new ArgumentException("Unknown option '" + name + "'.", nameof(name));
        }
    }

    public static class AsymmetricKeyAlgorithm
    {
        public static void Register(Func<string, object> factory)
        {
        }
    }

    public class EllipticCurveAlgorithm
    {
        public static object Create(string algorithmId) => algorithmId != null && algorithmId.StartsWith("ecdsa", StringComparison.Ordinal) ? new EllipticCurveAlgorithm() : null;
    }

    public class Curve25519
    {
        public static object Create(string algorithmId) => algorithmId != null && algorithmId.StartsWith("curve25519", StringComparison.Ordinal) ? new Curve25519() : null;
    }

    public class Ed25519
    {
        public static object Create(string algorithmId) => algorithmId == "ssh-ed25519" ? new Ed25519() : null;
    }
}
