/*
 * Declares hashing, pass-phrase-based transforms, salted encryption and decryption, key
 * generation, and saving or loading an object through an encrypted file. It uses nullable
 * annotations on almost every input and output.
 */
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="UnsafeEncryptionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IUnsafeEncryptionService : IService
    {
        /// <summary>
        /// MD5 comes in byte[] and string forms. As with most members, nullable inputs and outputs
        /// let null pass through the signature.
        /// </summary>
        string? CalculateMD5(byte[]? image);
        string? CalculateMD5(string? value);
        string? CreateHash(string? value);
        byte[]? Deobfuscate(byte[]? data, string? passPhrase);
        string? Deobfuscate(string? cipherText, string? passPhrase);
        /// <summary>
        /// Salted encryption and decryption each come in string and byte[] forms, both taking a
        /// pass phrase and a salt value.
        /// </summary>
        string? DecryptWithSalt(string? cipherText, string? passPhrase, string? saltValue);
        byte[]? DecryptWithSalt(byte[]? cipherText, string? passPhrase, string? saltValue);
        string? Obfuscate(string? plainText, string? passPhrase);
        Stream? Obfuscate(Stream? plainText, string? passPhrase);
        string? EncryptWithSalt(string? plainText, string? passPhrase, string? saltValue);
        byte[]? EncryptWithSalt(byte[]? plainText, string? passPhrase, string? saltValue);
        /// <summary>
        /// This is the only member returning a non-nullable value.
        /// </summary>
        byte[] GenerateKey();
        /// <summary>
        /// Generic over T, returning T?. createAnInstanceIfNotExists is required and machineName
        /// defaults to null. The matching save takes a nullable salt and an ntfsEncrypt flag.
        /// </summary>
        T? LoadObjectFromEncryptedFile<T>(string fileName, bool createAnInstanceIfNotExists, string? machineName = null);
        void SaveObjectToEncryptedFile(string fileName, object value, string? salt, bool ntfsEncrypt);
    }
}
