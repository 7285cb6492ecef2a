namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: Jitbit Macro Recorder macro.
    /// </summary>
    public class JitbitMarcoRecorderSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.JitbitMacroRecorder;

        public override bool CanExecuteStandalone => true;
    }
}
