using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The most recently opened entries, newest first, at most Options.MRUMaxItem of them.
    /// DisableRemote stops the recording while entries are written in bulk (imports).
    /// </summary>
    public static class MRUConnectionManager
    {
        private static readonly List<string> ids = new List<string>();
        private static readonly object sync = new object();

        public static bool DisableRemote { get; set; }

        public static string[] ConnectionIDs
        {
            get
            {
                lock (sync)
                {
                    return ids.ToArray();
                }
            }
        }

        public static void Add(Connection connection)
        {
            if (connection == null || DisableRemote)
                return;

            lock (sync)
            {
                ids.Remove(connection.IDString);
                ids.Insert(0, connection.IDString);
                var max = System.Math.Max(1, OptionManager.Options.MRUMaxItem);
                if (ids.Count > max)
                    ids.RemoveRange(max, ids.Count - max);
            }
        }
    }
}
