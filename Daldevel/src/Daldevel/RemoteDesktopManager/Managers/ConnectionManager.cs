using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The current data source and the entries it holds: creating, saving, deleting and
    /// preparing entries.
    /// </summary>
    public static class ConnectionManager
    {
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// Whether the current data source is connected (or its offline copy is in use) and its
        /// entries can be read. Set by the data source selection and the error handling.
        /// </summary>
        public static bool IsReady { get; set; }

        public static string DataSourceID => DataSource?.ID.ToString() ?? string.Empty;

        public static Guid? DataSourceIDGuid => DataSource?.ID;

        public static DataSourceSettings DataSourceSettings => EngineCurrencyManager.DataSourceEngine?.DataSourceSettings;

        public static Connection[] Connections => EngineCurrencyManager.DataSourceEngine?.Connections ?? Array.Empty<Connection>();

        /// <summary>
        /// Drops what was read from the data source so its settings are read again.
        /// </summary>
        public static void RefreshDataSourceSettings()
        {
            EngineCurrencyManager.DataSourceEngine?.Refresh();
        }

        #region Creating entries

        /// <summary>
        /// A new entry of the type. useDefaultTemplate starts from the user's default template of
        /// the type when there is one; applyDefaultOptions stamps the creation information.
        /// </summary>
        public static Connection CreateConnectionInstance(ConnectionType connectionType, bool useDefaultTemplate = true, bool applyDefaultOptions = true, ConnectionEngine engine = null)
        {
            Connection connection = null;
            if (useDefaultTemplate)
            {
                connection = TemplateManager.CreateDefaultTypeTemplate(connectionType, string.Empty, true, null, engine ?? EngineCurrencyManager.CurrentUIEngine);
            }

            connection ??= new Connection { ID = Guid.NewGuid(), ConnectionType = connectionType };

            if (applyDefaultOptions)
            {
                connection.CreationDateTime = DateTime.UtcNow;
                connection.CreatedBy = SecurityManager.CurrentLoggedUserName;
                connection.CreationSource = ApplicationManager.Descriptor.ApplicationName;
            }

            return connection;
        }

        /// <summary>
        /// A one-off entry that is opened without being saved, so it carries no creation
        /// information.
        /// </summary>
        public static Connection CreateConnectionDynamicInstance(ConnectionType connectionType, bool useDefaultTemplate)
        {
            return CreateConnectionInstance(connectionType, useDefaultTemplate, false);
        }

        /// <summary>
        /// Gives every entry a new ID and points the links between them (parent, credential) at
        /// the new IDs, so an import can sit beside the entries it came from.
        /// </summary>
        public static Connection[] ChangeConnectionsIDs(Connection[] connections, RDMImport rdmImport)
        {
            var newIDs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var connection in connections)
            {
                var oldID = connection.IDString;
                connection.ID = Guid.NewGuid();
                newIDs[oldID] = connection.IDString;
            }

            foreach (var connection in connections)
            {
                if (!string.IsNullOrEmpty(connection.ParentID) && newIDs.TryGetValue(connection.ParentID, out var parentID))
                {
                    connection.ParentID = parentID;
                }

                if (!string.IsNullOrEmpty(connection.CredentialConnectionID) && newIDs.TryGetValue(connection.CredentialConnectionID, out var credentialID))
                {
                    connection.CredentialConnectionID = credentialID;
                }
            }

            return connections;
        }

        #endregion

        #region Saving entries

        /// <summary>
        /// Adds the entry to the data source, in the group when one is given.
        /// </summary>
        public static void AddConnection(BaseConnectionDataSource dataSource, Connection connection, string group = null)
        {
            if (group != null)
            {
                connection.Group = group;
            }

            SaveConnection(dataSource, connection);
        }

        /// <summary>
        /// Adds the entries in one batch.
        /// </summary>
        public static void AddConnections(BaseConnectionDataSource dataSource, IEnumerable<Connection> connections)
        {
            dataSource.BeginBatch();
            try
            {
                foreach (var connection in connections)
                {
                    SaveConnection(dataSource, connection);
                }
            }
            finally
            {
                dataSource.EndBatch();
            }
        }

        /// <summary>
        /// Writes the entry to the data source. updateModifiedInfo stamps who changed it and when;
        /// writeLog records the change in the activity log.
        /// </summary>
        public static void SaveConnection(BaseConnectionDataSource dataSource, Connection connection, string group = null, bool updateModifiedInfo = true, bool writeLog = false)
        {
            if (group != null)
            {
                connection.Group = group;
            }

            if (updateModifiedInfo)
            {
                connection.UpdateDateTime = DateTime.UtcNow;
                connection.UpdatedBy = SecurityManager.CurrentLoggedUserName;
            }

            (dataSource ?? DataSource).Engine.SaveConnection(connection);

            if (writeLog)
            {
                LogManager.LogConnectionInformation(new LogConnectionInformationInfo(connection, (dataSource ?? DataSource).ID.ToString(), connection.RepositoryID, connection.Name));
            }
        }

        /// <summary>
        /// Before an entry is saved: when its stored copy had another password, that password goes
        /// into the entry's history with its user name and when and by whom it was replaced.
        /// </summary>
        public static void DoSavePasswordHistory(BaseConnectionDataSource dataSource, Connection connection)
        {
            var stored = connection == null ? null : (dataSource ?? DataSource)?.Engine.FindConnection(connection.ID);
            if (stored == null || string.IsNullOrEmpty(stored.SafePassword) || stored.HostPassword == connection.HostPassword)
            {
                return;
            }

            var history = connection.MetaInformation.ClonePasswordHistoryList() ?? new List<PasswordHistory>();
            history.Add(new PasswordHistory
            {
                UserName = stored.HostUserName,
                SafePassword = stored.SafePassword,
                ModifiedDateTime = DateTime.UtcNow,
                ModifiedBy = SecurityManager.CurrentLoggedUserName
            });
            connection.MetaInformation.PasswordHistory = history.ToArray();
        }

        public static void DeleteConnection(BaseConnectionDataSource dataSource, Connection connection)
        {
            (dataSource ?? DataSource).Engine.DeleteConnection(connection);
        }

        #endregion

        #region Tests

        /// <summary>
        /// Whether the entry's type is one the application knows and the data source does not
        /// exclude it. (The descriptor's IsValidConnectionType is for restricted editions; the
        /// application's own descriptor leaves it at its default, none.)
        /// </summary>
        public static bool IsTypeSupported(Connection connection, ConnectionEngine engine = null)
        {
            if (connection == null || !Enum.IsDefined(connection.ConnectionType))
            {
                return false;
            }

            var settings = (engine ?? EngineCurrencyManager.DataSourceEngine)?.DataSourceSettings;
            return settings == null || !settings.IsExcludedType(ConnectionTypeManager.GetTypeID(connection.ConnectionType, connection.ConnectionSubType));
        }

        /// <summary>
        /// The same entry: same ID, or the same object.
        /// </summary>
        public static bool AreEquals(Connection first, Connection second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            return first != null && second != null && first.ID == second.ID;
        }

        /// <summary>
        /// Whether the entry with that ID is a VPN entry, looking in the current engine and, with
        /// includePrivateVault, in the private vault.
        /// </summary>
        public static bool IsVPNType(string connectionID, bool includePrivateVault)
        {
            var connection = EngineCurrencyManager.CurrentUIEngine?.FindConnection(connectionID);
            if (connection == null && includePrivateVault)
            {
                connection = EngineCurrencyManager.PrivateVaultEngine?.FindConnection(connectionID);
            }

            return connection?.ConnectionType == ConnectionType.VPN;
        }

        #endregion

        #region Sessions

        /// <summary>
        /// A copy of the entry ready to open: variables expanded and passwords resolved by the data
        /// source.
        /// </summary>
        public static Connection Prepare(Connection connection)
        {
            var prepared = VariableManager.ApplyVariables(false, false, connection, 0);
            EngineCurrencyManager.EngineOrDefault(connection)?.DataSource.ResolvePasswords(prepared);
            return prepared;
        }

        /// <summary>
        /// Opens the entry: the before-connect events run (a refusal stops it), its VPN opens (one
        /// that doesn't open stops it), a prepared copy is opened - a document in the device's
        /// viewer for it, a web page in the device's browser, any other session inside the app by
        /// the host, which the "connection opened" broadcast of the tracked session tells - and
        /// the after-connect events run. Returns the session, null when it did
        /// not open.
        /// </summary>
        public static ConnectionResult OpenConnection(Connection connection, OpenConnectionMode mode = OpenConnectionMode.Default)
        {
            if (connection == null || !EventManager.ExecuteOnBeforeConnect(connection))
            {
                return null;
            }

            var prepared = Prepare(connection);
            VpnResult vpn = null;
            if (VPNManager.GetInheritedVPNMode(prepared) == VPNMode.Exclusive)
            {
                VPNManager.ApplyInheritedVPN(prepared);
                vpn = VPNManager.OpenVPN(prepared);
                if (vpn is not { Opened: true })
                {
                    if (!string.IsNullOrEmpty(vpn?.ErrorMessage))
                    {
                        UIManager.ShowErrorMessage(vpn.ErrorMessage);
                    }

                    return null;
                }
            }

            ConnectionResult result;
            switch (prepared.ConnectionType)
            {
                case ConnectionType.Document:
                    result = DocumentTypeManager.Open(prepared, mode);
                    break;
                case ConnectionType.WebBrowser:
                    TrackingManager.OpenUrlNoTracking(string.IsNullOrEmpty(prepared.WebBrowserUrl) ? prepared.HostWithPort : prepared.WebBrowserUrl);
                    result = new ConnectionResult(prepared, DataSourceID);
                    break;
                default:
                    result = new EmbeddedConnectionResult(prepared, DataSourceID);
                    break;
            }

            if (result == null)
            {
                return null;
            }

            OpenedConnectionManager.AddOpenedConnection(new ConnectionWatcher(result, vpn));
            EventManager.ExecuteOnAfterConnect(prepared);
            return result;
        }

        public static void CloseConnection(Connection connection)
        {
            OpenedConnectionManager.Close(connection.ID);
        }

        /// <summary>
        /// Leaves the current data source: forgets the signed-in user and what was read
        /// (resetCaches) and, with clearDataSource, the data source itself; then runs completed.
        /// </summary>
        public static void Logoff(bool resetCaches, bool clearDataSource, Action completed)
        {
            if (resetCaches)
            {
                EngineCurrencyManager.DataSourceEngine?.ResetUserSecurityContextAndCaches();
            }

            IsReady = false;
            if (clearDataSource)
            {
                DataSource = null;
            }

            completed?.Invoke();
        }

        #endregion
    }
}
