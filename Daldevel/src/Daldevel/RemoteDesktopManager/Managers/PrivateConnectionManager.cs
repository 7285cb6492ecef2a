using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The private (personal) vault of each data source: the user's own entries, kept in a SQLite
    /// file on the device named after the data source, apart from the source's shared entries.
    /// </summary>
    public static class PrivateConnectionManager
    {
        private static readonly ConcurrentDictionary<Guid, ConnectionEngine> engines = new ConcurrentDictionary<Guid, ConnectionEngine>();
        private static readonly ConcurrentDictionary<Guid, bool> loaded = new ConcurrentDictionary<Guid, bool>();

        /// <summary>The top-level entries of the current source's private vault.</summary>
        public static Connection[] Connections => AllEntries().Where(c => !c.IsSubConnection).ToArray();

        /// <summary>Every entry of the private vault, sub connections (stored apart or inside their parent) included.</summary>
        public static Connection[] ConnectionWithSubConnections => AllEntries().SelectMany(c => new[] { c }.Concat(c.Children)).ToArray();

        /// <summary>The private vault's engine for the current data source; null when it has none.</summary>
        public static ConnectionEngine Engine => GetEngine(ConnectionManager.DataSource);

        /// <summary>Whether the current source's private vault has been read in this run.</summary>
        public static bool IsLoaded => ConnectionManager.DataSource != null && loaded.ContainsKey(ConnectionManager.DataSource.ID);

        public static bool IsReady => PrivateDataSource?.IsReady ?? false;

        public static BaseConnectionDataSource PrivateDataSource => GetPrivateDataSource(ConnectionManager.DataSource);

        /// <summary>Forgets every private vault opened, as when the data sources are cleared.</summary>
        public static void ClearDataSources()
        {
            engines.Clear();
            loaded.Clear();
        }

        /// <summary>
        /// The entries whose name (or "folder\name" path) matches the search string, of the
        /// requested types; "*" and "?" work as wildcards and the match ignores case.
        /// </summary>
        public static PrivateSearchStringResult FindConnectionIDByName(PrivateVaultSearchParameter parameters)
        {
            var result = new PrivateSearchStringResult { SearchString = parameters?.SearchString ?? string.Empty };
            if (string.IsNullOrWhiteSpace(result.SearchString))
            {
                return result;
            }

            var pattern = new Regex("^" + Regex.Escape(result.SearchString.Trim()).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            var types = parameters.ConnectionTypes ?? Array.Empty<ConnectionType>();
            foreach (var connection in ConnectionWithSubConnections)
            {
                if (types.Length > 0 && !types.Contains(connection.ConnectionType))
                {
                    continue;
                }

                string path = string.IsNullOrEmpty(connection.Group) ? connection.Name : connection.Group + "\\" + connection.Name;
                if (pattern.IsMatch(connection.Name) || pattern.IsMatch(path))
                {
                    result.ConnectionIDs.Add(connection.IDString);
                }
            }

            return result;
        }

        /// <summary>The private vault of the source; null when the source has none (see <see cref="IsSupported"/>).</summary>
        public static BaseConnectionDataSource GetPrivateDataSource(BaseConnectionDataSource dataSource)
        {
            return GetEngine(dataSource)?.DataSource;
        }

        /// <summary>A source has a private vault once it is set up (ready) and has an ID.</summary>
        public static bool IsSupported(BaseConnectionDataSource dataSource = null)
        {
            dataSource ??= ConnectionManager.DataSource;
            return dataSource != null && dataSource.ID != Guid.Empty && dataSource.IsReady;
        }

        /// <summary>Reads the private vault of the source (else the current one) again from its file.</summary>
        public static void Refresh(BaseConnectionDataSource dataSource = null)
        {
            dataSource ??= ConnectionManager.DataSource;
            var engine = GetEngine(dataSource);
            if (engine == null)
            {
                return;
            }

            engine.Refresh();
            loaded[dataSource.ID] = true;
        }

        /// <summary>Saves an entry given as its serialized XML into the current private vault.</summary>
        public static void SaveConnectionContent(string content)
        {
            var engine = Engine ?? throw new InvalidOperationException("The current data source has no private vault.");
            var connection = SerializationManager.LoadObjectFromString<Connection>(content);
            if (connection == null)
            {
                return;
            }

            if (connection.ID == Guid.Empty)
            {
                connection.ID = Guid.NewGuid();
            }

            connection.IsPrivate = true;
            engine.SaveConnection(connection);
        }

        /// <summary>
        /// Lets the user pick one of the private entries with these IDs; the ID picked, or null
        /// when none exists or the choice is cancelled. With autoSelectSingle a single entry is
        /// taken without asking.
        /// </summary>
        public static string SelectConnectionFromList(List<string> connectionIDs, bool allowMultiple, bool autoSelectSingle)
        {
            var ids = new HashSet<string>(connectionIDs ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            var entries = ConnectionWithSubConnections.Where(c => ids.Contains(c.IDString)).ToArray();
            if (entries.Length == 0)
            {
                return null;
            }

            if (autoSelectSingle && entries.Length == 1)
            {
                return entries[0].IDString;
            }

            return UIService.ShowSelectEntry(entries, allowMultiple, null)?.IDString;
        }

        private static ConnectionEngine GetEngine(BaseConnectionDataSource dataSource)
        {
            if (!IsSupported(dataSource))
            {
                return null;
            }

            return engines.GetOrAdd(dataSource.ID, id => new ConnectionEngine(new SQLiteConnectionDataSource
            {
                ID = id,
                Name = dataSource.Name,
                FileName = Path.Combine(FileManager.LocalApplicationDirectory, "PrivateVaults", id.ToString("N") + ".db")
            }, string.Empty, true));
        }

        private static Connection[] AllEntries()
        {
            var dataSource = ConnectionManager.DataSource;
            var engine = GetEngine(dataSource);
            if (engine == null)
            {
                return Array.Empty<Connection>();
            }

            var connections = engine.Connections;
            loaded[dataSource.ID] = true;
            foreach (var connection in connections)
            {
                connection.IsPrivate = true;
            }

            return connections;
        }
    }

    /// <summary>What to look for in the private vault: a name (wildcards allowed) and, optionally, the entry types.</summary>
    public class PrivateVaultSearchParameter
    {
        public string SearchString { get; set; }

        public ConnectionType[] ConnectionTypes { get; set; }
    }

    /// <summary>The private entries a search string matched.</summary>
    public class PrivateSearchStringResult
    {
        public string SearchString { get; set; } = string.Empty;

        public List<string> ConnectionIDs { get; } = new List<string>();

        /// <summary>
        /// The one ID matched; with several, the user picks one when promptWhenMany is set, else
        /// the first is taken. Empty when nothing matched.
        /// </summary>
        public string GetConnectionID(bool promptWhenMany, bool allowMultiple)
        {
            if (ConnectionIDs.Count == 0)
            {
                return string.Empty;
            }

            if (ConnectionIDs.Count == 1 || !promptWhenMany)
            {
                return ConnectionIDs[0];
            }

            return PrivateConnectionManager.SelectConnectionFromList(ConnectionIDs, allowMultiple, true) ?? string.Empty;
        }
    }
}
