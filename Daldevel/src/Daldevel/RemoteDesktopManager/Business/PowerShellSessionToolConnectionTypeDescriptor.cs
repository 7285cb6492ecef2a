namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: PowerShell script run against the target host.
    /// </summary>
    public class PowerShellSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShell;

        public override bool IsQuickScriptSupported => true;
    }
}
