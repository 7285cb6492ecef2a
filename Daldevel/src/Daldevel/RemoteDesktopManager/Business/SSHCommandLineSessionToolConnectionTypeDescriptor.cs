namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: command run on the target host over SSH.
    /// </summary>
    public class SSHCommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.SSHCommandLine;

        public override bool IsQuickScriptSupported => true;
    }
}
