namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: command line run on the local computer.
    /// </summary>
    public class CommandLineSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.CommandLine;

        public override bool CanExecuteStandalone => true;

        public override bool IsQuickScriptSupported => true;

        public override BaseSessionToolRunner CreateRunner() => new CommandLineSessionToolRunner();
    }
}
