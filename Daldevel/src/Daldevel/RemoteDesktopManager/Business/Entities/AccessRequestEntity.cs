using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// A request for temporary access to an entry, as the server keeps it: who asked for what,
    /// and, once handled, who decided, why and until when the access holds.
    /// </summary>
    public class AccessRequestEntity
    {
        public Guid ID { get; set; }

        public Guid ConnectionID { get; set; }

        public string ConnectionName { get; set; } = string.Empty;

        /// <summary>
        /// The requesting user's ID in string form.
        /// </summary>
        public string RequestedUserID { get; set; } = string.Empty;

        public string RequestedLoggedUserName { get; set; } = string.Empty;

        public DateTime RequestedDate { get; set; }

        public string RequestMessage { get; set; } = string.Empty;

        /// <summary>
        /// What the access allows (open the entry, run its actions, view its credentials...).
        /// </summary>
        public AccessRequestAction ResolvedAction { get; set; }

        public AccessRequestStatus Status { get; set; } = AccessRequestStatus.Pending;

        public string AuthorizedLoggedUserName { get; set; } = string.Empty;

        public string AuthorizationMessage { get; set; } = string.Empty;

        /// <summary>
        /// The permission set granted, for a PermissionSet request.
        /// </summary>
        public Guid? AuthorizedPermissionSetID { get; set; }

        /// <summary>
        /// The granted permission set as sent with the request (its name or definition), used
        /// when the set is not among the data source's.
        /// </summary>
        public string PermissionSet { get; set; } = string.Empty;

        /// <summary>
        /// When the granted access ends; null when it does not end.
        /// </summary>
        public DateTime? AuthorizationExpirationDate { get; set; }
    }
}
