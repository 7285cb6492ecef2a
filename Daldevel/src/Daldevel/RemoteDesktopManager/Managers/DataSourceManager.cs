/*
 * Manages the data source definitions stored in the sensitive options, and much of its code reads
 * the current data source from ConnectionManager. It looks data sources up by ID or DBID and
 * handles deleting, selecting and migrating them. It answers state queries about the current data
 * source and keeps in-memory, per-data-source session state and PowerShell credentials. It also
 * applies data source settings policies, shows system messages, runs database upgrades and raises
 * the changing and changed events, which also refresh licensing. Persistent changes go through
 * OptionManager.SaveOptions and SaveOptionsSensitive, and OptionManager.SaveOptionExtension saves
 * system-message choices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Xml.Linq;
using Daldevel;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Interfaces;
using Daldevel.RemoteDesktopManager.Business.SecurityProviders.Vaulted.Model;
using Daldevel.RemoteDesktopManager.PlatformDependent;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Tools;
using Daldevel.RemoteDesktopManager.View;
using Daldevel.Utils;
using ArrayUtils = Daldevel.Utils.ArrayUtils;
using DirectoryUtils = Daldevel.RemoteDesktopManager.DirectoryUtils;
using FileManager = Daldevel.RemoteDesktopManager.FileManager;
using FileUtils = Daldevel.Utils.FileUtils;
using Kernel = Daldevel.RemoteDesktopManager.Kernel;
using LockManager = Daldevel.RemoteDesktopManager.Managers.LockManager;
using MapObjectUtils = Daldevel.Utils.MapObjectUtils;
using Path = System.IO.Path;
using SystemManager = Daldevel.RemoteDesktopManager.Managers.SystemManager;
using ThreadManager = Daldevel.RemoteDesktopManager.ThreadManager;
using UnsafeEncryptionUtils = Daldevel.Utils.UnsafeEncryptionUtils;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class DataSourceManager
    {
        /// <summary>
        /// Nesting counter for disable requests rather than a flag. The property reports disabled
        /// while it is above zero and never lets it drop below zero.
        /// </summary>
        private static int disableDataSourceAndRepositoryChanging;
        /// <summary>
        /// In-memory only and never saved by this class. Adding does not check for duplicates, so
        /// FindPowerShellCredentials returns the earliest entry added for an id.
        /// </summary>
        private static readonly List<DataSourcePowerShellCredentials> powerShellCredentials = new List<DataSourcePowerShellCredentials>();
        /// <summary>
        /// At most one state per data source id, because AddSessionState maps a new state onto an
        /// existing one instead of adding a second.
        /// </summary>
        private static readonly List<DataSourceSessionState> states = new List<DataSourceSessionState>();

        /// <summary>
        /// Advanced by Tick and reset to zero both when it passes 30 and when the data source
        /// changes.
        /// </summary>
        private static int tickCount;
        /// <summary>
        /// IDs of data sources flagged with a version mismatch. The getter stands in an empty list
        /// when this is null.
        /// </summary>
        private static List<Guid> datasourceVersionMismatchIdList = new();

        #region Access Properties
        public static bool HasDataSourceAccess
        {
            get
            {
                // Access needs all of these: a current data source with a security provider that
                // supports security, online mode, settings support, and the ViewSettings role
                // right. The && chain stops at the first failure, so the null checks guard the
                // member reads after them.
                return ConnectionManager.DataSource != null && ConnectionManager.DataSource.Security != null && ConnectionManager.DataSource.Security.IsSupported
                       && !OfflineManager.IsOffline && ConnectionManager.DataSource.IsDataSourceSettingsSupported && SecurityRoleManager.HasAccess(SecurityRoleDataSourceRight.ViewSettings);
            }
        }
        public static List<Guid> DatasourceVersionMismatchIdList
        {
            // When the field is null, each get returns a new empty list, so items added to that
            // list are not kept.
            get => datasourceVersionMismatchIdList ?? new List<Guid>();
            set => datasourceVersionMismatchIdList = value;
        }


        public static bool IsRefreshViewOnResume { get; set; }

        #endregion

        /// <summary>
        /// Returns the index the data source had in the array before removal, or -1 for an empty id
        /// or no match. The caller can use the old index to pick a neighbouring entry.
        /// </summary>
        public static int DeleteConnectionDataSource(string connectionDataSourceId)
        {
            if (string.IsNullOrEmpty(connectionDataSourceId))
            {
                return -1;
            }

            // Exact, case-sensitive match on IDString, unlike FindDataSourceByDataSourceID, which
            // ignores case.
            int index = Array.FindIndex(OptionManager.OptionSensitive.DataSources, x => x.IDString == connectionDataSourceId);

            if (index == -1)
            {
                return -1; // no index
            }

            var dataSource = OptionManager.OptionSensitive.DataSources[index];

            string offlineDirectory = string.Empty;
            
            // The whole directory holding the offline file is removed, not just the file itself.
            var offlineFileName = FileManager.GetOfflineFileName(dataSource?.Engine, null, false);
            if (!String.IsNullOrWhiteSpace(offlineFileName))
                offlineDirectory = Path.GetDirectoryName(offlineFileName);

            if (!string.IsNullOrEmpty(offlineDirectory))
            {
                // Fire-and-forget: the definition is removed and the options are saved without
                // waiting. A failed delete is only logged silently, so it never blocks the
                // removal.
                Task.Run(() => {
                    try
                    {
                        if (Directory.Exists(offlineDirectory))
                        {
                            Directory.Delete(offlineDirectory, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex);
                    }
                });
            }

            // Removal alone changes only memory. Both the general and the sensitive option sets
            // are then written so the deletion persists.
            OptionManager.OptionSensitive.RemoveDataSource(dataSource);
            OptionManager.SaveOptions(false);
            OptionManager.SaveOptionsSensitive();

            return index;
        }

        public static BaseConnectionDataSource GetConnectionDataSource(Guid connectionDataSourceID)
        {
            return OptionManager.OptionSensitive.DataSources.FirstOrDefault(x => x.ID == connectionDataSourceID);
        }

        /// <summary>
        /// Whitespace or null returns null. A non-empty string that is not a GUID makes the Guid
        /// constructor throw a FormatException.
        /// </summary>
        public static BaseConnectionDataSource GetConnectionDataSource(string connectionDataSourceID)
        {
            if (string.IsNullOrWhiteSpace(connectionDataSourceID)) return null;
            return GetConnectionDataSource( new Guid(connectionDataSourceID));
        }

        /// <summary>
        /// On a match this sets the current data source and records it as the last one used in
        /// Options, which is not saved here. It returns that data source's engine. With no match it
        /// returns null and leaves the current data source unchanged.
        /// </summary>
        public static ConnectionEngine SelectDataSource(Guid dataSourceID)
        {
            foreach (var dataSource in OptionManager.OptionSensitive.DataSources)
            {
                if (dataSource.ID == dataSourceID)
                {
                    ConnectionManager.DataSource = dataSource;
                    OptionManager.Options.LastDataSourceGuid = dataSourceID;

                    return EngineCurrencyManager.Engine(dataSource);
                }
            }

            return null;
        }

        /// <summary>
        /// Applies the password disable to the current data source and writes both option sets so
        /// the change survives a restart.
        /// </summary>
        private static void DisableDataSourcePassword()
        {
            ConnectionManager.DataSource.DisableDataSourcePassword();
            OptionManager.SaveOptions(false);
            OptionManager.SaveOptionsSensitive();
        }

        /// <summary>
        /// Handles only the WebDav type. When the legacy FileName is set, the flat host, port, SSL
        /// and credential fields move into WebDavConnection, and Filename becomes Directory
        /// combined with FileName. Returns true for every WebDav source, migrated or not, and false
        /// for any other type.
        /// </summary>
        private static bool MigrateDataSourcePlatformSpecific(BaseConnectionDataSource dataSource)
        {
            WebDavConnectionDataSource webDavConnectionDataSource = dataSource as WebDavConnectionDataSource;
            if (webDavConnectionDataSource != null)
            {
                if (!string.IsNullOrEmpty(webDavConnectionDataSource.FileName))
                {
                    // Filename and FileName are separate properties here: the combined path goes
                    // into Filename.
                    webDavConnectionDataSource.Filename = FileUtils.Combine(webDavConnectionDataSource.Directory, webDavConnectionDataSource.FileName);

                    webDavConnectionDataSource.WebDavConnection.Host = webDavConnectionDataSource.Host;
                    webDavConnectionDataSource.WebDavConnection.Port = webDavConnectionDataSource.Port;
                    webDavConnectionDataSource.WebDavConnection.UseSsl = webDavConnectionDataSource.UseSsl;
                    webDavConnectionDataSource.WebDavConnection.UserName = webDavConnectionDataSource.Username;
                    webDavConnectionDataSource.WebDavConnection.Password = webDavConnectionDataSource.Password;
                    webDavConnectionDataSource.WebDavConnection.AlwaysAskForPassword = webDavConnectionDataSource.AlwaysAskForPassword;

                    // Resetting the legacy fields, including port 80 and no SSL, leaves FileName
                    // empty, so a later migration pass skips this source.
                    webDavConnectionDataSource.Directory = string.Empty;
                    webDavConnectionDataSource.FileName = string.Empty;
                    webDavConnectionDataSource.Host = string.Empty;
                    webDavConnectionDataSource.Port = 80;
                    webDavConnectionDataSource.UseSsl = false;
                    webDavConnectionDataSource.Username = string.Empty;
                    webDavConnectionDataSource.Password = string.Empty;
                    webDavConnectionDataSource.AlwaysAskForPassword = false;
                }

                return true;
            }

            return false;
        }

        public static bool IsPamAvailable
        {
            get
            {
                // True only when the current data source is of the server type cast here, its
                // server info reports PAM enabled, and the data source supports PAM.
                var rdmsDataSource = ConnectionManager.DataSource as RDMSConnectionDataSource;
                return rdmsDataSource != null &&
                       rdmsDataSource.ServerInfo.PamEnabled &&
                       rdmsDataSource.SupportPAM;
            }
        }
        #region Events/Delegates

        public static event IDataSourceService.DataSourceChangedEventHandler DataSourceChanged;

        public static event IDataSourceService.DataSourceChangingEventHandler DataSourceChanging;

        #endregion

        /// <summary>
        /// Never returns null. When no state exists for the current data source ID, a new one is
        /// created and registered through AddSessionState, so later reads return that same object.
        /// </summary>
        public static DataSourceSessionState CurrentSessionState
        {
            get
            {
                DataSourceSessionState state = FindSessionState(ConnectionManager.DataSourceID);
                if (state == null)
                {
                    state = new DataSourceSessionState(ConnectionManager.DataSourceID);
                    AddSessionState(state);
                }

                return state;
            }
        }

        public static BaseConnectionDataSource CurrentUIDataSource
        {
            get
            {
                // Taken from the current UI engine rather than from ConnectionManager. The
                // Resolve* helpers below use this source when no engine is given.
                return EngineCurrencyManager.CurrentUIEngine.DataSource;
            }
        }

        public static string DataSourceID
        {
            get
            {
                return ConnectionManager.DataSourceID;
            }
        }

        public static Guid? DataSourceIDGuid
        {
            get
            {
                return ConnectionManager.DataSourceIDGuid;
            }
        }


        public static BaseConnectionDataSource[] DataSources
        {
            get
            {
                return OptionManager.OptionSensitive.DataSources;
            }
        }

        public static bool DataSourceSelectionPrompted { get; set; }

        public static int DataVersion
        {
            get
            {
                // Returns 0 when the UI engine has no root connection, so callers get a number
                // without checking the root first.
                if (EngineCurrencyManager.CurrentUIEngine.HasRootConnection)
                {
                    return EngineCurrencyManager.CurrentUIEngine.RootConnection.Root.DataVersion;
                }

                return 0;
            }
        }

        public static string DBID
        {
            get
            {
                // Null when no data source is selected. An empty DBID falls back to the data
                // source IDString, matching the legacy lookup in FindDataSourceByDBID.
                if (ConnectionManager.DataSource == null) return null;
                if (string.IsNullOrEmpty(ConnectionManager.DataSource.DBID))
                {
                    return ConnectionManager.DataSource.IDString;
                }
                return ConnectionManager.DataSource.DBID;
            }
        }

        public static bool DisableDataSourceAndRepositoryChanging
        {
            get
            {
                return disableDataSourceAndRepositoryChanging > 0;
            }
            // Example: two true sets bring the counter to 2 and one false brings it to 1, so
            // changing stays disabled. A further false reaches 0, and an extra false is clamped at
            // 0 rather than going to -1.
            set
            {
                if (value)
                {
                    disableDataSourceAndRepositoryChanging++;
                }
                else
                {
                    disableDataSourceAndRepositoryChanging--;

                    if (disableDataSourceAndRepositoryChanging < 0)
                    {
                        disableDataSourceAndRepositoryChanging = 0;
                    }
                }

                // Called after every change of the counter, whichever way it moved.
                SetDataSourceAndRepositoryChangingState();
            }
        }

        public static bool DisableDataSourceChanged { get; set; }

        public static BaseConnectionDataSource FirstDataSource
        {
            get
            {
                return OptionManager.OptionSensitive.FirstDataSource;
            }
        }

        public static bool HasDataSources
        {
            get
            {
                return OptionManager.OptionSensitive.HasDataSources;
            }
        }

        public static bool IsAdvancedDataSource
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                return ConnectionManager.DataSource.IsAdvancedDataSource;
            }
        }

        public static bool IsDvls
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                return ConnectionManager.DataSource.DataSourceType == DataSourceType.DVLS;
            }
        }

        public static bool IsEnterpriseDataSource(ConnectionEngine engine = null)
        {
            // Falls back to EngineCurrencyManager.DataSourceEngine when no engine is passed. It is
            // false, not an exception, when the engine or its data source is null.
            var localEngine = engine ?? EngineCurrencyManager.DataSourceEngine;
            return localEngine?.DataSource?.IsEnterpriseDataSource == true;
        }

        public static bool IsHub
        {
            get 
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                return ConnectionManager.DataSource.DataSourceType == DataSourceType.HUB;
            }
        }
        /// <summary>
        /// Treats the HUBCONTAINER type as personal as well, alongside HUBPERSONAL.
        /// </summary>
        public static bool IsHubPersonal
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                return ConnectionManager.DataSource.DataSourceType == DataSourceType.HUBPERSONAL || ConnectionManager.DataSource.DataSourceType == DataSourceType.HUBCONTAINER;
            }
        }

        public static bool IsReadOnly
        {
            get
            {
                var dataSource = ConnectionManager.DataSource;
                if (dataSource == null) return false;

                // && binds tighter than ||. Read-only holds when the data source is flagged
                // read-only, or when all three hold: restrictive mismatch mode, read-only from a
                // major version mismatch, and not a development computer.
                return dataSource.IsReadOnly || ConnectionManager.DataSourceSettings.MajorVersionMismatchMode == MajorVersionMismatchMode.Restrictive && dataSource.IsReadOnlyFromMajorVersionMismatch && !SystemManager.IsDevelopmentComputer;
            }
        }

        public static bool IsReady
        {
            get
            {
                return ConnectionManager.IsReady;
            }
        }

        public static bool IsReadyOrOffline
        {
            // Lets callers accept either a connected data source or offline mode as usable.
            get { return IsReady || OfflineManager.IsOffline; }
        }

        public static bool IsSQLite
        {
            get
            {
                if (ConnectionManager.DataSource == null)
                {
                    return false;
                }

                return ConnectionManager.DataSource.DataSourceType == DataSourceType.SQLITE;
            }
        }

        public static bool IsTemporaryDatasource { get; set; }

        /// <summary>
        /// The data source setting can only force session tools on. When it is off, or there is no
        /// data source, the user's own option decides.
        /// </summary>
        public static bool MergeSessionTools
        {
            get
            {
                var engine = EngineCurrencyManager.CurrentUIEngine;
                if (engine.DataSource != null)
                {
                    if (engine.DataSourceSettings.LoadSessionToolInSessions)
                        return true;
                }
                return OptionManager.Options.LoadSessionToolInSessions;
            }
        }
        public static bool StayDisconnected { get; set; }

        /// <summary>
        /// Requires a current data source. User settings come from the custom security provider
        /// only when security is supported and such a provider exists; otherwise they come from the
        /// data source context.
        /// </summary>
        public static DataSourceUserSettings UserSettings
        {
            get
            {
                if (ConnectionManager.DataSource.Security.IsSupported)
                {
                    if (ConnectionManager.DataSource.Context.CustomSecurity == null)
                    {
                        return ConnectionManager.DataSource.Context.UserSettings;
                    }

                    return ConnectionManager.DataSource.Context.CustomSecurity.UserSettings;
                }

                return ConnectionManager.DataSource.Context.UserSettings;
            }
        }

        #region Static methods

        /// <summary>
        /// Null is ignored. Duplicates for the same data source id are kept, and lookups return the
        /// first one.
        /// </summary>
        public static void AddPowerShellCredentials(DataSourcePowerShellCredentials credentials)
        {
            if (credentials == null)
            {
                return;
            }

            powerShellCredentials.Add(credentials);
        }

        /// <summary>
        /// On a duplicate id the incoming state's values are mapped onto the existing object, so
        /// code already holding that object sees the new values.
        /// </summary>
        public static void AddSessionState(DataSourceSessionState state)
        {
            if (state == null) return;

            DataSourceSessionState existing = FindSessionState(state.DataSourceId);
            if (existing == null)
            {
                states.Add(state);
            }
            else
            {
                MapObjectUtils.Map(state, existing);
            }
        }

        public static bool CanSaveDataSourcePassword(BaseConnectionDataSource dataSource)
        {
            // A data source with no engine yet allows saving the password. Otherwise the loaded
            // data source settings decide.
            if (dataSource?.Engine == null) return true;
            return !dataSource.Engine.DataSourceSettings.DisableDataSourcePassword;
        }

        /// <summary>
        /// A new settings object gets the default security provider and a fresh upper-case GUID as
        /// its DBID, so two new settings never share a DBID.
        /// </summary>
        public static DataSourceSettings CreateNewDataSourceSettings()
        {
            var dataSourceSettings = new DataSourceSettings();
            InitializeDataSourceSettings(dataSourceSettings); 
            return dataSourceSettings;
        }

        /// <summary>
        /// Exact, case-sensitive IDString match. Null or empty storage returns null before the
        /// loop.
        /// </summary>
        public static BaseConnectionDataSource FindDataSource(string id)
        {
            if (ArrayUtils.IsNullOrEmpty(DataSources))
            {
                return null;
            }

            foreach (BaseConnectionDataSource source in DataSources)
            {
                if (source.IDString == id)
                {
                    return source;
                }
            }

            return null;
        }
        /// <summary>
        /// The current data source is checked first, so it is found even if it is not in the stored
        /// array. The optional DBID fallback passes the GUID as a string, and that lookup ignores
        /// case.
        /// </summary>
        public static BaseConnectionDataSource FindDataSource(Guid id, bool checkForDatabaseID = false)
        {
            if (ConnectionManager.DataSource != null && ConnectionManager.DataSource.ID == id)
            {
                return ConnectionManager.DataSource;
            }

            if (ArrayUtils.IsNullOrEmpty(DataSources))
            {
                return null;
            }

            foreach (BaseConnectionDataSource source in DataSources)
            {
                if (source.ID == id)
                {
                    return source;
                }
            }

            if (checkForDatabaseID)
            {
                return FindDataSourceByDBID(id.ToString());
            }

            return null;
        }

        /// <summary>
        /// Same as FindDataSource(string) except that the ID comparison ignores case and an empty
        /// id returns null at once.
        /// </summary>
        public static BaseConnectionDataSource FindDataSourceByDataSourceID(string dataSourceID)
        {
            if (string.IsNullOrEmpty(dataSourceID))
            {
                return null;
            }

            foreach (var dataSource in DataSources)
            {
                if (string.Equals(dataSource.IDString, dataSourceID, StringComparison.OrdinalIgnoreCase))
                {
                    return dataSource;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first data source, in array order, whose DBID or, as a fallback, IDString
        /// matches ignoring case. A DBID match on one entry and an ID match on another both count,
        /// and whichever entry comes first wins.
        /// </summary>
        public static BaseConnectionDataSource FindDataSourceByDBID(string dbid)
        {
            if (string.IsNullOrEmpty(dbid))
            {
                return null;
            }

            foreach (var dataSource in DataSources)
            {
                if (string.Equals(dataSource.DBID, dbid, StringComparison.OrdinalIgnoreCase))
                {
                    return dataSource;
                }
                if (string.Equals(dataSource.IDString, dbid, StringComparison.OrdinalIgnoreCase)) // in backward compatibility, datasource id can be used as dbid
                { 
                    return dataSource;
                }
            }

            return null;
        }

        public static string FindDataSourceIDByDBID(string dbid)
        {
            // Requires a current data source. When nothing matches, the input comes back
            // unchanged, so callers always get a string.
            if (string.Equals(ConnectionManager.DataSource.DBID, dbid, StringComparison.OrdinalIgnoreCase))
                return ConnectionManager.DataSourceID;
            else
            {
                var foundDS = DataSourceManager.FindDataSourceByDBID(dbid);
                return foundDS == null ? dbid : foundDS.IDString;
            }
        }

        /// <summary>
        /// Null for an empty dbid but an empty array when nothing matches. Each data source is
        /// added at most once, even if both its DBID and IDString match.
        /// </summary>
        public static BaseConnectionDataSource[] FindDataSourcesByDBID(string dbid)
        {
            if (string.IsNullOrEmpty(dbid))
            {
                return null;
            }

            List<BaseConnectionDataSource> dataSources = new List<BaseConnectionDataSource>();

            foreach (var dataSource in DataSources)
            {
                if (string.Equals(dataSource.DBID, dbid, StringComparison.OrdinalIgnoreCase))
                {
                    dataSources.Add(dataSource);
                }
                else if (string.Equals(dataSource.IDString, dbid, StringComparison.OrdinalIgnoreCase))// in backward compatibility, datasource id can be used as dbid
                {
                    dataSources.Add(dataSource);
                }
            }

            return dataSources.ToArray();
        }

        public static DataSourcePowerShellCredentials FindPowerShellCredentials(string dataSourceId)
        {
            // Exact, case-sensitive id comparison, and the first matching entry wins.
            return powerShellCredentials.Find(credentials => credentials.DataSourceId == dataSourceId);
        }

        /// <summary>
        /// A null connection and an ordinary connection both map to the current data source.
        /// Private connections map to the private data source, and connections in the global
        /// repository map to the global vault data source.
        /// </summary>
        public static BaseConnectionDataSource FromConnection(Connection connection)
        {
            if (connection == null) return ConnectionManager.DataSource;
            if (connection.IsPrivate) return PrivateConnectionManager.PrivateDataSource;
            if (connection.RepositoryID.ToGuid() == RepositoryManager.GlobalRepositoryID)
                return GlobalConnectionManager.GlobalVaultDataSource;

            return ConnectionManager.DataSource;
        }

        /// <summary>
        /// The first entry flagged IsDefault wins; otherwise the first stored entry. Null only when
        /// none are stored.
        /// </summary>
        public static BaseConnectionDataSource GetDefaultDataSource()
        {
            if (ArrayUtils.IsNullOrEmpty(DataSources))
            {
                return null;
            }

            foreach (var source in DataSources)
            {
                if (source.IsDefault)
                {
                    return source;
                }
            }

            return DataSources[0];
        }

        public static bool IsDatabaseUpgradeRequired(BaseConnectionDataSource dataSource)
        {
            // True only for a non-null, ready data source whose upgrader exists and reports an
            // upgrade. The action count and database version are logged only in that case.
            var isDatabaseUpgradeRequired = dataSource != null && dataSource.IsReady && dataSource.Upgrader?.IsUpgradeRequired is true;

            if (isDatabaseUpgradeRequired)
                Kernel.ProfileService.LogDebug(
                    $"IsDatabaseUpgradeRequired - Result:{isDatabaseUpgradeRequired}, IsReady/IsLogged:{dataSource.IsReady}/{dataSource.IsLogged}, UpgradeActionCount:{dataSource?.Upgrader?.UpgradeActionCount}, DatabaseVersion:{dataSource?.Upgrader?.DatabaseVersion}");
            else
                Kernel.ProfileService.LogDebug(
                    $"IsDatabaseUpgradeRequired - Result:{isDatabaseUpgradeRequired}, IsReady/IsLogged:{dataSource.IsReady}/{dataSource.IsLogged}");

            return isDatabaseUpgradeRequired;
        }

        /// <summary>
        /// Check with a RDM server if the data source is online
        /// </summary>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        public static bool IsDataSourceOnline(BaseConnectionDataSource dataSource)
        {
            // Data sources that cannot be pinged count as online; only those that support it are
            // probed. The check runs inside a debug stopwatch scope.
            using (DebugStopwatchManager.Create("IsDataSourceOnline"))
            {
                if (dataSource.SupportPingOnline)
                {
                    if (!dataSource.PingOnline())
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public static bool IsWebUISupported(SecurityManagementOpenMode mode)
        {
            if (ConnectionManager.DataSource == null)
            {
                return false;
            }

            // False when no data source is selected; otherwise the security provider decides for
            // the given open mode.
            return ConnectionManager.DataSource.Security.IsWebUISupported(mode);
        }

        /// <summary>
        /// Changes the objects in memory only; saving is left to the caller. Duplicate IDs are
        /// fixed before the loop so each source is migrated under its final ID.
        /// </summary>
        public static void MigrateDataSources(BaseConnectionDataSource[] dataSources)
        {
            if (ArrayUtils.IsNullOrEmpty(dataSources))
            {
                return;
            }

            FixupDataSourceId(dataSources);

            foreach (BaseConnectionDataSource dataSource in dataSources)
            {
                if (!string.IsNullOrEmpty(dataSource.OnlineBackupDataSourceName)) // migrat from 5.6.x databases
                {
                    // Only fills a blank backup type, so a type that is already set survives
                    // repeated migrations.
                    if (dataSource.BackupConnectionType == BackupConnectionType.UnknownOrBlank)
                    {
                        dataSource.BackupConnectionType = BackupManager.OnlineBackupDescriptor.BackupConnectionType;
                    }
                }

                // The type excluded here skips the platform-specific step, which acts only on
                // WebDav sources anyway.
                if (!(dataSource is DaldevelOnlineDriveConnectionDataSource))
                {
                    MigrateDataSourcePlatformSpecific(dataSource);
                }
            }
        }

        /// <summary>
        /// Data source settings can only turn restrictions on in the local options, never off.
        /// Options are saved once at the end, and only when something changed.
        /// </summary>
        public static void ProcessDataSourceSettingsPolicies(ConnectionEngine engine, bool doMyAccountSettingsMigration)
        {
            var needToSaveOption = false;

            if (doMyAccountSettingsMigration)
                MyAccountSettingsManager.DoDataSourceSettingsMyAccountSettingsMigration();

            // Example: with the auto-update setting on and startup checks on, startup checks go
            // off and DisableAutoUpdate goes on. If startup checks were already off, nothing
            // changes here.
            if (engine.DataSourceSettings.DisableAutoUpdate
                && OptionManager.Options.CheckForUpdateAtStartup)
            {
                OptionManager.Options.CheckForUpdateAtStartup = false;
                OptionManager.Options.DisableAutoUpdate = true;
                needToSaveOption = true;
            }

            if (engine.DataSourceSettings.DisableStackTrace && !OptionManager.Options.DisableStackTrace)
            {
                OptionManager.Options.DisableStackTrace = true;
                needToSaveOption = true;
            }

            if (needToSaveOption) OptionManager.SaveOptions(false);
        }

        public static void ProcessDataSourceSystemMessage(ConnectionEngine engine)
        {
            if (engine == null) return;
            // The DBID and system message come from loaded settings, so unloaded settings are left
            // untouched, including any stored ignore entry.
            if (!engine.IsDataSourceSettingsLoaded) return;  // STOP if setting not loaded
            DataSourceSettings dataSourceSettings = engine.DataSourceSettings;

            if (string.IsNullOrEmpty(dataSourceSettings.SystemMessage))
            {
                // An empty message clears the stored don't-show-again entry, so a later new
                // message is shown again.
                RemoveIgnoreSystemMessage(engine);
                return;
            }

            // LastSystemMessage lives on the data source object, so this skip lasts only for that
            // object and is not saved.
            if (dataSourceSettings.SystemMessage == engine.DataSource.LastSystemMessage)// already processed
            {
                return;
            }

            // No dialog is shown in PowerShell or launcher contexts, and in those contexts the
            // message is not recorded as processed.
            if (PowerShellManager.IsPowerShell || ApplicationManager.IsLauncher)
            {
                return;
            }

            // Only a hash of the message is stored. The ignore check compares hashes, so any
            // change to the text makes the message show again.
            string messageHash = UnsafeEncryptionUtils.CreateSHAHash(dataSourceSettings.SystemMessage);
            IgnoredSystemMessageInfo ignoredSystemMessageInfo = FindIgnoredSystemMessageInfo(dataSourceSettings, dataSourceSettings.DBID, true);
            if (ignoredSystemMessageInfo != null && ignoredSystemMessageInfo.Message == messageHash)
            {
                return;
            }

            // The dialog goes through ThreadManager.Invoke. The hash is stored and the option
            // extension saved only when the user checks don't show again.
            ThreadManager.Invoke(delegate
            {
                if (!ShowSystemMessage(dataSourceSettings.SystemMessage))
                {
                    return; // STOP every thing here, if cust select NOT DON'T SHOW AGAIN
                }

                // With allowEmpty false this lookup creates and registers an entry when none
                // exists, so the assignment below always has a target.
                ignoredSystemMessageInfo = FindIgnoredSystemMessageInfo(dataSourceSettings, dataSourceSettings.DBID);
                ignoredSystemMessageInfo.Message = messageHash;
                OptionManager.SaveOptionExtension();
            });

            // Marks the message as processed for this data source, which also covers the case
            // where the user did not opt out.
            engine.DataSource.LastSystemMessage = dataSourceSettings.SystemMessage ?? string.Empty;
        }


        public static void RemovePowerShellCredentials(string dataSourceId)
        {
            DataSourcePowerShellCredentials credentials = FindPowerShellCredentials(dataSourceId);
            if (credentials == null)
            {
                return;
            }

            powerShellCredentials.Remove(credentials);
        }

        public static void RemoveSessionState(string dataSourceId)
        {
            DataSourceSessionState state = FindSessionState(dataSourceId);
            if (state == null)
            {
                return;
            }

            states.Remove(state);
        }

        public static string ResolvePasswordHistory(Connection connection, PasswordHistory passwordHistory)
        {
            // Uses the current UI data source, with no engine override as the other overloads
            // have.
            return CurrentUIDataSource.ResolvePasswordHistory(connection, passwordHistory);
        }

        public static void ResolvePasswords(Connection connection, ConnectionEngine engine = null)
        {
            // An explicit engine's data source takes precedence over the current UI data source.
            BaseConnectionDataSource ds = engine?.DataSource ?? CurrentUIDataSource;
            ds.ResolvePasswords(connection);
        }

        public static void ResolvePasswords(Connection connection, AttachmentItem attachment)
        {
            CurrentUIDataSource.ResolvePasswords(connection, attachment);
        }

        public static string ResolveSensitiveHistory(Connection connection, PasswordHistory passwordHistory)
        {
            // Only sealed entries on data sources that support sealing prompt first. Any answer
            // other than Yes throws UserCancelConnectionException, so nothing is resolved.
            if (CurrentUIDataSource.IsSealedEntriesSupported && connection.SealState == SealState.Sealed)
            {
                if (UIManager.ShowYesNoWarningMessage(string.Format(MsgResources.SealedEntryXIsAboutToBeUnsealedAndNotifyAllAdministratorsAreYouSureYouWantToProceed, connection.Name)) != DialogResult.Yes)
                {
                    throw new UserCancelConnectionException();
                }
            }
            return CurrentUIDataSource.ResolveSensitiveHistory(connection, passwordHistory);
        }

        public static void ResolveSensitives(Connection connection, ConnectionEngine engine = null)
        {
            BaseConnectionDataSource ds = engine?.DataSource ?? CurrentUIDataSource;
            ds.ResolveSensitives(connection);
        }

        public static void SaveDataSourceSettings(BaseConnectionDataSource dataSource, DataSourceSettings newDataSourceSettings)
        {
            // Settings are refreshed through ConnectionManager right after saving so the current
            // view picks up the new values.
            dataSource.SaveDataSourceSettings(newDataSourceSettings);
            ConnectionManager.RefreshDataSourceSettings();
        }

        /// <summary>
        /// Works only when security is supported and a custom security provider exists. Options are
        /// saved in the finally block even when that path is skipped or throws.
        /// </summary>
        public static void SaveUserSettings(ConnectionEngine engine)
        {
            try
            {
                if (ConnectionManager.DataSource.Security.IsSupported && ConnectionManager.DataSource.Context.CustomSecurity != null)
                {
                    // User settings are serialized to XML with the offline flag and pushed into
                    // the custom security provider before anything is saved.
                    ConnectionManager.DataSource.Context.CustomSecurity.SetUserSettings(
                        ConnectionManager.DataSource.Context.CustomSecurity.UserSettings.ToXml(OfflineManager.IsOffline));

                    //Don't try to save to real datasource if offline
                    if (!OfflineManager.IsOffline)
                    {
                        ConnectionManager.DataSource.Security.SaveUserSettings();
                    }
                    // The offline cache is saved whether or not the online save ran, so offline
                    // edits are kept locally.
                    OfflineManager.Save(engine);
                }
            }
            finally
            {
                OptionManager.SaveOptions(true);
                OptionManager.SaveOptionsSensitive();
            }
        }

        /// <summary>
        /// Returns true when no upgrade applies: engines not in Structured mode, data sources
        /// without upgrade support, or no upgrade required. Returns false only when Upgrade reports
        /// failure.
        /// </summary>
        public static bool UpgradeDatabase(ConnectionEngine engine)
        {
            if (engine.VaultMode != VaultMode.Structured) // no check for sub vault
            {
                return true;
            }

            BaseConnectionDataSource dataSource = engine.DataSource;
            if (!dataSource.IsDatabaseUpgradeSupported)
            {
                return true;
            }

            bool result = true;

            // The check and upgrade run inside ThreadManager.Invoke, and the lambda sets the
            // captured result.
            ThreadManager.Invoke(() =>
            {
                if (!IsDatabaseUpgradeRequired(dataSource))
                    return;

                if (dataSource.Upgrader.Upgrade())
                {
                    // The success message appears only for data sources that do not upgrade
                    // automatically.
                    if (!dataSource.IsAutomaticDatabaseUpgradeSupported)
                    {
                        UIManager.ShowMessage(MsgResources.DatabaseUpgradeSuccessful);
                    }
                }
                else
                {
                    result = false;
                }
            });

            return result;
        }
        #endregion

        #region Private and internal methods

        /// <summary>
        /// Entries whose DBID differs from the settings' DBID are skipped, and the first match on
        /// dbID is returned. With allowEmpty a miss returns null; otherwise a new entry is created
        /// and added, but not saved here.
        /// </summary>
        private static IgnoredSystemMessageInfo FindIgnoredSystemMessageInfo(DataSourceSettings dataSourceSettings, string dbID, bool allowEmpty = false)
        {
            foreach (IgnoredSystemMessageInfo ignoredSystemMessageInfo in OptionManager.OptionExtension.IgnoredSystemMessageList)
            {
                if (ignoredSystemMessageInfo.DBID != dataSourceSettings.DBID) continue;
                if (ignoredSystemMessageInfo.DBID == dbID)
                    return ignoredSystemMessageInfo;
            }

            if (allowEmpty) return null;
            var newIgnoredSystemMessageInfo = new IgnoredSystemMessageInfo(dbID);
            OptionManager.OptionExtension.IgnoredSystemMessageList.Add(newIgnoredSystemMessageInfo);
            return newIgnoredSystemMessageInfo; // NEW IgnoredSystemMessageInfo
        }


        /// <summary>
        /// The id is upper-cased but compared exactly with each stored DataSourceId, so a state is
        /// found only if its id is stored in upper case. A null id throws here.
        /// </summary>
        private static DataSourceSessionState FindSessionState(string dataSourceId)
        {
            dataSourceId = dataSourceId.ToUpperInvariant();
            return states.Find(state => state.DataSourceId == dataSourceId);
        }

        /// <summary>
        /// Detection stops at the first repeated IDString, and then every data source gets a new
        /// GUID, not only the duplicates. Example: IDs A, B, A give three new IDs. The change is
        /// not saved here.
        /// </summary>
        private static void FixupDataSourceId(BaseConnectionDataSource[] dataSources)
        {
            List<string> dataSourceIdList = new List<string>();
            bool modified = false;

            foreach (BaseConnectionDataSource dataSource in dataSources)
            {
                BaseConnectionDataSource source = dataSource;
                if (dataSourceIdList.Exists(s => s == source.IDString))
                {
                    modified = true;
                    break;
                }

                dataSourceIdList.Add(source.IDString);
            }

            if (modified)
            {
                LogManager.LogInfo("Data source guid duplicate, modifying the id");
                foreach (BaseConnectionDataSource dataSource in dataSources)
                {
                    dataSource.ID = Guid.NewGuid();
                }
            }
        }

        private static void InitializeDataSourceSettings(DataSourceSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            // The DBID is stored upper-case, which matches the upper-casing used by session state
            // lookups.
            settings.SecurityProviderName = DefaultSecurityProvider.ProviderName;
            settings.DBID = Guid.NewGuid().ToString().ToUpperInvariant();
        }

        /// <summary>
        /// Removes the entry from the option extension in memory only; it is saved later if another
        /// path saves the option extension.
        /// </summary>
        private static void RemoveIgnoreSystemMessage(ConnectionEngine engine)
        {
            if (engine == null) return;
            if (!engine.IsDataSourceSettingsLoaded) return;
            IgnoredSystemMessageInfo ignoredSystemMessageInfo = FindIgnoredSystemMessageInfo(engine.DataSourceSettings, engine.DataSourceSettings.DBID, true); 
            if (ignoredSystemMessageInfo != null)
            {
                OptionManager.OptionExtension.IgnoredSystemMessageList.Remove(ignoredSystemMessageInfo);
            }
        }

        private static void SetDataSourceAndRepositoryChangingState()
        {
        }

        private static bool ShowSystemMessage(string systemMessage)
        {
            // True means the user chose not to see this message again.
            return Kernel.UIService.ShowSystemMessage(systemMessage).DontShowMessageAgain;
        }

        /// <summary>
        /// Returns false when a required policy is not met or the user declines to configure it,
        /// and true otherwise, including when there is no settings object or no current data
        /// source.
        /// </summary>
        public static bool ApplyPolicies(DataSourceSettings dataSourceSettings, bool isLoadDataSourceSettings = false)
        {
            bool cancel = false;
            try
            {
                if (dataSourceSettings == null || ConnectionManager.DataSource == null)
                {
                    return true;
                }

                // Add-ons from the settings are merged without duplicates. If the local list is
                // null, the ?. keeps it null and nothing is merged.
                if (dataSourceSettings.InstalledAddOns != null && dataSourceSettings.InstalledAddOns.Any())
                {
                    OptionManager.Options.InstalledAddOns =
                        OptionManager.Options.InstalledAddOns?.Union(dataSourceSettings.InstalledAddOns).ToArray();
                }

                #region ConnectionManager.DataSource

                // Adopting the settings' DBID links this data source to the database identity used
                // by the DBID lookups.
                if (!string.IsNullOrEmpty(dataSourceSettings.DBID))
                {
                    ConnectionManager.DataSource.DBID = dataSourceSettings.DBID;
                }

                if (dataSourceSettings.DisableDataSourcePassword)
                {
                    ConnectionManager.DataSource.DisableDataSourcePassword();
                }

                if (dataSourceSettings.ForceApplicationPasswordWindows)
                {
                    // Only the getter is evaluated; its value is discarded.
                    _ = LockManager.CanLockWithApplicationPassword;
                }

                // Met when offline security is set to the application password with a non-empty
                // offline password, and when the settings force a prompt, the local prompt option
                // is on.
                bool OfflineModeSecurityRequirements()
                {
                    if (OptionManager.OptionSensitive.OfflineSecurity != OfflineSecurity.ApplicationPassword ||
                        OptionManager.OptionSensitive.OfflinePassword.Length <= 0)
                        return false;

                    if (dataSourceSettings.ForcePromptForOfflineAccess && !OptionManager.Options.PromptForOfflineAccess)
                        return false;
                    return true;
                }

                if (dataSourceSettings.ForceOfflineModeEnhancedSecurity)
                {
                    // Repeats until the requirements are met. Each pass shows a warning, Cancel
                    // returns false, and OK opens the offline security settings before checking
                    // again. This false path does not set cancel, so the cleanup in finally does
                    // not run.
                    while (!OfflineModeSecurityRequirements())
                    { 
                        if (UIManager.ShowOKCancelWarningMessage(dataSourceSettings.ForcePromptForOfflineAccess
                                                                 ? MsgResources.ThisDatasourceRequiresEnhancedOfflineSecurityAndOfflineCachePrompt
                                                                 : MsgResources.ThisDatasourceRequiresEnhancedOfflineSecurity) !=
                            DialogResult.OK)
                            return false;                
                        Kernel.UIService.ShowOfflineSecuritySettings();
                    }
                }

                if (dataSourceSettings.HideRegistration)
                {
                    OptionManager.Options.UseDefaultRegistration = false;
                }

                if (PolicyManager.Policy.DisableOpenWithParameters)
                {
                    OptionManager.Options.AllowSpecialOpenInDashboard = false;
                    OptionManager.Options.AllowSwitchDisplayOpenInDashboard = false;
                }

                #region 2 factor authentification check

                // Runs only when no authenticator key is set. Declining or failing to configure
                // sets cancel, and a successful setup stores the key on the lock service.
                if (dataSourceSettings.ForceApplicationGoogleAuthentification && string.IsNullOrEmpty(LockManager.GoogleAuthenticatorKey))
                {
                    if (Kernel.UIService.ShowQuestionMessage(MsgResources.YouNeedToHaveAGoogleAuthenticatorAccountToLogonDoYouWantToConfigureIt,
                            UIResources.lblConfigure, UIResources.lblCancel) == DialogResult.Cancel)
                    {
                        cancel = true;
                        return false;
                    }

                    var info = new TwoFactorInfo();
                    if (!Kernel.UIService.ConfigureGoogleAuthenticator(info))
                    {
                        cancel = true;
                        return false;
                    }

                    Kernel.LockService.GoogleAuthenticatorKey = info.Key;
                }

                // Same flow as the authenticator step, but for the Duo account name.
                if (dataSourceSettings.ForceApplicationDuoAuthentification && string.IsNullOrEmpty(LockManager.DuoAuthenticationAccountName))
                {
                    if (Kernel.UIService.ShowQuestionMessage(MsgResources.YouNeedToHaveADuoSetupToLogonDoYouWantToConfigureIt,
                            UIResources.lblConfigure, UIResources.lblCancel) == DialogResult.Cancel)
                    {
                        cancel = true;
                        return false;
                    }

                    var info = new TwoFactorInfo();
                    if (!Kernel.UIService.ConfigureDuo(info, false))
                    {
                        cancel = true;
                        return false;
                    }

                    Kernel.LockService.DuoAuthenticationAccountName = info.AccountName;
                }

                // The global policy accepts any one of the three second factors. No setup is
                // offered here; the user sees an error and the load is cancelled.
                if (PolicyManager.Policy.ForceApplicationMFA && string.IsNullOrEmpty(LockManager.GoogleAuthenticatorKey)
                                                             && string.IsNullOrEmpty(LockManager.Yubikey) &&
                                                             string.IsNullOrEmpty(LockManager.DuoAuthenticationAccountName))
                {
                    Kernel.UIService.ShowErrorMessage(MsgResources.YouNeedToHaveTwoFactorAuthenticationToLogon, false);
                    cancel = true;
                    return false;
                }

                #endregion

                #endregion
            }
            finally
            {
                // On a cancel, advanced data sources that clear offline data on load drop their
                // security context and offline cache. The main window, if open, then refreshes its
                // data source list and selection.
                if (cancel)
                {
                    var dataSource = ConnectionManager.DataSource;

                    if (dataSource.IsAdvancedDataSource && dataSource.Offline.ClearOfflineOnLoad)
                    {
                        dataSource.Engine.ResetUserSecurityContextAndCaches();
                        OfflineManager.Reset(dataSource.Engine, true);
                    }

                    if (Kernel.UIService.FrmMain != null)
                    {
                        Kernel.UIService.FrmMain.RefreshDataSources();
                        Kernel.UIService.FrmMain.RefreshSelectedDataSource();
                    }
                }
            }
            return true;
        }

        public static void SelectDataSource()
        {
            // A null choice from the picker leaves the current data source as it was. Unlike the
            // Guid overload, this does not record the last data source or return an engine.
            BaseConnectionDataSource dataSource = Kernel.UIService.SelectDataSource();

            if (dataSource != null)
            {
                ConnectionManager.DataSource = dataSource;
                Kernel.UIService.FrmMain.RefreshDataSources();
            }
        }

        #endregion

        #region Tick (Timer)

        /// <summary>
        /// Example: starting from 0, the 31st call raises the counter to 31, which is over 30, so
        /// it resets to 0 and forwards one tick. The current data source ticks once every 31 calls.
        /// </summary>
        public static void Tick()
        {
            tickCount++;
            if (tickCount > 30)
            {
                tickCount = 0;
                ConnectionManager.DataSource?.Tick();
            }
        }

        public static bool InvokeDataSourceChanging(BaseConnectionDataSource currentDataSource, BaseConnectionDataSource newDataSource)
        {
            // The current data source is the sender. The method returns true whatever the handlers
            // do.
            DataSourceChanging?.Invoke(currentDataSource, new DataSourceChangingEventArgs(currentDataSource, newDataSource));
            return true;
        }


        public static void InvokeDataSourceChanged(BaseConnectionDataSource dataSource)
        {
            // Handlers run before the license work below, and the tick counter restarts so the
            // next data source tick waits a full cycle.
            DataSourceChanged?.Invoke(dataSource, new DataSourceChangedEventArgs(dataSource));
            tickCount = 0;

            // A missing current data source ID sets the default, all-zero GUID.
            RegistrationManager.LicenseDatasourceID = ConnectionManager.DataSourceIDGuid ?? default;
            var engine = dataSource.Engine;

            // The SQLite and personal hub types take the serial from the engine; the others take
            // it from the logged user's entity.
            if (!(dataSource is SQLiteConnectionDataSource || dataSource is HubPersonalConnectionDataSource))
            {
                RegistrationManager.Serial = LicenseManager.GetUserSerial(dataSource.Context.User.UserEntity)?.Serial;
            }
            else
            {
                RegistrationManager.Serial = LicenseManager.GetSerial(engine); //Update svols if manual license is pasted in options
            }

            if (dataSource.Security.IsLicensesSupported)
            {
                // Licenses with no JWT or an expired one are refreshed one by one, each with its
                // registration check silenced, and then a single CheckRegistration runs after the
                // loop.
                DataSourceLicense[] jwtLics = engine.Licenses?.Where((x) => string.IsNullOrWhiteSpace(x.SerialJwt) || x.IsExpired).ToArray();
                if (!ArrayUtils.IsNullOrEmpty(jwtLics))
                {
                    foreach (var jwtLic in jwtLics)
                    {
                        RegistrationManager.UpdateJwtLicense(dataSource, jwtLic.Serial, silenceCheckRegistration: true);
                    }
                }
            }

            RegistrationManager.CheckRegistration();

            #region  CheckRegistration /Warning Bar
            // This test reads ConnectionManager.DataSource, not the dataSource parameter.
            if (ConnectionManager.DataSource.IsLogged)
            {
                RegistrationManager.TrySetSerial(engine);
                Kernel.UIService.CheckRegistration();
            }
            #endregion
        }
        #endregion
    }
}
