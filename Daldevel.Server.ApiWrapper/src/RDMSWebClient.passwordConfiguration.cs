/*
 * Creates, deletes and updates password configurations through the single /password-configuration
 * route. It picks POST, DELETE or PUT and always sends the whole PasswordConfiguration as the
 * body. No ID appears in the route, so the body alone identifies the record. Each sync method runs
 * its Async counterpart through RunSynchronous.
 */
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Entities;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoDataEntity<string> CreatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.RunSynchronous(this.CreatePasswordConfigurationAsync(passwordConfiguration));
		}

		public Task<InfoDataEntity<string>> CreatePasswordConfigurationAsync(PasswordConfiguration passwordConfiguration)
		{
			// Creation returns an InfoDataEntity of string, while update returns a SaveInfoEntity.
			return this.PostRequest<PasswordConfiguration, InfoDataEntity<string>>($"/password-configuration", passwordConfiguration);
		}

		public DeleteInfoEntity DeletePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.RunSynchronous(this.DeletePasswordConfigurationAsync(passwordConfiguration));
		}

		public Task<DeleteInfoEntity> DeletePasswordConfigurationAsync(PasswordConfiguration passwordConfiguration)
		{
			// DeleteRequest is given a body here, unlike the partial-connection delete, which
			// passes only a URL.
			return this.DeleteRequest($"/password-configuration", passwordConfiguration);
		}

		public SaveInfoEntity UpdatePasswordConfiguration(PasswordConfiguration passwordConfiguration)
		{
			return this.RunSynchronous(this.UpdatePasswordConfigurationAsync(passwordConfiguration));
		}

		public Task<SaveInfoEntity> UpdatePasswordConfigurationAsync(PasswordConfiguration passwordConfiguration)
		{
			return this.PutRequest($"/password-configuration", passwordConfiguration);
		}
	}
}
