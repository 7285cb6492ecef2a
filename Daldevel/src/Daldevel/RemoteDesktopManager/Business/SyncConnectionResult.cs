using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a synchronizer run found, to be applied by SyncTypeManager.ProcessResult. It is
    /// applied only when every expected task completed and the data source and vault are still
    /// those the run started in.
    /// </summary>
    public class SyncConnectionResult
    {
        private readonly List<SyncConnectionAction> actions = new List<SyncConnectionAction>();

        public SyncConnectionResult(int taskCount, string dataSourceId, string repositoryId)
        {
            TaskCount = taskCount;
            DataSourceId = dataSourceId ?? string.Empty;
            RepositoryId = repositoryId ?? string.Empty;
        }

        public int TaskCount { get; }

        public int CompletedTaskCount { get; private set; }

        public string DataSourceId { get; }

        public string RepositoryId { get; }

        public SyncConnectionAction[] Actions => actions.ToArray();

        /// <summary>
        /// Records the outcome of one completed task.
        /// </summary>
        public void AddAction(SyncConnectionAction action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            actions.Add(action);
            CompletedTaskCount++;
        }
    }

    /// <summary>
    /// The changes one synchronizer entry (<see cref="Source"/>) asks for.
    /// </summary>
    public class SyncConnectionAction
    {
        public SyncConnectionAction(Connection source)
        {
            Source = source;
        }

        public Connection Source { get; }

        /// <summary>
        /// New entries to add (folders are saved first).
        /// </summary>
        public List<Connection> NewConnections { get; } = new List<Connection>();

        /// <summary>
        /// Entries to add as they are, with the IDs the synchronizer gave them.
        /// </summary>
        public List<Connection> AddedItemIDConnections { get; } = new List<Connection>();

        public List<Connection> UpdatedConnections { get; } = new List<Connection>();

        /// <summary>
        /// Entries no longer found at the source, to be moved to the mismatch folder.
        /// </summary>
        public List<Connection> MovedConnections { get; } = new List<Connection>();

        /// <summary>
        /// Entries no longer found at the source, to be marked expired.
        /// </summary>
        public List<Connection> ExpiredConnections { get; } = new List<Connection>();

        /// <summary>
        /// Entries no longer found at the source, to be deleted.
        /// </summary>
        public List<Connection> DeletedConnections { get; } = new List<Connection>();
    }
}
