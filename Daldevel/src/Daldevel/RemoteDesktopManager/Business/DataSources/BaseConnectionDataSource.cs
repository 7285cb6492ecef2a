using System;
using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A configured place where entries are kept (a file, a database, a server or a cloud
    /// account). The public read/write properties are its settings, stored in the options as
    /// XML (see Option.EncryptedDataSources); what it knows at run time (engine, context,
    /// security, sign-in state) is not serialised.
    /// </summary>
    [Serializable]
    public abstract partial class BaseConnectionDataSource
    {
        #region Fields

        private int batchDepth;
        private ConnectionEngine engine;
        private DataSourceContext context;

        #endregion

        #region Constructor

        protected BaseConnectionDataSource()
        {
            ID = Guid.NewGuid();
            SetDefaultSettings();
        }

        #endregion

        #region Settings (serialised)

        public Guid ID { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        /// <summary>The ID of the database behind the source; several sources may point to one database.</summary>
        public string DBID { get; set; } = string.Empty;

        public bool IsDefault { get; set; }

        /// <summary>The saved password of the source, empty when none is saved.</summary>
        public string Password { get; set; } = string.Empty;

        public bool AlwaysAskForPassword { get; set; }

        /// <summary>Stamp of the application lock the source was saved under (see LockManager.VersionStamp).</summary>
        public string VersionStamp { get; set; } = string.Empty;

        public string OnlineBackupDataSourceName { get; set; } = string.Empty;

        public BackupConnectionType BackupConnectionType { get; set; }

        public string Yubikey { get; set; } = string.Empty;

        /// <summary>The Google Authenticator key of the application lock, as older versions kept it with the source.</summary>
        public string GoogleAuthenticator { get; set; } = string.Empty;

        /// <summary>The Duo settings of the application lock, as older versions kept them with the source.</summary>
        public string Duo { get; set; } = string.Empty;

        public string DuoApiHostname { get; set; } = string.Empty;

        public string DuoIntegrationKey { get; set; } = string.Empty;

        public string DuoSecretKey { get; set; } = string.Empty;

        public string DuoUsername { get; set; } = string.Empty;

        public TwoFactorInfo TwoFactorInfo { get; set; }

        public bool ProtectWithFingerprint { get; set; }

        public bool AutoGoOffline { get; set; }

        public DefaultBoolean AllowCustomImage { get; set; }

        #endregion

        #region Run-time state (not serialised)

        [XmlIgnore]
        public string IDString
        {
            get => ID.ToString();
            set => ID = Guid.TryParse(value, out Guid id) ? id : Guid.Empty;
        }

        /// <summary>The engine that holds the entries of this source; created on first use.</summary>
        [XmlIgnore]
        public ConnectionEngine Engine => engine ??= new ConnectionEngine(this);

        /// <summary>Who is signed in and what they may do.</summary>
        [XmlIgnore]
        public DataSourceContext Context => context ??= new DataSourceContext(this);

        [XmlIgnore]
        public virtual DataSourceSecurity Security => DataSourceSecurity.Unsupported;

        [XmlIgnore]
        public virtual DataSourceOffline Offline { get; } = new DataSourceOffline();

        /// <summary>The schema upgrader of a database source, null when the source has no schema.</summary>
        [XmlIgnore]
        public virtual DataSourceUpgrader Upgrader => null;

        /// <summary>The privileged access (PAM) accounts and their checkouts; kinds without PAM have none.</summary>
        [XmlIgnore]
        public virtual DataSourcePam Pam => DataSourcePam.Unsupported;

        [XmlIgnore]
        public string LastSystemMessage { get; set; }

        [XmlIgnore]
        public bool IsTwoFactorChecked { get; set; }

        /// <summary>True while the two-factor check of the source has not passed.</summary>
        [XmlIgnore]
        public bool IsTwoFactorLocked => TwoFactorInfo != null && TwoFactorInfo.IsAvailable && !IsTwoFactorChecked;

        [XmlIgnore]
        public bool UserCancelled { get; set; }

        [XmlIgnore]
        public bool IsGoingOnline { get; set; }

        [XmlIgnore]
        public VaultMode VaultMode { get; set; } = VaultMode.Structured;

        /// <summary>The source a sub vault was opened from; its two-factor state applies.</summary>
        [XmlIgnore]
        public BaseConnectionDataSource VaultModeParentDataSource { get; set; }

        [XmlIgnore]
        public bool IsInBatch => batchDepth > 0;

        #endregion

        #region Kind and capabilities

        [XmlIgnore]
        public abstract DataSourceType DataSourceType { get; }

        /// <summary>A source with users, roles and an offline cache (server kinds).</summary>
        [XmlIgnore]
        public virtual bool IsAdvancedDataSource => false;

        [XmlIgnore]
        public virtual bool IsEnterpriseDataSource => false;

        [XmlIgnore]
        public virtual bool IsSecuritySupported => Security.IsSupported;

        [XmlIgnore]
        public virtual bool IsDataSourceSettingsSupported => false;

        [XmlIgnore]
        public virtual bool IsSharedTemplateSupported => false;

        [XmlIgnore]
        public virtual bool IsSealedEntriesSupported => false;

        [XmlIgnore]
        public virtual bool IsGlobalVaultSupported => false;

        [XmlIgnore]
        public virtual bool IsDatabaseUpgradeSupported => Upgrader != null;

        [XmlIgnore]
        public virtual bool IsAutomaticDatabaseUpgradeSupported => false;

        [XmlIgnore]
        public virtual bool SupportTemplatePermissions => false;

        [XmlIgnore]
        public virtual bool SupportPingOnline => false;

        [XmlIgnore]
        public virtual bool AllowCustomImageDefaultValue => true;

        /// <summary>True when the source can read and write its entries now.</summary>
        [XmlIgnore]
        public virtual bool IsReady => false;

        [XmlIgnore]
        public virtual bool IsLogged => IsReady;

        [XmlIgnore]
        public virtual bool IsOffline => false;

        [XmlIgnore]
        public virtual bool IsReadOnly => false;

        [XmlIgnore]
        public bool IsReadOnlyFromMajorVersionMismatch { get; set; }

        [XmlIgnore]
        public virtual bool IsExpired => false;

        #endregion

        #region Methods

        /// <summary>Puts the kind's defaults in the settings (called by the constructor and DataSourceTypeManager).</summary>
        public virtual void SetDefaultSettings()
        {
        }

        /// <summary>Brings settings saved by an older version to the current form; run after each load.</summary>
        public virtual void Migrate()
        {
            if (ID == Guid.Empty)
            {
                ID = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Signs out: the signed-in user and what was read for them are forgotten and the
        /// two-factor check must pass again. With resetCredentials a password typed for the
        /// session (the source asks each time) is forgotten too; when the application is closing
        /// nothing is read again.
        /// </summary>
        public virtual void Logoff(bool resetCredentials, bool applicationClosing)
        {
            IsTwoFactorChecked = false;
            if (resetCredentials && AlwaysAskForPassword)
            {
                Password = string.Empty;
            }

            if (applicationClosing)
            {
                Context.Reset();
            }
            else
            {
                Engine.ResetUserSecurityContextAndCaches();
            }
        }

        /// <summary>Forgets the saved password, so it is asked for at the next sign-in.</summary>
        public virtual void DisableDataSourcePassword()
        {
            Password = string.Empty;
            AlwaysAskForPassword = true;
        }

        public virtual bool PingOnline()
        {
            return IsReady;
        }

        /// <summary>Called by DataSourceManager.Tick about every 30 ticks.</summary>
        public virtual void Tick()
        {
        }

        /// <summary>The two-factor settings in force: the parent vault's, else the source's own.</summary>
        public TwoFactorInfo GetResolvedTwoFactorInfo()
        {
            if (VaultMode != VaultMode.Parent && VaultModeParentDataSource != null)
            {
                return VaultModeParentDataSource.GetResolvedTwoFactorInfo();
            }

            return TwoFactorInfo ??= new TwoFactorInfo();
        }

        /// <summary>Text added to error reports to say which source failed.</summary>
        public virtual string GetErrorMessageInformation()
        {
            return string.Format("{0} ({1})", Name, GetType().Name);
        }

        /// <summary>Lets a kind adjust entries about to be imported from a file; they pass unchanged by default.</summary>
        public virtual Connection[] BeforeImportFromFile(Connection[] connections)
        {
            return connections;
        }

        /// <summary>
        /// The temporary access requests the server shows the user; kinds without a server keep
        /// none.
        /// </summary>
        public virtual AccessRequestEntity[] GetAccessRequests()
        {
            return Array.Empty<AccessRequestEntity>();
        }

        /// <summary>Reads the settings of the database behind the source; null when it keeps none.</summary>
        public virtual DataSourceSettings LoadDataSourceSettings() => null;

        /// <summary>Saves the settings of the database behind the source (server kinds only).</summary>
        public virtual void SaveDataSourceSettings(DataSourceSettings settings)
        {
            throw new NotSupportedException(string.Format("The data source {0} keeps no data source settings.", Name));
        }

        /// <summary>
        /// Fills the protected fields of an entry loaded without them. Entries of file and
        /// database kinds are loaded whole, so only server kinds fetch anything.
        /// </summary>
        public virtual void ResolvePasswords(Connection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);
        }

        /// <summary>Same as <see cref="ResolvePasswords"/> for the other sensitive fields.</summary>
        public virtual void ResolveSensitives(Connection connection)
        {
            ArgumentNullException.ThrowIfNull(connection);
        }

        /// <summary>
        /// The clear text of a former password of the entry. The history kept in the entry holds
        /// it protected; server kinds fetch it instead.
        /// </summary>
        public virtual string ResolvePasswordHistory(Connection connection, PasswordHistory passwordHistory)
        {
            ArgumentNullException.ThrowIfNull(passwordHistory);
            return Connection.Unprotect(passwordHistory.SafePassword);
        }

        /// <summary>Same as <see cref="ResolvePasswordHistory"/> for a former sensitive value (a sealed entry's).</summary>
        public virtual string ResolveSensitiveHistory(Connection connection, PasswordHistory passwordHistory)
        {
            return ResolvePasswordHistory(connection, passwordHistory);
        }

        /// <summary>Begins a group of saves written together at EndBatch; groups may nest.</summary>
        public void BeginBatch()
        {
            if (batchDepth++ == 0)
            {
                OnBatchBegun();
            }
        }

        public void EndBatch()
        {
            if (batchDepth == 0)
            {
                return;
            }

            if (--batchDepth == 0)
            {
                OnBatchEnded();
            }
        }

        public void SaveConnections(Connection[] connections)
        {
            if (connections == null)
            {
                return;
            }

            BeginBatch();
            try
            {
                foreach (Connection connection in connections)
                {
                    Engine.SaveConnection(connection);
                }
            }
            finally
            {
                EndBatch();
            }
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Store (used by ConnectionEngine)

        /// <summary>Reads every item of a collection (see <see cref="DataSourceCollections"/>).</summary>
        protected internal virtual Connection[] ReadAll(string collection)
        {
            throw NotConnected();
        }

        /// <summary>Adds or replaces an item (matched on its ID).</summary>
        protected internal virtual void Write(string collection, Connection connection)
        {
            throw NotConnected();
        }

        protected internal virtual void Remove(string collection, Guid id)
        {
            throw NotConnected();
        }

        protected virtual void OnBatchBegun()
        {
        }

        protected virtual void OnBatchEnded()
        {
        }

        protected InvalidOperationException NotConnected()
        {
            return new InvalidOperationException(string.Format("The data source {0} ({1}) is not connected.", Name, GetType().Name));
        }

        #endregion
    }

    /// <summary>The collections a data source stores: the entries and the custom images.</summary>
    public static class DataSourceCollections
    {
        public const string Connections = "Connections";
        public const string Images = "Images";
    }
}
