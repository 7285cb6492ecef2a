namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a session tool entry (<see cref="Connection.Tools"/>): which tool, what it runs and the credentials it runs with.</summary>
    [Serializable]
    public class ToolConnection
    {
        public SessionToolConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public string CredentialConnectionID { get; set; } = string.Empty;

        /// <summary>What the tool runs: the command line of a command-line tool, the keys a typing macro types.</summary>
        public string Script { get; set; } = string.Empty;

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
