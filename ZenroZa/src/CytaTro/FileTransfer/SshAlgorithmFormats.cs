using System;
using Rebex.Net;

namespace CytaTro.FileTransfer
{
    public static class SshParameterDefaults
    {
        public static SshParameters Create() => new SshParameters();
    }

    public static class SshHostKeyAlgorithmParser
    {
        public static SshHostKeyAlgorithm Parse(string algorithmString)
        {
            if (string.IsNullOrWhiteSpace(algorithmString))
                return SshHostKeyAlgorithm.None;

            string name = algorithmString.Trim();
            if (name.StartsWith("ssh-ed25519", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.ED25519;
            if (name.StartsWith("ecdsa-sha2-nistp256", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.ECDsaNistP256;
            if (name.StartsWith("ecdsa-sha2-nistp384", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.ECDsaNistP384;
            if (name.StartsWith("ecdsa-sha2-nistp521", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.ECDsaNistP521;
            if (name.StartsWith("ssh-rsa", StringComparison.Ordinal) || name.StartsWith("rsa-sha2-", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.RSA;
            if (name.StartsWith("ssh-dss", StringComparison.Ordinal))
                return SshHostKeyAlgorithm.DSS;

            return Enum.TryParse(name, true, out SshHostKeyAlgorithm algorithm) ? algorithm : SshHostKeyAlgorithm.None;
        }
    }

    public static class SshHostKeyAlgorithmFormatter
    {
        public static string Format(SshHostKeyAlgorithm flags) => flags.ToString();
    }

    public static class SshEncryptionAlgorithmFormatter
    {
        public static string Format(SshEncryptionAlgorithm flags) => flags.ToString();
    }

    public static class SshEncryptionModeFormatter
    {
        public static string Format(SshEncryptionMode flags) => flags.ToString();
    }

    public static class SshKeyExchangeAlgorithmFormatter
    {
        public static string Format(SshKeyExchangeAlgorithm flags) => flags.ToString();
    }

    public static class SshMacAlgorithmFormatter
    {
        public static string Format(SshMacAlgorithm flags) => flags.ToString();
    }
}
