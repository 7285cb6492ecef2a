using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A documentation (handbook) page of an entry. The entry is referred to by its ID in string
    /// form. Written into .rdm exports.
    /// </summary>
    public class ConnectionHandbookPage
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string ConnectionID { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// The page body (markdown).
        /// </summary>
        public string Content { get; set; } = string.Empty;

        public DateTime CreationDate { get; set; }

        public string CreationUsername { get; set; } = string.Empty;

        public string CreationLoggedUsername { get; set; } = string.Empty;

        public DateTime ModifiedDate { get; set; }

        public string ModifiedUsername { get; set; } = string.Empty;

        public string ModifiedLoggedUsername { get; set; } = string.Empty;
    }
}
