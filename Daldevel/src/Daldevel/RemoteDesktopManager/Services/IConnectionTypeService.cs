/*
 * Defines the registry of session types, identified by a ConnectionType plus a string sub-type,
 * and the per-entry operations that depend on that type: reading and writing host, port, URL, user
 * name, domain, password and private key, finding descriptors and connectors, and asking which
 * features a type supports. It extends IBaseConnectionTypeService<ConnectionType,
 * ConnectionTypeDescriptor>, which brings Descriptors and Find(ConnectionType, string); the
 * Find(Connection) declared here is a second overload next to it. Several Support queries come in
 * two forms, one taking an entry and one taking the type pair.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using System.Security;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConnectionTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConnectionTypeService : IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>
    {
        void AfterConnect(Connection connection);
        bool CanLogOff(Connection connection);
        BaseConnectionOverride CreateConnectionOverride(ConnectionType connectionType, string connectionSubType);
        /// <summary>
        /// Same signature as IConnectionStringService.GetConnectionString, with resolving also
        /// defaulting to true.
        /// </summary>
        DataConnectionString GetConnectionString(Connection connection, bool resolving = true);
        ConnectionTypeDescriptor Find(Connection connection);
        ConnectionConnectorDescriptor FindConnector(ConnectionType connectionType, string connectionSubType);
        ConnectionRootType GetConnectionRootType(Connection connection);
        string GetDefaultOS(ConnectionType connectionType, string connectionSubType);
        int GetDefaultPort(Connection connection);
        BaseConnectionTypeDescriptor GetDescriptor(Connection connection);
        /// <summary>
        /// resolve defaults to false here, while GetHostDomain and GetHostUserName take resolving
        /// defaulting to true, so a bare GetHost call passes false.
        /// </summary>
        string GetHost(Connection connection, bool resolve = false);
        /// <summary>
        /// Only connection and owner are required; resolving defaults to true and the two parameter
        /// objects default to null.
        /// </summary>
        CredentialInfo GetHostCredentialInfo(Connection connection, Connection owner, CredentialRepositoryDestination destination, bool resolving = true, OpenConnectionParameter openConnectionParameters = null, CredentialResolveParameters resolveParameters = null);
        string GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null);
        string GetHostExtended(Connection connection);
        string GetHostFull(Connection connection);
        bool GetHostHasPromptForCredentials(Connection connection);
        /// <summary>
        /// Takes a CredentialResolveMode instead of a bool and defaults to Resolve;
        /// IDataEntryConnectionTypeService declares the same method with None as its default.
        /// </summary>
        string GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.Resolve);
        int GetHostPort(Connection connection);
        string GetHostUrl(Connection connection);
        string GetHostUrlMain(Connection connection);
        bool IsPlatformSupported(ConnectionType connectionType, string connectionSubType);
        string GetHostUserName(Connection connection, bool resolving = true);
        string GetHostWithPort(Connection connection);
        string GetParameterValue(Connection connection);
        DataPrivateKey GetPrivateKey(Connection connection, bool resolving = true);
        /// <summary>
        /// One overload reads the type from an entry, the other takes the type and sub-type
        /// directly.
        /// </summary>
        string GetTypeID(Connection connection);
        string GetTypeID(ConnectionType connectionType, string connectionSubType);
        string GetTypeName(Connection connection);
        string GetUrl(Connection connection);
        /// <summary>
        /// Overloaded on the entry class, so the compile-time type of the argument decides which
        /// one is called.
        /// </summary>
        WebBrowserExtensionMode GetWebBrowserExtensionMode(WebConnection webConnection);
        WebBrowserExtensionMode GetWebBrowserExtensionMode(DataEntryConnection dataEntryConnection);
        bool IsSupported(Connection connection);
        bool IsSupported(ConnectionType type, string subType);
        bool PrepareCustomOpen(Connection connection);
        void SetHost(Connection connection, string host);
        void SetHostDomain(Connection connection, string domain);
        void SetHostFull(Connection connection, string host);
        /// <summary>
        /// Accepts the password as string or SecureString and returns a bool, unlike every other
        /// setter here, which returns nothing.
        /// </summary>
        bool SetHostPassword(Connection connection, string password);
        bool SetHostPassword(Connection connection, SecureString password);
        void SetHostPort(Connection connection, int port);
        void SetHostUrl(Connection connection, string url);
        void SetHostUserName(Connection connection, string userName);
        void SetHostWithPort(Connection connection, string host);
        void SetPrivateKey(Connection connection, DataPrivateKey privateKey);
        bool SupportAttachedDocument(Connection connection);
        bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType);
        bool SupportConnectionString(Connection connection);
        bool SupportConsole(ConnectionType connectionType, string connectionSubType);
        bool SupportEmbedded(Connection connection);
        /// <summary>
        /// subMode is an int passed with the type pair; the entry overload takes no such value.
        /// </summary>
        bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int subMode);
        bool SupportExternal(Connection connection);
        bool SupportExternal(ConnectionType connectionType, string connectionSubType, int subMode);
        bool SupportFullScreen(ConnectionType connectionType, string connectionSubType);
        /// <summary>
        /// These two return a ConnectionLogCloseMode instead of a bool, one for the embedded and
        /// one for the external case.
        /// </summary>
        ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType);
        ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType);
        bool SupportLogOff(ConnectionType connectionType, string connectionSubType);
        bool SupportNavigateTo(Connection connection);
        bool SupportNoConsole(ConnectionType connectionType, string connectionSubType);
        bool SupportNoCredentialLogon(Connection[] connections);
        bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType);
        bool SupportOpen(ConnectionType connectionType, string connectionSubType);
        bool SupportReconnectEmbedded(ConnectionType connectionType, string connectionSubType);
        /// <summary>
        /// Takes an isExternal flag and no sub-type, unlike the other Support queries on a type.
        /// </summary>
        bool SupportSecureGatewayUsage(ConnectionType connectionType, bool isExternal);
        bool SupportSessionRecording(ConnectionType connectionType, string connectionSubType);
        bool SupportUserSettings(ConnectionType connectionType, string connectionSubType);
    }
}
