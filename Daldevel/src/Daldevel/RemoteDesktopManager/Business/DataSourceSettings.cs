/*
 * Holds the database-wide settings as a serializable partial class whose other part adds the
 * connection log options. String and array properties start empty rather than null. The excluded
 * entry types go through a backing field, so the lookup method never sees a null array.
 */
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings an administrator sets for everyone using a database (server kinds keep them
    /// in the database; other kinds use these defaults).
    /// </summary>
    [Serializable]
    public partial class DataSourceSettings
    {
        /// <summary>
        /// Starts empty, and the setter below swaps null for an empty array, so IsExcludedType can
        /// pass this field to Array.IndexOf without checking it.
        /// </summary>
        private string[] excludedTypes = Array.Empty<string>();

        public string DBID { get; set; } = string.Empty;

        public string SecurityProviderName { get; set; } = string.Empty;

        public string SystemMessage { get; set; } = string.Empty;

        public AddEntryMode AddEntryMode { get; set; }

        public bool AllowLocalTemplates { get; set; } = true;

        public bool AllowLocalPasswordTemplates { get; set; } = true;

        public bool AllowSharedTemplates { get; set; } = true;

        public DefaultBoolean AllowSubConnection { get; set; }

        public DefaultBoolean AutoLockGoOfflineIfAvailable { get; set; }

        public DefaultBoolean AutoLockOnClose { get; set; }

        public bool DisableAutoUpdate { get; set; }

        public bool DisableDataSourcePassword { get; set; }

        public bool DisableStackTrace { get; set; }

        public bool EnableDaldevelSend { get; set; }

        public bool EnableSynchronizationByNonAdministrators { get; set; }

        public bool ForceApplicationDuoAuthentification { get; set; }

        public bool ForceApplicationGoogleAuthentification { get; set; }

        public bool ForceApplicationPasswordWindows { get; set; }

        public bool ForceOfflineModeEnhancedSecurity { get; set; }

        public bool ForcePromptForOfflineAccess { get; set; }

        public bool HideRegistration { get; set; }

        public string[] InstalledAddOns { get; set; } = Array.Empty<string>();

        public bool LoadSessionToolInSessions { get; set; }

        public MajorVersionMismatchMode MajorVersionMismatchMode { get; set; }

        /// <summary>Largest document, in MB, copied to the offline cache.</summary>
        public int OfflineModeDocumentSyncMaximumFileSize { get; set; } = 10;

        public RiskyEvents RiskyEvents { get; set; }

        /// <summary>The entry type IDs hidden for this database.</summary>
        [XmlArray("ExcludedTypes")]
        public string[] ExcludedTypes
        {
            get => excludedTypes;
            // A null from a caller or the XML reader becomes an empty array, meaning no type is
            // excluded.
            set => excludedTypes = value ?? Array.Empty<string>();
        }

        public bool IsExcludedType(string typeID)
        {
            // A null or empty ID returns false without searching. Otherwise it needs an exact,
            // case-sensitive string match: with {"RDP","SSH"}, "SSH" is found at index 1 and gives
            // true, while "ssh" gives -1 and false.
            return !string.IsNullOrEmpty(typeID) && Array.IndexOf(excludedTypes, typeID) > -1;
        }
    }
}
