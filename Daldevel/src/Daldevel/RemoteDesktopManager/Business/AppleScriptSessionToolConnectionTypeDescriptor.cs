/*
 * Describes the AppleScript session tool kind and marks it as able to execute standalone; all
 * other members come from the base descriptor.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: AppleScript.
    /// </summary>
    public class AppleScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AppleScript;

        public override bool CanExecuteStandalone => true;
    }
}
