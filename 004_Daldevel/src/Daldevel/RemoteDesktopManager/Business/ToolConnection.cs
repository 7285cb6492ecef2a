namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a session tool entry (<see cref="Connection.Tools"/>): which tool and the credentials it runs with.</summary>
    [Serializable]
    public class ToolConnection
    {
        public SessionToolConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public string CredentialConnectionID { get; set; } = string.Empty;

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
    }
}
