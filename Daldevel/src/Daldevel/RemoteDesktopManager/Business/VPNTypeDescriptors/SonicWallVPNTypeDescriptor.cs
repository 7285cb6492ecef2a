/*
 * Describes another VPN client kind with its own credentials; CreateOpener caches an
 * UnavailableVPNOpener, so opening reports an error and nothing is listed as opened.
 */
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: SonicWall VPN client.
    /// </summary>
    public class SonicWallVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.SonicWall;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
