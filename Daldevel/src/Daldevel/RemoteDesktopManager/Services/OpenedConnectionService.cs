/*
 * Exposes tracking of open connections by forwarding every member to the static
 * OpenedConnectionManager. Because the service keeps no state, all instances see the same watchers
 * and last-opened connection. A connection is registered through AddOpenedConnection with its
 * ConnectionWatcher. It can then be found by Guid, optionally narrowed by connection type,
 * focused, updated or closed.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class OpenedConnectionService : IOpenedConnectionService
	{
		public ConnectionWatcher[] ConnectionWatchers => OpenedConnectionManager.ConnectionWatchers;
		public bool IsCurrent => OpenedConnectionManager.IsCurrent;
		public Business.Connection LastOpenConnection => OpenedConnectionManager.LastOpenConnection;
		/// <summary>
		/// Read from the manager on each access, so the array reflects its state at that moment
		/// rather than a copy held here.
		/// </summary>
		public Business.Connection[] OpenedConnections => OpenedConnectionManager.OpenedConnections;
		public string ServiceName => "OpenedConnectionService";

		public void AddOpenedConnection(ConnectionWatcher connectionWatcher) => OpenedConnectionManager.AddOpenedConnection(connectionWatcher);
		public bool AllowMultipleConnection(Business.Connection connection) => OpenedConnectionManager.AllowMultipleConnection(connection);
		public void ClearLastOpenConnection() => OpenedConnectionManager.ClearLastOpenConnection();
		public void Close(Guid connectionId) => OpenedConnectionManager.Close(connectionId);
		public ConnectionWatcher Find(Guid id) => OpenedConnectionManager.Find(id);
		public ConnectionWatcher FindByConnectionType(Guid connectionID, ConnectionType connectionType) => OpenedConnectionManager.FindByConnectionType(connectionID, connectionType);
		/// <summary>
		/// Returns the manager's bool instead of the watcher; groupName is passed through as given.
		/// </summary>
		public bool Focus(Guid id, ConnectionType connectionType, string groupName) => OpenedConnectionManager.Focus(id, connectionType, groupName);
		public bool IsOpened(Business.Connection connection, bool checkForConnectionType = false) => OpenedConnectionManager.IsOpened(connection, checkForConnectionType);
		public void UpdateConnectionInfo(Business.Connection connection) => OpenedConnectionManager.UpdateConnectionInfo(connection);
		public void UpdateOpenedConnections() => OpenedConnectionManager.UpdateOpenedConnections();
	}
}
