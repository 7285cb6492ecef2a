/*
 * Describes Apple Remote Desktop entries: the ARD kind, reached over VNC on default port 5900 with
 * the vnc URL scheme, with macOS as default OS.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Apple Remote Desktop sessions (VNC protocol).
    /// </summary>
    public class ARDConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.ARD;

        public override int DefaultPort => 5900;

        public override string UrlScheme => "vnc";

        public override string DefaultOS => "macOS";
    }
}
