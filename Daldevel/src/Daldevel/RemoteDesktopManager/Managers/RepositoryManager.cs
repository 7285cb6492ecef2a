using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The vault (repository) in use. The default vault of a data source has an empty ID; the
    /// global vault, which servers keep for data-source-wide entries, has a fixed one.
    /// </summary>
    public static class RepositoryManager
    {
        /// <summary>
        /// The ID of the global vault.
        /// </summary>
        public static readonly Guid GlobalRepositoryID = new Guid("00000000-0000-0000-0000-000000000001");

        private const string GlobalRepositoryName = "Global";

        /// <summary>
        /// Set once the user chose to keep working offline: a lost connection then goes offline
        /// without asking.
        /// </summary>
        public static bool KeepOfflineMode { get; set; }

        /// <summary>
        /// The ID of the vault shown to the user; empty for the default vault.
        /// </summary>
        public static string RepositoryID => EngineCurrencyManager.CurrentUIEngine?.RepositoryID ?? string.Empty;

        public static RepositoryEntity Repository
        {
            get
            {
                var id = RepositoryID.ToGuid();
                return new RepositoryEntity
                {
                    ID = id,
                    Name = GetRepositoryName(id),
                    IsPrivate = EngineCurrencyManager.CurrentUIEngine?.IsPrivate ?? false
                };
            }
        }

        /// <summary>
        /// The vault's name: the data source's own name for its default (or current) vault, the
        /// global vault's name, else the ID itself.
        /// </summary>
        public static string GetRepositoryName(Guid id)
        {
            if (id == GlobalRepositoryID)
            {
                return GlobalRepositoryName;
            }

            if (id == Guid.Empty || id == RepositoryID.ToGuid())
            {
                return ConnectionManager.DataSource?.Name ?? string.Empty;
            }

            return id.ToString();
        }

        /// <summary>
        /// Whether the data source and vault are the ones in use (an empty vault ID is the
        /// default vault).
        /// </summary>
        public static bool IsCurrentRepository(string dataSourceId, string repositoryId)
        {
            return string.Equals(dataSourceId ?? string.Empty, ConnectionManager.DataSourceID, StringComparison.OrdinalIgnoreCase)
                   && repositoryId.ToGuid() == RepositoryID.ToGuid();
        }
    }
}
