/*
 * Implements the connection-status UI service by delegating ProcessStatus to the static manager.
 * Automatic check-out stays permitted unless the caller passes false.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ConnectionStatusUIService : IConnectionStatusUIService
	{
		#region Properties

		public string ServiceName => nameof(ConnectionStatusUIService);

		#endregion Properties

		#region Methods

		public bool ProcessStatus(Business.Connection connection, bool automaticCheckOutPossible = true)
		{
			return ConnectionStatusUIManager.ProcessStatus(connection, automaticCheckOutPossible);
		}
		#endregion
	}
}
