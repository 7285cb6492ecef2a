/*
 * Describes VNC sessions, which default to port 5900 and use the vnc URL scheme.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VNC sessions.
    /// </summary>
    public class VNCConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.VNC;

        public override int DefaultPort => 5900;

        /// <summary>
        /// Scheme name without the colon.
        /// </summary>
        public override string UrlScheme => "vnc";
    }
}
