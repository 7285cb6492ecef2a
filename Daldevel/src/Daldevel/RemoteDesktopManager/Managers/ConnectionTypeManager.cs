/*
 * Keeps an ordered list of session-kind descriptors and answers questions about an entry by
 * looking up the descriptor for its type and sub type. Almost every method starts from Find or
 * from the private Descriptor helper. Getters fall back to the entry's own properties when no kind
 * matches. Setters and credential readers fall back to a generic descriptor, so they always have
 * an object to call. Credential getters first try the linked credential entry through
 * CredentialTypeManager, then read the values stored on the entry. The descriptor list is built on
 * first use and then cached, so session add-ons must be loaded in AddOnManager before anything
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Registry of the session kinds (RDP, SSH, web...) and the host and credential accessors that
    /// go through the kind of an entry. The first descriptor matching a type and sub type wins.
    /// </summary>
    public static class ConnectionTypeManager
    {
        /// <summary>
        /// Null until Descriptors is first read, then holds the same array for every later call.
        /// </summary>
        private static ConnectionTypeDescriptor[] descriptors;

        /// <summary>
        /// The session kinds, add-on sessions last; built on first use.
        /// </summary>
        public static ConnectionTypeDescriptor[] Descriptors => descriptors ??= CreateDescriptors();

        /// <summary>
        /// Returns null for a null entry instead of throwing, so callers can chain with ?. and ??
        /// as most members here do.
        /// </summary>
        public static ConnectionTypeDescriptor Find(Connection connection)
        {
            return connection == null ? null : Find(connection.ConnectionType, connection.ConnectionSubType);
        }

        /// <summary>
        /// A kind with a sub type matches only that sub type; a kind without one matches any.
        /// </summary>
        public static ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType)
        {
            // Uses two passes so an exact sub type beats a generic kind even if the generic one
            // comes earlier in the list. With kinds (X, "") and (X, "A"), Find(X, "A") returns the
            // second, while Find(X, "B") finds no exact match and falls back to the first.
            // SameSubType treats null and empty as equal, so Find(X, null) already matches (X, "")
            // in the first pass. Add-ons are appended last, so a built-in kind with the same type
            // and sub type is found before them.
            return Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType && SameSubType(d.SubType, connectionSubType))
                   ?? Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType && string.IsNullOrEmpty(d.SubType));
        }

        /// <summary>
        /// Wraps the matched descriptor in a new ConnectionConnectorDescriptor on each call; null
        /// when no kind matches.
        /// </summary>
        public static ConnectionConnectorDescriptor FindConnector(ConnectionType connectionType, string connectionSubType)
        {
            var descriptor = Find(connectionType, connectionSubType);
            return descriptor == null ? null : new ConnectionConnectorDescriptor(descriptor);
        }

        /// <summary>
        /// The descriptor of any entry, looked up in the registry of its family.
        /// </summary>
        public static BaseConnectionTypeDescriptor GetDescriptor(Connection connection)
        {
            // Null entries give null, the same as an unknown kind, so callers handle both the same
            // way.
            if (connection == null)
                return null;

            // Groups, credentials, contacts, data entries, documents, sync, VPN and tool entries
            // each have their own registry. Only the default branch consults the session list held
            // here.
            switch (connection.ConnectionType)
            {
                case ConnectionType.Group:
                    // Groups are looked up by their group type, not by the entry's ConnectionType.
                    return GroupConnectionTypeManager.Find(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
                case ConnectionType.Credential:
                case ConnectionType.CredentialRefConnection:
                    // Both plain credentials and credential-reference entries are handed to the
                    // credential registry as whole entries.
                    return CredentialTypeManager.Find(connection);
                case ConnectionType.Contact:
                    return ContactTypeManager.Find(connection.MetaInformation.ContactType, connection.ConnectionSubType);
                case ConnectionType.DataEntry:
                    // Only the first type listed on the data entry counts; an empty list gives
                    // null.
                    var dataEntryType = connection.DataEntry.ConnectionTypes.FirstOrDefault();
                    return dataEntryType == null ? null : DataEntryConnectionTypeManager.Find(dataEntryType.DataEntryConnectionType, dataEntryType.SubConnectionType);
                case ConnectionType.Document:
                    return DocumentTypeManager.Find(connection);
                case ConnectionType.Sync:
                    return SyncTypeManager.Find(connection);
                case ConnectionType.VPN:
                    // VPN entries are keyed by their VPN application and its sub type.
                    return VPNManager.Find(connection.VPN.Application, connection.VPN.ApplicationSubType);
                case ConnectionType.Tool:
                    return SessionToolTypeManager.Find(connection.Tools.ConnectionType, connection.ConnectionSubType);
                default:
                    // Every other type is treated as a session and resolved through Find.
                    return Find(connection);
            }
        }

        /// <summary>
        /// The checks run in a fixed order, group then credential then session, so an entry
        /// matching more than one is classed by the first that succeeds. Default means none of the
        /// three matched.
        /// </summary>
        public static ConnectionRootType GetConnectionRootType(Connection connection)
        {
            if (ConnectionDefinitionManager.IsGroupType(connection, true))
                return ConnectionRootType.Group;
            if (ConnectionDefinitionManager.IsCredentialType(connection, true))
                return ConnectionRootType.Credential;
            if (ConnectionDefinitionManager.IsSessionType(connection, true))
                return ConnectionRootType.Session;
            return ConnectionRootType.Default;
        }

        /// <summary>
        /// Prefers the descriptor's own TypeID and only builds one from the type and sub type when
        /// no registry knows the entry.
        /// </summary>
        public static string GetTypeID(Connection connection) => GetDescriptor(connection)?.TypeID ?? GetTypeID(connection.ConnectionType, connection.ConnectionSubType);

        /// <summary>
        /// Joins the enum name and the sub type. For example, MySql with a null sub type gives
        /// "MySql", because concatenating null adds nothing.
        /// </summary>
        public static string GetTypeID(ConnectionType connectionType, string connectionSubType) => connectionType + connectionSubType;

        /// <summary>
        /// The display name of the entry's kind; the enum text when no descriptor knows it.
        /// </summary>
        public static string GetTypeName(Connection connection)
        {
            // Falls back to the localized enum text, so an unregistered type still gets a readable
            // name.
            return GetDescriptor(connection)?.Name ?? LocalizationManager.GetEnumText(connection.ConnectionType);
        }

        /// <summary>
        /// An empty string rather than null when no kind matches.
        /// </summary>
        public static string GetDefaultOS(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.DefaultOS ?? string.Empty;

        /// <summary>
        /// Zero means no matching kind; GetHostExtended and SupportLinkableVPN compare against this
        /// value.
        /// </summary>
        public static int GetDefaultPort(Connection connection) => Find(connection)?.DefaultPort ?? 0;

        /// <summary>
        /// A null entry is unsupported rather than an error.
        /// </summary>
        public static bool IsSupported(Connection connection) => connection != null && IsSupported(connection.ConnectionType, connection.ConnectionSubType);

        /// <summary>
        /// Known to the registry and not excluded by the data source's settings.
        /// </summary>
        public static bool IsSupported(ConnectionType connectionType, string connectionSubType)
        {
            // A kind unknown to the registry is never supported, whatever the data source says.
            var descriptor = Find(connectionType, connectionSubType);
            // The comparison with true means a missing DataSourceSettings, or a null answer,
            // counts as not excluded.
            return descriptor != null && ConnectionManager.DataSourceSettings?.IsExcludedType(descriptor.TypeID) != true;
        }

        /// <summary>
        /// Each Support and Is query below has the same shape: false when no kind matches,
        /// otherwise the descriptor's flag.
        /// </summary>
        public static bool IsPlatformSupported(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.IsPlatformSupported == true;

        public static bool SupportPing(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportPing == true;

        public static bool SupportOpen(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportOpen == true;

        /// <summary>
        /// The entry overload passes SubMode through to the type-based overload.
        /// </summary>
        public static bool SupportEmbedded(Connection connection) => connection != null && SupportEmbedded(connection.ConnectionType, connection.ConnectionSubType, connection.SubMode);

        public static bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int subMode) => Find(connectionType, connectionSubType)?.SupportEmbedded == true;

        public static bool SupportExternal(Connection connection) => connection != null && SupportExternal(connection.ConnectionType, connection.ConnectionSubType, connection.SubMode);

        public static bool SupportExternal(ConnectionType connectionType, string connectionSubType, int subMode) => Find(connectionType, connectionSubType)?.SupportExternal == true;

        public static bool SupportFullScreen(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportFullScreen == true;

        public static bool SupportReconnectEmbedded(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportReconnectEmbedded == true;

        public static bool SupportConsole(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportConsole == true;

        public static bool SupportNoConsole(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportNoConsole == true;

        public static bool SupportLogOff(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportLogOff == true;

        /// <summary>
        /// Needs both the kind's log-off support and an open session for this entry in
        /// OpenedConnectionManager.
        /// </summary>
        public static bool CanLogOff(Connection connection) => connection != null && SupportLogOff(connection.ConnectionType, connection.ConnectionSubType) && OpenedConnectionManager.IsOpened(connection);

        public static bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportBatchEdit == true;

        public static bool SupportUserSettings(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportUserSettings == true;

        /// <summary>
        /// Unlike most queries here, this takes the entry directly; a null entry reaches Find,
        /// which returns null, so the result is false.
        /// </summary>
        public static bool SupportNavigateTo(Connection connection) => Find(connection)?.SupportNavigateTo == true;

        public static bool SupportAttachedDocument(Connection connection) => Find(connection)?.SupportAttachedDocument == true;

        public static bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.SupportNoCredentialLogon == true;

        /// <summary>
        /// True when every entry opens without credentials; false for none.
        /// </summary>
        public static bool SupportNoCredentialLogon(Connection[] connections)
        {
            // The explicit length check matters because All returns true on an empty array.
            // Without it, selecting nothing would count as "no credentials needed".
            return connections != null && connections.Length > 0 && connections.All(c => SupportNoCredentialLogon(c.ConnectionType, c.ConnectionSubType));
        }

        /// <summary>
        /// Only kinds whose protocol the secure gateway carries, and only when shown inside the
        /// application.
        /// </summary>
        public static bool SupportSecureGatewayUsage(ConnectionType connectionType, bool isExternal)
        {
            // Looks for any descriptor of the type with SupportSecureGateway, ignoring sub type.
            // External sessions are always refused, whatever the kind.
            return !isExternal && Descriptors.Any(d => d.ConnectionType == connectionType && d.SupportSecureGateway);
        }

        /// <summary>
        /// An unknown kind logs nothing on close (None).
        /// </summary>
        public static ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.LogCloseEmbedded ?? ConnectionLogCloseMode.None;

        public static ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType) => Find(connectionType, connectionSubType)?.LogCloseExternal ?? ConnectionLogCloseMode.None;

        /// <summary>
        /// Whether the entry may go through a VPN; a gateway or SSH tunnel needs a port to forward.
        /// </summary>
        public static bool SupportLinkableVPN(Connection connection, VPNApplication? application = null)
        {
            // The kind must allow VPN linking at all before the application is considered.
            var descriptor = Find(connection);
            if (descriptor == null || !descriptor.SupportLinkableVPN)
                return false;

            // For a null application or one other than the two gateways, the kind's flag is
            // enough. For ExistingGateway or CitrixGateway, a port is also needed, taken from
            // either the kind's default port or the entry's own HostPort. For example, a MySql
            // entry (default 3306) passes even with HostPort 0, provided its kind allows linking.
            return application is not (VPNApplication.ExistingGateway or VPNApplication.CitrixGateway) || descriptor.DefaultPort > 0 || connection.HostPort > 0;
        }

        /// <summary>
        /// Credential entries holding a connection string offer it.
        /// </summary>
        public static bool SupportConnectionString(Connection connection)
        {
            // Only credential entries qualify, and only when the connection string is non-empty.
            return connection != null && ConnectionDefinitionManager.IsCredentialType(connection, false) && !string.IsNullOrEmpty(connection.Credentials.ConnectionString);
        }

        /// <summary>
        /// The entry's connection string, its variables replaced when resolving; null when it
        /// has none.
        /// </summary>
        public static DataConnectionString GetConnectionString(Connection connection, bool resolving = true)
        {
            // Returns null both for entries that are not credentials and for credentials whose
            // connection string is empty.
            if (!SupportConnectionString(connection))
                return null;

            var value = connection.Credentials.ConnectionString;
            // Expands variables before wrapping; pass resolving false to keep placeholders, for
            // example when editing.
            return new DataConnectionString(resolving ? VariableManager.ExpandVariables(value) : value);
        }

        public static BaseConnectionOverride CreateConnectionOverride(ConnectionType connectionType, string connectionSubType)
        {
            // Null for an unknown kind, so callers cannot create overrides for types the registry
            // does not list.
            return Find(connectionType, connectionSubType) == null ? null : new BaseConnectionOverride(connectionType, connectionSubType);
        }

        /// <summary>
        /// Asks for the credentials an entry set to prompt for; false when the user cancels.
        /// </summary>
        public static bool PrepareCustomOpen(Connection connection)
        {
            // True lets the caller go on opening; entries that do not prompt skip the dialog
            // entirely.
            if (connection == null || !GetHostHasPromptForCredentials(connection))
                return true;

            // ShowWindow asks the user for the credential; a null result is treated as a cancel
            // and stops the open.
            var credential = CredentialTypeManager.GetCredentialResolved(connection, connection.CredentialConnectionID, CredentialRepositoryDestination.UI, CredentialResolveMode.ShowWindow);
            if (credential == null)
                return false;

            // Writes the answered values into the entry itself through the kind's setters, so
            // later getters read them back.
            SetHostUserName(connection, credential.UserName);
            SetHostDomain(connection, credential.Domain);
            SetHostPassword(connection, credential.Password);
            return true;
        }

        /// <summary>
        /// Records the entry in the most-recently-used list after a successful connect; null is
        /// ignored.
        /// </summary>
        public static void AfterConnect(Connection connection)
        {
            if (connection != null)
                MRUConnectionManager.Add(connection);
        }

        /// <summary>
        /// Logs the end of a session handed to an outside application.
        /// </summary>
        public static void AfterClose(ConnectionResult connectionResult)
        {
            // Logs only when the kind's external close mode is All; None and any other mode skip
            // logging here.
            if (connectionResult?.Connection != null && SupportLogCloseExternal(connectionResult.ConnectionType, connectionResult.ConnectionSubType) == ConnectionLogCloseMode.All)
                LogManager.LogConnectionClosed(connectionResult.Connection);
        }

        /// <summary>
        /// Uses the kind's host when it gives a non-null value, else the entry's Host. Set resolved
        /// to true to expand variables in the result.
        /// </summary>
        public static string GetHost(Connection connection, bool resolved = false)
        {
            var host = Find(connection)?.GetHost(connection) ?? connection?.Host;
            return resolved ? VariableManager.ExpandVariables(host) : host;
        }

        /// <summary>
        /// Setters go through Descriptor, which falls back to a generic descriptor, so an unknown
        /// kind still gets its value written.
        /// </summary>
        public static void SetHost(Connection connection, string host) => Descriptor(connection).SetHost(connection, host);

        /// <summary>
        /// Getters fall back to the entry's own property when the kind is unknown or returns null.
        /// </summary>
        public static string GetHostFull(Connection connection) => Find(connection)?.GetHostFull(connection) ?? connection.HostFull;

        public static void SetHostFull(Connection connection, string host) => Descriptor(connection).SetHostFull(connection, host);

        public static string GetHostWithPort(Connection connection) => Find(connection)?.GetHostWithPort(connection) ?? connection.HostWithPort;

        public static void SetHostWithPort(Connection connection, string host) => Descriptor(connection).SetHostWithPort(connection, host);

        /// <summary>
        /// The host with its port, or with the domain when it has no port ("domain\host").
        /// </summary>
        public static string GetHostExtended(Connection connection)
        {
            // Uses the unresolved domain (resolving false), so no credential lookup or prompt
            // happens here.
            var host = GetHostWithPort(connection);
            var domain = GetHostDomain(connection, false);
            // The domain prefix is added only when both parts are non-empty and the port equals
            // the kind's default port. Otherwise the host with port is returned unchanged. For a
            // MySql entry on port 3306 with domain CORP, the result is CORP\ followed by the host
            // text; on port 3307 it is the host text alone.
            return string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(host) || GetHostPort(connection) != GetDefaultPort(connection) ? host : domain + "\\" + host;
        }

        /// <summary>
        /// Falls back to the entry's HostPort when the kind is unknown.
        /// </summary>
        public static int GetHostPort(Connection connection) => Find(connection)?.GetHostPort(connection) ?? connection.HostPort;

        public static void SetHostPort(Connection connection, int port) => Descriptor(connection).SetHostPort(connection, port);

        public static string GetUrl(Connection connection) => Find(connection)?.GetUrl(connection) ?? connection.Url;

        /// <summary>
        /// The URL with its variables expanded.
        /// </summary>
        public static string GetHostUrl(Connection connection) => VariableManager.ExpandVariables(GetUrl(connection));

        /// <summary>
        /// The scheme and authority of the entry's URL, without path or query.
        /// </summary>
        public static string GetHostUrlMain(Connection connection)
        {
            // The expanded URL is parsed here, after variable expansion.
            var url = GetHostUrl(connection);
            // Keeps scheme, host and port and drops path and query. Text that is not an absolute
            // URI is returned as it is.
            return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.GetLeftPart(UriPartial.Authority) : url;
        }

        public static void SetHostUrl(Connection connection, string url) => Descriptor(connection).SetUrl(connection, url);

        /// <summary>
        /// The parameter part of the entry's address (after '?'), or the add-on parameters.
        /// </summary>
        public static string GetParameterValue(Connection connection)
        {
            // A null URL is treated as empty, so the result below is empty rather than an
            // exception.
            var url = GetUrl(connection) ?? string.Empty;
            var index = url.IndexOf('?');
            // Returns everything after the first '?'. For "a?b=1" that is "b=1"; with no '?' the
            // result is empty.
            return index < 0 ? string.Empty : url.Substring(index + 1);
        }

        public static bool GetHostHasPromptForCredentials(Connection connection)
        {
            // Either the entry's own flag or the credential registry's prompt rule makes it
            // prompt.
            return connection != null && (connection.PromptCredentials || CredentialTypeManager.IsPromptCredential(connection));
        }

        public static string GetHostUserName(Connection connection, bool resolving = true)
        {
            // With resolving false, no lookup of the linked credential is made and only the
            // entry's stored value is read.
            var credential = resolving ? ResolveCredential(connection) : null;
            // A resolved linked credential wins. Without one, or when it resolves to null, the
            // kind's stored user name is used.
            return credential != null ? credential.UserName : Descriptor(connection).GetUserName(connection);
        }

        public static void SetHostUserName(Connection connection, string userName) => Descriptor(connection).SetUserName(connection, userName);

        /// <summary>
        /// Same order as the user name: linked credential first, then the value stored on the
        /// entry.
        /// </summary>
        public static string GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null)
        {
            var credential = resolving ? ResolveCredential(connection) : null;
            return credential != null ? credential.Domain : Descriptor(connection).GetDomain(connection);
        }

        public static void SetHostDomain(Connection connection, string domain) => Descriptor(connection).SetDomain(connection, domain);

        public static string GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.Resolve)
        {
            // CredentialResolveMode.None skips the linked credential. Any other mode is passed on
            // to the resolver unchanged.
            var credential = resolving == CredentialResolveMode.None ? null : ResolveCredential(connection, resolving);
            return credential != null ? credential.Password : Descriptor(connection).GetPassword(connection);
        }

        /// <summary>
        /// False only for a null entry; otherwise the kind's setter is always called.
        /// </summary>
        public static bool SetHostPassword(Connection connection, string password)
        {
            if (connection == null)
                return false;

            Descriptor(connection).SetPassword(connection, password);
            return true;
        }

        public static bool SetHostPassword(Connection connection, SecureString password)
        {
            // NetworkCredential turns the SecureString into a plain string before storing it; a
            // null SecureString clears the password by storing null.
            return SetHostPassword(connection, password == null ? null : new NetworkCredential(string.Empty, password).Password);
        }

        /// <summary>
        /// The credentials the entry opens with: those of its credential entry when it links one,
        /// else its own.
        /// </summary>
        public static CredentialInfo GetHostCredentialInfo(Connection connection, Connection owner, CredentialRepositoryDestination destination, bool resolving = true, OpenConnectionParameter openConnectionParameters = null, CredentialResolveParameters resolveParameters = null)
        {
            // The owner, when given, is the entry the lookup is made for, but the credential ID
            // always comes from the entry itself.
            var credential = resolving ? CredentialTypeManager.GetCredentialResolved(owner ?? connection, connection.CredentialConnectionID, destination, CredentialResolveMode.Resolve) : null;
            var descriptor = Descriptor(connection);
            // When nothing is resolved, the three stored values are bundled into a new
            // CredentialInfo.
            return credential ?? new CredentialInfo(descriptor.GetUserName(connection), descriptor.GetDomain(connection), descriptor.GetPassword(connection));
        }

        public static DataPrivateKey GetPrivateKey(Connection connection, bool resolving = true)
        {
            // A linked private-key entry is consulted only when resolving and only when the entry
            // names one.
            if (resolving && !string.IsNullOrEmpty(connection.PrivateKeyConnectionID))
            {
                // The key entry is searched in the engine that holds this entry; a missing engine
                // or entry falls through to the kind's own settings.
                var keyEntry = EngineCurrencyManager.FromConnection(connection)?.FindConnection(connection.PrivateKeyConnectionID);
                if (keyEntry != null)
                    return keyEntry.Credentials.ToPrivateKey();
            }

            // Null when the kind is unknown or keeps no private-key settings.
            return Find(connection)?.GetPrivateKeySettings(connection)?.ToPrivateKey();
        }

        public static void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
            // Does nothing when the kind is unknown or has no private-key settings, with no error
            // reported.
            Find(connection)?.GetPrivateKeySettings(connection)?.SetPrivateKey(privateKey);
        }

        /// <summary>
        /// A web entry follows the application's browser extension setting.
        /// </summary>
        public static WebBrowserExtensionMode GetWebBrowserExtensionMode(WebConnection webConnection) => webConnection == null ? WebBrowserExtensionMode.None : OptionManager.Options.WebBrowserExtensionMode;

        /// <summary>
        /// A web data entry keeps its own mode unless it is left at Default.
        /// </summary>
        public static WebBrowserExtensionMode GetWebBrowserExtensionMode(DataEntryConnection dataEntryConnection)
        {
            // A null entry gives None instead of the application setting.
            if (dataEntryConnection == null)
                return WebBrowserExtensionMode.None;

            // Default defers to the application setting; any other value is used as it is.
            return dataEntryConnection.WebBrowserExtensionMode == WebBrowserExtensionMode.Default ? OptionManager.Options.WebBrowserExtensionMode : dataEntryConnection.WebBrowserExtensionMode;
        }

        private static CredentialInfo ResolveCredential(Connection connection, CredentialResolveMode mode = CredentialResolveMode.Resolve)
        {
            // Entries without a linked credential ID never start a lookup, so no prompt can appear
            // from here.
            if (connection == null || string.IsNullOrEmpty(connection.CredentialConnectionID))
                return null;

            // Always resolves for the UI destination, whatever the caller will use the value for.
            return CredentialTypeManager.GetCredentialResolved(connection, connection.CredentialConnectionID, CredentialRepositoryDestination.UI, mode);
        }

        /// <summary>
        /// The entry's kind, or the shared behaviour when the registry does not know it.
        /// </summary>
        private static ConnectionTypeDescriptor Descriptor(Connection connection)
        {
            // A new generic descriptor is made on each call for an unknown type and is not added
            // to the list.
            return Find(connection) ?? new GenericConnectionTypeDescriptor(connection.ConnectionType);
        }

        /// <summary>
        /// Case-insensitive, with null and empty counted as the same sub type.
        /// </summary>
        private static bool SameSubType(string left, string right) => string.Equals(left ?? string.Empty, right ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        private static ConnectionTypeDescriptor[] CreateDescriptors()
        {
            // List order matters because Find returns the first match.
            var list = new List<ConnectionTypeDescriptor>
            {
                new RDPConnectionTypeDescriptor(),
                new VNCConnectionTypeDescriptor(),
                new ARDConnectionTypeDescriptor(),
                new SSHShellConnectionTypeDescriptor(),
                new TelnetConnectionTypeDescriptor(),
                new WebBrowserConnectionTypeDescriptor(),
                new FTPConnectionTypeDescriptor(),
                new FTPSConnectionTypeDescriptor(),
                new SFTPConnectionTypeDescriptor(),
                new SCPConnectionTypeDescriptor(),
                new PowerShellConnectionTypeDescriptor(),
                new TeamViewerConnectionTypeDescriptor(),
                new AnyDeskConnectionTypeDescriptor(),
                new GenericConnectionTypeDescriptor(ConnectionType.Putty, 22),
                new GenericConnectionTypeDescriptor(ConnectionType.MySql, 3306),
                new GenericConnectionTypeDescriptor(ConnectionType.Microsoft_SQL_Server, 1433),
                new GenericConnectionTypeDescriptor(ConnectionType.SQLite),
                new GenericConnectionTypeDescriptor(ConnectionType.ODBC),
                new GenericConnectionTypeDescriptor(ConnectionType.HyperV, 2179),
                new GenericConnectionTypeDescriptor(ConnectionType.VSphere, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.VMRC, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.VMwareHorizon, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.VmwareWorkstation),
                new GenericConnectionTypeDescriptor(ConnectionType.VM_VirtualBox),
                new GenericConnectionTypeDescriptor(ConnectionType.iLo, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.IbmIlo, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.iDrac8, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.Intel_AMT, 16992),
                new GenericConnectionTypeDescriptor(ConnectionType.RadminViewer, 4899),
                new GenericConnectionTypeDescriptor(ConnectionType.ScreenConnect, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.Web_Site, 443),
                new GenericConnectionTypeDescriptor(ConnectionType.WMI, 135),
                new GenericConnectionTypeDescriptor(ConnectionType.Raw_TCP),
                new GenericConnectionTypeDescriptor(ConnectionType.Raw_TCP_TLS),
                new GenericConnectionTypeDescriptor(ConnectionType.ProxyShell),
                new GenericConnectionTypeDescriptor(ConnectionType.DataTunnel),
                new GenericConnectionTypeDescriptor(ConnectionType.DaldeVel_Gateway),
                new GenericConnectionTypeDescriptor(ConnectionType.AWSSession),
                new GenericConnectionTypeDescriptor(ConnectionType.DMZ),
                new GenericConnectionTypeDescriptor(ConnectionType.Display),
                new GenericConnectionTypeDescriptor(ConnectionType.Excel),
                new GenericConnectionTypeDescriptor(ConnectionType.Executable),
                new GenericConnectionTypeDescriptor(ConnectionType.Generic_Remote_Control),
                new GenericConnectionTypeDescriptor(ConnectionType.NetstatLive),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_MicrosoftTerminal, 3389),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_RDP, 3389),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_RdpFile, 3389),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_SSH, 22),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_TeamViewer),
                new GenericConnectionTypeDescriptor(ConnectionType.RemoteDesktopServices_VNC, 5900),
                new GenericConnectionTypeDescriptor(ConnectionType.WSL_Terminal),
                new GenericConnectionTypeDescriptor(ConnectionType.WSL_Server_Terminal),
                new GenericConnectionTypeDescriptor(ConnectionType.LabManager)
            };

            // Only add-ons of type SessionAddOn become kinds, each wrapped in its own descriptor
            // and placed after every built-in one.
            list.AddRange(AddOnManager.AddOns.Where(a => a.Type == AddOnInfo.AddOnType.SessionAddOn).Select(a => new AddOnConnectionTypeDescriptor(a)));
            return list.ToArray();
        }
    }
}
