/*
 * Declares the opened-connection contract that is resolved from the service container. It tracks
 * ConnectionWatcher instances and the opened connections, and remembers the last opened
 * connection. Watchers can be found, focused or closed by Guid, and the service checks whether a
 * connection is open or may be opened more than once.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="OpenedConnectionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IOpenedConnectionService : IService
    {
        ConnectionWatcher[] ConnectionWatchers { get; }
        bool IsCurrent { get; }
        Business.Connection LastOpenConnection { get; }
        Business.Connection[] OpenedConnections { get; }
        void AddOpenedConnection(ConnectionWatcher connectionWatcher);
        bool AllowMultipleConnection(Business.Connection connection);
        void ClearLastOpenConnection();
        void Close(Guid connectionId);
        /// <summary>
        /// One lookup uses the Guid alone; the next narrows the search to a Guid and a
        /// ConnectionType.
        /// </summary>
        ConnectionWatcher Find(Guid id);
        ConnectionWatcher FindByConnectionType(Guid connectionID, ConnectionType connectionType);
        bool Focus(Guid id, ConnectionType connectionType, string groupName);
        /// <summary>
        /// checkForConnectionType defaults to false.
        /// </summary>
        bool IsOpened(Business.Connection connection, bool checkForConnectionType = false);
        void UpdateConnectionInfo(Business.Connection connection);
        void UpdateOpenedConnections();
    }
}
