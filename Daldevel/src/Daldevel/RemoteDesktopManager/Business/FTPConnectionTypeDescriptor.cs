/*
 * Describes plain FTP sessions: their type, default port and URL scheme, and where an entry keeps
 * its private key settings.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP file transfer sessions.
    /// </summary>
    public class FTPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.FTP;

        public override int DefaultPort => 21;

        public override string UrlScheme => "ftp";

        /// <summary>
        /// Returns the entry's Ftp settings as its key settings.
        /// </summary>
        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Ftp;
    }
}
