/*
 * Wraps server REST endpoints for security settings, diagnostics, to-dos, paged PAM lists and
 * repository access requests, plus one helper that turns a recording download into bytes and a
 * file extension. Most operations come as a pair: an async method that builds the route and body
 * and hands them to a RestClient request helper (PutRequest, PostRequest, PatchRequest or a
 * Get*Request variant), and a synchronous method that passes that task to RunSynchronous. The
 * repository access request group differs: its async methods are private, and every state change
 * (approve, deny, lock, unlock, status) goes through one PATCH helper with a small JObject body
 * that carries only the fields being changed.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Daldevel.Server.ApiWrapper.Models;
using System.Web;
using Daldevel.Server.ApiWrapper.Paging;
using Daldevel.RemoteDesktopManager.Business.Models;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Cache;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Daldevel.Server.Models;
using System.Net.Http.Json;

namespace Daldevel.Server.ApiWrapper
{
    public partial class RDMSWebClient : RestClient
    {
        #region Security

        /// <summary>
        /// Synchronous form of SaveTwoFactorAuthenticationConfigurationAsync; the configuration
        /// object is sent as the PUT body as given.
        /// </summary>
        public SaveInfoEntity SaveTwoFactorAuthenticationConfiguration(object configuration)
        {
            return RunSynchronous<SaveInfoEntity>(SaveTwoFactorAuthenticationConfigurationAsync(configuration));
        }

        public Task<SaveInfoEntity> SaveTwoFactorAuthenticationConfigurationAsync(object configuration)
        {
            return PutRequest("/security/twofactor/save", configuration);
        }

        public BaseResultEntity SaveUser(UserEntity user, SaveUserElement saveElement)
        {
            return RunSynchronous<BaseResultEntity>(SaveUserAsync(user, saveElement));
        }

        /// <summary>
        /// The server model takes an array of users, so the single user is wrapped in a one-element
        /// array, with saveElement sent alongside in SavedElement.
        /// </summary>
        public async Task<BaseResultEntity> SaveUserAsync(UserEntity user, SaveUserElement saveElement)
        {
            UserSaveModel json = new UserSaveModel()
            {
                UserEntity = new UserEntity[] { user },
                SavedElement = saveElement
            };

            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await PutRequest("/security/users", json).ConfigureAwait(false);
        }

        public BaseResultEntity SaveUserRoamingSetting(UserRoamingSettingModel roamingSetting)
        {
            return RunSynchronous<BaseResultEntity>(SaveUserRoamingSettingAsync(roamingSetting));
        }

        public async Task<BaseResultEntity> SaveUserRoamingSettingAsync(UserRoamingSettingModel roamingSetting)
        {
            return await PutRequest("security/users/roaming-settings/save", roamingSetting).ConfigureAwait(false);
        }

        public BaseResultEntity SaveUserSettings(string xml)
        {
            return RunSynchronous<BaseResultEntity>(SaveUserSettingsAsync(xml));
        }

        public async Task<BaseResultEntity> SaveUserSettingsAsync(string xml)
        {
            return await PutRequest("security/usersettings/", xml).ConfigureAwait(false);
        }

        public SaveInfoEntity SetAuthenticationModes(object authModes)
        {
            return RunSynchronous<SaveInfoEntity>(SetAuthenticationModesAsync(authModes));
        }

        public Task<SaveInfoEntity> SetAuthenticationModesAsync(object authModes)
        {
            return PutRequest("/configuration/authentication", authModes);
        }

        /// <summary>
        /// Lists the server user types the server reports; the request sends no extra parameters.
        /// </summary>
        public InfoMultipleDataEntity<ServerUserType> SupportedServerUserTypes()
        {
            return RunSynchronous<InfoMultipleDataEntity<ServerUserType>>(SupportedServerUserTypesAsync());
        }

        public Task<InfoMultipleDataEntity<ServerUserType>> SupportedServerUserTypesAsync()
        {
            return GetInfoMultipleDataRequest<ServerUserType>("/security/supportedserverusertypes", null);
        }

        public SaveInfoEntity UpdateUser(object user)
        {
            return RunSynchronous<SaveInfoEntity>(UpdateUserAsync(user));
        }

        public Task<SaveInfoEntity> UpdateUserAsync(object user)
        {
            // Sends csToXml=true as a query parameter on the PUT route along with the user object.
            return PutRequest("/security/user/save?csToXml=true", user);
        }

        #endregion

        #region Support

        public InfoDataEntity<ServerDiagnostic> GetServerDiagnostic()
        {
            return RunSynchronous<InfoDataEntity<ServerDiagnostic>>(GetServerDiagnosticAsync());
        }

        public Task<InfoDataEntity<ServerDiagnostic>> GetServerDiagnosticAsync()
        {
            return GetInfoDataRequest<ServerDiagnostic>("/support/diagnostic");
        }

        #endregion

        #region ToDo

        /// <summary>
        /// Unlike the other multi-item reads here, this one sends its filter in the request body
        /// instead of the URL.
        /// </summary>
        public InfoMultipleDataEntity<TodoEntity> GetTodoData(RDMSTodoFilter toDoFilter)
        {
            return RunSynchronous<InfoMultipleDataEntity<TodoEntity>>(GetTodoDataAsync(toDoFilter));
        }

        public Task<InfoMultipleDataEntity<TodoEntity>> GetTodoDataAsync(RDMSTodoFilter toDoFilter)
        {
            return GetInfoMultipleFromBodyDataRequest<RDMSTodoFilter, TodoEntity>("/todo/get-todo-data", toDoFilter);
        }

        public SaveInfoEntity SaveTodo(TodoEntity toDo)
        {
            return RunSynchronous<SaveInfoEntity>(SaveTodoAsync(toDo));
        }

        public Task<SaveInfoEntity> SaveTodoAsync(TodoEntity toDo)
        {
            return PostRequest("/todo/savetodo", toDo);
        }

        #endregion

        #region PAM
        /// <summary>
        /// Synchronous form of GetEntriesPageAsync, returning one page of entries typed as plain
        /// objects.
        /// </summary>
        public InfoDataEntity<PagedResult<object>> GetEntriesPage(string query, PagingParameters options)
            => RunSynchronous(GetEntriesPageAsync(query, options));
        public Task<InfoDataEntity<PagedResult<object>>> GetEntriesPageAsync(string query, PagingParameters options)
            => GetPamDataRequest<PagedResult<object>>($"/v3/entries{query}", options);

        public InfoDataEntity<PagedResult<RoleBaseReference>> GetRolesBasicPage(PagingParameters pagingParameters)
            => RunSynchronous(GetRolesBasicPageAsync(pagingParameters));
        public Task<InfoDataEntity<PagedResult<RoleBaseReference>>> GetRolesBasicPageAsync(PagingParameters pagingParameters)
            => GetPamDataRequest<PagedResult<RoleBaseReference>>("/v3/usergroups", pagingParameters);

        public InfoDataEntity<PagedResult<UserListItem>> GetUsersListPage(PagingParameters pagingOptions)
            => RunSynchronous(GetUsersListPageAsync(pagingOptions));

        public Task<InfoDataEntity<PagedResult<UserListItem>>> GetUsersListPageAsync(PagingParameters pagingOptions)
            => GetPamDataRequest<PagedResult<UserListItem>>("/v3/users", pagingOptions);
        #endregion

        #region RepositoryAccessRequest

        public SaveInfoEntity ApproveRepositoryAccessRequest(Guid requestID, string authorizedUserName)
        {
            // Status is cast to int so the patch carries the numeric enum value, and the approving
            // user's name is included in the same body.
            JObject patchData = new JObject { { "status", (int)AccessRequestStatus.Approved }, { "AuthorizedUserName", authorizedUserName } };
            return RunSynchronous(PatchRepositoryAccessRequest(requestID, patchData));
        }

        public SaveInfoEntity DenyRepositoryAccessRequest(Guid requestID, string authorizedUserName)
        {
            // Same patch shape as approval, differing only in the Denied status value.
            JObject patchData = new JObject { { "status", (int)AccessRequestStatus.Denied }, { "AuthorizedUserName", authorizedUserName } };
            return RunSynchronous(PatchRepositoryAccessRequest(requestID, patchData));
        }

        public InfoDataEntity<RepositoryAccessRequestEntity> GetRepositoryAccessRequestByID(Guid requestID)
        {
            return RunSynchronous(GetRepositoryAccessRequestByIDAsync(requestID));
        }

        public InfoMultipleDataEntity<RepositoryAccessRequestEntity> GetRepositoryAccessRequests()
        {
            return RunSynchronous(GetRepositoryAccessRequestsAsync());
        }

        public InfoMultipleDataEntity<RepositoryAccessRequestEntity> GetUserPendingRepositoryAccessRequests()
        {
            return RunSynchronous(GetUserPendingRepositoryAccessRequestsAsync());
        }

        /// <summary>
        /// Marks the request locked and records the locking user's ID in one patch.
        /// </summary>
        public SaveInfoEntity LockRepositoryAccessRequest(Guid requestID, Guid LockedByID)
        {
            JObject patchData = new JObject { { "Locked", true }, { "LockedBy", LockedByID } };
            return RunSynchronous(PatchRepositoryAccessRequest(requestID, patchData));
        }

        public SaveInfoEntity SaveRepositoryAccessRequest(RepositoryAccessRequestEntity accessRequest)
        {
            return RunSynchronous(SaveRepositoryAccessRequestAsync(accessRequest));
        }

        public SaveInfoEntity UnlockRepositoryAccessRequest(Guid requestID)
        {
            // Reverses LockRepositoryAccessRequest by setting Locked to false and LockedBy to null
            // in the same patch.
            JObject patchData = new JObject { { "Locked", false }, { "LockedBy", null } };
            return RunSynchronous(PatchRepositoryAccessRequest(requestID, patchData));
        }

        public SaveInfoEntity UpdateRepositoryAccessRequest(RepositoryAccessRequestEntity accessRequest)
        {
            return RunSynchronous(UpdateRepositoryAccessRequestAsync(accessRequest));
        }

        /// <summary>
        /// Sets any status value through a patch that contains the Status field and nothing else.
        /// </summary>
        public SaveInfoEntity UpdateRepositoryAccessRequestStatus(Guid requestID, AccessRequestStatus status)
        {
            JObject patchData = new JObject { { "Status", (int)status } };
            return RunSynchronous(PatchRepositoryAccessRequest(requestID, patchData));
        }

        #endregion

        #region RepositoryAccessRequest Private Methods

        private Task<InfoDataEntity<RepositoryAccessRequestEntity>> GetRepositoryAccessRequestByIDAsync(Guid requestID)
        {
            // The Guid is formatted into the route with its default string form.
            return GetInfoDataRequest<RepositoryAccessRequestEntity>($"/repository-access-request/{requestID}");
        }

        private Task<InfoMultipleDataEntity<RepositoryAccessRequestEntity>> GetRepositoryAccessRequestsAsync()
        {
            return GetInfoMultipleDataRequest<RepositoryAccessRequestEntity>("/repository-access-request", null);
        }

        private Task<InfoMultipleDataEntity<RepositoryAccessRequestEntity>> GetUserPendingRepositoryAccessRequestsAsync()
        {
            // Concatenating the enum gives its name rather than its number, so the route is
            // "/repository-access-request?status=Pending".
            return GetInfoMultipleDataRequest<RepositoryAccessRequestEntity>("/repository-access-request?status=" + AccessRequestStatus.Pending, null);
        }

        /// <summary>
        /// All partial updates of an access request go through this PATCH, so only the fields
        /// present in patchData are sent.
        /// </summary>
        private Task<SaveInfoEntity> PatchRepositoryAccessRequest(Guid requestID, JObject patchData)
        {
            return PatchRequest($"/repository-access-request/{requestID}", patchData);
        }

        /// <summary>
        /// POST to the collection route is used for creating a request;
        /// UpdateRepositoryAccessRequestAsync uses PUT on the same route.
        /// </summary>
        private Task<SaveInfoEntity> SaveRepositoryAccessRequestAsync(RepositoryAccessRequestEntity request)
        {
            return PostRequest("/repository-access-request", request);
        }

        private Task<SaveInfoEntity> UpdateRepositoryAccessRequestAsync(RepositoryAccessRequestEntity request)
        {
            return PutRequest("/repository-access-request", request);
        }

        #endregion

        /// <summary>
        /// Reads the whole response body into memory as a byte array and pairs it with an extension
        /// derived from the response's Content-Type.
        /// </summary>
        internal static async Task<InfoDataEntity<RecordingFileModel>> GetRecordingFileContentData(HttpResponseMessage responseMessage)
        {
            // Uses the first Content-Type value, and falls back to "video/webm" only when that
            // first value is null.
            var mimetype = responseMessage.Content.Headers.GetValues("Content-Type").FirstOrDefault() ?? "video/webm";
            var extension = GetExtension(mimetype);

            return new InfoDataEntity<RecordingFileModel>(new RecordingFileModel(await responseMessage.Content.ReadAsByteArrayAsync().ConfigureAwait(false), extension));
        }
    }
}
