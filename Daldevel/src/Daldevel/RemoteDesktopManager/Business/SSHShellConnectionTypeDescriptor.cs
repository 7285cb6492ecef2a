namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// SSH terminal sessions; the private key is kept in the PuTTY settings.
    /// </summary>
    public class SSHShellConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.SSHShell;

        public override int DefaultPort => 22;

        public override string UrlScheme => "ssh";

        public override string DefaultOS => "Linux";

        public override bool SupportSecureGateway => true;

        public override PrivateKeySettings GetPrivateKeySettings(Connection connection) => connection.Putty;
    }
}
