namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The private key held by the settings of a terminal, file transfer or credential entry.</summary>
    [Serializable]
    public abstract class PrivateKeySettings
    {
        public PrivateKeyType PrivateKeyType { get; set; }

        public string PrivateKeyFileName { get; set; } = string.Empty;

        public string PrivateKeyData { get; set; } = string.Empty;

        /// <summary>The protected form of the key's pass phrase; this is what is stored.</summary>
        public string SafePrivateKeyPassPhrase { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlIgnore]
        public string PrivateKeyPassPhrase
        {
            get => Connection.Unprotect(SafePrivateKeyPassPhrase);
            set => SafePrivateKeyPassPhrase = Connection.Protect(value);
        }

        public DataPrivateKey ToPrivateKey()
        {
            return new DataPrivateKey
            {
                PrivateKeyType = PrivateKeyType,
                FileName = PrivateKeyFileName,
                Data = PrivateKeyData,
                PassPhrase = PrivateKeyPassPhrase
            };
        }

        public void SetPrivateKey(DataPrivateKey privateKey)
        {
            PrivateKeyType = privateKey?.PrivateKeyType ?? default;
            PrivateKeyFileName = privateKey?.FileName ?? string.Empty;
            PrivateKeyData = privateKey?.Data ?? string.Empty;
            PrivateKeyPassPhrase = privateKey?.PassPhrase ?? string.Empty;
        }
    }
}
