namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Daldevel.Cryptography;
    using Daldevel.Utils;
    using global::RemoteDesktopManager.Business.Shared.Managers;

    /// <summary>
    /// Encryption by the application password. The options' EncryptionInfo holds, in Base64, a
    /// 5-byte salt, the PBKDF2 iteration count and a verifier. PBKDF2-SHA256 of the password
    /// gives 64 bytes: the first 32 are the master key (held in memory only while unlocked), the
    /// last 32 the verifier that checks the password.
    /// </summary>
    public static class UnsafeAdvancedEncryptionManager
    {
        private const int KeySize = 32;

        private const int SaltSize = 5;

        /// <summary>
        /// The key derived from the application password; null while locked or without a
        /// password.
        /// </summary>
        public static byte[] Masterkey { get; set; }

        /// <summary>
        /// Decrypts data made by <see cref="ApplicationPasswordEncrypt(byte[], byte[])"/> with the
        /// key given or else the master key. Throws <see cref="DaldevelCryptoException"/> when
        /// there is no key or the key is wrong.
        /// </summary>
        public static byte[] ApplicationPasswordDecrypt(byte[] data, byte[] key)
        {
            return LocalEncryptionManager.Decrypt(data, key ?? Masterkey);
        }

        /// <summary>
        /// Decrypts Base64 text made by <see cref="ApplicationPasswordEncrypt(string)"/>. Before
        /// any EncryptionInfo exists, the text was encrypted with the password itself.
        /// </summary>
        public static byte[] ApplicationPasswordDecrypt(string cipherText)
        {
            if (Masterkey == null && OptionManager.Options.ApplicationPassword != null)
            {
                string plain = LocalDecryptWithPassword(cipherText, OptionManager.Options.ApplicationPassword.FromSecureString());
                return plain == null ? throw new DaldevelCryptoException("Wrong application password.") : Encoding.UTF8.GetBytes(plain);
            }

            return ApplicationPasswordDecrypt(Convert.FromBase64String(cipherText), null);
        }

        public static byte[] ApplicationPasswordEncrypt(byte[] data, byte[] key)
        {
            return LocalEncryptionManager.Encrypt(data, key ?? Masterkey);
        }

        public static byte[] ApplicationPasswordEncrypt(string plainText)
        {
            return ApplicationPasswordEncrypt(Encoding.UTF8.GetBytes(plainText ?? string.Empty), null);
        }

        /// <summary>
        /// Sets the master key from the password and stores the new EncryptionInfo in the options
        /// (not saved here). A salt left alone by clearing the logon is used again.
        /// </summary>
        public static void GenerateEncryptionInfo(string password, int iterations)
        {
            byte[] stored = string.IsNullOrEmpty(OptionManager.Options.EncryptionInfo) ? null : Convert.FromBase64String(OptionManager.Options.EncryptionInfo);
            byte[] salt = stored?.Length == SaltSize ? stored : RandomNumberGenerator.GetBytes(SaltSize);
            byte[] derived = Derive(password, salt, iterations);

            byte[] info = new byte[SaltSize + sizeof(int) + KeySize];
            salt.CopyTo(info, 0);
            BitConverter.TryWriteBytes(info.AsSpan(SaltSize), iterations);
            derived.AsSpan(KeySize).CopyTo(info.AsSpan(SaltSize + sizeof(int)));

            OptionManager.Options.EncryptionInfo = Convert.ToBase64String(info);
            Masterkey = derived[..KeySize];
        }

        /// <summary>
        /// Decrypts text encrypted with the password itself; null when the password is wrong.
        /// </summary>
        public static string LocalDecryptWithPassword(string cipherText, string password)
        {
            try
            {
                return cipherText.DecryptWithPasswordAsUtf8String(password);
            }
            catch (DaldevelCryptoException)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks the password against the stored EncryptionInfo; on success the master key is
        /// set.
        /// </summary>
        public static bool VerifyApplicationPassword(string password)
        {
            if (string.IsNullOrEmpty(OptionManager.Options.EncryptionInfo) || password == null)
            {
                return false;
            }

            byte[] info = Convert.FromBase64String(OptionManager.Options.EncryptionInfo);
            if (info.Length != SaltSize + sizeof(int) + KeySize)
            {
                return false;
            }

            int iterations = BitConverter.ToInt32(info, SaltSize);
            if (iterations <= 0)
            {
                return false;
            }

            byte[] derived = Derive(password, info[..SaltSize], iterations);
            if (!CryptographicOperations.FixedTimeEquals(derived.AsSpan(KeySize), info.AsSpan(SaltSize + sizeof(int))))
            {
                return false;
            }

            Masterkey = derived[..KeySize];
            return true;
        }

        private static byte[] Derive(string password, byte[] salt, int iterations)
        {
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password ?? string.Empty), salt, iterations, HashAlgorithmName.SHA256, 2 * KeySize);
        }
    }
}
