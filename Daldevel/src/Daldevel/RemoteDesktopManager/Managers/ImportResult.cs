using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The outcome of reading an import: the entries to add and how many were skipped (not
    /// supported or not allowed), ignored (duplicates left out) or overwritten (duplicates that
    /// replace an existing entry; they are added as well).
    /// </summary>
    public class ImportResult
    {
        private readonly List<Connection> added = new List<Connection>();

        public ImportResult(Connection[] connections)
        {
            Connections = connections ?? Array.Empty<Connection>();
        }

        /// <summary>
        /// Every entry that was read, whatever became of it.
        /// </summary>
        public Connection[] Connections { get; }

        public Connection[] Added => added.ToArray();

        public int AddCount => added.Count;

        public int SkipCount { get; private set; }

        public int IgnoreCount { get; private set; }

        public int OverwriteCount { get; private set; }

        /// <summary>
        /// The number of outcomes worth telling the user: added, skipped and ignored entries (an
        /// overwrite is also an add).
        /// </summary>
        public int NotificationCount => AddCount + SkipCount + IgnoreCount;

        public void Add(Connection connection)
        {
            added.Add(connection);
        }

        public void Skip()
        {
            SkipCount++;
        }

        public void Ignore()
        {
            IgnoreCount++;
        }

        public void Overwrite()
        {
            OverwriteCount++;
        }
    }
}
