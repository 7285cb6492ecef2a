using System.Collections.Concurrent;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Who has each entry checked out or open, as the data source reports it. Sources that share
    /// entries between users set <see cref="StateProvider"/>; the states are read again by
    /// <see cref="RefreshConnectionStates"/>.
    /// </summary>
    public static class ConnectionStateManager
    {
        private static readonly ConcurrentDictionary<Guid, ConnectionStateInfo> states = new ConcurrentDictionary<Guid, ConnectionStateInfo>();

        /// <summary>Reads the states of an engine's entries from its data source; null when the source keeps none.</summary>
        public static Func<ConnectionEngine, IEnumerable<ConnectionStateInfo>> StateProvider { get; set; }

        public static ConnectionStateInfo GetState(Connection connection)
        {
            return connection != null && states.TryGetValue(connection.ID, out var state) ? state : null;
        }

        public static void SetState(ConnectionStateInfo state)
        {
            ArgumentNullException.ThrowIfNull(state);
            states[state.ConnectionID] = state;
        }

        /// <summary>Whether another user than the signed-in one has the entry checked out.</summary>
        public static bool IsCheckedOutByOtherUser(Connection connection)
        {
            var state = GetState(connection);
            return state != null && !string.IsNullOrEmpty(state.CheckOutUserName) && !IsCurrentUser(state.CheckOutUserName);
        }

        /// <summary>Whether the entry is open in a session of another user, or of this user on another machine.</summary>
        public static bool IsRunningElsewhere(Connection connection)
        {
            var state = GetState(connection);
            return state != null && state.Sessions.Any(s => !IsCurrentUser(s.UserName) || !string.Equals(s.MachineName, Environment.MachineName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Replaces the states with those the current data source reports now.</summary>
        public static void RefreshConnectionStates()
        {
            var engine = EngineCurrencyManager.DataSourceEngine;
            var provider = StateProvider;
            if (engine == null || provider == null)
            {
                return;
            }

            var fresh = provider(engine)?.ToArray() ?? Array.Empty<ConnectionStateInfo>();
            states.Clear();
            foreach (var state in fresh)
            {
                states[state.ConnectionID] = state;
            }
        }

        private static bool IsCurrentUser(string userName)
        {
            return string.Equals(userName, SecurityManager.CurrentLoggedUserName, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The state of one entry: who has it checked out, and the sessions that have it open.</summary>
    public class ConnectionStateInfo
    {
        public Guid ConnectionID { get; set; }

        public string CheckOutUserName { get; set; }

        public List<(string UserName, string MachineName)> Sessions { get; set; } = new List<(string, string)>();
    }
}
