/*
 * Describes FTP over TLS sessions: their type, default port and URL scheme, and where an entry
 * keeps its private key settings.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// FTP over TLS file transfer sessions.
    /// </summary>
    public class FTPSConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.FTPS;

        /// <summary>
        /// 990 is the implicit-TLS FTPS port, not the 21 of plain FTP.
        /// </summary>
        public override int DefaultPort => 990;

        public override string UrlScheme => "ftps";

        /// <summary>
        /// Uses the same Ftp settings as plain FTP entries.
        /// </summary>
        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Ftp;
    }
}
