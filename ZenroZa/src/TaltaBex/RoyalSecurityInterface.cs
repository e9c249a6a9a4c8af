/*
 * Wraps Rebex file encryption, HMAC hashing and ZIP archives behind overrides of
 * RoyalSecurityInterfaceBase, so callers can encrypt and decrypt strings or byte arrays, hash and
 * verify passwords, and pack or unpack a password-protected container. Each encrypt and decrypt
 * method builds its effective password through GetFileEncryptionPassword and rejects an empty one
 * through ValidatePassword. It then streams the data between memory streams through a fresh
 * Rijndael FileEncryption instance. Password hashes are a hex salt followed by a hex HMAC-SHA256,
 * and verification recomputes the hash with the stored salt. Container methods write and read one
 * entry named SignatureFileName in an AES-256 ZIP whose password is the caller's password plus
 * ArchivePasswordSalt.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Rebex.Security;
using Rebex.Security.Cryptography;
using Rebex.IO.Compression;
using System.Collections.Generic;
using System.Security.Cryptography;
using RoyalUtils;

namespace TaltaBex
{
    public class RoyalSecurityInterface : RoyalSecurityInterfaceBase
    {
        /// <summary>
        /// Read only by the static constructor, which hands it to Rebex licensing.
        /// </summary>
        static readonly string App = "LYMS10292NPGKM9T8ZStkWJM/leVo46+ANzErXFnY5FQJV+lSk/TpsXL5DmzzKKfGn+/4r+zwpHEyyxqpqhjp4Jgxz1zy1KrEyp3GJ2PuePVcIXNf9Ao9TACWmkGuEfRGQSisqoDuffR/4AvN32TzkS2O/mX9B9m3D+NUbzJyT5ELs7kcsRp/mWYQMdMPPsrMyQ0emzXl6JxQpChR502UCvhiu2q60OYQiJaFsD0yS4PoSrSvHTVr+jhsek29gM8JX67aK3TJtFV2fERmucllyOHlkv433ey5aIA/s2S4GT3LEJTkRkvBwIkpaKuZIo19O1DkYt3UFElTKZCJdXloQ==";
        readonly string MyPasswordWithSalt = "P1nguL0lr";

        /// <summary>
        /// Runs once, before the first use of the type, so the key is set before any Rebex class
        /// below is used.
        /// </summary>
        static RoyalSecurityInterface()
        {
            Rebex.Licensing.Key = App;
        }

        /// <summary>
        /// With useStaticKey true the result is the fixed prefix alone and the second argument is
        /// ignored. With false and "abc" it is the prefix followed by "abc". With false and null it
        /// is empty, and ValidatePassword then throws. With false and "" it is the prefix alone and
        /// passes validation.
        /// </summary>
        private string GetFileEncryptionPassword(bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            string realPassword = string.Empty;
            if (useStaticKey) realPassword = MyPasswordWithSalt;
            else
             if (passwordOrEmptyForStaticKey != null) realPassword = MyPasswordWithSalt + passwordOrEmptyForStaticKey;
            return realPassword;
        }

        /// <summary>
        /// Produces Base64 text of the Rijndael ciphertext of the UTF-8 bytes. Decrypt(string)
        /// reverses it only when given the same useStaticKey and password pair.
        /// </summary>
        public override string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            // Null or empty input returns before the password is built or checked, so even an
            // invalid password raises nothing here.
            if (string.IsNullOrEmpty(decryptedValue)) return string.Empty;
            string realPassword = GetFileEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);
            string value;
            ValidatePassword(realPassword);
            using (MemoryStream source = new MemoryStream(Encoding.UTF8.GetBytes(decryptedValue)))
            {
                using (MemoryStream destination = new MemoryStream())
                {
                    var fe = new FileEncryption()
                    {
                        EncryptionAlgorithm = FileEncryptionAlgorithm.Rijndael
                    };

                    fe.SetPassword(realPassword);

                    fe.Encrypt(source, destination);

                    byte[] bytes = destination.ToArray();
                    int length = bytes.Length;
                    // Base64 lets the ciphertext travel as a string; Decrypt(string) expects
                    // exactly this form.
                    value = Convert.ToBase64String(bytes, 0, length);
                }
            }
            
            return value;
        }

        /// <summary>
        /// Byte-array counterpart of Encrypt(string) without the Base64 step. Null input comes back
        /// as null, and an empty array comes back as the same instance.
        /// </summary>
        public override byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            byte[] value;
            if (decryptedValue == null || decryptedValue.Length == 0) return decryptedValue;
            string realPassword = GetFileEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);
            ValidatePassword(realPassword);
            using (MemoryStream source = new MemoryStream(decryptedValue))
            {
                using (MemoryStream destination = new MemoryStream())
                {
                    var fe = new FileEncryption()
                    {
                        EncryptionAlgorithm = FileEncryptionAlgorithm.Rijndael
                    };

                    fe.SetPassword(realPassword);

                    fe.Encrypt(source, destination);

                    value = destination.ToArray();
                }
            }

            return value;
        }

        /// <summary>
        /// Reverses Encrypt(string) by decoding the Base64, decrypting with the password from
        /// GetFileEncryptionPassword, and reading the plaintext as UTF-8.
        /// </summary>
        public override string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            string result;
            if (string.IsNullOrEmpty(encryptedValue)) return string.Empty;
            string realPassword = GetFileEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);
            ValidatePassword(realPassword);
            // Invalid Base64 makes Convert.FromBase64String throw FormatException. Fewer than 8
            // decoded bytes raises ArgumentException.
            byte[] source = GetByteArrayFromBase64String(encryptedValue);
            using (MemoryStream source2 = new MemoryStream(source))
            {
                using (MemoryStream destination = new MemoryStream())
                {
                    var fe = new FileEncryption()
                    {
                        EncryptionAlgorithm = FileEncryptionAlgorithm.Rijndael
                    };

                    fe.SetPassword(realPassword);

                    fe.Decrypt(source2, destination);

                    byte[] bytes = destination.ToArray();
                    int length = bytes.Length;
                    result = Encoding.UTF8.GetString(bytes, 0, length);
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors Encrypt(byte[]). Null or empty input is returned as is, without checking the
        /// password.
        /// </summary>
        public override byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            byte[] value;
            if (encryptedValue == null  || encryptedValue.Length == 0) return encryptedValue;
            string realPassword = GetFileEncryptionPassword(useStaticKey, passwordOrEmptyForStaticKey);
            ValidatePassword(realPassword);
            using (MemoryStream source = new MemoryStream(encryptedValue))
            {
                using (MemoryStream destination = new MemoryStream())
                {
                    var fe = new FileEncryption()
                    {
                        EncryptionAlgorithm = FileEncryptionAlgorithm.Rijndael
                    };

                    fe.SetPassword(realPassword);

                    fe.Decrypt(source, destination);

                    value = destination.ToArray();
                }
            }

            return value;
        }

        /// <summary>
        /// Returns saltHex + hmacHex. With an empty hash, 64 random bytes become the salt, written
        /// as 128 hex characters. Otherwise the first 128 characters of hash are reused verbatim.
        /// The 32-byte HMAC adds 64 uppercase hex characters, so the result is 192 characters long.
        /// </summary>
        public override string GetPasswordHash(string password, string hash = "")
        {
            string str2 = "";
            string s = password;

            // A null password hashes exactly like an empty one.
            if (s == null) s = string.Empty;
            byte[] data = UTF8Encoding.UTF8.GetBytes(s);

            // A non-empty hash shorter than 128 characters makes Substring throw
            // ArgumentOutOfRangeException.
            string str3 = ObtainSalt(hash);

            byte[] salt = null;
            string str;
            if (String.IsNullOrEmpty(str3))
            {
                salt = Rebex.Security.Cryptography.CryptoHelper.GetRandomBytes(64);
                str = BitConverter.ToString(salt);
                str2 = str.Replace("-", "");
            }
            else
            {
                salt = GetByteArrayFromString(str3);
                // The stored salt text is copied unchanged into the result, so VerifyPassword's
                // string comparison depends only on the recomputed HMAC part.
                str2 = str3;
            }

            HashingAlgorithm hashingAlgorithm = new HashingAlgorithm(HashingAlgorithmId.HMACSHA256)
            {
                KeyMode = HashingAlgorithmKeyMode.Basic
            };
            // The salt bytes are the HMAC key and the password bytes are the message.
            hashingAlgorithm.SetKey(salt);
            byte[] computedHash = hashingAlgorithm.ComputeHash(data);
            str = BitConverter.ToString(computedHash);

            str = str.Replace("-", String.Empty);
            return str2 + str;
        }

        /// <summary>
        /// Takes the 128-character hex salt prefix, which is 64 bytes, or returns empty when there
        /// is no stored hash.
        /// </summary>
        private static string ObtainSalt(string hash)
        {
            if (String.IsNullOrEmpty(hash)) return String.Empty;

            return hash.Substring(0, 128);
        }

        private static byte[] GetByteArrayFromString(string s)
        {
            // Turns each pair of hex digits into one byte. For example, "0AFF" takes indices 0 and
            // 2 and yields { 0x0A, 0xFF }. An odd length makes the final Substring throw.
            return Enumerable.Range(0, s.Length)
                     .Where(x => x % 2 == 0)
                     .Select(x => Convert.ToByte(s.Substring(x, 2), 16))
                     .ToArray();
        }

        public override bool VerifyPassword(DallaRex document, string password)
        {
            // Delegates to the string overload using the document's stored hash.
            string passwordFromDocument = document.PasswordHash;

            return VerifyPassword(passwordFromDocument, password);
        }

        public override bool VerifyPassword( string documentPasswordHash, string password )
        {
            // Recomputes the hash with the salt taken from the stored value. An empty stored hash
            // gets a random salt instead, so the comparison is then false.
            var passwordTyped = GetPasswordHash(password, documentPasswordHash);

            return documentPasswordHash == passwordTyped;
        }

        /// <summary>
        /// Builds the ZIP entirely in memory and returns its bytes. Only the first
        /// ConfigurationFile item is stored, always under SignatureFileName. Other item types are
        /// ignored.
        /// </summary>
        public override byte[] GetSecureContainerContent(SecureContainerConfiguration config)
        {
            byte[] buffer = null;
            //creates a new ZIP file archive as MemoryStream:
            using (MemoryStream archiveStream = new MemoryStream())
            {
                // KeepStreamOpen keeps archiveStream readable after the archive is disposed, which
                // the ToArray call below needs.
                using (ZipArchive archive = new ZipArchive(archiveStream, ArchiveStreamCloseMode.KeepStreamOpen))
                {
                    archive.CompressionMethod = CompressionMethod.Deflate64;
                    archive.CompressionLevel = 9;
                    archive.EncryptionAlgorithm = EncryptionAlgorithm.Aes256;
                    archive.Password = config.Password + ArchivePasswordSalt;
                    // With delayed saving, the added entries are written when Save is called
                    // rather than at each AddFile.
                    archive.SaveMode = ArchiveSaveMode.Delayed;

                    // Every entry would share the same name, so later configuration items are
                    // skipped.
                    bool extensionSet = false;

                    foreach (var item in config.ContainerItems)
                    {
                        if (item.ItemType == SecureContainerItemTypes.ConfigurationFile)
                        {
                            if (!extensionSet)
                            {
                                extensionSet = true;

                                using (var itemStream = new MemoryStream(item.ItemContent))
                                {
                                    archive.AddFile(itemStream, SignatureFileName);
                                }
                            }
                        }
                    }     

                    archive.Save();
                }
                buffer = archiveStream.ToArray();
            }
            return buffer;
        }

        private readonly string SignatureFileName = "RoyalTSD.xrs";
        private readonly string ArchivePasswordSalt = "P1nguL0lr";
        /// <summary>
        /// Opens a ZIP made by GetSecureContainerContent. The password must be the one used there,
        /// because the same suffix is appended here. Every file entry named SignatureFileName
        /// becomes a ConfigurationFile item. If nothing matches, the list comes back empty.
        /// </summary>
        public override SecureContainerConfiguration GetSecureContainerFromRawData(byte[] content, string password)
        {
            SecureContainerConfiguration config = new SecureContainerConfiguration()
            {
                ContainerItems = new List<SecureContainerItem>()
            };

            using (MemoryStream archiveStream = new MemoryStream(content))
            {
                using (var archive = new ZipArchive(archiveStream, ArchiveStreamCloseMode.KeepStreamOpen))
                {
                    archive.Password = password + ArchivePasswordSalt;

                    foreach (ZipItem item in archive.GetItems())
                    {
                        if (item.IsFile)
                        {
                            if (item.Name == SignatureFileName)
                            {
                                config.ContainerItems.Add
                                (
                                    new SecureContainerItem()
                                    {
                                        ItemType = SecureContainerItemTypes.ConfigurationFile,
                                        ItemContent = item.ExtractToArray()
                                    }
                                );
                            }
                        }
                    }
                }
            }

            return config;
        }

        /// <summary>
        /// Copies the first 8 bytes. An array shorter than 8 throws IndexOutOfRangeException.
        /// </summary>
        private byte[] ObtainSalt(byte[] allSaltAndHashInBytes)         
        {
            var result = new byte[]
                {
                  allSaltAndHashInBytes[0], 
                  allSaltAndHashInBytes[1],
                  allSaltAndHashInBytes[2],
                  allSaltAndHashInBytes[3],
                  allSaltAndHashInBytes[4],
                  allSaltAndHashInBytes[5],
                  allSaltAndHashInBytes[6],
                  allSaltAndHashInBytes[7]
                };

            return result;
        }

        /// <summary>
        /// Decodes Base64 and accepts any result of 8 bytes or more.
        /// </summary>
        private byte[] GetByteArrayFromBase64String(string hash)
        {
            var allSaltAndHashInBytes = Convert.FromBase64String(hash);
            if (allSaltAndHashInBytes.Length < 8)
            {
                throw new ArgumentException(
                                            "To validate the old hash, length must be greater than 8");
            }

            return allSaltAndHashInBytes;
        }

        /// <summary>
        /// Called before every encryption or decryption of non-empty data. It rejects null and
        /// empty passwords.
        /// </summary>
        private void ValidatePassword( string password )
        {
            if (String.IsNullOrEmpty(password))
            {
                throw new ArgumentException("Password cannot be empty");
            }
        }
	}
}
