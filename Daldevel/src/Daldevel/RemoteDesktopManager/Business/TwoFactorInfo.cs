namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The second sign-in factor set for a data source or the application, and its keys.</summary>
    [Serializable]
    public class TwoFactorInfo
    {
        public TwoFactorAuthenticationType AuthenticationType { get; set; }

        /// <summary>The shared secret of an authenticator app.</summary>
        public string Key { get; set; } = string.Empty;

        /// <summary>The account name of a Duo user.</summary>
        public string AccountName { get; set; } = string.Empty;

        public string DuoApiHostname { get; set; } = string.Empty;

        public string DuoIntegrationKey { get; set; } = string.Empty;

        public string DuoSecretKey { get; set; } = string.Empty;

        public string DuoUsername { get; set; } = string.Empty;

        /// <summary>A factor is chosen.</summary>
        public bool IsAvailable => AuthenticationType != TwoFactorAuthenticationType.None;

        /// <summary>A factor is chosen and has what it needs to check a code.</summary>
        public bool IsConfigured => IsAvailable && (!string.IsNullOrEmpty(Key) || !string.IsNullOrEmpty(AccountName) || !string.IsNullOrEmpty(DuoIntegrationKey));
    }
}
