/*
 * Reads and replaces the application, role and user assignments of a repository under
 * /security/repositories/{id}/. Reads fetch a list of RepositoryAssignmentEntity. Saves send a
 * whole array by PUT to the same route, and the reply carries a SaveResult. Each route is built
 * with string.Format under the invariant culture, which for a Guid gives the same text as
 * interpolation. Sync methods hand their Async counterparts to RunSynchronous.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using RemoteDesktopManager;
using RemoteDesktopManager.Business.Shared.Models;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public InfoMultipleDataEntity<RepositoryAssignmentEntity> GetRepositoryApplications(Guid repositoryID)
		{
			return this.RunSynchronous(this.GetRepositoryApplicationsAsync(repositoryID));
		}

		public Task<InfoMultipleDataEntity<RepositoryAssignmentEntity>> GetRepositoryApplicationsAsync(Guid repositoryID)
		{
			// The get and the save for applications share this route and differ only in HTTP verb.
			return this.GetInfoMultipleDataRequest<RepositoryAssignmentEntity>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/applications", repositoryID));
		}

		public InfoMultipleDataEntity<RepositoryAssignmentEntity> GetRepositoryRoles(Guid repositoryId)
		{
			return this.RunSynchronous(this.GetRepositoryRolesAsync(repositoryId));
		}

		public Task<InfoMultipleDataEntity<RepositoryAssignmentEntity>> GetRepositoryRolesAsync(Guid repositoryId)
		{
			// Same pattern as applications, with roles as the last route segment.
			return this.GetInfoMultipleDataRequest<RepositoryAssignmentEntity>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/roles", repositoryId));
		}

		public InfoMultipleDataEntity<RepositoryAssignmentEntity> GetRepositoryUsers(Guid repositoryId)
		{
			return this.RunSynchronous(this.GetRepositoryUsersAsync(repositoryId));
		}

		public Task<InfoMultipleDataEntity<RepositoryAssignmentEntity>> GetRepositoryUsersAsync(Guid repositoryId)
		{
			// Same pattern again, with users as the last route segment.
			return this.GetInfoMultipleDataRequest<RepositoryAssignmentEntity>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/users", repositoryId));
		}

		public InfoDataEntity<SaveResult> SaveRepositoryApplications(Guid repositoryId, RepositoryAssignmentEntity[] applicationAssignment)
		{
			return this.RunSynchronous(this.SaveRepositoryApplicationsAsync(repositoryId, applicationAssignment));
		}

		public Task<InfoDataEntity<SaveResult>> SaveRepositoryApplicationsAsync(Guid repositoryId, RepositoryAssignmentEntity[] applicationAssignment)
		{
			// The whole array is the body of a single PUT. The repository Guid goes only in the
			// route, so it is not read from the array entries.
			return this.PutRequest<RepositoryAssignmentEntity[], InfoDataEntity<SaveResult>>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/applications", repositoryId), applicationAssignment);
		}

		public InfoDataEntity<SaveResult> SaveRepositoryRoles(Guid repositoryId, RepositoryAssignmentEntity[] roleAssignment)
		{
			return this.RunSynchronous(this.SaveRepositoryRolesAsync(repositoryId, roleAssignment));
		}

		public Task<InfoDataEntity<SaveResult>> SaveRepositoryRolesAsync(Guid repositoryId, RepositoryAssignmentEntity[] roleAssignment)
		{
			// The role assignments go to the roles route as one array, the same way applications
			// are saved.
			return this.PutRequest<RepositoryAssignmentEntity[], InfoDataEntity<SaveResult>>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/roles", repositoryId), roleAssignment);
		}

		public InfoDataEntity<SaveResult> SaveRepositoryUsers(Guid repositoryId, RepositoryAssignmentEntity[] userAssignment)
		{
			return this.RunSynchronous(this.SaveRepositoryUsersAsync(repositoryId, userAssignment));
		}

		public Task<InfoDataEntity<SaveResult>> SaveRepositoryUsersAsync(Guid repositoryId, RepositoryAssignmentEntity[] userAssignment)
		{
			// The user assignments go to the users route as one array, the same way applications
			// are saved.
			return this.PutRequest<RepositoryAssignmentEntity[], InfoDataEntity<SaveResult>>(string.Format(CultureInfo.InvariantCulture, "/security/repositories/{0}/users", repositoryId), userAssignment);
		}
	}
}
