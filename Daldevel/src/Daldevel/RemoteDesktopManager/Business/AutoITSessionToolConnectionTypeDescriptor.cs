/*
 * Describes the AutoIt session tool kind and marks it as able to execute standalone; all other
 * members come from the base descriptor.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: AutoIt script.
    /// </summary>
    public class AutoITSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoIT;

        public override bool CanExecuteStandalone => true;
    }
}
