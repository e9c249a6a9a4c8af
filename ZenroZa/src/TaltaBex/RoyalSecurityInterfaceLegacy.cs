/*
 * Encrypts and decrypts strings and byte arrays with Rijndael, deriving key and IV from a password
 * through Rfc2898DeriveBytes with an 8-byte salt stored as the first 8 bytes of the output. Each
 * encrypt and decrypt path resolves the key with GetKey, rejects an empty one with EnsureKey, then
 * calls GetAlgorithm on a DeriveBytes built from key and salt, so decryption reproduces the same
 * key and IV only when both match. Passwords are hashed with SHA-512 into hex. VerifyPassword
 * accepts a stored hash in either a UTF-8 or an ASCII form and rewrites it to the UTF-8 form on
 * success.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace TaltaBex
{
    public class RoyalSecurityInterfaceLegacy: RoyalSecurityInterfaceBase
    {
        /// <summary>
        /// The built-in passwordHashIV wins whenever useStaticKey is true; otherwise the given
        /// password is used, and null leaves the key empty so EnsureKey throws ArgumentException.
        /// </summary>
        private string GetKey(bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            string key = string.Empty;

            if (useStaticKey)
            {
                key = passwordHashIV;
            }
            else if (passwordOrEmptyForStaticKey != null)
            {
                key = passwordOrEmptyForStaticKey;
            }

            return key;
        }

        /// <summary>
        /// Null or empty text returns an empty string without touching the key. Output is Base64 of
        /// salt plus ciphertext, so a one-character input with a 16-byte block gives 8 + 16 = 24
        /// bytes, which is 32 Base64 characters.
        /// </summary>
        public override string Encrypt(string decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (string.IsNullOrEmpty(decryptedValue))
            {
                return string.Empty;
            }

            string key = GetKey(useStaticKey, passwordOrEmptyForStaticKey);

            EnsureKey(key);

            var data = Encoding.UTF8.GetBytes(decryptedValue);

            // The two-argument constructor generates a fresh random 8-byte salt on each call, so
            // encrypting the same value twice gives different output.
            using (var passwordDeriveBytes = new Rfc2898DeriveBytes(key, 8))
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, GetAlgorithm(passwordDeriveBytes).CreateEncryptor(), CryptoStreamMode.Write))
            {
                // The salt goes into the underlying stream ahead of any ciphertext, which is where
                // CreateSalt reads it back during decryption.
                memoryStream.Write(passwordDeriveBytes.Salt, 0, passwordDeriveBytes.Salt.Length);
                cryptoStream.Write(data, 0, data.Length);
                // Closing flushes the final padded block into memoryStream. ToArray still works on
                // the closed MemoryStream, but reading it before Close would miss that block.
                cryptoStream.Close();

                return Convert.ToBase64String(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Same salt-then-ciphertext layout as the string overload, but returns raw bytes; null or
        /// empty input is returned as is.
        /// </summary>
        public override byte[] Encrypt(byte[] decryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if ((decryptedValue == null) || decryptedValue.Length == 0)
            {
                return decryptedValue;
            }

            string key = GetKey(useStaticKey, passwordOrEmptyForStaticKey);

            EnsureKey(key);

            using (var passwordDeriveBytes = new Rfc2898DeriveBytes(key, 8))
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, GetAlgorithm(passwordDeriveBytes).CreateEncryptor(), CryptoStreamMode.Write))
            {
                memoryStream.Write(passwordDeriveBytes.Salt, 0, passwordDeriveBytes.Salt.Length);
                cryptoStream.Write(decryptedValue, 0, decryptedValue.Length);
                cryptoStream.Close();

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Expects the Base64 output of the string Encrypt; DecodeBase64 throws on malformed Base64
        /// or fewer than 8 decoded bytes.
        /// </summary>
        public override string Decrypt(string encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if (string.IsNullOrEmpty(encryptedValue))
            {
                return string.Empty;
            }

            string key = GetKey(useStaticKey, passwordOrEmptyForStaticKey);

            EnsureKey(key);

            var cipherBytes = DecodeBase64(encryptedValue);

            // Rebuilding the derivation from the stored salt and the same key reproduces the exact
            // key and IV used during encryption.
            using (var passwordDeriveBytes = new Rfc2898DeriveBytes(key, CreateSalt(cipherBytes)))
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, GetAlgorithm(passwordDeriveBytes).CreateDecryptor(), CryptoStreamMode.Write))
            {
                // Skips the 8 salt bytes and decrypts only the rest.
                cryptoStream.Write(cipherBytes, 8, cipherBytes.Length - 8);
                cryptoStream.Close();

                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        /// <summary>
        /// Unlike the string overload this has no length check, so input of 1 to 7 bytes reaches
        /// CreateSalt, whose indexing past the end throws IndexOutOfRangeException.
        /// </summary>
        public override byte[] Decrypt(byte[] encryptedValue, bool useStaticKey, string passwordOrEmptyForStaticKey)
        {
            if ((encryptedValue == null) || encryptedValue.Length == 0)
            {
                return encryptedValue;
            }


            string key = GetKey(useStaticKey, passwordOrEmptyForStaticKey);

            EnsureKey(key);

            using (var passwordDeriveBytes = new Rfc2898DeriveBytes(key, CreateSalt(encryptedValue)))
            using (var memoryStream = new MemoryStream())
            using (var cryptoStream = new CryptoStream(memoryStream, GetAlgorithm(passwordDeriveBytes).CreateDecryptor(), CryptoStreamMode.Write))
            {
                cryptoStream.Write(encryptedValue, 8, encryptedValue.Length - 8);
                cryptoStream.Close();

                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Null counts as empty; the 64-byte SHA-512 digest becomes 128 uppercase hex characters
        /// once BitConverter's dashes are removed.
        /// </summary>
        public override string GetPasswordHash(string password, string hash = "")
        {
            if (password == null)
                password = string.Empty;

            var bytes = Encoding.UTF8.GetBytes(password);
            var sha = SHA512.Create();

            return BitConverter.ToString(sha.ComputeHash(bytes))
                .Replace("-", "");

        }

        /// <summary>
        /// Returns false if the stored PasswordHash equals neither the UTF-8 hash nor the ASCII
        /// one, or if TryDecrypt fails on the value from GetFirstEncryptedValue. Because &amp;&amp;
        /// binds tighter than ||, the decrypt check applies in every case.
        /// </summary>
        public override bool VerifyPassword(DallaRex document, string password)
        {
            string encryptedPasswordHash;
            string passwordActual;
            {
                passwordActual = GetPasswordHash(password);
                encryptedPasswordHash = passwordActual;
            }

            string encryptedPassword = GetFirstEncryptedValue(document);

            string password2;

            // For an all-ASCII password both encodings give the same bytes, so this equals
            // passwordActual; they differ only when non-ASCII characters are turned into '?' by
            // ASCII encoding.
            password2 = ComputeHash(password);

            if (document.PasswordHash != encryptedPasswordHash && document.PasswordHash != password2 || !TryDecrypt(encryptedPassword, password))
                return false;

            // On success a hash stored in the ASCII form is replaced by the UTF-8 form, so the
            // document is changed as a side effect.
            if (document.PasswordHash != passwordActual)
                document.PasswordHash = passwordActual;

            return true;
        }

        /// <summary>
        /// Copies the first 8 bytes, matching the salt length Encrypt writes; the caller must
        /// supply at least that many.
        /// </summary>
        private byte[] CreateSalt(byte[] encryptedValue)
        {
            var salt = new byte[8];

            for (int i = 0; i < salt.Length; i++)
            {
                salt[i] = encryptedValue[i];
            }

            return salt;
        }

        /// <summary>
        /// Used as the key text whenever useStaticKey is true.
        /// </summary>
        private readonly string passwordHashIV = "@1B2c3D4e5F6g7H8";
        /// <summary>
        /// Rejects decoded data too short to hold the salt before CreateSalt indexes it.
        /// </summary>
        private byte[] DecodeBase64(string value)
        {
            var encryptedValue = Convert.FromBase64String(value);

            if (encryptedValue.Length < 8)
            {
                throw new ArgumentException("Byte Array must have a length of at least 8 (SALT length).");
            }

            return encryptedValue;
        }

        private void EnsureKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("Key cannot be empty.");
            }
        }

        /// <summary>
        /// Key bytes are drawn first and the IV from the following bytes of the same derivation, so
        /// this order must match between encryption and decryption. With a 256-bit key and 128-bit
        /// block that is 32 then 16 bytes.
        /// </summary>
        private Rijndael GetAlgorithm(DeriveBytes passwordDeriveBytes)
        {
            Rijndael algorithm = Rijndael.Create();
            algorithm.Key = passwordDeriveBytes.GetBytes( algorithm.KeySize / 8 );
            algorithm.IV = passwordDeriveBytes.GetBytes( algorithm.BlockSize / 8);
            return algorithm;
        }

        /// <summary>
        /// Differs from GetPasswordHash only in encoding the password as ASCII, and VerifyPassword
        /// uses it to accept hashes stored in that form.
        /// </summary>
        [Obsolete("Deprecated, only used for downlevel compatibility")]
        private string ComputeHash(string password)
        {
            if (password == null)
            {
                password = string.Empty; 
            }

            var bytes = Encoding.ASCII.GetBytes(password);
            var sha = new SHA512Managed();
            return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "");
        }
    }
}
