namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: PowerShell script run on the local computer.
    /// </summary>
    public class PowerShellLocalSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PowerShellLocal;

        public override bool CanExecuteStandalone => true;

        public override bool IsQuickScriptSupported => true;
    }
}
