namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The user name, domain and password an entry opens with.
    /// </summary>
    public class CredentialInfo
    {
        public CredentialInfo()
        {
        }

        public CredentialInfo(string userName, string domain, string password)
        {
            UserName = userName ?? string.Empty;
            Domain = domain ?? string.Empty;
            Password = password ?? string.Empty;
        }

        public string UserName { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
