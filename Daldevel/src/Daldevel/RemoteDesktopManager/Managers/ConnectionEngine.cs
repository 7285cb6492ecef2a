using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The entries of one vault of a data source, read from its store on first use and kept in
    /// memory; every save and delete is written through to the store.
    /// </summary>
    public class ConnectionEngine
    {
        #region Fields

        private readonly object sync = new object();
        private List<Connection> connections;
        private List<Connection> images;
        private DataSourceSettings dataSourceSettings;
        private bool dataSourceSettingsRead;
        private UserEntity user;

        #endregion

        #region Constructor

        public ConnectionEngine(BaseConnectionDataSource dataSource, string repositoryID = "", bool isPrivate = false, bool isGlobal = false)
        {
            DataSource = dataSource ?? throw new ArgumentNullException(nameof(dataSource));
            RepositoryID = repositoryID ?? string.Empty;
            IsPrivate = isPrivate;
            IsGlobal = isGlobal;
            Security = new ConnectionEngineSecurity(this);
        }

        #endregion

        #region Properties

        public BaseConnectionDataSource DataSource { get; }

        public DataSourceContext Context => DataSource.Context;

        public SecurityRole Role => Context.Role;

        public ConnectionEngineSecurity Security { get; }

        /// <summary>The vault's ID; empty for the default vault.</summary>
        public string RepositoryID { get; }

        public bool IsPrivate { get; }

        public bool IsGlobal { get; }

        public VaultMode VaultMode => DataSource.VaultMode;

        public bool IsOffline => DataSource.IsOffline;

        public bool IsAdminOrVaultOwner => Context.IsAdministrator;

        /// <summary>The signed-in user; an offline copy of the engine carries the user it was cached for.</summary>
        public UserEntity User
        {
            get => user ?? Context.User.UserEntity;
            set => user = value;
        }

        /// <summary>The copy of this vault kept for offline use, set by the offline cache once loaded.</summary>
        public ConnectionEngine OfflineEngine { get; set; }

        public DataSourceLicense[] Licenses { get; set; } = Array.Empty<DataSourceLicense>();

        /// <summary>The settings of the database, read once from a ready source; the defaults while it keeps none.</summary>
        public DataSourceSettings DataSourceSettings
        {
            get => LoadedDataSourceSettings ?? DefaultSettings;
            set => dataSourceSettings = value;
        }

        public bool IsDataSourceSettingsLoaded => LoadedDataSourceSettings != null;

        private DataSourceSettings LoadedDataSourceSettings
        {
            get
            {
                lock (sync)
                {
                    if (!dataSourceSettingsRead && DataSource.IsDataSourceSettingsSupported && DataSource.IsReady)
                    {
                        dataSourceSettings ??= DataSource.LoadDataSourceSettings();
                        dataSourceSettingsRead = true;
                    }

                    return dataSourceSettings;
                }
            }
        }

        private static DataSourceSettings DefaultSettings { get; } = new DataSourceSettings();

        public Connection[] Connections
        {
            get
            {
                lock (sync)
                {
                    return LoadedConnections.ToArray();
                }
            }
        }

        /// <summary>The shared templates of the vault.</summary>
        public Connection[] Templates => Where(c => c.SharedTemplate || c.ConnectionType == ConnectionType.TemplateGroup);

        public bool HasTemplates => Templates.Length > 0;

        public Connection[] Sync => Where(c => c.ConnectionType == ConnectionType.Sync);

        public Connection[] GlobalCustomImages
        {
            get
            {
                lock (sync)
                {
                    return LoadedImages.ToArray();
                }
            }
        }

        /// <summary>The entry that stands for the vault itself and holds its own settings.</summary>
        public Connection RootConnection
        {
            get
            {
                lock (sync)
                {
                    var root = LoadedConnections.FirstOrDefault(c => c.ConnectionType == ConnectionType.RemoteDataSource);
                    if (root == null)
                    {
                        root = new Connection { ConnectionType = ConnectionType.RemoteDataSource, Name = DataSource.Name, RepositoryID = RepositoryID, IsPrivate = IsPrivate };
                        if (DataSource.IsReady && !DataSource.IsReadOnly)
                        {
                            SaveConnection(root);
                        }
                        else
                        {
                            LoadedConnections.Add(root);
                        }
                    }

                    return root;
                }
            }
        }

        public bool HasRootConnection => Where(c => c.ConnectionType == ConnectionType.RemoteDataSource).Length > 0;

        private List<Connection> LoadedConnections => connections ??= Load(DataSourceCollections.Connections);

        private List<Connection> LoadedImages => images ??= Load(DataSourceCollections.Images);

        #endregion

        #region Look-ups

        public Connection FindConnection(Guid id)
        {
            return id == Guid.Empty ? null : Where(c => c.ID == id).FirstOrDefault();
        }

        /// <summary>Null for an empty or malformed ID.</summary>
        public Connection FindConnection(string id)
        {
            return Guid.TryParse(id, out Guid guid) ? FindConnection(guid) : null;
        }

        public bool Exists(Guid id)
        {
            return FindConnection(id) != null;
        }

        /// <summary>The folder entry whose path ("A\B\C") is <paramref name="groupName"/>.</summary>
        public Connection FindConnectionGroup(string groupName, bool ignoreCase = false)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return null;
            }

            var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return Where(c => c.ConnectionType == ConnectionType.Group && string.Equals(c.Group, groupName, comparison)).FirstOrDefault();
        }

        /// <summary>The entries stored apart whose parent is <paramref name="connection"/>.</summary>
        public Connection[] FindSubConnections(Connection connection)
        {
            if (connection == null)
            {
                return Array.Empty<Connection>();
            }

            string parentID = connection.IDString;
            return Where(c => string.Equals(c.ParentID, parentID, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Changes

        /// <summary>Adds or replaces the entry (matched on ID) and writes it to the store.</summary>
        public void SaveConnection(Connection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);
            lock (sync)
            {
                DataSource.Write(DataSourceCollections.Connections, connection);
                Replace(LoadedConnections, connection);
            }
        }

        public void DeleteConnection(Connection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);
            lock (sync)
            {
                DataSource.Remove(DataSourceCollections.Connections, connection.ID);
                LoadedConnections.RemoveAll(c => c.ID == connection.ID);
            }
        }

        public void SaveTemplate(Connection template)
        {
            ArgumentNullException.ThrowIfNull(template);
            template.SharedTemplate = true;
            SaveConnection(template);
        }

        /// <summary>Adds a template made by an older version (kept in the options) to the shared ones.</summary>
        public void LegacyAddTemplate(Connection template)
        {
            ArgumentNullException.ThrowIfNull(template);
            template.LocalTemplate = false;
            SaveTemplate(template);
        }

        public void DeleteTemplate(Connection template)
        {
            DeleteConnection(template);
        }

        /// <summary>Adds or replaces a custom image; with <paramref name="cacheOnly"/> it is kept for this run only.</summary>
        public void SaveImage(Connection image, bool cacheOnly = false)
        {
            ArgumentNullException.ThrowIfNull(image);
            lock (sync)
            {
                if (!cacheOnly)
                {
                    DataSource.Write(DataSourceCollections.Images, image);
                }

                Replace(LoadedImages, image);
            }
        }

        public void DeleteImage(Connection image)
        {
            ArgumentNullException.ThrowIfNull(image);
            lock (sync)
            {
                DataSource.Remove(DataSourceCollections.Images, image.ID);
                LoadedImages.RemoveAll(c => c.ID == image.ID);
            }
        }

        /// <summary>Drops what was read from the store (entries, images, settings), so the next access reads it again.</summary>
        public void Refresh()
        {
            lock (sync)
            {
                connections = null;
                images = null;
                dataSourceSettings = null;
                dataSourceSettingsRead = false;
            }
        }

        #endregion

        #region Offline and security

        /// <summary>Whether the source lets this vault be used offline in <paramref name="mode"/>.</summary>
        public bool AllowOffline(OfflineMode mode = OfflineMode.Ask)
        {
            return DataSource.IsAdvancedDataSource && DataSource.Offline.IsAllowed(mode);
        }

        /// <summary>Offline use is allowed and a cached copy exists to use.</summary>
        public bool OfflineModeAvailable()
        {
            return AllowOffline() && OfflineEngine != null;
        }

        /// <summary>Holds the entries of the offline copy in place of those of the store.</summary>
        public void LoadOffline(Connection[] offlineConnections)
        {
            lock (sync)
            {
                connections = (offlineConnections ?? Array.Empty<Connection>()).Where(c => c != null).ToList();
                foreach (var connection in connections)
                {
                    connection.IsPrivate = IsPrivate;
                }
            }
        }

        /// <summary>Forgets the signed-in user's security and everything read from the store.</summary>
        public void ResetUserSecurityContextAndCaches()
        {
            Context.Reset();
            user = null;
            dataSourceSettings = null;
            Licenses = Array.Empty<DataSourceLicense>();
            Refresh();
        }

        #endregion

        #region Private

        private Connection[] Where(Func<Connection, bool> predicate)
        {
            lock (sync)
            {
                return LoadedConnections.Where(predicate).ToArray();
            }
        }

        /// <summary>A source that is not ready has nothing loaded yet; its entries are read once it is.</summary>
        private List<Connection> Load(string collection)
        {
            if (!DataSource.IsReady)
            {
                return new List<Connection>();
            }

            var loaded = DataSource.ReadAll(collection) ?? Array.Empty<Connection>();
            foreach (var connection in loaded)
            {
                connection.IsPrivate = IsPrivate;
            }

            return loaded.ToList();
        }

        private static void Replace(List<Connection> list, Connection connection)
        {
            int index = list.FindIndex(c => c.ID == connection.ID);
            if (index >= 0)
            {
                list[index] = connection;
            }
            else
            {
                list.Add(connection);
            }
        }

        #endregion
    }
}
