/*
 * Describes a VPN client kind that takes its own credentials and whose install folder is set in
 * the options; on this host its opener only reports the kind as unsupported.
 */
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// VPN kind: Cisco VPN client.
    /// </summary>
    public class CiscoVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application => VPNApplication.Cisco;

        public override bool SupportCredentials => true;

        /// <summary>
        /// A new array on each read, with one entry that points at the option storing the install
        /// path.
        /// </summary>
        public override InstallationPathInfo[] InstallationPathInfos => new[]
        {
            new InstallationPathInfo
            {
                Name = BusinessResources.CiscoVPNInstallationPathLabel,
                OptionPropertyName = nameof(Options.Option.CiscoVPNClientInstallationPath),
                CheckFileNames = new[] { "vpncli.exe" },
            },
        };

        protected override VPNOpener NewOpener() => new UnavailableVPNOpener(this);
    }
}
