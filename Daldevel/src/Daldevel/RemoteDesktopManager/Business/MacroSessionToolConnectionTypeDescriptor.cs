/*
 * Describes the keystroke-macro session tool kind, which may run without an open session and
 * creates a MacroSessionToolRunner to type its script.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: recorded keystroke macro.
    /// </summary>
    public class MacroSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Macro;

        public override bool CanExecuteStandalone => true;

        /// <summary>
        /// Each call returns a new runner.
        /// </summary>
        public override BaseSessionToolRunner CreateRunner() => new MacroSessionToolRunner();
    }
}
