using System.ComponentModel;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The secrets of the settings (data sources, two-factor secrets, trusted certificates, tokens
    /// and keys), kept in the .stv file that OptionManager encrypts as a whole with the local key.
    /// Values are therefore held here as plain text.
    /// </summary>
    [Serializable]
    public class OptionSensitive
    {
        private readonly SortableBindingList<string> applicationKnownCertificates = new SortableBindingList<string>();
        private BaseConnectionDataSource[] dataSources = Array.Empty<BaseConnectionDataSource>();

        /// <summary>
        /// Legacy trusted certificate thumbprints, with no host name. A thumbprint met again is
        /// moved to ApplicationKnownCertificatesWithHostname.
        /// </summary>
        [XmlIgnore]
        public SortableBindingList<string> ApplicationKnownCertificates => applicationKnownCertificates;

        /// <summary>
        /// Array form of ApplicationKnownCertificates for XML; null leaves the list empty.
        /// </summary>
        public string[] ApplicationKnownCertificatesArray
        {
            get => applicationKnownCertificates.ToArray();
            set
            {
                applicationKnownCertificates.Clear();
                applicationKnownCertificates.AddRange(value);
            }
        }

        /// <summary>
        /// Trusted certificate thumbprint per host name.
        /// </summary>
        public SerializableDictionary<string, string> ApplicationKnownCertificatesWithHostname { get; set; } = new SerializableDictionary<string, string>();

        [DefaultValue(null)]
        public string ConnectionLocalOverrides { get; set; }

        [DefaultValue("")]
        public string DaldevelAccountApplicationPassword { get; set; } = string.Empty;

        /// <summary>
        /// Every concrete data source type must be listed here, or XmlSerializer cannot write or
        /// read it. Never null: null is stored as an empty array.
        /// </summary>
        [XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
        [XmlArrayItem(typeof(DropBoxConnectionDataSource))]
        [XmlArrayItem(typeof(FtpConnectionDataSource))]
        [XmlArrayItem(typeof(GoogleDriveConnectionDataSource))]
        [XmlArrayItem(typeof(MariaDBConnectionDataSource))]
        [XmlArrayItem(typeof(MySQLConnectionDataSource))]
        [XmlArrayItem(typeof(RDMOConnectionDataSource))]
        [XmlArrayItem(typeof(RDMSConnectionDataSource))]
        [XmlArrayItem(typeof(S3ConnectionDataSource))]
        [XmlArrayItem(typeof(SFTPConnectionDataSource))]
        [XmlArrayItem(typeof(SQLServerConnectionDataSource))]
        [XmlArrayItem(typeof(SQLiteConnectionDataSource))]
        [XmlArrayItem(typeof(WebDavConnectionDataSource))]
        [XmlArrayItem(typeof(XmlConnectionDataSource))]
        [XmlArrayItem(typeof(HubConnectionDataSource))]
        [XmlArrayItem(typeof(HubPersonalConnectionDataSource))]
        public BaseConnectionDataSource[] DataSources
        {
            get => dataSources;
            set => dataSources = value ?? Array.Empty<BaseConnectionDataSource>();
        }

        /// <summary>
        /// The master key ring, each entry "a|b|c|d|e".
        /// </summary>
        public string[] DwlKeyArray { get; set; } = Array.Empty<string>();

        /// <summary>
        /// The first data source, or null when there is none.
        /// </summary>
        [XmlIgnore]
        public BaseConnectionDataSource FirstDataSource => dataSources.FirstOrDefault();

        [XmlIgnore]
        public bool HasDataSources => dataSources.Length > 0;

        /// <summary>
        /// Set once the store was read (or replaced by an empty one); OptionManager saves the
        /// store only then, so a store that failed to load is never written over.
        /// </summary>
        [XmlIgnore]
        public bool IsLoaded { get; set; }

        /// <summary>
        /// Stored as "user||token" entries, as the main settings keep them.
        /// </summary>
        public string[] LucidRefreshTokenArray { get; set; } = Array.Empty<string>();

        /// <summary>
        /// 1 once the secrets were moved out of the main settings file.
        /// </summary>
        [DefaultValue(0)]
        public int MigrationVersion { get; set; }

        [XmlIgnore]
        public SecureString OfflinePassword
        {
            get
            {
                var password = new SecureString();

                foreach (var c in OfflineSafePassword ?? string.Empty)
                {
                    password.AppendChar(c);
                }

                password.MakeReadOnly();
                return password;
            }
            set => OfflineSafePassword = value == null ? string.Empty : new System.Net.NetworkCredential(string.Empty, value).Password;
        }

        [DefaultValue("")]
        public string OfflineSafePassword { get; set; } = string.Empty;

        [DefaultValue(default(OfflineSecurity))]
        public OfflineSecurity OfflineSecurity { get; set; }

        /// <summary>
        /// The application version that last migrated the data sources; empty before the first.
        /// </summary>
        [DefaultValue("")]
        public string OptionMigrationVersion { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmCipherString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmHostKeyString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmKexString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string SshAlgorithmMacString { get; set; } = string.Empty;

        [DefaultValue("")]
        public string TwoFactorDuo { get; set; } = string.Empty;

        [DefaultValue("")]
        public string TwoFactorGoogleAuthenticator { get; set; } = string.Empty;

        [DefaultValue("")]
        public string TwoFactorYubiKey { get; set; } = string.Empty;

        [DefaultValue(false)]
        public bool UseZipCryptoCompression { get; set; }

        /// <summary>
        /// The password manager's stored values, each "name|identifier|obfuscated value".
        /// </summary>
        public List<string> ZohoVaultSecureStorageList { get; set; } = new List<string>();

        /// <summary>
        /// Makes the store usable after it was read: collections a file left out become empty and
        /// at most one data source stays the default (the first marked one). With resetToDefault,
        /// every secret is dropped first, leaving an empty store.
        /// </summary>
        public void InitializeOptionsSensitive(bool resetToDefault)
        {
            if (resetToDefault)
            {
                var isLoaded = IsLoaded;
                CopyFrom(new OptionSensitive());
                IsLoaded = isLoaded;
            }

            ApplicationKnownCertificatesWithHostname ??= new SerializableDictionary<string, string>();
            DataSources = dataSources;
            DwlKeyArray ??= Array.Empty<string>();
            LucidRefreshTokenArray ??= Array.Empty<string>();
            ZohoVaultSecureStorageList ??= new List<string>();
            OfflineSafePassword ??= string.Empty;

            var defaultFound = false;

            foreach (var dataSource in dataSources.Where(d => d != null && d.IsDefault))
            {
                dataSource.IsDefault = !defaultFound;
                defaultFound = true;
            }
        }

        /// <summary>
        /// Removes the data source (compared by reference); an unknown one changes nothing.
        /// </summary>
        public void RemoveDataSource(BaseConnectionDataSource dataSource)
        {
            dataSources = dataSources.Where(d => !ReferenceEquals(d, dataSource)).ToArray();
        }

        private void CopyFrom(OptionSensitive source)
        {
            foreach (var property in typeof(OptionSensitive).GetProperties())
            {
                if (property.CanRead && property.CanWrite)
                {
                    property.SetValue(this, property.GetValue(source));
                }
            }
        }
    }
}
