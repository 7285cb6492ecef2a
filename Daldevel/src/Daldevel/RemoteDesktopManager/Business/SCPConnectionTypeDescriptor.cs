/*
 * Fixed answers for the SCP session kind: SSH port 22 and the "scp" URL scheme.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SCP file transfer sessions.
    /// </summary>
    public class SCPConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SCP;

        public override int DefaultPort => 22;

        public override string UrlScheme => "scp";

        /// <summary>
        /// Private key settings come from the entry's Scp object.
        /// </summary>
        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Scp;
    }
}
