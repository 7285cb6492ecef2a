// Stand-in for the maker's Daldevel.Cryptography library: AES-256-GCM encryption with a key or a PBKDF2 password, and PBKDF2 password hashes.
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Cryptography
{
    /// <summary>
    /// Ciphertext layout: version byte, then (password form only) a 16-byte salt and 4-byte
    /// iteration count, then a 12-byte nonce, the 16-byte tag and the ciphertext. A wrong key,
    /// a wrong password or altered data throws DaldevelCryptoException.
    /// </summary>
    public static class Managed
    {
        public const int DefaultIterations = 10000;
        private const int KeySize = 32;
        private const int NonceSize = 12;
        private const int SaltSize = 16;
        private const int TagSize = 16;

        /// <summary>
        /// Derives a 256-bit key from key material of any length (HKDF-SHA256).
        /// </summary>
        public static byte[] DeriveKey(byte[] keyMaterial)
        {
            if (keyMaterial == null || keyMaterial.Length == 0)
            {
                throw new DaldevelCryptoException("The key material is empty.");
            }

            return HKDF.DeriveKey(HashAlgorithmName.SHA256, keyMaterial, KeySize, null, Encoding.UTF8.GetBytes("Daldevel.Cryptography.Key"));
        }

        public static string DecryptWithKeyAsUtf8String(this string cipherText, byte[] key, byte[] associatedData = null, CipherTextVersion? cipherTextVersion = null)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            var data = FromBase64(cipherText);
            CheckVersion(data, cipherTextVersion);
            return Encoding.UTF8.GetString(Open(data, 1, DeriveKey(key), associatedData));
        }

        public static string DecryptWithPasswordAsUtf8String(this string cipherText, string password, int iterations = DefaultIterations)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            var data = FromBase64(cipherText);
            CheckVersion(data, null);
            if (data.Length < 1 + SaltSize + 4 + NonceSize + TagSize)
            {
                throw new DaldevelCryptoException("The ciphertext is too short.");
            }

            var salt = data.AsSpan(1, SaltSize).ToArray();
            int storedIterations = BitConverter.ToInt32(data, 1 + SaltSize);
            if (storedIterations != iterations)
            {
                throw new DaldevelCryptoException("The ciphertext was made with another iteration count.");
            }

            return Encoding.UTF8.GetString(Open(data, 1 + SaltSize + 4, PasswordKey(password, salt, iterations), null));
        }

        public static string EncryptWithKeyAsBase64String(this string plainText, byte[] key, byte[] associatedData = null, CipherTextVersion cipherTextVersion = CipherTextVersion.Latest)
        {
            if (plainText == null)
            {
                return null;
            }

            var header = new[] { (byte)cipherTextVersion };
            return Convert.ToBase64String(Seal(header, Encoding.UTF8.GetBytes(plainText), DeriveKey(key), associatedData));
        }

        public static string EncryptWithPasswordAsBase64String(this string plainText, string password, int iterations = DefaultIterations)
        {
            if (plainText == null)
            {
                return null;
            }

            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            var header = new byte[1 + SaltSize + 4];
            header[0] = (byte)CipherTextVersion.Latest;
            salt.CopyTo(header, 1);
            BitConverter.TryWriteBytes(header.AsSpan(1 + SaltSize), iterations);
            return Convert.ToBase64String(Seal(header, Encoding.UTF8.GetBytes(plainText), PasswordKey(password, salt, iterations), null));
        }

        /// <summary>
        /// A new random 256-bit key.
        /// </summary>
        public static byte[] GenerateKey() => RandomNumberGenerator.GetBytes(KeySize);

        /// <summary>
        /// PBKDF2-SHA256 hash: 16-byte salt, 4-byte iteration count, 32-byte hash.
        /// </summary>
        public static byte[] HashPassword(byte[] password, uint iterations)
        {
            if (password == null || iterations == 0)
            {
                throw new DaldevelCryptoException("A password and a positive iteration count are needed.");
            }

            var salt = RandomNumberGenerator.GetBytes(SaltSize);
            var hash = Rfc2898DeriveBytes.Pbkdf2(password, salt, (int)iterations, HashAlgorithmName.SHA256, KeySize);
            var result = new byte[SaltSize + 4 + KeySize];
            salt.CopyTo(result, 0);
            BitConverter.TryWriteBytes(result.AsSpan(SaltSize), iterations);
            hash.CopyTo(result, SaltSize + 4);
            return result;
        }

        /// <summary>
        /// True when the password matches the hash made by HashPassword. With minimumIterations
        /// set, a hash made with fewer iterations does not match.
        /// </summary>
        public static bool VerifyPassword(byte[] password, byte[] hash, uint? minimumIterations)
        {
            if (password == null || hash == null || hash.Length != SaltSize + 4 + KeySize)
            {
                return false;
            }

            uint iterations = BitConverter.ToUInt32(hash, SaltSize);
            if (iterations == 0 || iterations < minimumIterations.GetValueOrDefault())
            {
                return false;
            }

            var computed = Rfc2898DeriveBytes.Pbkdf2(password, hash.AsSpan(0, SaltSize).ToArray(), (int)iterations, HashAlgorithmName.SHA256, KeySize);
            return CryptographicOperations.FixedTimeEquals(computed, hash.AsSpan(SaltSize + 4));
        }

        private static void CheckVersion(byte[] data, CipherTextVersion? expected)
        {
            if (data.Length == 0 || !Enum.IsDefined(typeof(CipherTextVersion), (CipherTextVersion)data[0]) || (expected.HasValue && (byte)expected.Value != data[0]))
            {
                throw new DaldevelCryptoException("Unknown ciphertext version.");
            }
        }

        private static byte[] FromBase64(string text)
        {
            try
            {
                return Convert.FromBase64String(text);
            }
            catch (FormatException e)
            {
                throw new DaldevelCryptoException("The ciphertext is not Base64.", e);
            }
        }

        private static byte[] Open(byte[] data, int offset, byte[] key, byte[] associatedData)
        {
            if (data.Length < offset + NonceSize + TagSize)
            {
                throw new DaldevelCryptoException("The ciphertext is too short.");
            }

            var nonce = data.AsSpan(offset, NonceSize);
            var tag = data.AsSpan(offset + NonceSize, TagSize);
            var cipher = data.AsSpan(offset + NonceSize + TagSize);
            var plain = new byte[cipher.Length];
            try
            {
                using var aes = new AesGcm(key, TagSize);
                aes.Decrypt(nonce, cipher, tag, plain, associatedData);
            }
            catch (CryptographicException e)
            {
                throw new DaldevelCryptoException("Decryption failed: wrong key or altered data.", e);
            }

            return plain;
        }

        private static byte[] PasswordKey(string password, byte[] salt, int iterations)
        {
            if (password == null || iterations <= 0)
            {
                throw new DaldevelCryptoException("A password and a positive iteration count are needed.");
            }

            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, iterations, HashAlgorithmName.SHA256, KeySize);
        }

        private static byte[] Seal(byte[] header, byte[] plain, byte[] key, byte[] associatedData)
        {
            var result = new byte[header.Length + NonceSize + TagSize + plain.Length];
            header.CopyTo(result, 0);
            var nonce = result.AsSpan(header.Length, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using var aes = new AesGcm(key, TagSize);
            aes.Encrypt(nonce, plain, result.AsSpan(header.Length + NonceSize + TagSize), result.AsSpan(header.Length + NonceSize, TagSize), associatedData);
            return result;
        }
    }
}
