using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DataSourceTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDataSourceTypeService : IService
    {
        BaseConnectionDataSource[] DataSourceTypes { get; }
        void RegisterDataSource(BaseConnectionDataSource dataSource);
    }
}
