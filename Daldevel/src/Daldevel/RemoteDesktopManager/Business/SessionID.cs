using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The entry a session was opened from.
    /// </summary>
    public class SessionID
    {
        public SessionID(Guid connectionID)
        {
            ConnectionID = connectionID;
        }

        public Guid ConnectionID { get; }

        /// <summary>
        /// Null for a null entry.
        /// </summary>
        public static SessionID FromConnection(Connection connection)
        {
            return connection == null ? null : new SessionID(connection.ID);
        }
    }
}
