namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: VBScript run by the Windows Script Host.
    /// </summary>
    public class VBScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.VBScript;

        public override bool CanExecuteStandalone => true;
    }
}
