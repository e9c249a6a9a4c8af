// Stand-in for the paid Rebex library: SSH keys and fingerprints, read by SSH.NET and System.Security.Cryptography.
using System;
using System.IO;
using System.Security.Cryptography;
using Renci.SshNet;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
    public class SshPrivateKey
    {
        internal PrivateKeyFile Key { get; }

        public SshPrivateKey(byte[] data, string password)
        {
            var stream = new MemoryStream(data);
            Key = string.IsNullOrEmpty(password) ? new PrivateKeyFile(stream) : new PrivateKeyFile(stream, password);
        }

        public SshPrivateKey(string path, string password)
        {
            Key = string.IsNullOrEmpty(password) ? new PrivateKeyFile(path) : new PrivateKeyFile(path, password);
        }
    }

    public class SshPublicKey
    {
        readonly byte[] _key;

        internal SshPublicKey(byte[] key, string algorithmId, int keySize)
        {
            _key = key;
            KeyAlgorithmId = algorithmId;
            KeySize = keySize;
            Fingerprint = new SshFingerprint(key);
        }

        public SshFingerprint Fingerprint { get; }
        public string KeyAlgorithmId { get; }
        public SshHostKeyAlgorithm KeyAlgorithm => SshParameters.GetHostKeyAlgorithm(KeyAlgorithmId);
        public int KeySize { get; }

        public byte[] GetPublicKey() => (byte[])_key.Clone();
    }

    public class SshFingerprint
    {
        readonly byte[] _key;

        internal SshFingerprint(byte[] key)
        {
            _key = key;
        }

        public string ToString(SignatureHashAlgorithm algorithm, bool prefixed)
        {
            string text;
            switch (algorithm)
            {
                case SignatureHashAlgorithm.MD5:
                    text = BitConverter.ToString(MD5.HashData(_key)).Replace('-', ':').ToLowerInvariant();
                    break;
                case SignatureHashAlgorithm.SHA1:
                    text = Convert.ToBase64String(SHA1.HashData(_key)).TrimEnd('=');
                    break;
                default:
                    text = Convert.ToBase64String(SHA256.HashData(_key)).TrimEnd('=');
                    break;
            }
            return prefixed ? algorithm + ":" + text : text;
        }
    }
}

namespace Rebex.Security.Certificates
{
    public enum SignatureHashAlgorithm
    {
        MD5,
        SHA1,
        SHA256
    }
}
