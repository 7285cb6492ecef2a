namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The WebDAV settings of an entry (<see cref="Connection.WebDav"/>): the server and the account used on it.</summary>
    [Serializable]
    public class WebDavConnection : PrivateKeySettings
    {
        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public bool UseSsl { get; set; }

        public string UserName { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        [System.Xml.Serialization.XmlIgnore]
        public string Password
        {
            get => Connection.Unprotect(SafePassword);
            set => SafePassword = Connection.Protect(value);
        }

        /// <summary>The password is asked at each use instead of being stored.</summary>
        public bool AlwaysAskForPassword { get; set; }

        public WebDavConnection Clone() => XmlCopy.Of(this);
    }
}
