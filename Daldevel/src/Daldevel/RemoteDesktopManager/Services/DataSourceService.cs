/*
 * Exposes data-source state and operations through IDataSourceService by forwarding almost every
 * member to DataSourceManager, while the current DataSource itself is read and written through
 * ConnectionManager instead. The service has no fields of its own for the forwarded values, so
 * each read asks the manager at call time and each setter changes the manager's value. The two
 * events register and remove handlers directly on the manager's events, so a handler added here
 * runs whenever the manager raises that event. Only ChangingDataSourceFromSave and
 * DatasourceVersionMismatchIdList are stored on the service instance itself.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Class that manage the DataSources staff
    /// </summary>
    public class DataSourceService : IDataSourceService
    {
        /// <summary>
        /// The handler is attached to DataSourceManager's own event; to detach it, the same
        /// delegate must be removed, because the -= is forwarded unchanged to the manager's event.
        /// </summary>
        public event Services.IDataSourceService.DataSourceChangedEventHandler DataSourceChanged
        {
            add
            {
                DataSourceManager.DataSourceChanged += value;
            }
            remove
            {
                DataSourceManager.DataSourceChanged -= value;
            }
        }

        /// <summary>
        /// Forwarded the same way as DataSourceChanged, so subscription lives on the manager's
        /// event and not on this service.
        /// </summary>
        public event Services.IDataSourceService.DataSourceChangingEventHandler DataSourceChanging
        {
            add
            {
                DataSourceManager.DataSourceChanging += value;
            }
            remove
            {
                DataSourceManager.DataSourceChanging -= value;
            }
        }

        /// <summary>
        /// Stored on this instance only and never passed to DataSourceManager, unlike the forwarded
        /// properties around it.
        /// </summary>
        public bool ChangingDataSourceFromSave { get; set; }

        public BaseConnectionDataSource CurrentUIDataSource
        {
            get { return DataSourceManager.CurrentUIDataSource; }
        }

        public DataSourceSessionState CurrentSessionState
        {
            get { return DataSourceManager.CurrentSessionState; }
        }

        public string DBID
        {
            get
            {
                return DataSourceManager.DBID;
            }
        }

        /// <summary>
        /// The only property backed by ConnectionManager rather than DataSourceManager; the setter
        /// replaces the connection manager's data source.
        /// </summary>
        public BaseConnectionDataSource DataSource
        {
            get
            {
                return ConnectionManager.DataSource;
            }
            set
            {
                ConnectionManager.DataSource = value;
            }
        }

        public BaseConnectionDataSource[] DataSources
        {
            get { return DataSourceManager.DataSources; }
        }

        /// <summary>
        /// Plain auto-property with no initializer, so it is null until a caller assigns a list;
        /// nothing in this class reads or fills it.
        /// </summary>
        public List<Guid> DatasourceVersionMismatchIdList { get; set; }

        /// <summary>
        /// The flag lives in DataSourceManager, so a change made here is seen through any other
        /// path that reads the manager's value.
        /// </summary>
        public bool DisableDataSourceChanged
        {
            get
            {
                return DataSourceManager.DisableDataSourceChanged;
            }
            set
            {
                DataSourceManager.DisableDataSourceChanged = value;
            }
        }

        public BaseConnectionDataSource FirstDataSource
        {
            get { return DataSourceManager.FirstDataSource; }
        }

        public bool HasDataSources
        {
            get
            {
                return DataSourceManager.HasDataSources;
            }
        }

        public bool IsAdvancedDataSource
        {
            get
            {
                return DataSourceManager.IsAdvancedDataSource;
            }
        }

        public bool IsDvls
        {
            get
            {
                return DataSourceManager.IsDvls;
            }
        }

        /// <summary>
        /// Passes a null engine to the manager; the explicit interface overload of the same name
        /// forwards a caller-supplied engine instead.
        /// </summary>
        public bool IsEnterpriseDataSource
        {
            get
            {
                return DataSourceManager.IsEnterpriseDataSource(null);
            }
        }

        public bool IsHub
        {
            get { return DataSourceManager.IsHub; }
        }

        public bool IsHubPersonal
        {
            get { return DataSourceManager.IsHubPersonal; }
        }
        public bool IsReadOnly
        {
            get { return DataSourceManager.IsReadOnly; }
        }

        public bool IsReady
        {
            get { return DataSourceManager.IsReady; }
        }

        public bool IsReadyOrOffline
        {
            get { return DataSourceManager.IsReadyOrOffline; }
        }

        /// <summary>
        /// Read and write both go to DataSourceManager, so setting it here changes the manager's
        /// flag.
        /// </summary>
        public bool IsTemporaryDatasource
        {
            get
            {
                return DataSourceManager.IsTemporaryDatasource;
            }
            set
            {
                DataSourceManager.IsTemporaryDatasource = value;
            }
        }

        /// <summary>
        /// Fixed identifier returned on every call, independent of the manager's state.
        /// </summary>
        public string ServiceName
        {
            get { return "DataSourceService"; }
        }

        public bool StayDisconnected
        {
            get
            {
                return DataSourceManager.StayDisconnected;
            }
            set
            {
                DataSourceManager.StayDisconnected = value;
            }
        }

        public DataSourceUserSettings UserSettings
        {
            get { return DataSourceManager.UserSettings; }
        }

        public void AddSessionState(DataSourceSessionState state)
        {
            DataSourceManager.AddSessionState(state);
        }

        public bool ApplyPolicies(DataSourceSettings dataSourceSettings, bool isLoadDataSourceSettings = false)
        {
            return DataSourceManager.ApplyPolicies(dataSourceSettings, isLoadDataSourceSettings);
        }

        public bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource)
        {
            return DataSourceManager.CanSaveDataSourcePassword(dataSource);
        }

        public DataSourceSettings CreateNewDataSourceSettings()
        {
            return DataSourceManager.CreateNewDataSourceSettings();
        }

        public BaseConnectionDataSource FindDataSource(string dataSourceID)
        {
            return DataSourceManager.FindDataSource(dataSourceID);
        }

        /// <summary>
        /// The Guid overload always passes false as the manager's second argument, while the string
        /// overload above forwards only the id.
        /// </summary>
        public BaseConnectionDataSource FindDataSource(Guid id)
        {
            return DataSourceManager.FindDataSource(id, false);
        }

        public BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
        {
            return DataSourceManager.FindDataSourceByDataSourceID(dataSourceID);
        }

        public BaseConnectionDataSource FindDataSourceByDBID(string dbid)
        {
            return DataSourceManager.FindDataSourceByDBID(dbid);
        }

        public string FindDataSourceIDByDBID(string dbid)
        {
            return DataSourceManager.FindDataSourceIDByDBID(dbid);
        }

        public DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId)
        {
            return DataSourceManager.FindPowerShellCredentials(dataSourceId);
        }

        public BaseConnectionDataSource FromConnection(Connection connection)
        {
            return DataSourceManager.FromConnection(connection);
        }

        public BaseConnectionDataSource GetDefaultDataSource()
        {
            return DataSourceManager.GetDefaultDataSource();
        }

        public void InvokeDataSourceChanged(BaseConnectionDataSource dataSource)
        {
            DataSourceManager.InvokeDataSourceChanged(dataSource);
        }

        public bool InvokeDataSourceChanging(BaseConnectionDataSource currentDataSource, BaseConnectionDataSource newDataSource)
        {
            return DataSourceManager.InvokeDataSourceChanging(currentDataSource, newDataSource);
        }

        public bool IsDataSourceOnline(BaseConnectionDataSource newDataSource)
        {
            return DataSourceManager.IsDataSourceOnline(newDataSource);
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IDataSourceService reference; C# does
        /// not allow a public method to share the name of the IsEnterpriseDataSource property in
        /// the same class, so this form lets both exist.
        /// </summary>
        bool IDataSourceService.IsEnterpriseDataSource(ConnectionEngine engine)
        {
            return DataSourceManager.IsEnterpriseDataSource(engine);
        }

        public void ProcessDataSourceSystemMessage(ConnectionEngine engine)
        {
            DataSourceManager.ProcessDataSourceSystemMessage(engine);
        }

        public void ProcessDataSourceSettingsPolicies(ConnectionEngine engine, bool doMyAccountSettingsMigration)
        {
            DataSourceManager.ProcessDataSourceSettingsPolicies(engine, doMyAccountSettingsMigration);
        }

        public void PromptVersionMismatchMessage(Guid dataSourceId)
        {
        }

        public void RemoveSessionState(string dataSourceId)
        {
            DataSourceManager.RemoveSessionState(dataSourceId);
        }

        public void SaveUserSettings(ConnectionEngine engine)
        {
            DataSourceManager.SaveUserSettings(engine);
        }

        public void SelectDataSource()
        {
            DataSourceManager.SelectDataSource();
        }

        public void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings)
        {
            DataSourceManager.SaveDataSourceSettings(dataSource, newDataSourceSettings);
        }

        public void Tick()
        {
            DataSourceManager.Tick();
        }

        public bool UpgradeDatabase(ConnectionEngine engine)
        {
            return DataSourceManager.UpgradeDatabase(engine);
        }

        public delegate void DataSourceChangingEventHandler(object sender, DataSourceChangingEventArgs e);
    }
}
