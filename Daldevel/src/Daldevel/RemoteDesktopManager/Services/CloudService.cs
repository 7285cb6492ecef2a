/*
 * Exposes cloud web-client creation through the ICloudService interface, passing the data source
 * and user name straight to the static cloud manager.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class CloudService : ICloudService
	{
		#region Properties

		public string ServiceName => nameof(CloudService);

		#endregion //Properties

		#region Methods

		public RDMOWebApiClient CreateWebClient(ICloudDataSource dataSource, string userName)
		{
			return CloudManager.CreateWebClient(dataSource, userName);
		}

		#endregion //Methods
	}
}
