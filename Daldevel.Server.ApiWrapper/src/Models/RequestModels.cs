using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// The body of an entry check-out.
    /// </summary>
    public class CheckOutParameters
    {
        public Guid ConnectionID { get; set; }

        public string Comment { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }

    /// <summary>
    /// The body of a search over several vaults.
    /// </summary>
    public class SearchMultiVaultInfo
    {
        public Guid[] RepositoryIDs { get; set; }

        public MultiVaultSearchItemParameters SearchParameters { get; set; }
    }

    /// <summary>
    /// The body asking the server to drop one element from its cache.
    /// </summary>
    public class InvalidateServerCacheEntity
    {
        public ServerCacheElement ElementToInvalidate { get; set; }
    }

    /// <summary>
    /// Roles to save and which part of them.
    /// </summary>
    public class RoleSaveModel
    {
        public RoleEntity[] Roles { get; set; }

        public SaveRoleElement SavedElement { get; set; }
    }

    /// <summary>
    /// Users to save and which part of them.
    /// </summary>
    public class UserSaveModel
    {
        public UserEntity[] UserEntity { get; set; }

        public SaveUserElement SavedElement { get; set; }
    }

    // Payloads passed through as the caller builds them.
    public class DaldevelSendMessage
    {
    }

    public class DataSourcePermissionModel
    {
    }

    public class UserProfilePatchModel
    {
    }

    /// <summary>A session recording sent to the server: the entry it was made on and the file (webm or trp).</summary>
    public class SaveRecordingModel
    {
        public Guid ID { get; set; }

        public Guid ConnectionID { get; set; }

        public string Extension { get; set; }

        public byte[] Content { get; set; }
    }
}
