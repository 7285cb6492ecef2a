/*
 * Web login kind. It reads the Web-prefixed fields rather than the credential kind's UserName,
 * Domain and Password.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: web site login.
    /// </summary>
    public class DataEntryWebConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Web;

        /// <summary>
        /// WebPassword stays out of the HTML export unless passwords are included.
        /// </summary>
        protected override string[] CsvColumns => new[] { "UrlMain", "WebUserName", "WebDomain", "WebPassword", "WebOTPAccount" };
    }
}
