namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// An entry as the server keeps it: where it is, what it is, and the entry itself serialised in <see cref="Data"/>.
    /// </summary>
    public class ConnectionInfoEntity
    {
        public Guid ID { get; set; }

        public Guid RepositoryID { get; set; }

        public string Name { get; set; }

        public string Group { get; set; }

        public ConnectionType ConnectionType { get; set; }

        public string Data { get; set; }
    }

    /// <summary>
    /// What a sign-in asks of the server besides the user name and password.
    /// </summary>
    public class LoginParameters
    {
        public string Password { get; set; }

        /// <summary>The vault to open; "nil" stands for none.</summary>
        public string RepositoryID { get; set; }
    }

    /// <summary>
    /// The session a sign-in opened.
    /// </summary>
    public class LoginEntity
    {
        public Guid TokenId { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>
    /// A custom image kept by the server; the image entry itself is serialised in <see cref="Data"/>.
    /// </summary>
    public class CustomImage
    {
        public Guid ID { get; set; }

        public string Data { get; set; }
    }

    public enum UserRoamingSettingType
    {
        Default
    }

    public enum SaveRoleElement
    {
        All
    }

    public enum SaveUserElement
    {
        All
    }

    // Payloads the server client passes through as they come; the program reads none of their fields.
    public class AccountInfoEntity
    {
    }

    public class ConnectionOverrideInfoEntity
    {
    }

    public class CacheValues
    {
    }

    public class ConnectionHandbookPageHistory
    {
    }

    public class ConnectionHandbookPageSummary
    {
    }

    /// <summary>A saved former version of an entry, as the server lists it.</summary>
    public class ConnectionHistoryEntity
    {
        public int ID { get; set; }

        public Guid ConnectionID { get; set; }

        public string Name { get; set; }

        public string ModifiedUsername { get; set; }
    }

    public class ConnectionLastUsageEntity
    {
    }

    /// <summary>A line of an entry's activity log.</summary>
    public class ConnectionLogEntity
    {
        public Guid ConnectionID { get; set; }

        public string Action { get; set; }

        public string Message { get; set; }

        public string Comment { get; set; }

        public string TicketNumber { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>Who holds an entry checked out or locked for edit.</summary>
    public class ConnectionStateInformation
    {
        public Guid ConnectionID { get; set; }

        public string CheckOutUserName { get; set; }

        public string LockUserName { get; set; }
    }

    /// <summary>A check-out or edit lock of an entry: who holds it and why.</summary>
    public class ConnectionStateInformationDetail
    {
        public Guid ConnectionID { get; set; }

        public string UserName { get; set; }

        public string Comment { get; set; }
    }


    public class DataOptionsEntity
    {
    }

    public class DataSourceInfoEntity
    {
    }

    public class DataSourceSettingHistoryEntity
    {
    }

    /// <summary>The settings of the server's database, as saved.</summary>
    public class DataSourceSettingsEntity
    {
        public DataSourceSettings Settings { get; set; }
    }

    public class EntrySummary
    {
    }

    public class Issue
    {
    }

    public class LogAdministrationFilter
    {
    }

    /// <summary>Which log lines to read: those of one entry.</summary>
    public class LogFilterEntity
    {
        public Guid ConnectionID { get; set; }
    }

    public class LogMessageEntity
    {
    }

    public class LogServerFilter
    {
    }

    public class LoginAttemptEntity
    {
    }

    public class LoginAttemptFilterEntity
    {
    }

    public class MultiVaultSearchItemParameters
    {
    }

    public class PrivateWebInstanceInfo
    {
    }

    public class PublicWebInstanceInfo
    {
    }

    /// <summary>Which to-do items to read: those of one entry, or all when empty.</summary>
    public class RDMSTodoFilter
    {
        public Guid ConnectionID { get; set; }
    }

    /// <summary>A request for access to a vault: who asked, for which vault, and who decided.</summary>
    public class RepositoryAccessRequestEntity
    {
        public Guid ID { get; set; }

        public Guid RepositoryID { get; set; }

        public string RequestMessage { get; set; }

        public string RequestedUserName { get; set; }

        public AccessRequestStatus Status { get; set; } = AccessRequestStatus.Pending;

        public string AuthorizedUserName { get; set; }
    }

    /// <summary>A user, role or application given access to a vault.</summary>
    public class RepositoryAssignmentEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }

    public class RoleAssignment
    {
    }

    public class RoleBaseReference
    {
    }

    /// <summary>A role (user group) of the server.</summary>
    public class RoleEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }

    public class SaveInfoItem
    {
    }

    public class ServerCacheElement
    {
    }

    public class ServerDiagnostic
    {
    }

    public class ServerUserType
    {
    }

    public class SessionRecordingEpisodeEntity
    {
    }

    public class SessionRecordingFilter
    {
    }

    public class SessionRecordingUrl
    {
    }

    public class SubscriptionEntity
    {
    }

    /// <summary>A to-do item kept on an entry.</summary>
    public class TodoEntity
    {
        public Guid ID { get; set; }

        public Guid ConnectionID { get; set; }

        public string Description { get; set; }
    }

    public class UpdateLogEntryEntity
    {
    }

    public class UserListItem
    {
    }

    public class UserProfileModel
    {
    }
}
