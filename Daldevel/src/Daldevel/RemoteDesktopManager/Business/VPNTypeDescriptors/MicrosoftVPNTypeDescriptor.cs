/*
 * Describes the built-in client VPN kind; it accepts its own credentials, but its opener only
 * returns a not-opened result with an unsupported message.
 */
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: Windows built-in VPN client (rasdial).
    /// </summary>
    public class MicrosoftVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.Microsoft;

        public override bool SupportCredentials => true;

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
