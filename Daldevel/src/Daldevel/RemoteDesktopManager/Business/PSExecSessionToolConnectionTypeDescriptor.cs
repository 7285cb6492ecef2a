namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: command run on the target host through PsExec.
    /// </summary>
    public class PSExecSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PSExec;

        public override bool IsQuickScriptSupported => true;
    }
}
