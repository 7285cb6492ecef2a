/*
 * Declares a contract for stopping and starting a data source's automatic refresh.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public interface IAutoRefreshDataSource
    {
        void StopDataSourceAutoRefresh();
        void StartDataSourceAutoRefresh();
    }
}
