/*
 * Maps PAM folder and PAM provider operations onto REST routes under /pam/folders and
 * /pam/providers. Each Async method builds its route and passes it to one of the PAM-specific
 * helpers (GetPamDataRequest, PostPamRequest, PutPamRequest, DeletePamRequest), and each non-Async
 * method hands the Async task to RunSynchronous for callers that do not use async code. Single
 * records are addressed by their Guid in the path. Saves take that Guid from the object's own ID,
 * so the object must carry the ID of the record it replaces. Every result comes back wrapped in
 * InfoDataEntity.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Entities.Attachment;
using Daldevel.Server.Api.Business;
using Daldevel.Server.Api.Business.Entities;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models.Shared.Models.Daldevel.Server.Models.Shared.Models.PrivilegeElevation;
using Daldevel.Server.Models.Shared.Models.PrivilegeElevation;
using Daldevel.Server.Models.Shared.Models.SecureMessage;
using Daldevel.Server.Models.Shared.Models.SecureMessage.Attachment;
using Daldevel.Server.Pam.Dto;
using Daldevel.Server.Pam.Dto.Credential;
using Daldevel.Server.Pam.Dto.SettingsProperties.Bulk;
using Daldevel.Server.Pam.Dto.SettingsProperties.Company.Discover;
using Daldevel.Server.Pam.Dto.SettingsProperties.TimeBasedOneTimePasswordSettings;
using Daldevel.Server.PrivilegeElevation.Dto;
using Newtonsoft.Json.Linq;
using RemoteDesktopManager.Business.Local;
using RemoteDesktopManager.Business.Providers;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		/// <summary>
		/// Creation posts to the collection route with no ID in the path, while save puts to the
		/// item route built from the folder's ID.
		/// </summary>
		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder>> CreatePamFolderAsync(Server.Pam.Dto.PamFolder folder)
		{
			var url = "/pam/folders";

			return this.PostPamRequest<Server.Pam.Dto.PamFolder>(url, folder);
		}

		public InfoDataEntity<Server.Pam.Dto.PamFolder> DeletePamFolder(Guid id)
		{
			return this.RunSynchronous(this.DeletePamFolderAsync(id));
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder>> DeletePamFolderAsync(Guid id)
		{
			var url = $"/pam/folders/{id}";

			// Delete returns the folder type in the InfoDataEntity, the same wrapper used by get
			// and save.
			return this.DeletePamRequest<Server.Pam.Dto.PamFolder>(url);
		}

		public InfoDataEntity<Server.Pam.Dto.PamFolder> GetPamFolder(Guid id)
		{
			return this.RunSynchronous(this.GetPamFolderAsync(id));
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder>> GetPamFolderAsync(Guid id)
		{
			var url = $"/pam/folders/{id}";

			return this.GetPamDataRequest<Server.Pam.Dto.PamFolder>(url);
		}

		public InfoDataEntity<Server.Pam.Dto.PamFolder[]> GetPamFolders()
		{
			return this.RunSynchronous(this.GetPamFoldersAsync());
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder[]>> GetPamFoldersAsync()
		{
			var url = "/pam/folders";

			return this.GetPamDataRequest<Server.Pam.Dto.PamFolder[]>(url);
		}

		public InfoDataEntity<Server.Pam.Dto.PamFolder[]> GetPamRootFolder()
		{
			return this.RunSynchronous(this.GetPamRootFolderAsync());
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder[]>> GetPamRootFolderAsync()
		{
			// The filter value is the literal text NULL in the query string, not an empty value.
			// The reply is typed as an array like the unfiltered list, so this call can yield
			// several folders.
			var url = "/pam/folders?folderID=NULL";

			return this.GetPamDataRequest<Server.Pam.Dto.PamFolder[]>(url);
		}

		public InfoDataEntity<Server.Pam.Dto.PamFolder> SavePamFolder(Server.Pam.Dto.PamFolder folder)
		{
			return this.RunSynchronous(this.SavePamFolderAsync(folder));
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamFolder>> SavePamFolderAsync(Server.Pam.Dto.PamFolder folder)
		{
			// A null folder throws NullReferenceException here, before any request is sent.
			// PutPamRequest gets no explicit type argument, so its type is inferred from folder.
			var url = $"/pam/folders/{folder.ID}";

			return this.PutPamRequest(url, folder);
		}

		public InfoDataEntity<PamProvider> CreatePamProvider(PamProvider provider)
		{
			return this.RunSynchronous(this.CreatePamProviderAsync(provider));
		}

		public Task<InfoDataEntity<PamProvider>> CreatePamProviderAsync(PamProvider provider)
		{
			var url = "/pam/providers";

			// Same shape as folder creation: POST to the collection route, with the provider DTO
			// as the body.
			return this.PostPamRequest<Server.Pam.Dto.PamProvider>(url, provider);
		}

		public InfoDataEntity<PamProvider> DeletePamProvider(Guid id)
		{
			return this.RunSynchronous(this.DeletePamProviderAsync(id));
		}

		public Task<InfoDataEntity<PamProvider>> DeletePamProviderAsync(Guid id)
		{
			var url = $"/pam/providers/{id}";

			return this.DeletePamRequest<Server.Pam.Dto.PamProvider>(url);
		}

		public InfoDataEntity<PamProvider> GetPamProvider(Guid id)
		{
			return this.RunSynchronous(this.GetPamProviderAsync(id));
		}

		public Task<InfoDataEntity<PamProvider>> GetPamProviderAsync(Guid id)
		{
			var url = $"/pam/providers/{id}";

			return this.GetPamDataRequest<Server.Pam.Dto.PamProvider>(url);
		}

		public InfoDataEntity<Server.Pam.Dto.PamProvider[]> GetPamProviders()
		{
			return this.RunSynchronous(this.GetPamProvidersAsync());
		}

		public Task<InfoDataEntity<Server.Pam.Dto.PamProvider[]>> GetPamProvidersAsync()
		{
			var url = "/pam/providers";

			return this.GetPamDataRequest<Server.Pam.Dto.PamProvider[]>(url);
		}

		public InfoDataEntity<PamProvider> SavePamProvider(PamProvider provider)
		{
			return this.RunSynchronous(this.SavePamProviderAsync(provider));
		}

		public Task<InfoDataEntity<PamProvider>> SavePamProviderAsync(PamProvider provider)
		{
			// As with folders, the item route comes from provider.ID, so the object must already
			// hold the ID of the provider being replaced.
			var url = $"/pam/providers/{provider.ID}";

			return this.PutPamRequest(url, provider);
		}
	}
}
