/*
 * Fixed answers for the SFTP session kind: SSH port 22 and the "sftp" URL scheme.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SFTP file transfer sessions.
    /// </summary>
    public class SFTPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SFTP;

        public override int DefaultPort => 22;

        public override string UrlScheme => "sftp";

        /// <summary>
        /// Private key settings come from the entry's Ftp object.
        /// </summary>
        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Ftp;
    }
}
