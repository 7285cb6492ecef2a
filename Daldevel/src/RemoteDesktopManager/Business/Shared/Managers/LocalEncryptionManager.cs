namespace RemoteDesktopManager.Business.Shared.Managers
{
    using System;
    using System.Security.Cryptography;
    using Daldevel.Cryptography;

    /// <summary>
    /// Encryption of local files (the sensitive options) with the local key, a random key kept in
    /// the encryption options and itself encrypted by the application lock when one is set.
    /// The cipher is AES-256-GCM: a 12-byte nonce, the 16-byte tag, then the cipher text.
    /// </summary>
    public static class LocalEncryptionManager
    {
        private const int NonceSize = 12;

        private const int TagSize = 16;

        /// <summary>
        /// The local key; null until the options are unlocked or a key is generated.
        /// </summary>
        public static byte[] Key { get; set; }

        public static bool IsReady => Key != null;

        /// <summary>
        /// Decrypts data made by <see cref="Encrypt(byte[])"/>. A missing key, a wrong key or
        /// altered data throws <see cref="DaldevelCryptoException"/>.
        /// </summary>
        public static byte[] Decrypt(byte[] data)
        {
            return Decrypt(data, Key);
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            if (key == null)
            {
                throw new DaldevelCryptoException("No local key is loaded.");
            }

            if (data == null || data.Length < NonceSize + TagSize)
            {
                throw new DaldevelCryptoException("The encrypted data is too short.");
            }

            var plain = new byte[data.Length - NonceSize - TagSize];
            try
            {
                using var aes = new AesGcm(Managed.DeriveKey(key), TagSize);
                aes.Decrypt(data.AsSpan(0, NonceSize), data.AsSpan(NonceSize + TagSize), data.AsSpan(NonceSize, TagSize), plain);
            }
            catch (CryptographicException e)
            {
                throw new DaldevelCryptoException("Decryption failed: wrong key or altered data.", e);
            }

            return plain;
        }

        /// <summary>
        /// Encrypts with the local key; a new random nonce each time.
        /// </summary>
        public static byte[] Encrypt(byte[] data)
        {
            return Encrypt(data, Key);
        }

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            if (key == null)
            {
                throw new DaldevelCryptoException("No local key is loaded.");
            }

            data ??= Array.Empty<byte>();
            var result = new byte[NonceSize + TagSize + data.Length];
            RandomNumberGenerator.Fill(result.AsSpan(0, NonceSize));
            using var aes = new AesGcm(Managed.DeriveKey(key), TagSize);
            aes.Encrypt(result.AsSpan(0, NonceSize), data, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
            return result;
        }
    }
}
