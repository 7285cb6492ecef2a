/*
 * Reports and triggers update checks by reading from and calling the static UpdateManager.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class UpdateService : IUpdateService
    {
        /// <summary>
        /// Evaluated on each read, so it reflects the outcome of the latest CheckForUpdate.
        /// </summary>
        public bool NewVersionFound => UpdateManager.NewVersionFound;

        public string ServiceName => "UpdateService";

        public void AfterCheckForUpdate(bool silent, bool moreDownload)
        {
        }

        public void CheckForUpdate()
        {
            UpdateManager.CheckForUpdate();
        }
    }
}
