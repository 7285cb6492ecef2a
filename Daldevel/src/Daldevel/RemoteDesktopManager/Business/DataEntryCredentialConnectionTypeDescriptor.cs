namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: user name and password.
    /// </summary>
    public class DataEntryCredentialConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Credential;

        protected override string[] CsvColumns => new[] { "UserName", "Domain", "Password", "UrlMain" };
    }
}
