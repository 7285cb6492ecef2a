/*
 * Service wrapper over DataSourceTypeManager: the DataSourceTypes list is read from the manager on
 * each access, and RegisterDataSource hands the data source to it, so any registered state lives
 * in the manager, not here.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class DataSourceTypeService : IDataSourceTypeService
{
    [JsonRpcName("getDataSourceTypes")]
    public BaseConnectionDataSource[] DataSourceTypes => DataSourceTypeManager.DataSourceTypes;

    public string ServiceName => "DataSourceTypeService";

    [JsonRpcName("registerDataSource")]
    public void RegisterDataSource(BaseConnectionDataSource dataSource)
    {
        DataSourceTypeManager.RegisterDataSource(dataSource);
    }
}
