/*
 * Describes Telnet terminal sessions: port 23 by default and the telnet URL scheme.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Telnet terminal sessions.
    /// </summary>
    public class TelnetConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Telnet;

        public override int DefaultPort => 23;

        public override string UrlScheme => "telnet";

        /// <summary>
        /// Key settings come from the entry's terminal settings, which SSH entries also use.
        /// </summary>
        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Terminal;
    }
}
