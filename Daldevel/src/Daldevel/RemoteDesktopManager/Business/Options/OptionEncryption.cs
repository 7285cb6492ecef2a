namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The local encryption settings, kept in the .enc file: the key that encrypts the sensitive
    /// store, and the application-password hash. When the application password protects the
    /// key, LocalKeyStored holds the key encrypted with it and IsEncryptedByLock is set.
    /// </summary>
    [Serializable]
    public class OptionEncryption
    {
        /// <summary>
        /// The hash of the application password, or the integrated-lock marker; null when the
        /// application has no password.
        /// </summary>
        public byte[] Hash { get; set; }

        public bool IsEncryptedByLock { get; set; }

        /// <summary>
        /// Null until a key is generated (OptionManager.InitializeOptionEncryption).
        /// </summary>
        public byte[] LocalKeyStored { get; set; }
    }
}
