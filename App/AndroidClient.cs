using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Droid
{
    /// <summary>
    /// The Android client of the program: it names the application it runs and is told when the
    /// program shuts down.
    /// </summary>
    public class AndroidClient : IBaseClient
    {
        public ApplicationDescriptor ApplicationDescriptor => ApplicationManager.Descriptor;

        public string ClientID => ApplicationUtils.ApplicationInstallUniqueID;

        public bool IsShutdown { get; private set; }

        public void Shutdown()
        {
            IsShutdown = true;
            LogManager.LogDebug($"Client {ClientID} shut down");
        }
    }
}
