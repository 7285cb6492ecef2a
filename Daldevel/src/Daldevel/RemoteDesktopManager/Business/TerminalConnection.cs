namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The terminal (SSH, Telnet, ...) settings of an entry (<see cref="Connection.Terminal"/>).</summary>
    [Serializable]
    public class TerminalConnection : PrivateKeySettings
    {
        public bool UseSSHGateway { get; set; }

        public SSHGatewayMode SSHGatewayMode { get; set; }

        public TerminalConnection Clone() => XmlCopy.Of(this);
    }
}
