// Stands in for the server library's privileged-access (PAM) data types that the server client sends and reads.
namespace Daldevel.Server.Pam.Dto
{
    public class PamCheckoutPolicy
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }

    public class PamCredential
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public Guid FolderID { get; set; }
    }

    public class PamFolder
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        /// <summary>The folder it is in; none for a root folder.</summary>
        public Guid? FolderID { get; set; }
    }

    public class PamProvider
    {
        public Guid ID { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A user's check-out of a privileged account.</summary>
    public class BrarovanPamCheckout
    {
        public Guid ID { get; set; }

        public Guid CredentialID { get; set; }

        public Guid? UserID { get; set; }

        public CheckoutStatus Status { get; set; }

        /// <summary>Taken by the program when a session opened, not asked for by the user.</summary>
        public bool IsAutomatic { get; set; }
    }

    public enum CheckoutStatus
    {
        Active = 1,
        CheckedIn = 2,
        Pending = 4
    }

    public class BrarovanPamAccountQueryParameters
    {
        public Guid VaultId { get; set; }

        public int PageSize { get; set; }
    }

    public class PamLogQueryParams
    {
        public int RowCount { get; set; }
    }

    public class PamHeartbeatResult
    {
    }

    public class BrarovanBrokeringTreeItem
    {
    }

    /// <summary>A privileged account as a vault lists it.</summary>
    public class BrarovanPamAccountViewModel
    {
        public Guid ID { get; set; }

        public string Name { get; set; }

        public Guid FolderID { get; set; }
    }

    public class BrarovanPamCredentialForBrokering
    {
    }

    public class BrarovanPamTeamFolderQueryParameters
    {
    }

    public class BrarovanPamTeamFolderViewModel
    {
    }

    public class BrarovanPamUserSummary
    {
    }

    public class BrarovanPamCredentialOtpSettings
    {
    }

    public class CertificateInfo
    {
    }

    public class PamLogsWithCount
    {
    }
}
