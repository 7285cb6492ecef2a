using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Counts, for this run only, which features are used and which kinds of sessions are opened.
    /// Nothing is sent anywhere.
    /// </summary>
    public static class AnalyticsManager
    {
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>(StringComparer.Ordinal);

        /// <summary>How many times each event happened, by "category|action|label".</summary>
        public static IReadOnlyDictionary<string, int> Counts
        {
            get
            {
                lock (counts)
                {
                    return new Dictionary<string, int>(counts);
                }
            }
        }

        public static void AddFeatureEvent(FeatureType featureType, string action, string label)
        {
            Add($"{featureType}|{action}|{label}");
        }

        /// <summary>Counts a session opened, by entry type and sub type.</summary>
        public static void AddOpenedConnectionEvent(Connection connection)
        {
            if (connection != null)
            {
                Add($"OpenSession|{connection.ConnectionType}|{connection.ConnectionSubType}");
            }
        }

        private static void Add(string key)
        {
            lock (counts)
            {
                counts[key] = counts.TryGetValue(key, out int count) ? count + 1 : 1;
            }
        }
    }
}
