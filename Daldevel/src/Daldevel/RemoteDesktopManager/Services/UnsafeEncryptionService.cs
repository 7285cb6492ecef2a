using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UnsafeEncryptionService : IUnsafeEncryptionService
    {
        /// <summary>
        /// The service name is EncryptionService, not the class name, so lookups by service name
        /// must use this string.
        /// </summary>
        public string ServiceName => "EncryptionService";

        /// <summary>
        /// Any byte array can be hashed despite the parameter name. The string overload below is
        /// reached through the separate calculateMD5fromString tag.
        /// </summary>
        [JsonRpcName("calculateMD5")]
        public string? CalculateMD5(byte[]? image)
        {
            return UnsafeEncryptionManager.CalculateMD5(image);
        }

        [JsonRpcName("calculateMD5fromString")]
        public string? CalculateMD5(string? value)
        {
            return UnsafeEncryptionManager.CalculateMD5(value);
        }

        [JsonRpcName("createhash")]
        public string? CreateHash(string? value)
        {
            return UnsafeEncryptionManager.CreateHash(value);
        }

        [JsonRpcName("deobfuscate")]
        public byte[]? Deobfuscate(byte[]? data, string? passPhrase)
        {
            return UnsafeEncryptionManager.Deobfuscate(data, passPhrase);
        }

        [JsonRpcName("deobfuscatestring")]
        public string? Deobfuscate(string? cipherText, string? passPhrase)
        {
            return UnsafeEncryptionManager.Deobfuscate(cipherText, passPhrase);
        }

        [JsonRpcName("decryptWithSalt")]
        public string? DecryptWithSalt(string? cipherText, string? passPhrase, string? saltValue)
        {
            return UnsafeEncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        /// <summary>
        /// Byte-array form of DecryptWithSalt. It takes the same pass phrase and salt strings as
        /// the string form but returns bytes.
        /// </summary>
        [JsonRpcName("decryptWithSaltByteArray")]
        public byte[]? DecryptWithSalt(byte[]? cipherText, string? passPhrase, string? saltValue)
        {
            return UnsafeEncryptionManager.DecryptWithSalt(cipherText, passPhrase, saltValue);
        }

        [JsonRpcName("obfuscate")]
        public string? Obfuscate(string? plainText, string? passPhrase)
        {
            return UnsafeEncryptionManager.Obfuscate(plainText, passPhrase);
        }

        [JsonRpcName("obfuscateStream")]
        public Stream? Obfuscate(Stream? plainText, string? passPhrase)
        {
            return UnsafeEncryptionManager.Obfuscate(plainText, passPhrase);
        }

        [JsonRpcName("encryptWithSalt")]
        public string? EncryptWithSalt(string? plainText, string? passPhrase, string? saltValue)
        {
            return UnsafeEncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        [JsonRpcName("encryptWithSaltByteArray")]
        public byte[]? EncryptWithSalt(byte[]? plainText, string? passPhrase, string? saltValue)
        {
            return UnsafeEncryptionManager.EncryptWithSalt(plainText, passPhrase, saltValue);
        }

        /// <summary>
        /// Unlike the other members, this returns a non-nullable byte array, as produced by the
        /// manager.
        /// </summary>
        [JsonRpcName("generateKey")]
        public byte[] GenerateKey()
        {
            return UnsafeEncryptionManager.GenerateKey();
        }

        /// <summary>
        /// The caller chooses T, and the result is T?, so callers must handle null. machineName
        /// defaults to null when omitted.
        /// </summary>
        [JsonRpcName("LoadObjectFromEncryptedFile")]
        public T? LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string? machineName = null)
        {
            return UnsafeEncryptionManager.LoadObjectFromEncryptedFile<T>(fileName, createAnInstanceIfNotExists, machineName);
        }

        [JsonRpcName("SaveObjectToEncryptedFile")]
        public void SaveObjectToEncryptedFile(string fileName, object value, string? salt, bool ntfsEncrypt)
        {
            UnsafeEncryptionManager.SaveObjectToEncryptedFile(fileName, value, salt);
        }
    }
}
