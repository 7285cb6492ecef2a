/*
 * Describes the AutoHotkey session tool kind and marks it as able to execute standalone; all other
 * members come from the base descriptor.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: AutoHotkey script.
    /// </summary>
    public class AutoHotKeySessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoHotKey;

        public override bool CanExecuteStandalone => true;
    }
}
