/*
 * Defines the program's view of its data sources: the current one and the full list, lookups by
 * ID, Guid or DBID, state flags about the current source, two events around a change of the
 * current source, per-source session state, settings and policies, and a Tick method.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DataSourceService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDataSourceService : IService
    {
        /// <summary>
        /// Raised with the data source that became current as sender.
        /// </summary>
        public delegate void DataSourceChangedEventHandler(object sender, DataSourceChangedEventArgs e);

        /// <summary>
        /// Raised with the current data source as sender before it is replaced.
        /// </summary>
        public delegate void DataSourceChangingEventHandler(object sender, DataSourceChangingEventArgs e);

        /// <summary>
        /// Both handler delegates are nested in this interface, so outside code names them as
        /// IDataSourceService.DataSourceChangedEventHandler and
        /// IDataSourceService.DataSourceChangingEventHandler.
        /// </summary>
        event DataSourceChangedEventHandler DataSourceChanged;
        event DataSourceChangingEventHandler DataSourceChanging;
        bool ChangingDataSourceFromSave { get; set; }
        BaseConnectionDataSource CurrentUIDataSource { get; }
        DataSourceSessionState CurrentSessionState { get; }
        string DBID { get; }
        /// <summary>
        /// DataSource is the only data-source property here with a setter.
        /// </summary>
        BaseConnectionDataSource DataSource { get; set; }
        BaseConnectionDataSource[] DataSources { get; }
        /// <summary>
        /// Holds Guids, matching PromptVersionMismatchMessage, which takes a data source Guid.
        /// </summary>
        List<Guid> DatasourceVersionMismatchIdList { get; set; }
        bool DisableDataSourceChanged { get; set; }
        BaseConnectionDataSource FirstDataSource { get; }
        bool HasDataSources { get; }
        bool IsAdvancedDataSource { get; }
        bool IsDvls { get; }
        bool IsHub { get; }
        bool IsHubPersonal { get; }
        bool IsReadOnly { get; }
        bool IsReady { get; }
        bool IsReadyOrOffline { get; }
        bool IsTemporaryDatasource { get; set; }
        bool StayDisconnected { get; set; }
        DataSourceUserSettings UserSettings { get; }
        void AddSessionState(DataSourceSessionState state);
        /// <summary>
        /// isLoadDataSourceSettings defaults to false for callers that omit it.
        /// </summary>
        bool ApplyPolicies(DataSourceSettings dataSourceSettings, bool isLoadDataSourceSettings = false);
        bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource);
        DataSourceSettings CreateNewDataSourceSettings();
        /// <summary>
        /// FindDataSource has a string and a Guid overload, so an argument typed as Guid picks the
        /// second; FindDataSourceByDataSourceID and FindDataSourceByDBID also take strings.
        /// </summary>
        BaseConnectionDataSource FindDataSource(string dataSourceID);
        BaseConnectionDataSource FindDataSource(Guid id);
        BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID);
        BaseConnectionDataSource FindDataSourceByDBID(string dbid);
        string FindDataSourceIDByDBID(string dbid);
        DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId);
        BaseConnectionDataSource FromConnection(Connection connection);
        BaseConnectionDataSource GetDefaultDataSource();
        void InvokeDataSourceChanged(BaseConnectionDataSource dataSource);
        /// <summary>
        /// Returns a bool, unlike InvokeDataSourceChanged, which returns nothing; it receives both
        /// the current and the new source.
        /// </summary>
        bool InvokeDataSourceChanging(BaseConnectionDataSource currentDataSource, BaseConnectionDataSource newDataSource);
        bool IsDataSourceOnline(BaseConnectionDataSource newDataSource);
        bool IsEnterpriseDataSource(ConnectionEngine engine);
        void ProcessDataSourceSystemMessage(ConnectionEngine engine);
        void ProcessDataSourceSettingsPolicies(ConnectionEngine engine, bool doMyAccountSettingsMigration);
        void PromptVersionMismatchMessage(Guid dataSourceId);
        /// <summary>
        /// AddSessionState takes a whole state object, while RemoveSessionState takes only the data
        /// source ID as a string.
        /// </summary>
        void RemoveSessionState(string dataSourceId);
        void SaveUserSettings(ConnectionEngine engine);
        void SelectDataSource();
        void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings);
        void Tick();
        bool UpgradeDatabase(ConnectionEngine engine);
    }
}
