using System.Security;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// What an .rdm/.rdx export writes and how.
    /// </summary>
    public class ConnectionExportSettings
    {
        public bool IncludeCredentials { get; set; }

        public bool IncludeAttachments { get; set; }

        /// <summary>
        /// Include the handbook pages (and their pictures).
        /// </summary>
        public bool IncludeDocumentation { get; set; }

        /// <summary>
        /// Also export the entries the exported ones link to (credentials, gateways, VPNs).
        /// </summary>
        public bool IncludeRelated { get; set; }

        /// <summary>
        /// Keep only the main folder of entries that stand in several folders.
        /// </summary>
        public bool ExcludeShortcuts { get; set; }

        /// <summary>
        /// Drop the folder entries and put every entry at the root.
        /// </summary>
        public bool RemoveAllGroups { get; set; }

        public bool RemovePermissions { get; set; }

        /// <summary>
        /// Mark the entries that are favourites (with their favourite folder).
        /// </summary>
        public bool RememberFavorites { get; set; }

        /// <summary>
        /// Fetch each entry's protected values before it is copied.
        /// </summary>
        public bool ResolveSensitivesAndPasswords { get; set; }

        public bool LogExport { get; set; }

        /// <summary>
        /// The key protecting the file; null or empty writes it unprotected.
        /// </summary>
        public SecureString MasterKey { get; set; }

        public SerializationFormat ExportSerializationFormat { get; set; } = SerializationFormat.Xml;

        public RDMExportVersion Version { get; set; } = RDMExportVersion.V2;
    }
}
