/*
 * Declares a client contract that exposes an application descriptor and a client ID and can shut
 * down, plus a handler delegate that takes ServiceStartedArgs.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.DataSource;

namespace Daldevel.RemoteDesktopManager.Services
{
    public interface IBaseClient
    {
        ApplicationDescriptor ApplicationDescriptor { get; }

        string ClientID { get; }

        void Shutdown();
    }

    public delegate void ServiceStartedHandler(ServiceStartedArgs args);
}
