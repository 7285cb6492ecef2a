using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// Keyed obfuscation of stored fields and plain hashes. "Unsafe" because the keys are written
    /// in the program, so this hides values from a casual reader but does not protect them from
    /// someone holding the program.
    /// </summary>
    public static class UnsafeEncryptionUtils
    {
        private const int IvSize = 16;

        private const int TagSize = 32;

        /// <summary>
        /// The SHA-256 hash of the UTF-8 text as upper-case hexadecimal; null hashes as "".
        /// </summary>
        public static string CreateSHAHash(this string value)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value ?? string.Empty)));
        }

        /// <summary>
        /// Reverse of Obfuscate. Returns null when the value is empty, is not an obfuscated value,
        /// or was obfuscated with another key.
        /// </summary>
        public static string Deobfuscate(this string value, string key)
        {
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            byte[] data;

            try
            {
                data = Convert.FromBase64String(value);
            }
            catch (FormatException)
            {
                return null;
            }

            if (data.Length < IvSize + TagSize + 16)
            {
                return null;
            }

            DeriveKeys(key, out byte[] encryptionKey, out byte[] macKey);

            byte[] tag = HMACSHA256.HashData(macKey, data.AsSpan(0, data.Length - TagSize));

            if (!CryptographicOperations.FixedTimeEquals(tag, data.AsSpan(data.Length - TagSize)))
            {
                return null;
            }

            using (Aes aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                byte[] plain = aes.DecryptCbc(data.AsSpan(IvSize, data.Length - IvSize - TagSize), data.AsSpan(0, IvSize));

                return Encoding.UTF8.GetString(plain);
            }
        }

        /// <summary>
        /// Encodes the text with the key into Base64 text that only Deobfuscate with the same key
        /// turns back: AES-256-CBC with a random IV, then an HMAC-SHA-256 tag over IV and cipher
        /// text. The same text gives a different result each time. Null gives null; a null key
        /// is taken as "".
        /// </summary>
        public static string Obfuscate(this string value, string key)
        {
            if (value == null)
            {
                return null;
            }

            DeriveKeys(key, out byte[] encryptionKey, out byte[] macKey);

            using (Aes aes = Aes.Create())
            {
                aes.Key = encryptionKey;
                byte[] iv = RandomNumberGenerator.GetBytes(IvSize);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
                byte[] data = new byte[IvSize + cipher.Length + TagSize];

                iv.CopyTo(data, 0);
                cipher.CopyTo(data, IvSize);
                HMACSHA256.HashData(macKey, data.AsSpan(0, IvSize + cipher.Length), data.AsSpan(IvSize + cipher.Length));

                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// Two separate 256-bit keys, for the cipher and for the tag, from the text key.
        /// </summary>
        private static void DeriveKeys(string key, out byte[] encryptionKey, out byte[] macKey)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key ?? string.Empty);

            encryptionKey = HMACSHA256.HashData(keyBytes, "encryption"u8);
            macKey = HMACSHA256.HashData(keyBytes, "authentication"u8);
        }
    }
}
