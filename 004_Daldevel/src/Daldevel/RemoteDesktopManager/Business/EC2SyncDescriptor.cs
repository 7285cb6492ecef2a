using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Synchronizer importing the instances of an Amazon EC2 account. The EC2 API is an outside
    /// service the host does not reach, so a run completes no task: the result is dropped, and a
    /// run that is not silent says why.
    /// </summary>
    public class EC2SyncDescriptor : SyncTypeDescriptor
    {
        public override SyncConnectionType ConnectionType => SyncConnectionType.EC2;

        public override bool SupportTemplateGroup => true;

        public override void Sync(SyncConnectionResult result, Connection connection)
        {
            if (!connection.Sync.IsSilent)
                UIService.ShowErrorMessage(Name, string.Format(MsgResources.XAreNotSupportedOnAndroidAtThisTimeY, Name, string.Empty).Trim(), false);
        }
    }
}
