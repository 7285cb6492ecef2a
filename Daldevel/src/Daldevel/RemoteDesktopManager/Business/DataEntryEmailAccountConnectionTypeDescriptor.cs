/*
 * E-mail account kind. It exports the address, display name, and the host, user and password for
 * each of IMAP, POP3 and SMTP, as one row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: e-mail account.
    /// </summary>
    public class DataEntryEmailAccountConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.EmailAccount;

        /// <summary>
        /// The three Password columns are left out of the HTML export unless that export includes
        /// passwords; ports and SSL flags are not exported.
        /// </summary>
        protected override string[] CsvColumns => new[] { "Email", "EmailYourName", "EmailIMAPHostName", "EmailIMAPUserName", "EmailIMAPPassword", "EmailPOP3HostName", "EmailPOP3UserName", "EmailPOP3Password", "EmailSMTPHostName", "EmailSMTPUserName", "EmailSMTPPassword" };
    }
}
