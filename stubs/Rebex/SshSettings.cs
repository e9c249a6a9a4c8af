// Stand-in for the paid Rebex library: SSH settings and parameters, applied to an SSH.NET ConnectionInfo.
using System;
using System.Collections.Generic;
using System.Linq;
using Renci.SshNet;

namespace Rebex.Net
{
    public class SshSettings
    {
        public bool PreferInteractiveAuthentication { get; set; }
        public SshParameters SshParameters { get; } = new SshParameters();
    }

    [Flags]
    public enum SshHostKeyAlgorithm
    {
        None = 0,
        RSA = 1,
        DSS = 2,
        ECDsaNistP256 = 4,
        ECDsaNistP384 = 8,
        ECDsaNistP521 = 16,
        ED25519 = 32,
        Any = RSA | DSS | ECDsaNistP256 | ECDsaNistP384 | ECDsaNistP521 | ED25519
    }

    [Flags]
    public enum SshEncryptionAlgorithm
    {
        None = 0,
        TripleDES = 1,
        AES = 2,
        ChaCha20Poly1305 = 4,
        Any = TripleDES | AES | ChaCha20Poly1305
    }

    [Flags]
    public enum SshEncryptionMode
    {
        None = 0,
        CBC = 1,
        CTR = 2,
        GCM = 4,
        Any = CBC | CTR | GCM
    }

    [Flags]
    public enum SshKeyExchangeAlgorithm
    {
        None = 0,
        DiffieHellmanGroupExchangeSHA256 = 1,
        DiffieHellmanGroup14SHA256 = 2,
        ECDiffieHellmanNistP256 = 4,
        Curve25519 = 8,
        Any = DiffieHellmanGroupExchangeSHA256 | DiffieHellmanGroup14SHA256 | ECDiffieHellmanNistP256 | Curve25519
    }

    [Flags]
    public enum SshMacAlgorithm
    {
        None = 0,
        SHA1 = 1,
        SHA256 = 2,
        SHA512 = 4,
        Any = SHA1 | SHA256 | SHA512
    }

    public class SshParameters
    {
        static readonly Dictionary<string, SshHostKeyAlgorithm> HostKeyNames = new Dictionary<string, SshHostKeyAlgorithm>
        {
            { "ssh-ed25519", SshHostKeyAlgorithm.ED25519 },
            { "ecdsa-sha2-nistp256", SshHostKeyAlgorithm.ECDsaNistP256 },
            { "ecdsa-sha2-nistp384", SshHostKeyAlgorithm.ECDsaNistP384 },
            { "ecdsa-sha2-nistp521", SshHostKeyAlgorithm.ECDsaNistP521 },
            { "rsa-sha2-512", SshHostKeyAlgorithm.RSA },
            { "rsa-sha2-256", SshHostKeyAlgorithm.RSA },
            { "ssh-rsa", SshHostKeyAlgorithm.RSA },
            { "ssh-dss", SshHostKeyAlgorithm.DSS },
        };

        public int MinimumRsaKeySize { get; set; }
        public bool Compression { get; set; }
        public SshHostKeyAlgorithm HostKeyAlgorithms { get; set; } = SshHostKeyAlgorithm.Any;
        public SshHostKeyAlgorithm PreferredHostKeyAlgorithm { get; set; } = SshHostKeyAlgorithm.Any;
        internal string[] KeyExchangeAlgorithmNames { get; set; }

        internal static SshHostKeyAlgorithm GetHostKeyAlgorithm(string name)
        {
            foreach (var pair in HostKeyNames)
                if (name != null && name.StartsWith(pair.Key, StringComparison.Ordinal))
                    return pair.Value;
            return SshHostKeyAlgorithm.None;
        }

        internal void Apply(ConnectionInfo info)
        {
            Order(info.HostKeyAlgorithms, n => (HostKeyAlgorithms & GetHostKeyAlgorithm(n)) != 0,
                n => PreferredHostKeyAlgorithm != SshHostKeyAlgorithm.Any && (PreferredHostKeyAlgorithm & GetHostKeyAlgorithm(n)) != 0);
            if (KeyExchangeAlgorithmNames != null)
                Order(info.KeyExchangeAlgorithms, n => KeyExchangeAlgorithmNames.Contains(n), n => false);
            if (Compression)
                Order(info.CompressionAlgorithms, n => true, n => n != "none");
        }

        static void Order<T>(IOrderedDictionary<string, T> algorithms, Func<string, bool> keep, Func<string, bool> first)
        {
            foreach (var name in algorithms.Keys.ToList())
                if (!keep(name))
                    algorithms.Remove(name);
            int position = 0;
            foreach (var name in algorithms.Keys.Where(first).ToList())
                algorithms.SetPosition(name, position++);
        }
    }
}
