namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a credential entry (<see cref="Connection.Credentials"/>).</summary>
    [Serializable]
    public class CredentialsConnection : PrivateKeySettings
    {
        public CredentialResolverConnectionType CredentialType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlIgnore]
        public string Password
        {
            get => Connection.Unprotect(SafePassword);
            set => SafePassword = Connection.Protect(value);
        }

        public string ConnectionString { get; set; } = string.Empty;

        /// <summary>A clear-text connection string carried by an import, moved into ConnectionString before saving.</summary>
        public string ClearTextConnectionString { get; set; } = string.Empty;

        public LastPassModeType LastPassMode { get; set; }
    }
}
