using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="SyncTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ISyncTypeService : IBaseConnectionTypeService<SyncConnectionType, SyncTypeDescriptor>
    {
        Connection[] SyncConnections { get; }
        new SyncTypeDescriptor[] Descriptors { get; }
        string GetTypeID(SyncConnectionType connectionType, string connectionSubType);
        void Reset();
    }
}
