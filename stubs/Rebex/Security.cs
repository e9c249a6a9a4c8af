// Stand-in for the paid Rebex library: password-based file encryption and hashing on System.Security.Cryptography.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Rebex.Security
{
    public enum FileEncryptionAlgorithm
    {
        Rijndael
    }

    public class FileEncryption
    {
        const int SaltSize = 16;
        const int Iterations = 10000;
        string password;

        public FileEncryptionAlgorithm EncryptionAlgorithm { get; set; }

        public void SetPassword(string password)
        {
            this.password = password;
        }

        public void Encrypt(Stream source, Stream destination)
        {
            byte[] salt = RandomNumberGenerator.GetBytes(SaltSize);
            destination.Write(salt, 0, salt.Length);
            using (Aes aes = CreateAlgorithm(salt))
            using (CryptoStream crypto = new CryptoStream(destination, aes.CreateEncryptor(), CryptoStreamMode.Write, true))
            {
                source.CopyTo(crypto);
            }
        }

        public void Decrypt(Stream source, Stream destination)
        {
            byte[] salt = new byte[SaltSize];
            if (source.Read(salt, 0, SaltSize) != SaltSize)
                throw new CryptographicException("Invalid encrypted data.");
            using (Aes aes = CreateAlgorithm(salt))
            using (CryptoStream crypto = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read, true))
            {
                crypto.CopyTo(destination);
            }
        }

        Aes CreateAlgorithm(byte[] salt)
        {
            byte[] keyAndIV = Rfc2898DeriveBytes.Pbkdf2(password ?? string.Empty, salt, Iterations, HashAlgorithmName.SHA256, 48);
            Aes aes = Aes.Create();
            aes.Key = keyAndIV.AsSpan(0, 32).ToArray();
            aes.IV = keyAndIV.AsSpan(32, 16).ToArray();
            return aes;
        }
    }
}

namespace Rebex.Security.Cryptography
{
    public enum HashingAlgorithmId
    {
        HMACSHA256
    }

    public enum HashingAlgorithmKeyMode
    {
        Basic
    }

    public class HashingAlgorithm
    {
        byte[] key;

        public HashingAlgorithm(HashingAlgorithmId id)
        {
        }

        public HashingAlgorithmKeyMode KeyMode { get; set; }

        public void SetKey(byte[] key)
        {
            this.key = key;
        }

        public byte[] ComputeHash(byte[] data)
        {
            return HMACSHA256.HashData(key ?? new byte[0], data);
        }
    }

    public static partial class CryptoHelper
    {
        public static byte[] GetRandomBytes(int count)
        {
            return RandomNumberGenerator.GetBytes(count);
        }
    }
}
