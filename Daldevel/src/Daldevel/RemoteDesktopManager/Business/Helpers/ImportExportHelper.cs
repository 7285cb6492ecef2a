using System.Text;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.Helpers
{
    /// <summary>
    /// Opens content protected with a master key by the export (ImportExportManager.Protect).
    /// </summary>
    public static class ImportExportHelper
    {
        /// <summary>
        /// Decrypts the content. The current format (V2) derives the key from the master key's
        /// UTF-8 bytes; the older one (V1) uses the master key as base64 key bytes when it decodes,
        /// else as a password. The result is Success with the plain text (plain XML as it is); a key that opens no
        /// format throws DaldevelCryptoException.
        /// </summary>
        public static InfoDataEntity<string> Unprotect(string content, string masterKey)
        {
            if (string.IsNullOrEmpty(content) || string.IsNullOrEmpty(masterKey))
            {
                return new InfoDataEntity<string> { Result = SaveResult.Error };
            }

            // Content that was saved without a master key is already plain.
            if (Managers.SerializationManager.IsXml(content))
            {
                return new InfoDataEntity<string> { Result = SaveResult.Success, Data = content };
            }

            foreach (var decrypt in new Func<string>[]
                     {
                         () => content.DecryptWithKeyAsUtf8String(Managed.DeriveKey(Encoding.UTF8.GetBytes(masterKey))),
                         () => masterKey.DecodeFromBase64() is byte[] key
                             ? content.DecryptWithKeyAsUtf8String(key)
                             : content.DecryptWithPasswordAsUtf8String(masterKey)
                     })
            {
                try
                {
                    string plainText = decrypt();
                    if (plainText != null)
                    {
                        return new InfoDataEntity<string> { Result = SaveResult.Success, Data = plainText };
                    }
                }
                catch (DaldevelCryptoException)
                {
                    // Not this format, or not this key: the next format is tried.
                }
            }

            // No format opens it with this key: the callers keep what they had.
            throw new DaldevelCryptoException(MsgResources.CouldNotUnprotectContentUsingMasterKey);
        }
    }
}
