using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.RemoteDesktopManager.Business.Models.DPS;
using Daldevel.RemoteDesktopManager.Business.Results;

using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.V2.Infractructure.Models;

using Models = Daldevel.Server.ApiWrapper.Models;


namespace Daldevel.Server.ApiWrapper
{
    /// <summary>
    /// Thin abstraction layer between .Net API and the web APIs.
    /// </summary>
    public partial class RDMSWebClient : RestClient
    {
        public bool ProfilerEnabled { get; set; }

        /// <summary>
        /// Gets the entry credential tree asynchronous.
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns></returns>
        public InfoDataEntity<EntrySummary> GetCredentialTree(Guid repositoryId)
        {
            // Each synchronous method in this class wraps its asynchronous counterpart through
            // RunSynchronous. Both forms therefore send the same request and throw the same
            // unwrapped exceptions.
            return RunSynchronous(GetCredentialTreeAsync(repositoryId));
        }

        /// <summary>
        /// Gets the entry credential tree asynchronous.
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns></returns>
        public Task<InfoDataEntity<EntrySummary>> GetCredentialTreeAsync(Guid repositoryId)
        {
            // The repository id is the only input. The tree comes back as one EntrySummary root,
            // not as a flat list.
            return GetInfoDataRequest<EntrySummary>(string.Format("connection/{0}/credentials-tree", repositoryId));
        }

        /// <summary>
        /// Gets the data source information.
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo()
        {
            return RunSynchronous(GetDataSourceInfoAsync());
        }

        /// <summary>
        /// Gets the data source information asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoDataEntity<DataSourceInfoEntity>> GetDataSourceInfoAsync()
        {
            return GetInfoDataRequest<DataSourceInfoEntity>("/connection/datasourceinfo");
        }

        /// <summary>
        /// Gets the group names.
        /// </summary>
        /// <returns></returns>
        public InfoMultipleDataEntity<string> GetGroupNames()
        {
            return RunSynchronous(GetGroupNamesAsync());
        }

        /// <summary>
        /// Gets the group names asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<string>> GetGroupNamesAsync()
        {
            return GetInfoMultipleDataRequest<string>("/connection/groupnames");
        }

        /// <summary>
        /// Gets the entry history asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistory(Guid connectionID)
        {
            return RunSynchronous(GetHistoryAsync(connectionID));
        }

        /// <summary>
        /// Gets the entry history asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<ConnectionHistoryEntity>> GetHistoryAsync(Guid connectionID)
        {
            return GetInfoMultipleDataRequest<ConnectionHistoryEntity>(string.Format("/connection/history/{0}", connectionID));
        }

        /// <summary>
        /// Gets the deleted entries history asynchronous.
        /// </summary>
        /// <param name="repositoryID"></param>
        /// <returns></returns>
        public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted(Guid repositoryID)
        {
            return RunSynchronous(GetHistoryDeletedAsync(repositoryID));
        }

        /// <summary>
        /// Gets the deleted entries history asynchronous.
        /// </summary>
        /// <param name="repositoryID"></param>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<ConnectionHistoryEntity>> GetHistoryDeletedAsync(Guid repositoryID)
        {
            // The repository id here picks which repository's deleted entries are listed. In
            // GetHistoryAsync the id names a single entry instead.
            return GetInfoMultipleDataRequest<ConnectionHistoryEntity>($"connection/historydeleted/{repositoryID}");
        }

        /// <summary>
        /// Gets the entry state information.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public InfoDataEntity<ConnectionStateInformationDetail> GetLockEdit(Guid connectionID)
        {
            return RunSynchronous(GetLockEditAsync(connectionID));
        }

        /// <summary>
        /// Gets the entry state information asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<InfoDataEntity<ConnectionStateInformationDetail>> GetLockEditAsync(Guid connectionID)
        {
            // Reads the current edit-lock state for the entry without taking or releasing the
            // lock.
            return GetInfoDataRequest<ConnectionStateInformationDetail>(string.Format("/connection/getlockedit/{0}", connectionID));
        }

        /// <summary>
        /// Gets the machine names asynchronous.
        /// </summary>
        /// <returns></returns>
        public InfoMultipleDataEntity<string> GetMachineNames()
        {
            return RunSynchronous(GetMachineNamesAsync());
        }

        /// <summary>
        /// Gets the machine names asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<string>> GetMachineNamesAsync()
        {
            return GetInfoMultipleDataRequest<string>("/connection/machinenames");
        }

        /// <summary>
        /// Gets the current session version asynchronous.
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<Byte[]> GetMaxSessionVersion(string repositoryID)
        {
            return RunSynchronous(GetMaxSessionVersionAsync(repositoryID));
        }

        /// <summary>
        /// Gets the current session version asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoDataEntity<Byte[]>> GetMaxSessionVersionAsync(string repositoryID)
        {
            // String concatenation turns a null repositoryID into an empty segment, giving
            // "/security/repositories//version". The id is not escaped, so it must already be safe
            // to place in a path.
            return GetInfoDataRequest<Byte[]>("/security/repositories/" + repositoryID + "/version");
        }

        /// <summary>
        /// Gets the opened connection information.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnectionInfo(Guid connectionID)
        {
            return RunSynchronous(GetOpenedConnectionInfoAsync(connectionID));
        }

        /// <summary>
        /// Gets the opened connection information asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<ConnectionLogEntity>> GetOpenedConnectionInfoAsync(Guid connectionID)
        {
            // Returns the log records of sessions currently open for this one connection.
            // GetOpenedConnectionsAsync lists them by repository instead.
            return GetInfoMultipleDataRequest<ConnectionLogEntity>(string.Format("/connection/openedconnection/{0}", connectionID));
        }

        /// <summary>
        /// Gets the running connections asynchronous.
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns></returns>
        public InfoMultipleDataEntity<ConnectionLogEntity> GetOpenedConnections(Guid? repositoryId)
        {
            return RunSynchronous(GetOpenedConnectionsAsync(repositoryId));
        }

        /// <summary>
        /// Gets the running connections asynchronous.
        /// </summary>
        /// <param name="repositoryId"></param>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<ConnectionLogEntity>> GetOpenedConnectionsAsync(Guid? repositoryId)
        {
            // A null repositoryId asks for open connections across all vaults. A value is sent as
            // a query filter in Guid's default hyphenated form, for example
            // "repositoryId=1b4e28ba-2fa1-11d2-883f-0016d3cca427". The two parameters are never
            // sent together.
            var controllerUrl = repositoryId != null ? $"repositoryId={repositoryId}" : "allVaults=true";

            // The query string is appended to the path here, so controllerUrl must not begin with
            // "?" or "&".
            return GetInfoMultipleDataRequest<ConnectionLogEntity>($"/connection/openedconnections?{controllerUrl}");
        }

        /// <summary>
        /// Gets the server time asynchronous.
        /// </summary>
        /// <param name="check"></param>
        /// <returns></returns>
        public InfoDataEntity<string> GetServerTime(Guid check)
        {
            return RunSynchronous(GetServerTimeAsync(check));
        }

        /// <summary>
        /// Gets the server time asynchronous.
        /// </summary>
        /// <param name="check">Check.</param>
        /// <returns></returns>
        public Task<InfoDataEntity<string>> GetServerTimeAsync(Guid check)
        {
            // The check Guid is sent as a path segment. What the server does with it is decided on
            // the server side.
            return base.GetInfoDataRequest<string>(string.Format("/connection/server-time/{0}", check));
        }

        /// <summary>
        /// Gets the server versions asynchronous.
        /// </summary>
        public InfoMultipleDataEntity<Byte[]> GetServerVersions()
        {
            return RunSynchronous(GetServerVersionsAsync());
        }

        /// <summary>
        /// Gets the server versions asynchronous.
        /// </summary>
        public Task<InfoMultipleDataEntity<Byte[]>> GetServerVersionsAsync()
        {
            // Each version comes back as a byte array. This class does not interpret the bytes.
            return GetInfoMultipleDataRequest<byte[]>("connection/versions");
        }

        /// <summary>
        /// Gets the user names.
        /// </summary>
        /// <returns></returns>
        public InfoMultipleDataEntity<string> GetUserNames()
        {
            return RunSynchronous(GetUserNamesAsync());
        }

        /// <summary>
        /// Gets the user names asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<string>> GetUserNamesAsync()
        {
            return GetInfoMultipleDataRequest<string>("/connection/usernames");
        }


        /// <summary>
        /// Gets the user vault credential tree.
        /// </summary>
        /// <returns></returns>
        public InfoDataEntity<EntrySummary> GetUserVaultCredentialTree()
        {
            return RunSynchronous(GetUserVaultCredentialTreeAsync());
        }

        /// <summary>
        /// Gets the user vault credential tree asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoDataEntity<EntrySummary>> GetUserVaultCredentialTreeAsync()
        {
            // Takes no repository id. The user vault is chosen by the server from the caller's
            // identity.
            return GetInfoDataRequest<EntrySummary>("connection/user-vault/credentials-tree");
        }


        /// <summary>
        /// Locks the edit.
        /// </summary>
        /// <param name="connectionID">Connection ID.</param>
        public SaveInfoEntity LockEdit(Guid connectionID)
        {
            return RunSynchronous(LockEditAsync(connectionID));
        }

        /// <summary>
        /// Locks the edit asynchronous.
        /// </summary>
        public Task<SaveInfoEntity> LockEditAsync(Guid connectionID)
        {
            var url = string.Format("/connection/lockedit/{0}", connectionID);
            // The lock is taken with a POST that has no body. The connection id in the path is the
            // only input.
            return PostRequest(url);
        }

        /// <summary>
        /// Marks the entry as closed.
        /// </summary>
        /// <param name="connectionID">Connection ID.</param>
        public SaveInfoEntity MarkAsClosed(Guid connectionID)
        {
            return RunSynchronous(MarkAsClosedAsync(connectionID));
        }

        /// <summary>
        /// Marks the entry as closed asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<SaveInfoEntity> MarkAsClosedAsync(Guid connectionID)
        {
            var url = string.Format("/connection/markasclosed/{0}", connectionID);
            // Marking an entry closed is a PUT with no body. The id in the path chooses the
            // connection.
            return PutRequest(url);
        }

        /// <summary>
        /// Marks the entry as closed runnings.
        /// </summary>
        /// <param name="connectionID">Connection ID.</param>
        public SaveInfoEntity MarkAsClosedRunnings(Guid connectionID)
        {
            return RunSynchronous(MarkAsClosedRunningsAsync(connectionID));
        }

        /// <summary>
        /// Marks the entry as closed runnings asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<SaveInfoEntity> MarkAsClosedRunningsAsync(Guid connectionID)
        {
            var url = string.Format("/connection/markasclosedrunnings/{0}", connectionID);
            // Uses the "markasclosedrunnings" route, which is separate from the one in
            // MarkAsClosedAsync. Both take just the connection id in the path.
            return PutRequest(url);
        }

        /// <summary>
        /// Releases the entry edit lock.
        /// </summary>
        /// <param name="connectionID">Connection ID.</param>
        public SaveInfoEntity ReleaseLockEdit(Guid connectionID)
        {
            return RunSynchronous(ReleaseLockEditAsync(connectionID));
        }

        /// <summary>
        /// Releases the entry edit lock asynchronous.
        /// </summary>
        public Task<SaveInfoEntity> ReleaseLockEditAsync(Guid connectionID)
        {
            var url = string.Format("/connection/releaselockedit/{0}", connectionID);
            // Releasing the lock is a PUT, while taking it is a POST. The two verbs are not
            // interchangeable on these routes.
            return PutRequest(url);
        }

        /// <summary>
        /// Saves the connection
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <returns></returns>
        public SaveInfoEntity SaveConnection(ConnectionInfoEntity connectionInfo)
        {
            return RunSynchronous(SaveConnectionAsync(connectionInfo));
        }

        /// <summary>
        /// Saves the connection asynchronous.
        /// </summary>
        /// <param name="connectionInfo"></param>
        /// <returns></returns>
        public Task<SaveInfoEntity> SaveConnectionAsync(ConnectionInfoEntity connectionInfo)
        {
            // The whole entity goes as the PUT body. Its identity comes from the entity itself,
            // not from the URL.
            return PutRequest<ConnectionInfoEntity>("/connection/save", connectionInfo);
        }

        /// <summary>
        /// Sets the override.
        /// </summary>
        public SaveInfoEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverrideInfo)
        {
            return RunSynchronous(SaveConnectionOverrideAsync(connectionOverrideInfo));
        }

        /// <summary>
        /// Sets the override asynchronous.
        /// </summary>
        public async Task<SaveInfoEntity> SaveConnectionOverrideAsync(ConnectionOverrideInfoEntity connectionOverrideInfo)
        {
            // This is the only call in the class with its own error handling. Every other call
            // passes the base request's result or exception straight through.
            try
            {
                // ConfigureAwait(false) lets the rest of this method resume on any thread. The
                // synchronous SaveConnectionOverride blocks the calling thread on this task, so
                // the method does not need that thread back to finish.
                return await PutRequest("/connection/override/save", connectionOverrideInfo).ConfigureAwait(false);
            }
            catch (WebException)
            {
                // If the first PUT throws a WebException, the same body is sent once more to a
                // longer route under "/connection/override/save/". Any exception from this second
                // attempt, or any non-WebException from the first, reaches the caller unchanged.
                return await PutRequest(string.Format("/connection/override/save/{0}", connectionOverrideInfo), connectionOverrideInfo).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Saves the connections.
        /// </summary>
        /// <param name="connectionInfos"></param>
        /// <returns></returns>
        public SaveInfoEntity SaveConnections(ConnectionInfoEntity[] connectionInfos)
        {
            return RunSynchronous(SaveConnectionsAsync(connectionInfos));
        }

        /// <summary>
        /// Saves the connections asynchronous.
        /// </summary>
        /// <param name="connectionInfos"></param>
        /// <returns></returns>
        public Task<SaveInfoEntity> SaveConnectionsAsync(ConnectionInfoEntity[] connectionInfos)
        {
            // All entries go to the server in one PUT as a single array body. One SaveInfoEntity
            // comes back for the whole batch.
            return PutRequest<ConnectionInfoEntity[]>("/connection/connections/save", connectionInfos);
        }

        /// <summary>
        /// Unseals the connection.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public SaveInfoEntity UnsealConnection(string connectionID)
        {
            return RunSynchronous(UnsealConnectionAsync(connectionID));
        }

        /// <summary>
        /// Unseals the connection asynchronous.
        /// </summary>
        /// <param name="connectionID"></param>
        /// <returns></returns>
        public Task<SaveInfoEntity> UnsealConnectionAsync(string connectionID)
        {
            // connectionID is placed in the path as given, without escaping. A null value gives
            // "/connection/unseal/".
            return UnsealRequest($"/connection/unseal/{connectionID}");
        }

        /// <summary>
        /// All settings go straight to the base RestClient. The defaults are a timeout of 100,
        /// product "RDM", version "9.9" and platform "Generic". A null token store, proxy
        /// configuration or log-response check is passed on as null.
        /// </summary>
        public RDMSWebClient(string baseAddress, Action<String, DebugLevel> logDebug, int timeout = 100, string product = "RDM", string version = "9.9", string platform = "Generic", IOAuthTokenStore oAuthTokenStore = null, PreAuthenticationProxyConfiguration preAuthenticationConfiguration = null, Func<bool> checkLogHttpResponseIsActivated = null) : base(baseAddress, logDebug, timeout, product, version, platform, oAuthTokenStore, preAuthenticationConfiguration, checkLogHttpResponseIsActivated)
        {

        }

        public bool UserCanceled { get; set; }

        /// <summary>
        /// Called for each outgoing request. A null request is ignored. The "profiler" header is
        /// added only while ProfilerEnabled is true, so changing the property affects only requests
        /// built after the change.
        /// </summary>
        protected override void SetRequestHeaders(HttpRequestMessage request)
        {
            if (request == null)
            {
                return;
            }

            if (!ProfilerEnabled)
            {
                return;
            }

            // Headers.Add allows a header name to be added more than once. This relies on each
            // request message being built fresh, so the header appears once.
            request.Headers.Add("profiler", "true");
        }

        /// <summary>
        /// Blocks the calling thread until the task ends, then returns its result. A faulted task
        /// makes Result throw an AggregateException. GetBaseException unwraps it to the innermost
        /// exception, so synchronous callers catch the same exception types as callers that await
        /// the task.
        /// </summary>
        private T RunSynchronous<T>(Task<T> task)
        {
            try
            {
                return task.Result;
            }
            catch (AggregateException aggregateException)
            {
                // Rethrowing the unwrapped exception object starts its stack trace at this line.
                throw aggregateException.GetBaseException();
            }
        }

        /// <summary>
        /// Same unwrapping as the generic overload, for tasks that return no value. Wait blocks in
        /// the same way Result does.
        /// </summary>
        private void RunSynchronous(Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException aggregateException)
            {
                throw aggregateException.GetBaseException();
            }
        }

        /// <summary>
        /// Adds the custom image.
        /// </summary>
        /// <param name="customImage">Custom image.</param>
        public InfoDataEntity<CustomImage> AddCustomImage(CustomImage customImage)
        {
            return RunSynchronous(AddCustomImageAsync(customImage));
        }

        /// <summary>
        /// Adds the custom image asynchronous.
        /// </summary>
        /// <returns>The custom image asynchronous.</returns>
        /// <param name="customImage">Custom image.</param>
        public Task<InfoDataEntity<CustomImage>> AddCustomImageAsync(CustomImage customImage)
        {
            // Unlike most saves here, this POST returns the stored image in an InfoDataEntity.
            // Callers can read back values the server assigned.
            return this.PostRequest<CustomImage, InfoDataEntity<CustomImage>>(apiUrl: "/custom-images", postObject: customImage);
        }

        /// <summary>
        /// Deletes the custom image.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public DeleteInfoEntity DeleteCustomImage(Guid id)
        {
            return RunSynchronous(DeleteCustomImageAsync(id));
        }

        /// <summary>
        /// Deletes the custom image asynchronous.
        /// </summary>
        /// <returns>The custom image asynchronous.</returns>
        /// <param name="id">custom image guid</param>
        public Task<DeleteInfoEntity> DeleteCustomImageAsync(Guid id)
        {
            // The image id in the path selects the image to delete. The result reports the delete,
            // not the removed image.
            return DeleteRequest($"/custom-images/{id}");
        }
         
        /// <summary>
        /// Gets the custom image.
        /// </summary>
        /// <param name="id">id.</param>
        public InfoDataEntity<CustomImage> GetCustomImage(Guid id)
        {
            return RunSynchronous(GetCustomImageAsync(id));
        }

        /// <summary>
        /// Gets the custom image asynchronous.
        /// </summary>
        /// <returns>The custom image asynchronous.</returns>
        /// <param name="id">id.</param>
        public Task<InfoDataEntity<CustomImage>> GetCustomImageAsync(Guid id)
        {
            return GetInfoDataRequest<CustomImage>($"/custom-images/{id}");
        }

        /// <summary>
        /// Gets the custom images.
        /// </summary>
        public InfoMultipleDataEntity<CustomImage> GetCustomImages()
        {
            return RunSynchronous(GetCustomImagesAsync());
        }

        /// <summary>
        /// Gets the all custom images asynchronous.
        /// </summary>
        /// <returns>The custom images asynchronous.</returns>
        public Task<InfoMultipleDataEntity<CustomImage>> GetCustomImagesAsync()
        {
            // The "all" segment returns every custom image in one response, without paging
            // arguments.
            return GetInfoMultipleDataRequest<CustomImage>($"/custom-images/all");
        }

        /// <summary>
        /// Updates the custom image.
        /// </summary>
        /// <param name="customImage">Custom image.</param>
        public SaveInfoEntity UpdateCustomImage(CustomImage customImage)
        {
            return RunSynchronous(UpdateCustomImageAsync(customImage));
        }

        /// <summary>
        /// Updates the custom image asynchronous.
        /// </summary>
        /// <returns>The custom image asynchronous.</returns>
        /// <param name="customImage">Custom image.</param>
        public Task<SaveInfoEntity> UpdateCustomImageAsync(CustomImage customImage)
        {
            // The update goes to the collection route with no id in the path. The image to replace
            // is chosen by the identifier inside customImage.
            return this.PutRequest<CustomImage>(apiUrl: $"/custom-images", putObject: customImage);
        }

        /// <summary>
        /// The request path uses only userId and vaultId. vaultLayoutID is not placed in the URL or
        /// sent in any other way.
        /// </summary>
        public Task<InfoDataEntity<global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout>> GetCustomDashboardAsync(Guid vaultLayoutID, Guid userId, Guid vaultId)
        {
            // The vault is sent as a query parameter, so one user's layout is read separately for
            // each vault.
            return GetInfoDataRequest<global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout>($"user/{userId}/dashboard-layout?vaultId={vaultId}");
        }

        public InfoDataEntity<global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout> GetCustomDashboardLayout(Guid vaultLayoutID, Guid userId, Guid vaultId)
        {
            return RunSynchronous(GetCustomDashboardAsync(vaultLayoutID, userId, vaultId));
        }

        public Task<SaveInfoEntity> SaveCustomDashboardAsync(global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout customLayout, Guid userId)
        {
            // The user is chosen by the path, and the layout is sent as the PUT body. The vault
            // the layout belongs to has to be carried inside customLayout, because the URL does
            // not include it.
            return this.PutRequest<global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout>($"user/{userId}/dashboard-layout", customLayout);
        }

        public SaveInfoEntity SaveCustomDashboardLayout(global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout widgetVaultLayout, Guid userId)
        {
            return RunSynchronous(SaveCustomDashboardAsync(widgetVaultLayout, userId));
        }

        public InfoDataEntity<DataSourceSettingsEntity> GetData(DataOptionsEntity options)
        {
            return RunSynchronous(GetDataAsync(options));
        }
        public Task<InfoDataEntity<DataSourceSettingsEntity>> GetDataAsync(DataOptionsEntity options)
        {
            // The options go in the request body rather than the URL, because the server needs the
            // whole DataOptionsEntity to pick the settings entity.
            return this.GetInfoDataFromBodyRequest<DataOptionsEntity, DataSourceSettingsEntity>("/data-source-settings/entity", options);
        }

        public InfoDataEntity<DataSourceSettingsEntity> GetDataSafe(DataOptionsEntity options)
        {
            return RunSynchronous(GetDataSafeAsync(options));
        }

        public Task<InfoDataEntity<DataSourceSettingsEntity>> GetDataSafeAsync(DataOptionsEntity options)
        {
            // Same request shape as GetDataAsync, sent to the "entity-safe" route. Whatever the
            // two routes return differently is decided by the server.
            return this.GetInfoDataFromBodyRequest<DataOptionsEntity, DataSourceSettingsEntity>("/data-source-settings/entity-safe", options);
        }

        public InfoDataEntity<Models.DataSourcePermissionModel> GetDataSourcePermissions()
        {
            return RunSynchronous(GetDataSourcePermissionsAsync());
        }

        public Task<InfoDataEntity<Models.DataSourcePermissionModel>> GetDataSourcePermissionsAsync()
        {
            return GetInfoDataRequest<Models.DataSourcePermissionModel>("/data-source-settings/permissions");
        }

        /// <summary>
        /// Gets the histories async.
        /// </summary>
        /// <returns></returns>
        public InfoMultipleDataEntity<DataSourceSettingHistoryEntity> GetDataSourceSettingHistories()
        {
            return RunSynchronous(GetDataSourceSettingHistoriesAsync());
        }

        /// <summary>
        /// Gets the data source setting history data.
        /// </summary>
        public InfoDataEntity<String> GetDataSourceSettingHistoryData(int historyId)
        {
            return RunSynchronous(GetDataSourceSettingHistoryDataAsync(historyId));
        }

        /// <summary>
        /// Gets the data source setting history data asynchronous.
        /// </summary>
        /// <returns>The data source setting history data asynchronous.</returns>
        /// <param name="historyId">History identifier.</param>
        public Task<InfoDataEntity<string>> GetDataSourceSettingHistoryDataAsync(int historyId)
        {
            // historyId is an int and goes into the path as decimal digits, for example 42 gives
            // "/data-source-settings/history/42". The history record is returned as a single
            // string.
            return GetInfoDataRequest<string>($"/data-source-settings/history/{historyId}");
        }

        /// <summary>
        /// Gets the data source setting histories asynchronous.
        /// </summary>
        /// <returns></returns>
        public Task<InfoMultipleDataEntity<DataSourceSettingHistoryEntity>> GetDataSourceSettingHistoriesAsync()
        {
            return this.GetInfoMultipleDataRequest<DataSourceSettingHistoryEntity>("/data-source-settings/history");
        }

        /// <summary>
        /// Gets the data source setting info.
        /// </summary>
        /// <returns>The data source setting info.</returns>
        /// <param name="completeInfo">If set to <c>true</c> complete info.</param>
        public InfoDataEntity<DataSourceSettings> GetDataSourceSettings(bool completeInfo)
        {
            return RunSynchronous(GetDataSourceSettingsAsync(completeInfo));
        }

        /// <summary>
        /// Gets the data source setting asynchronous.
        /// </summary>
        /// <returns>The data source setting asynchronous.</returns>
        /// <param name="completeInfo">If set to <c>true</c> complete info.</param>
        public Task<InfoDataEntity<DataSourceSettings>> GetDataSourceSettingsAsync(bool completeInfo)
        {
            // The query flag is added only for true. False requests the bare
            // "/data-source-settings" path, which leaves the level of detail to the server
            // default.
            return GetInfoDataRequest<DataSourceSettings>("/data-source-settings" + (completeInfo ? "?completeInfo=true" : string.Empty));
        }

        /// <summary>
        /// Get the entry sensitive
        /// </summary>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public InfoDataEntity<ConnectionInfoEntity> GetEntrySensitive(Guid entryId)
        {
            return RunSynchronous(GetEntrySensitiveAsync(entryId));
        }

        /// <summary>
        /// Get the entry sensitive asynchronous.
        /// </summary>
        /// <param name="entryId"></param>
        /// <returns></returns>
        public Task<InfoDataEntity<ConnectionInfoEntity>> GetEntrySensitiveAsync(Guid entryId)
        {
            // Reads the entry through the data-source-settings routes rather than the connection
            // routes. The entry id is placed in the path before "entry-sensitive".
            return GetInfoDataRequest<ConnectionInfoEntity>(string.Format("/data-source-settings/{0}/entry-sensitive", entryId));
        }

        public SaveInfoEntity SaveDataSourcePermissions(Models.DataSourcePermissionModel permissions)
        {
            return RunSynchronous(SaveDataSourcePermissionsAsync(permissions));
        }

        public Task<SaveInfoEntity> SaveDataSourcePermissionsAsync(Models.DataSourcePermissionModel permissions)
        {
            // Permissions are replaced with one PUT of the whole model to the same route that
            // GetDataSourcePermissionsAsync reads from.
            return this.PutRequest<Models.DataSourcePermissionModel>("/data-source-settings/permissions", permissions);
        }

        public SaveInfoEntity SaveDataSourceSettings(DataSourceSettingsEntity dataSourceSettings)
        {
            return RunSynchronous(SaveDataSourceSettingsAsync(dataSourceSettings));
        }
    }
}
