/*
 * Wraps the partial-connection routes under /connections/partial: delete, read (raw or with
 * variables resolved), password history, sensitive data, sub-connections, the vault tree, and
 * save. Reads go through GetInfoDataRequest or GetInfoMultipleDataRequest with loosely typed
 * results (object, string, JObject), so the caller does any further parsing. Each sync method
 * hands its Async counterpart to RunSynchronous.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.Server.ApiWrapper.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public DeleteInfoEntity DeletePartialConnection(Guid entryID)
		{
			return this.RunSynchronous(this.DeletePartialConnectionAsync(entryID));
		}

		public Task<DeleteInfoEntity> DeletePartialConnectionAsync(Guid entryID)
		{
			var url = $"/connections/partial/{entryID}";

			return this.DeleteRequest(url);
		}

		/// <summary>
		/// The sync form defaults shouldResolveVariables to false, while the Async form requires
		/// it.
		/// </summary>
		public InfoDataEntity<object> GetPartialConnection(Guid entryID, bool shouldResolveVariables = false)
		{
			return this.RunSynchronous(this.GetPartialConnectionAsync(entryID, shouldResolveVariables));
		}

		/// <summary>
		/// The flag only changes the route. For example, true gives
		/// /connections/partial/{entryID}/resolved-variables, and false reads the entry at
		/// /connections/partial/{entryID}.
		/// </summary>
		public Task<InfoDataEntity<object>> GetPartialConnectionAsync(Guid entryID, bool shouldResolveVariables)
		{
			string url;
			if (shouldResolveVariables)
			{
				url = $"/connections/partial/{entryID}/resolved-variables";
			}
			else
			{
				url = $"/connections/partial/{entryID}";
			}

			return GetInfoDataRequest<object>(url);
		}

		public InfoDataEntity<string> GetPartialConnectionHistory(Guid entryID)
		{
			return this.RunSynchronous(this.GetPartialConnectionHistoryAsync(entryID));
		}

		public Task<InfoDataEntity<string>> GetPartialConnectionHistoryAsync(Guid entryID)
		{
			var url = $"/connections/partial/{entryID}/password-history";
			return GetInfoDataRequest<string>(url);
		}

		public InfoDataEntity<string> GetPartialConnectionSensitiveData(Guid entryID)
		{
			return this.RunSynchronous(this.GetPartialConnectionSensitiveDataAsync(entryID));
		}

		public Task<InfoDataEntity<string>> GetPartialConnectionSensitiveDataAsync(Guid entryID)
		{
			// Sensitive data is fetched with a POST that carries an empty object as the body, not
			// a GET. The inclusion type travels in the query string as 1.
			return this.PostRequest<object, InfoDataEntity<string>>($"/connections/partial/{entryID}/sensitive-data?sensitiveDataInclusionType=1", new object());
		}

		public InfoMultipleDataEntity<object> GetPartialConnectionSubConnections(Guid entryID)
		{
			return this.RunSynchronous(this.GetPartialConnectionSubConnectionsAsync(entryID));
		}

		public Task<InfoMultipleDataEntity<object>> GetPartialConnectionSubConnectionsAsync(Guid entryID)
		{
			var url = $"/connections/partial/{entryID}/sub-connections";
			// Sub-connections come back as an InfoMultipleDataEntity, not as a single wrapped
			// object like the other reads here.
			return this.GetInfoMultipleDataRequest<object>(url);
		}

		public InfoDataEntity<object> GetPartialConnectionTree(Guid vaultID)
		{
			return this.RunSynchronous(this.GetPartialConnectionTreeAsync(vaultID));
		}

		public Task<InfoDataEntity<object>> GetPartialConnectionTreeAsync(Guid vaultID)
		{
			// The tree is keyed by the vault ID, not by an entry ID like the other routes in this
			// set.
			var url = $"/connections/partial/tree/{vaultID}";
			return GetInfoDataRequest<object>(url);
		}

		public InfoDataEntity<JObject> SavePartialConnection(object connection)
		{
			return this.RunSynchronous(this.SavePartialConnectionAsync(connection));
		}

		public Task<InfoDataEntity<JObject>> SavePartialConnectionAsync(object connection)
		{
			// The save route holds no entry ID, so the entry to save travels only in the body. The
			// reply is parsed into a JObject.
			return this.PutRequest<object, InfoDataEntity<JObject>>("connections/partial/save", connection);
		}
	}
}
