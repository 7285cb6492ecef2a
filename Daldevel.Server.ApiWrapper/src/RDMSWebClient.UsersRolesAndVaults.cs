/*
 * Adds user, role, vault (repository), two-factor, subscription and secure-message calls to the
 * web client. Each public operation comes as a pair: a synchronous method that hands its task to
 * RunSynchronous, and an Async method that builds a relative URL and passes it to the class's
 * shared request helpers (GetInfoDataRequest, GetInfoMultipleDataRequest,
 * GetInfoDataFromBodyRequest, PostRequest, PutRequest, PatchRequest, DeleteRequest). Most Async
 * methods return the helper's result entity unchanged. A few reshape it: repositories are filtered
 * to drop private ones, two-factor info is deserialized from bytes, and subscriptions are
 * rewrapped in a new entity.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Models;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.Models.Shared.Models.SecureMessage;
using Daldevel.Server.Models.Shared.Models.SecureMessage.Attachment;

namespace Daldevel.Server.ApiWrapper;

public partial class RDMSWebClient
{
    #region SecureMessages
    /// <summary>
    /// The id is appended to the path exactly as given, so it must already be a valid path segment.
    /// </summary>
    private async Task<BaseResultEntity> DeleteSecureMessageAsync(string id)
    {
        return await DeleteRequest("/secure-messages/" + id).ConfigureAwait(false);
    }

    /// <summary>
    /// Takes no id: the path ends in a fixed "delete" segment rather than an identifier.
    /// </summary>
    private async Task<BaseResultEntity> DeleteSecureMessagesAsync()
    {
        return await DeleteRequest("/secure-messages/delete").ConfigureAwait(false);
    }

    /// <summary>
    /// Both ids become path segments, message first, then attachment; swapping them yields a
    /// different URL.
    /// </summary>
    private Task<InfoDataEntity<BaseSecureMessageAttachment>> GetSecureAttachmentAsync(string messageId, string attachmentId)
    {
        return GetInfoDataRequest<BaseSecureMessageAttachment>("/secure-messages/" + messageId + "/attachments/" + attachmentId);
    }

    private Task<InfoMultipleDataEntity<SecureMessage>> GetSecureMessagesAsync()
    {
        return GetInfoMultipleDataRequest<SecureMessage>("/secure-messages");
    }

    /// <summary>
    /// The save model goes to the POST helper as the request body on the collection path.
    /// </summary>
    private Task<SaveInfoEntity> SendSecureMessageAsync(SecureMessageSaveModel message)
    {
        return PostRequest("/secure-messages", message);
    }

    /// <summary>
    /// A POST with no body; only the "/read" suffix distinguishes it from
    /// SetSecureMessageUnreadAsync.
    /// </summary>
    private Task<SaveInfoEntity> SetSecureMessageReadAsync(string id)
    {
        return PostRequest("/secure-messages/" + id + "/read");
    }

    private Task<SaveInfoEntity> SetSecureMessageUnreadAsync(string id)
    {
        return PostRequest("/secure-messages/" + id + "/unread");
    }
    #endregion

    public BaseResultEntity DeleteRepository(Guid repositoryId, Guid? newRepositoryID)
    {
        // Blocks the caller until the async variant finishes, by way of RunSynchronous; every
        // public synchronous wrapper below follows this pattern.
        return RunSynchronous(DeleteRepositoryAsync(repositoryId, newRepositoryID));
    }

    public async Task<BaseResultEntity> DeleteRepositoryAsync(Guid repositoryId, Guid? newRepositoryID)
    {
        var url = $"/security/repositories/{repositoryId}";
        // Guid.ToString uses the hyphenated "D" form, so a replacement id adds a second segment,
        // e.g. /security/repositories/{repositoryId}/{newRepositoryID}; with null only the first
        // segment is sent.
        if (newRepositoryID != null) url += "/" + newRepositoryID;
        return await DeleteRequest(url).ConfigureAwait(false);
    }

    public BaseResultEntity DeleteRoleInfo(Guid roleInfoId)
    {
        return RunSynchronous(DeleteRoleInfoAsync(roleInfoId));
    }

    public async Task<BaseResultEntity> DeleteRoleInfoAsync(Guid roleInfoId)
    {
        // Unlike the repository delete, the id follows a fixed "delete" segment instead of being
        // the resource path itself.
        return await DeleteRequest("/security/roleinfo/delete/" + roleInfoId).ConfigureAwait(false);
    }

    public BaseResultEntity DeleteUserInfo(Guid userInfoId)
    {
        return RunSynchronous(DeleteUserInfoAsync(userInfoId));
    }

    public async Task<BaseResultEntity> DeleteUserInfoAsync(Guid userInfoId)
    {
        return await DeleteRequest("/security/userinfo/delete/" + userInfoId).ConfigureAwait(false);
    }

    public InfoDataEntity<string[]> GenerateAlternateBackupCodes()
    {
        return RunSynchronous(GenerateAlternateBackupCodesAsync());
    }

    public Task<InfoDataEntity<string[]>> GenerateAlternateBackupCodesAsync()
    {
        // Fetched with the GET-style data helper; the codes come back as a string array in Data.
        return GetInfoDataRequest<string[]>("/security/2fa/generate-alternate-backup-codes");
    }

    public InfoMultipleDataEntity<UserListItem> GetApplicationsList()
    {
        return RunSynchronous(GetApplicationsListAsync());
    }

    public Task<InfoMultipleDataEntity<UserListItem>> GetApplicationsListAsync()
    {
        // Parsed as UserListItem, the same item type GetUsersListAsync returns, but read from the
        // application path.
        return GetInfoMultipleDataRequest<UserListItem>("/security/application/users/list");
    }

    public InfoDataEntity<object> GetAuthenticationModes()
    {
        return RunSynchronous(GetAuthenticationModesAsync());
    }

    public Task<InfoDataEntity<object>> GetAuthenticationModesAsync()
    {
        // Typed as object, so callers get the payload untyped and must interpret it themselves.
        return GetInfoDataRequest<object>("/configuration/authentication");
    }

    public InfoDataEntity<string> GetConnectionOverridesHash()
    {
        return RunSynchronous(GetConnectionOverridesHashAsync());
    }

    public Task<InfoDataEntity<string>> GetConnectionOverridesHashAsync()
    {
        // The server supplies the hash as a string; the client does no hashing of its own here.
        return GetInfoDataRequest<string>("/security/connectionoverrides/hash");
    }

    public InfoDataEntity<UserEntity> GetCurrentUser(LoginParameters parameters)
    {
        return RunSynchronous(GetCurrentUserAsync(parameters));
    }

    public Task<InfoDataEntity<UserEntity>> GetCurrentUserAsync(LoginParameters parameters)
    {
        // The parameters are nested under a "LoginParameters" key, so the body is
        // {"LoginParameters": {...}} and not the bare parameter object.
        var body = new Newtonsoft.Json.Linq.JObject();
        // JObject.FromObject serializes the parameters with Newtonsoft's default serializer
        // settings.
        body.Add("LoginParameters", Newtonsoft.Json.Linq.JObject.FromObject(parameters));
        return GetInfoDataFromBodyRequest<Newtonsoft.Json.Linq.JObject, UserEntity>("/security/currentuser", body);
    }

    public InfoMultipleDataEntity<DataSourceLicense> GetDataSourceLicenses()
    {
        return RunSynchronous(GetDataSourceLicensesAsync());
    }

    public Task<InfoMultipleDataEntity<DataSourceLicense>> GetDataSourceLicensesAsync()
    {
        // This path has no leading slash, unlike most paths in this class.
        return GetInfoMultipleDataRequest<DataSourceLicense>("security/licenses");
    }

    public InfoDataEntity<TwoFactorInfo> GetEncrypted2FAInfo(Guid userID)
    {
        return RunSynchronous(GetEncrypted2FAInfoAsync(userID));
    }

    public async Task<InfoDataEntity<TwoFactorInfo>> GetEncrypted2FAInfoAsync(Guid userID)
    {
        // The two-factor data arrives as raw bytes and is deserialized locally below.
        var result = await GetInfoDataRequest<byte[]>("/2fa/" + userID).ConfigureAwait(false);

        // On any non-success result the status is carried into a new TwoFactorInfo entity, and no
        // deserialization is attempted.
        if (result.Result != SaveResult.Success) return new InfoDataEntity<TwoFactorInfo>(result);

        // The "as" cast gives null when the bytes load into something other than TwoFactorInfo.
        var info = Daldevel.RemoteDesktopManager.Managers.SerializationManager.LoadObjectFromBytes(result.Data, typeof(TwoFactorInfo)) as TwoFactorInfo;
        // A null object after deserialization becomes a plain Error result, even though the
        // request itself succeeded.
        if (info == null) return new InfoDataEntity<TwoFactorInfo>(SaveResult.Error);

        return new InfoDataEntity<TwoFactorInfo>(info);
    }

    public InfoMultipleDataEntity<RepositoryEntity> GetRepositories(bool includeMyVaults = true, bool includePrivateVault = false, bool includePublicVaults = false)
    {
        return RunSynchronous(GetRepositoriesAsync(includeMyVaults, includePrivateVault, includePublicVaults));
    }

    public async Task<InfoMultipleDataEntity<RepositoryEntity>> GetRepositoriesAsync(bool includeMyVaults = true,
                                                                                     bool includePrivateVault = false,
                                                                                     bool includePublicVaults = false)
    {
        // C# formats bools as "True" or "False", so the defaults produce
        // includeMyVaults=True&includePrivateVault=False&includePublicVaults=False.
        var url = $"/security/repositories?includeMyVaults={includeMyVaults}&includePrivateVault={includePrivateVault}&" +
                  $"includePublicVaults={includePublicVaults}";

        var allRepositories = await GetInfoMultipleDataRequest<RepositoryEntity>(url).ConfigureAwait(false);

        // Entries with IsPrivate set are removed after the response arrives, whatever flags were
        // requested. A null Data stays null through the ?. operator. ToArray replaces Data with a
        // new array.
        allRepositories.Data = allRepositories.Data?.Where(d => !d.IsPrivate).ToArray();
        return allRepositories;
    }

    public InfoDataEntity<RepositoryEntity> GetRepository(Guid repositoryID)
    {
        return RunSynchronous(GetRepositoryAsync(repositoryID));
    }

    public Task<InfoDataEntity<RepositoryEntity>> GetRepositoryAsync(Guid repositoryID)
    {
        // Same path as DeleteRepositoryAsync without a replacement id; only the HTTP verb differs.
        var url = $"/security/repositories/{repositoryID}";

        return GetInfoDataRequest<RepositoryEntity>(url);
    }

    public InfoDataEntity<RoleEntity> GetRole(Guid roleId)
    {
        return RunSynchronous(GetRoleAsync(roleId));
    }

    public InfoMultipleDataEntity<RoleAssignment> GetRoleAssignments(Guid roleId)
    {
        return RunSynchronous(GetRoleAssignmentsAsync(roleId));
    }

    public Task<InfoMultipleDataEntity<RoleAssignment>> GetRoleAssignmentsAsync(Guid roleId)
    {
        // SaveRoleAssignmentsAsync writes to this same path, so reads and writes share one
        // assignments resource per role.
        return GetInfoMultipleDataRequest<RoleAssignment>($"/security/roles/{roleId}/users");
    }

    public Task<InfoDataEntity<RoleEntity>> GetRoleAsync(Guid roleId)
    {
        // Singular role lookup under /security/roles/{id}, unlike the role list and the
        // basic-reference list.
        return GetInfoDataRequest<RoleEntity>($"/security/roles/{roleId}");
    }

    public InfoMultipleDataEntity<RoleEntity> GetRoles()
    {
        return RunSynchronous(GetRolesAsync());
    }

    public Task<InfoMultipleDataEntity<RoleEntity>> GetRolesAsync()
    {
        return GetInfoMultipleDataRequest<RoleEntity>("/security/roles");
    }

    public InfoMultipleDataEntity<RoleBaseReference> GetRolesBasic()
    {
        return RunSynchronous(GetRolesBasicAsync());
    }

    public Task<InfoMultipleDataEntity<RoleBaseReference>> GetRolesBasicAsync()
    {
        // Returns RoleBaseReference items rather than full RoleEntity objects.
        return GetInfoMultipleDataRequest<RoleBaseReference>("/security/roles/basic");
    }

    public InfoMultipleDataEntity<SubscriptionEntity> GetSubscriptions(Guid userId)
    {
        return RunSynchronous(GetSubscriptionsAsync(userId));
    }

    public async Task<InfoMultipleDataEntity<SubscriptionEntity>> GetSubscriptionsAsync(Guid userId)
    {
        var subscriptions = await GetInfoMultipleDataRequest<SubscriptionEntity>($"/security/subscriptions/{userId}").ConfigureAwait(false);
        // The result is rebuilt from the response's Data together with the response itself, rather
        // than the response being returned directly.
        return new InfoMultipleDataEntity<SubscriptionEntity>(subscriptions.Data, subscriptions);
    }

    public InfoDataEntity<object> GetTwoFactorConfiguration()
    {
        return RunSynchronous(GetTwoFactorConfigurationAsync());
    }

    public Task<InfoDataEntity<object>> GetTwoFactorConfigurationAsync()
    {
        return GetInfoDataRequest<object>("/configuration/two-factor");
    }

    public InfoDataEntity<UserEntity> GetUser(Guid userId)
    {
        return RunSynchronous(GetUserAsync(userId));
    }

    public Task<InfoDataEntity<UserEntity>> GetUserAsync(Guid userId)
    {
        // Uses the singular "user" segment, while the list calls use "users".
        return GetInfoDataRequest<UserEntity>($"/security/user/{userId}");
    }

    public InfoDataEntity<string> GetUserInfoHistoryData(int historyID)
    {
        return RunSynchronous(GetUserInfoHistoryDataAsync(historyID));
    }

    public Task<InfoDataEntity<string>> GetUserInfoHistoryDataAsync(int historyID)
    {
        // The history id is an int, not a Guid, and the data comes back as a string.
        return GetInfoDataRequest<string>($"/security/userinfo/history/data/{historyID}");
    }

    public InfoDataEntity<Server.Models.UserRoamingSettingModel> GetUserRoamingSettings(UserRoamingSettingType settingType, string cacheId)
    {
        return RunSynchronous(GetUserRoamingSettingsAsync(settingType, cacheId));
    }

    public Task<InfoDataEntity<Server.Models.UserRoamingSettingModel>> GetUserRoamingSettingsAsync(UserRoamingSettingType settingType, string cacheId)
    {
        var body = new Newtonsoft.Json.Linq.JObject();
        // Enum ToString sends the member name, not its numeric value.
        body.Add("settingType", settingType.ToString());
        body.Add("cacheId", cacheId);
        // Sent with the body-carrying data helper, and the path has no leading slash.
        return GetInfoDataFromBodyRequest<Newtonsoft.Json.Linq.JObject, Server.Models.UserRoamingSettingModel>("security/users/roaming-settings", body);
    }

    public InfoMultipleDataEntity<UserEntity> GetUsers()
    {
        return RunSynchronous(GetUsersAsync());
    }

    public Task<InfoMultipleDataEntity<UserEntity>> GetUsersAsync()
    {
        return GetInfoMultipleDataRequest<UserEntity>("/security/users");
    }

    public InfoMultipleDataEntity<UserListItem> GetUsersList()
    {
        return RunSynchronous(GetUsersListAsync());
    }

    public Task<InfoMultipleDataEntity<UserListItem>> GetUsersListAsync()
    {
        return GetInfoMultipleDataRequest<UserListItem>("/security/users/list");
    }

    public InfoMultipleDataEntity<Guid> GetUsersWithSubscription()
    {
        return RunSynchronous(GetUsersWithSubscriptionAsync());
    }

    public Task<InfoMultipleDataEntity<Guid>> GetUsersWithSubscriptionAsync()
    {
        // The endpoint's items are parsed as bare Guid values, not as entity objects.
        return GetInfoMultipleDataRequest<Guid>("/security/subscriptions/HasSubscription");
    }

    public InfoDataEntity<bool> IsPasswordProtected(Guid repositoryId)
    {
        return RunSynchronous(IsPasswordProtectedAsync(repositoryId));
    }

    public Task<InfoDataEntity<bool>> IsPasswordProtectedAsync(Guid repositoryId)
    {
        // The answer is read as a single bool in Data.
        return GetInfoDataRequest<bool>($"/security/repositories/{repositoryId}/ispasswordprotected");
    }

    public SaveInfoEntity PatchUserProfile(Server.ApiWrapper.Models.UserProfilePatchModel profilePatch)
    {
        return RunSynchronous(PatchUserProfileAsync(profilePatch));
    }

    public Task<SaveInfoEntity> PatchUserProfileAsync(Server.ApiWrapper.Models.UserProfilePatchModel profilePatch)
    {
        // The patch model is sent as the body of a PATCH request, with no id in the path.
        return PatchRequest("security/user/profile", profilePatch);
    }

    public BaseResultEntity SaveRepository(RepositoryEntity repository)
    {
        return RunSynchronous(SaveRepositoryAsync(repository));
    }

    /// <summary>
    /// Awaits PutRequest and returns its result typed as BaseResultEntity.
    /// </summary>
    public async Task<BaseResultEntity> SaveRepositoryAsync(RepositoryEntity repository)
    {
        return await PutRequest("/security/repositories", repository).ConfigureAwait(false);
    }

    public SaveInfoEntity SaveRole(RoleEntity role)
    {
        return RunSynchronous(SaveRoleAsync(role));
    }

    /// <summary>
    /// Overload resolution picks this form when a SaveRoleElement is passed. It uses the
    /// "security/roles" endpoint, not "/security/role/save".
    /// </summary>
    public BaseResultEntity SaveRole(RoleEntity role, SaveRoleElement saveElement)
    {
        return RunSynchronous(SaveRoleAsync(role, saveElement));
    }

    public BaseResultEntity SaveRoleAssignments(Guid roleId, RoleAssignment[] assignments)
    {
        return RunSynchronous(SaveRoleAssignmentsAsync(roleId, assignments));
    }

    public async Task<BaseResultEntity> SaveRoleAssignmentsAsync(Guid roleId, RoleAssignment[] assignments)
    {
        // The whole assignments array is sent in one PUT to the role's users path.
        return await PutRequest($"/security/roles/{roleId}/users", assignments).ConfigureAwait(false);
    }

    public Task<SaveInfoEntity> SaveRoleAsync(RoleEntity role)
    {
        // Sends the role as is, with a csToXml=true query flag, and returns the helper's
        // SaveInfoEntity directly.
        return PutRequest("/security/role/save?csToXml=true", role);
    }

    public async Task<BaseResultEntity> SaveRoleAsync(RoleEntity role, SaveRoleElement saveElement)
    {
        // The single role is wrapped in a one-element Roles array together with saveElement. The
        // endpoint therefore always receives exactly one role from this method.
        var roleSaveModel = new Server.ApiWrapper.Models.RoleSaveModel
        {
            Roles = new[] { role },
            SavedElement = saveElement
        };

        return await PutRequest("security/roles", roleSaveModel).ConfigureAwait(false);
    }

    public InfoMultipleDataEntity<SaveInfoItem> SaveSubscriptions(SubscriptionEntity[] subscriptions)
    {
        return RunSynchronous(SaveSubscriptionsAsync(subscriptions));
    }

    public Task<InfoMultipleDataEntity<SaveInfoItem>> SaveSubscriptionsAsync(SubscriptionEntity[] subscriptions)
    {
        var body = new Newtonsoft.Json.Linq.JObject();
        // The array is nested under a "Subscriptions" key, so the body is {"Subscriptions":
        // [...]}, and the per-item save results come back as SaveInfoItem entries.
        body.Add("Subscriptions", Newtonsoft.Json.Linq.JArray.FromObject(subscriptions));
        return PutInfoMultipleFromBodyDataRequest<Newtonsoft.Json.Linq.JObject, SaveInfoItem>("/security/subscriptions/save", body);
    }
}
