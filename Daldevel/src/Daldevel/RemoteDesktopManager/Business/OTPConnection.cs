namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The one-time password settings of an entry (<see cref="Connection.OTP"/>).</summary>
    [Serializable]
    public class OTPConnection
    {
        /// <summary>The credential entry that gives the one-time password.</summary>
        public string CredentialConnectionID { get; set; } = string.Empty;

        public string PrivateVaultSearchString { get; set; } = string.Empty;

        /// <summary>Takes every setting of <paramref name="source"/>.</summary>
        public void Assign(OTPConnection source)
        {
            CredentialConnectionID = source?.CredentialConnectionID ?? string.Empty;
            PrivateVaultSearchString = source?.PrivateVaultSearchString ?? string.Empty;
        }
    }
}
