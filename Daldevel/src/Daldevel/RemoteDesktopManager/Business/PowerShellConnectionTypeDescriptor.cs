/*
 * Describes remote PowerShell entries over WinRM, defaulting to port 5985, the http scheme and a
 * Windows host.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Remote PowerShell sessions over WinRM.
    /// </summary>
    public class PowerShellConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PowerShell;

        /// <summary>
        /// 5985 is the standard WinRM HTTP listener port, which matches the "http" scheme below.
        /// </summary>
        public override int DefaultPort => 5985;

        public override string UrlScheme => "http";

        public override string DefaultOS => "Windows";
    }
}
