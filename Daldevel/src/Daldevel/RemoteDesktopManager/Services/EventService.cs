/*
 * Forwards the risky-event check and the connect hooks to the static EventManager, while the
 * security-warning check is an empty method.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class EventService : IEventService
	{
		public string ServiceName { get { return nameof(EventService); } }

		public void CheckEventSecurityWarning(Connection connection) { }

		public bool ContainsRiskyEvent(Connection connection) => EventManager.ContainsRiskyEvent(connection);

		/// <summary>
		/// Only the connection reaches the manager; the engine argument here, like prompt on the
		/// before-connect hook, is accepted but not used.
		/// </summary>
		public bool ExecuteOnAfterConnect(Connection connection, ConnectionEngine engine) => EventManager.ExecuteOnAfterConnect(connection);

		public bool ExecuteOnBeforeConnect(Connection connection, OpenSessionComment prompt) => EventManager.ExecuteOnBeforeConnect(connection);

		public bool ExecuteOnConnectionInit(Connection connection) => EventManager.ExecuteOnConnectionInit(connection);
	}
}
