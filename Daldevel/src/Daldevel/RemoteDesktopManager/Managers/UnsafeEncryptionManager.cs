namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml.Serialization;
    using Daldevel.Cryptography;
    using Daldevel.Utils;
    using global::RemoteDesktopManager.Business.Shared.Managers;

    /// <summary>
    /// Hashes and keyed obfuscation with keys written in the program ("unsafe": they hide values
    /// from a casual reader, not from someone holding the program). Obfuscation is the one of
    /// <see cref="UnsafeEncryptionUtils"/>; the salted forms derive a key with PBKDF2.
    /// </summary>
    public static class UnsafeEncryptionManager
    {
        private const string EncryptedFileKey = "Daldevel.RemoteDesktopManager.EncryptedFile";

        private const int SaltIterations = 1000;

        /// <summary>
        /// The MD5 hash as upper-case hexadecimal; null gives null.
        /// </summary>
        public static string CalculateMD5(byte[] data)
        {
            return data == null ? null : Convert.ToHexString(MD5.HashData(data));
        }

        /// <summary>
        /// The MD5 hash of the UTF-8 text as upper-case hexadecimal; null gives null.
        /// </summary>
        public static string CalculateMD5(string value)
        {
            return value == null ? null : CalculateMD5(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// The SHA-256 hash of the text as upper-case hexadecimal; null gives null.
        /// </summary>
        public static string CreateHash(string value)
        {
            return value?.CreateSHAHash();
        }

        /// <summary>
        /// Reverse of <see cref="EncryptWithSalt(byte[], string, string)"/>; null when the pass
        /// phrase or salt is wrong or the data was altered.
        /// </summary>
        public static byte[] DecryptWithSalt(byte[] cipherText, string passPhrase, string saltValue)
        {
            if (cipherText == null)
            {
                return null;
            }

            try
            {
                return LocalEncryptionManager.Decrypt(cipherText, SaltedKey(passPhrase, saltValue));
            }
            catch (DaldevelCryptoException)
            {
                return null;
            }
        }

        public static string DecryptWithSalt(string cipherText, string passPhrase, string saltValue)
        {
            if (string.IsNullOrEmpty(cipherText))
            {
                return cipherText;
            }

            byte[] data;
            try
            {
                data = Convert.FromBase64String(cipherText);
            }
            catch (FormatException)
            {
                return null;
            }

            byte[] plain = DecryptWithSalt(data, passPhrase, saltValue);
            return plain == null ? null : Encoding.UTF8.GetString(plain);
        }

        /// <summary>
        /// Reverse of <see cref="Obfuscate(Stream, string)"/>; null for data that is not
        /// obfuscated with this pass phrase.
        /// </summary>
        public static byte[] Deobfuscate(byte[] data, string passPhrase)
        {
            if (data == null)
            {
                return null;
            }

            string text = Encoding.UTF8.GetString(data).Deobfuscate(passPhrase);
            return text == null ? null : Convert.FromBase64String(text);
        }

        public static string Deobfuscate(string cipherText, string passPhrase)
        {
            return cipherText.Deobfuscate(passPhrase);
        }

        /// <summary>
        /// Encrypts with a key derived from the pass phrase and the salt (PBKDF2-SHA256), so the
        /// same pass phrase and salt are needed to decrypt.
        /// </summary>
        public static byte[] EncryptWithSalt(byte[] plainText, string passPhrase, string saltValue)
        {
            return plainText == null ? null : LocalEncryptionManager.Encrypt(plainText, SaltedKey(passPhrase, saltValue));
        }

        /// <summary>
        /// Text form of <see cref="EncryptWithSalt(byte[], string, string)"/>, as Base64.
        /// </summary>
        public static string EncryptWithSalt(string plainText, string passPhrase, string saltValue)
        {
            return plainText == null ? null : Convert.ToBase64String(EncryptWithSalt(Encoding.UTF8.GetBytes(plainText), passPhrase, saltValue));
        }

        /// <summary>
        /// A new random 256-bit key.
        /// </summary>
        public static byte[] GenerateKey()
        {
            return Managed.GenerateKey();
        }

        /// <summary>
        /// Reads an object saved by <see cref="SaveObjectToEncryptedFile"/>. The file is salted
        /// with the machine name it was saved on (this machine unless another is named). A
        /// missing file gives a new instance when asked for, else the default.
        /// </summary>
        public static T LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string machineName = null)
        {
            if (!File.Exists(fileName))
            {
                return createAnInstanceIfNotExists ? Activator.CreateInstance<T>() : default;
            }

            string xml = DecryptWithSalt(File.ReadAllText(fileName), EncryptedFileKey, machineName ?? Environment.MachineName);
            if (xml == null)
            {
                throw new DaldevelCryptoException("The file " + fileName + " cannot be decrypted on this machine.");
            }

            return xml.LoadObjectFromString<T>();
        }

        /// <summary>
        /// Obfuscates the whole stream; the result is the obfuscated text as UTF-8.
        /// </summary>
        public static Stream Obfuscate(Stream plainText, string passPhrase)
        {
            if (plainText == null)
            {
                return null;
            }

            using var buffer = new MemoryStream();
            plainText.CopyTo(buffer);
            string text = Convert.ToBase64String(buffer.ToArray()).Obfuscate(passPhrase);
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        public static string Obfuscate(string plainText, string passPhrase)
        {
            return plainText.Obfuscate(passPhrase);
        }

        /// <summary>
        /// Saves the object as encrypted XML, salted with the salt given or else the machine name.
        /// </summary>
        public static void SaveObjectToEncryptedFile(string fileName, object value, string salt)
        {
            File.WriteAllText(fileName, EncryptWithSalt(SerializationManager.SaveObjectToString(value), EncryptedFileKey, salt ?? Environment.MachineName));
        }

        private static byte[] SaltedKey(string passPhrase, string saltValue)
        {
            byte[] salt = SHA256.HashData(Encoding.UTF8.GetBytes(saltValue ?? string.Empty));
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(passPhrase ?? string.Empty), salt, SaltIterations, HashAlgorithmName.SHA256, 32);
        }
    }
}
