using System.Globalization;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry of a data source (session, group, credential, data entry, document, ...). It is
    /// serialised to XML (the .rdm format, templates, clipboard), so every stored value is a public
    /// read/write property and every sub-object is created with the entry.
    /// </summary>
    [Serializable]
    public partial class Connection
    {
        private List<Connection> children = new List<Connection>();

        public Connection()
        {
            ID = Guid.NewGuid();
        }

        #region Identity

        public Guid ID { get; set; }

        /// <summary>The ID as the string that data sources, favourites and links use.</summary>
        [XmlIgnore]
        public string IDString
        {
            get => ID.ToString();
            set => ID = Guid.TryParse(value, out var id) ? id : Guid.Empty;
        }

        public string Name { get; set; } = string.Empty;

        public ConnectionType ConnectionType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        /// <summary>The type's name as shown in lists and in the exports.</summary>
        [XmlIgnore]
        public string ConnectionTypeName => ConnectionType.ToString();

        /// <summary>The folders of the entry, separated by ';'; the first is its main folder unless GroupMain says otherwise.</summary>
        public string Group { get; set; } = string.Empty;

        /// <summary>The main folder: the one set, else the first of Group.</summary>
        public string GroupMain
        {
            get => string.IsNullOrEmpty(groupMain) ? Groups.FirstOrDefault() ?? string.Empty : groupMain;
            set => groupMain = value ?? string.Empty;
        }

        private string groupMain = string.Empty;

        /// <summary>Only a main folder that was set is written.</summary>
        public bool ShouldSerializeGroupMain() => !string.IsNullOrEmpty(groupMain);

        public string RepositoryID { get; set; } = string.Empty;

        [XmlIgnore]
        public bool IsPrivate { get; set; }

        [XmlIgnore]
        public bool IsExternalRepository { get; set; }

        public bool IsFavorite { get; set; }

        public string FavoritePath { get; set; } = string.Empty;

        public int SubMode { get; set; }

        public DateTime? CreationDateTime { get; set; }

        public string CreatedBy { get; set; } = string.Empty;

        public DateTime? UpdateDateTime { get; set; }

        public string UpdatedBy { get; set; } = string.Empty;

        public string CreationSource { get; set; } = string.Empty;

        /// <summary>The file an imported entry came from.</summary>
        public string ImportSource { get; set; } = string.Empty;

        public SealState SealState { get; set; }

        public bool AllowPasswordVariable { get; set; }

        #endregion

        #region Host

        /// <summary>The address as entered: a host name, optionally followed by ":port".</summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>The address with its ":port" suffix, if any (the stored <see cref="Url"/>).</summary>
        [XmlIgnore]
        public string HostFull
        {
            get => Url ?? string.Empty;
            set => Url = value ?? string.Empty;
        }

        /// <summary>
        /// The host part of <see cref="HostFull"/>. Setting it keeps the port suffix already in
        /// HostFull, e.g. "old:3390" set to "srv" gives "srv:3390".
        /// </summary>
        [XmlIgnore]
        public string Host
        {
            get => SplitHostPort(HostFull, out _);
            set
            {
                SplitHostPort(HostFull, out var port);
                Url = string.IsNullOrEmpty(port) || string.IsNullOrEmpty(value) ? value ?? string.Empty : value + ":" + port;
            }
        }

        public int HostPort { get; set; }

        /// <summary>
        /// The host with its port: HostFull when it holds a port, else Host plus HostPort when one is
        /// set. Setting "host:port" stores the host and the port separately.
        /// </summary>
        [XmlIgnore]
        public string HostWithPort
        {
            get
            {
                var host = SplitHostPort(HostFull, out var port);
                if (!string.IsNullOrEmpty(port))
                    return HostFull;
                return HostPort > 0 && !string.IsNullOrEmpty(host) ? host + ":" + HostPort.ToString(CultureInfo.InvariantCulture) : host;
            }
            set
            {
                var host = SplitHostPort(value, out var port);
                Url = host;
                if (int.TryParse(port, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iPort))
                    HostPort = iPort;
            }
        }

        /// <summary>A port that overrides HostPort; it may hold variables.</summary>
        public string CustomPort { get; set; } = string.Empty;

        public string WebBrowserUrl { get; set; } = string.Empty;

        public WebBrowserApplication WebBrowserApplication { get; set; }

        public int HostSourceMode { get; set; }

        public string HostConnectionID { get; set; } = string.Empty;

        public int AlternateHostMode { get; set; }

        public string AlternateHosts { get; set; } = string.Empty;

        public string QuickConnectValue { get; set; } = string.Empty;

        public string TabTitle { get; set; } = string.Empty;

        public PingConnectionMode PingConnectionMode { get; set; }

        public string WakeOnLANBroadcastIPAddress { get; set; } = string.Empty;

        public int WakeOnLANPort { get; set; }

        public ConnectionDisplayMode DisplayMode { get; set; }

        public int DisplayMonitor { get; set; }

        #endregion

        #region Credentials

        public string CredentialConnectionID { get; set; } = string.Empty;

        public string CredentialConnectionSavedPath { get; set; } = string.Empty;

        public string CredentialDynamicValue { get; set; } = string.Empty;

        public string CredentialPrivateVaultSearchString { get; set; } = string.Empty;

        public string PersonalConnectionID { get; set; } = string.Empty;

        public string PrivateKeyConnectionID { get; set; } = string.Empty;

        public string PrivateKeySearchString { get; set; } = string.Empty;

        public string HostUserName { get; set; } = string.Empty;

        public string HostDomain { get; set; } = string.Empty;

        /// <summary>The user name under its short name, as the CSV import's default values use it.</summary>
        [XmlIgnore]
        public string User
        {
            get => HostUserName;
            set => HostUserName = value ?? string.Empty;
        }

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        /// <summary>The password in clear, read and written through <see cref="SafePassword"/>.</summary>
        [XmlIgnore]
        public string HostPassword
        {
            get => Unprotect(SafePassword);
            set => SafePassword = Protect(value);
        }

        /// <summary>A clear-text password carried by an import, moved into the protected field before saving.</summary>
        public string ClearTextPassword { get; set; } = string.Empty;

        /// <summary>A clear-text private key carried by an import, moved into the type's settings before saving.</summary>
        public string ClearTextPrivateKeyData { get; set; } = string.Empty;

        public bool PromptCredentials { get; set; }

        public bool SetHostPassword(string password)
        {
            HostPassword = password;
            return true;
        }

        /// <summary>Removes every credential the entry holds itself and its link to a credential entry.</summary>
        public void ClearCredential()
        {
            HostUserName = string.Empty;
            HostDomain = string.Empty;
            SafePassword = string.Empty;
            ClearTextPassword = string.Empty;
            CredentialConnectionID = string.Empty;
            CredentialConnectionSavedPath = string.Empty;
            CredentialDynamicValue = string.Empty;
            CredentialPrivateVaultSearchString = string.Empty;
        }

        public void ClearPasswordHistory()
        {
            MetaInformation.PasswordHistory = null;
            MetaInformation.SafePasswordHistory = string.Empty;
        }

        #endregion

        #region Description and image

        public string Description { get; set; } = string.Empty;

        public string DescriptionRtf { get; set; } = string.Empty;

        public string DescriptionUrl { get; set; } = string.Empty;

        public DescriptionMode DescriptionMode { get; set; }

        public byte[] Image { get; set; }

        public string ImageName { get; set; } = string.Empty;

        public string ImageMD5 { get; set; } = string.Empty;

        public string CustomImageID { get; set; } = string.Empty;

        [XmlIgnore]
        public bool HasImage => Image != null && Image.Length > 0;

        /// <summary>True when the image is a custom image of the image library, named by CustomImageID.</summary>
        [XmlIgnore]
        public bool HasLinkedImage => Guid.TryParse(CustomImageID, out var id) && id != Guid.Empty;

        #endregion

        #region Templates

        public string TemplateName { get; set; } = string.Empty;

        public string TemplateSourceID { get; set; } = string.Empty;

        public bool LocalTemplate { get; set; }

        public bool SharedTemplate { get; set; }

        /// <summary>The entries of a template group.</summary>
        public Connection[] TemplateGroup { get; set; }

        [XmlIgnore]
        public bool IsTemplate => LocalTemplate || SharedTemplate || ConnectionType == ConnectionType.TemplateGroup;

        [XmlIgnore]
        public bool IsTemplateGroup => ConnectionType == ConnectionType.TemplateGroup;

        #endregion

        #region Sub connections

        /// <summary>The parent of a separately stored sub connection.</summary>
        public string ParentID { get; set; }

        [XmlIgnore]
        public bool IsSubConnection => !string.IsNullOrEmpty(ParentID);

        /// <summary>The entry that holds this one among its legacy (embedded) children.</summary>
        [XmlIgnore]
        public Connection ParentLegacy { get; set; }

        [XmlIgnore]
        public bool IsChildLegacy => ParentLegacy != null;

        /// <summary>The legacy children, stored inside the parent.</summary>
        [XmlIgnore]
        public List<Connection> Children => children;

        [XmlIgnore]
        public bool HasChildrenLegacy => children.Count > 0;

        /// <summary>The legacy children as serialised.</summary>
        [XmlArray("SubConnections")]
        public Connection[] SubConnections
        {
            get => children.Count == 0 ? null : children.ToArray();
            set
            {
                children = new List<Connection>();
                foreach (var child in value ?? Array.Empty<Connection>())
                {
                    AddChildLegacy(child);
                }
            }
        }

        public void AddChildLegacy(Connection child)
        {
            child.ParentLegacy = this;
            children.Add(child);
        }

        public void RemoveChildLegacy(Connection child)
        {
            if (children.Remove(child))
                child.ParentLegacy = null;
        }

        /// <summary>Makes <paramref name="child"/> a sub connection of this entry.</summary>
        public void AddChild(Connection child)
        {
            child.ParentID = IDString;
            child.RepositoryID = RepositoryID;
            AddChildLegacy(child);
        }

        public Connection[] GetChildrenSorted()
        {
            return children.OrderBy(c => c.Name, StringComparer.CurrentCultureIgnoreCase).ToArray();
        }

        #endregion

        #region Kinds

        /// <summary>Entries that hold data or settings rather than open a session.</summary>
        private static readonly ConnectionType[] NonSessionTypes =
        {
            ConnectionType.Group, ConnectionType.TemplateGroup, ConnectionType.DataEntry, ConnectionType.Credential,
            ConnectionType.CredentialRefConnection, ConnectionType.Contact, ConnectionType.Document, ConnectionType.Sync,
            ConnectionType.VPN, ConnectionType.Pam, ConnectionType.PamProvider, ConnectionType.Tool, ConnectionType.Shortcut,
            ConnectionType.PrivateKey, ConnectionType.PasswordVault, ConnectionType.ContactSection, ConnectionType.Any
        };

        /// <summary>A folder; with <paramref name="includeTemplateGroup"/> a template group counts too.</summary>
        public bool IsGroupType(bool includeTemplateGroup)
        {
            return ConnectionType == ConnectionType.Group || (includeTemplateGroup && ConnectionType == ConnectionType.TemplateGroup);
        }

        /// <summary>An entry that opens a session; with <paramref name="includeVPN"/> a VPN counts too.</summary>
        public bool IsSessionType(bool includeVPN)
        {
            return !NonSessionTypes.Contains(ConnectionType) || (includeVPN && ConnectionType == ConnectionType.VPN);
        }

        /// <summary>A folder that opens several entries at once; with <paramref name="includeMacro"/> a macro folder counts too.</summary>
        public bool IsPlaylistType(bool includeMacro)
        {
            return ConnectionType == ConnectionType.Group
                   && (GroupDetails.GroupType == GroupConnectionType.MultiConnection || (includeMacro && GroupDetails.GroupType == GroupConnectionType.Macro));
        }

        /// <summary>True when this template makes entries of the same kind as <paramref name="mask"/> (a null mask matches all).</summary>
        public bool IsTypeMatch(Connection mask)
        {
            if (mask == null)
                return true;

            if (ConnectionType != mask.ConnectionType)
                return false;

            return ConnectionType switch
            {
                ConnectionType.DataEntry => DataEntry.ConnectionTypes.Select(t => t.DataEntryConnectionType)
                    .SequenceEqual(mask.DataEntry.ConnectionTypes.Select(t => t.DataEntryConnectionType)),
                ConnectionType.Group => GroupDetails.GroupType == mask.GroupDetails.GroupType,
                ConnectionType.Document => Document.DocumentType == mask.Document.DocumentType,
                ConnectionType.Credential => Credentials.CredentialType == mask.Credentials.CredentialType,
                ConnectionType.Contact => MetaInformation.ContactType == mask.MetaInformation.ContactType,
                ConnectionType.VPN => VPN.Application == mask.VPN.Application,
                ConnectionType.Sync => Sync.SyncType == mask.Sync.SyncType,
                ConnectionType.Tool => Tools.ConnectionType == mask.Tools.ConnectionType,
                _ => string.Equals(ConnectionSubType ?? string.Empty, mask.ConnectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase)
            };
        }

        #endregion

        #region Names

        /// <summary>The name with its environment variables (%NAME%) expanded.</summary>
        public string GetNameExpanded()
        {
            return Environment.ExpandEnvironmentVariables(Name ?? string.Empty);
        }

        /// <summary>The name with the entry's own variables ($HOST$, $USERNAME$, ...) and environment variables replaced.</summary>
        public string GetNameFormatted()
        {
            return FormatText(Name);
        }

        public string GetDescriptionUrlFormatted()
        {
            return FormatText(DescriptionUrl);
        }

        /// <summary>Makes <paramref name="group"/> the only and main folder of the entry.</summary>
        public void ResetGroupMain(string group)
        {
            Group = group ?? string.Empty;
            GroupMain = Group;
        }

        private string FormatText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var result = new StringBuilder(text)
                .Replace("$HOST$", Host)
                .Replace("$PORT$", HostPort > 0 ? HostPort.ToString(CultureInfo.InvariantCulture) : string.Empty)
                .Replace("$USERNAME$", HostUserName)
                .Replace("$DOMAIN$", HostDomain)
                .Replace("$NAME$", Name)
                .Replace("$GROUP$", GroupMain)
                .ToString();

            return Environment.ExpandEnvironmentVariables(result);
        }

        #endregion

        #region Copies

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Connection));

        /// <summary>
        /// A deep copy made through the XML form. <paramref name="keepID"/> keeps the ID, else the
        /// copy gets a new one; <paramref name="keepChildren"/> keeps the legacy children (their
        /// IDs are kept or renewed the same way).
        /// </summary>
        public Connection Clone(bool keepID = false, bool keepChildren = true)
        {
            var clone = Copy();
            clone.IsPrivate = IsPrivate;
            clone.IsExternalRepository = IsExternalRepository;
            clone.ParentLegacy = ParentLegacy;

            if (!keepChildren)
                clone.SubConnections = null;

            if (!keepID)
            {
                ResetID(clone);
                foreach (var child in clone.Children)
                {
                    ResetID(child);
                    if (child.IsSubConnection)
                        child.ParentID = clone.IDString;
                }
            }

            return clone;
        }

        /// <summary>An exact deep copy (same ID) made through the XML form.</summary>
        public Connection Copy()
        {
            using var writer = new StringWriter(CultureInfo.InvariantCulture);
            Serializer.Serialize(writer, this);
            using var reader = new StringReader(writer.ToString());
            return (Connection)Serializer.Deserialize(reader);
        }

        /// <summary>Gives the entry a new ID.</summary>
        public static void ResetID(Connection connection)
        {
            if (connection != null)
                connection.ID = Guid.NewGuid();
        }

        #endregion

        #region Helpers

        /// <summary>Splits "host:port" (or "[v6]:port"); a colon followed by anything but digits is part of the host.</summary>
        private static string SplitHostPort(string value, out string port)
        {
            port = string.Empty;
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            int index = value.LastIndexOf(':');
            if (index <= 0 || index == value.Length - 1 || (value.IndexOf(':') != index && !value.StartsWith("[", StringComparison.Ordinal)))
                return value;

            var candidate = value.Substring(index + 1);
            if (!candidate.All(char.IsDigit))
                return value;

            port = candidate;
            return value.Substring(0, index);
        }

        private const string ProtectionKey = "Daldevel.RemoteDesktopManager.Business.Connection";

        /// <summary>Protects a stored secret with the program's obfuscation under the entry key.</summary>
        internal static string Protect(string clearText)
        {
            return string.IsNullOrEmpty(clearText) ? string.Empty : UnsafeEncryptionManager.Obfuscate(clearText, ProtectionKey);
        }

        /// <summary>Reverses <see cref="Protect"/>; a value that is not protected is returned as is.</summary>
        internal static string Unprotect(string protectedText)
        {
            return string.IsNullOrEmpty(protectedText) ? string.Empty : UnsafeEncryptionManager.Deobfuscate(protectedText, ProtectionKey) ?? protectedText;
        }

        #endregion

        public override string ToString() => Name;
    }
}
