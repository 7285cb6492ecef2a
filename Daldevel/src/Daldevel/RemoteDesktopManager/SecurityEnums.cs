/*
 * Enumerations for access requests, offline mode, one-time passwords, privileged-account checkout
 * and sync, security role rights and overrides, and save and temporary-access results. Members
 * without an explicit value are numbered from 0 in declaration order, so inserting or reordering
 * members shifts the number each one stands for.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum AccessRequestAction
    {
        LaunchEntry,
        ExecuteEntryAction,
        ViewCredentials,
        PermissionSet
    }

    public enum AccessRequestStatus
    {
        None,
        Approved,
        Denied,
        Pending
    }

    public enum AllowOffline
    {
        Disabled
    }

    public enum CheckOutMode
    {
        ReadOnlyUsernamePassword
    }

    public enum OTPCodeSize
    {
        Six
    }

    public enum OTPHashAlgorithm
    {
        SHA1
    }

    public enum OTPResultStatus
    {
        Ok
    }

    public enum OfflineAction
    {
        NonApplicable
    }

    public enum OfflineEngineType
    {
        SqlServerCompact
    }

    /// <summary>
    /// Unknown is 0, Ask 1, OfflineComplete 2.
    /// </summary>
    public enum OfflineMode
    {
        Unknown,
        Ask,
        OfflineComplete
    }

    public enum OfflineSecurity
    {
        ApplicationPassword
    }

    public enum PamCheckoutStatus
    {
        CheckedOut,
        DisabledPrivileges
    }

    public enum PamSyncStatus
    {
        Error,
        Synchronized,
        Unknown
    }

    /// <summary>
    /// Every value here is explicit, so members can be reordered without changing their numbers.
    /// </summary>
    public enum SaveResult
    {
        Success = 0,
        /// <summary>
        /// OK and Ok share 0 with Success and compare equal to it. ToString on 0 may give any of
        /// the three names.
        /// </summary>
        OK = Success,
        Ok = Success,
        Error = 1,
        AuthenticationError = 2,
        AccessDenied = 3,
        InvalidPermissions = 4,
        InvalidParameter = 5,
        NotFound = 6,
        EntryDoesntExist = 7,
        NoSensitiveDataAvailable = 8
    }

    public enum SealState
    {
        None,
        Sealed
    }

    public enum SecurityRoleDataSourceRight
    {
        ViewSettings
    }

    /// <summary>
    /// Implicit numbering runs from None at 0 up to Strict at 8.
    /// </summary>
    public enum SecurityRoleOverride
    {
        None,
        Default,
        Unset,
        Ignore,
        Honor,
        Custom,
        Inherit,
        Surcharge,
        Strict
    }

    public enum SecurityRoleRight
    {
        Add,
        CanExecute,
        SynchronizeConnection,
        ViewDocumentation,
        ViewDocumentationHandbook,
        EditDocumentationHandbook,
        Edit,
        PasswordCopy,
        ViewAttachment,
        ViewPassword
    }

    public enum TemporaryAccessResult
    {
        None = 0,
        CanAccess = 1,
        /// <summary>
        /// Ok is another name for CanAccess and holds 1, not the 0 of None.
        /// </summary>
        Ok = CanAccess,
        Cancelled = 2,
        Error = 3
    }
}
