/*
 * Exposes connection-type behaviour as a service by forwarding every member except ServiceName and
 * SupportSessionRecording to the static ConnectionTypeManager, so the class holds no state and
 * each result is whatever the manager returns. Members marked override fill the slots of
 * BaseConnectionTypeService for ConnectionType and ConnectionTypeDescriptor, and the rest satisfy
 * IConnectionTypeService. Many operations come in pairs: one takes a whole Connection, the other
 * takes a ConnectionType plus a subtype string. Each member reaches the manager overload with the
 * matching argument types. SupportSessionRecording is the one operation that answers without the
 * manager.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using System.Security;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ConnectionTypeService : BaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>, IConnectionTypeService
	{
		/// <summary>
		/// nameof yields the literal class name, so renaming the class also changes the name this
		/// service reports.
		/// </summary>
		public override string ServiceName { get { return nameof(ConnectionTypeService); } }

		/// <summary>
		/// Hands back the manager's descriptor array, typed as the interface array the base class
		/// declares; the service keeps no copy of its own.
		/// </summary>
		public override IConnectionTypeDescriptor[] Descriptors { get { return ConnectionTypeManager.Descriptors; } }

		public void AfterConnect(Connection connection) => ConnectionTypeManager.AfterConnect(connection);

		public bool CanLogOff(Connection connection) => ConnectionTypeManager.CanLogOff(connection);

		/// <summary>
		/// The override object comes entirely from the manager for the given type and subtype; this
		/// layer adds no defaults or checks.
		/// </summary>
		public BaseConnectionOverride CreateConnectionOverride(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.CreateConnectionOverride(connectionType, connectionSubType);

		/// <summary>
		/// resolving defaults to true, so callers that omit it get whatever the manager returns
		/// with resolving set.
		/// </summary>
		public DataConnectionString GetConnectionString(Connection connection, bool resolving = true) => ConnectionTypeManager.GetConnectionString(connection, resolving);

		/// <summary>
		/// This Find derives the descriptor from a whole connection, while the override below looks
		/// it up by type and subtype and fills the base class's Find slot.
		/// </summary>
		public ConnectionTypeDescriptor Find(Connection connection) => ConnectionTypeManager.Find(connection);

		public override ConnectionTypeDescriptor Find(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.Find(connectionType, connectionSubType);

		public ConnectionConnectorDescriptor FindConnector(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.FindConnector(connectionType, connectionSubType);

		public ConnectionRootType GetConnectionRootType(Connection connection) => ConnectionTypeManager.GetConnectionRootType(connection);

		public string GetDefaultOS(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.GetDefaultOS(connectionType, connectionSubType);

		public int GetDefaultPort(Connection connection) => ConnectionTypeManager.GetDefaultPort(connection);

		public BaseConnectionTypeDescriptor GetDescriptor(Connection connection) => ConnectionTypeManager.GetDescriptor(connection);

		/// <summary>
		/// The parameter is named resolve here but is passed by name to the manager's resolved
		/// parameter, so renaming either side breaks this call at compile time.
		/// </summary>
		public override string GetHost(Connection connection, bool resolve = false) => ConnectionTypeManager.GetHost(connection: connection, resolved: resolve);

		/// <summary>
		/// All six arguments pass through in order; the two trailing parameter objects default to
		/// null and reach the manager as null when omitted.
		/// </summary>
		public CredentialInfo GetHostCredentialInfo(Connection connection, Connection owner, CredentialRepositoryDestination destination, bool resolving = true, OpenConnectionParameter openConnectionParameters = null, CredentialResolveParameters resolveParameters = null) => ConnectionTypeManager.GetHostCredentialInfo(connection, owner, destination, resolving, openConnectionParameters, resolveParameters);

		/// <summary>
		/// engine defaults to null and is forwarded exactly as given.
		/// </summary>
		public override string GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null) => ConnectionTypeManager.GetHostDomain(connection, resolving, engine);

		public override string GetHostExtended(Connection connection) => ConnectionTypeManager.GetHostExtended(connection);

		public override string GetHostFull(Connection connection) => ConnectionTypeManager.GetHostFull(connection);

		public override bool GetHostHasPromptForCredentials(Connection connection) => ConnectionTypeManager.GetHostHasPromptForCredentials(connection);

		/// <summary>
		/// The mode defaults to CredentialResolveMode.Resolve, so any other behaviour must be asked
		/// for explicitly.
		/// </summary>
		public override string GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.Resolve) => ConnectionTypeManager.GetHostPassword(connection: connection, resolving: resolving);

		public override int GetHostPort(Connection connection) => ConnectionTypeManager.GetHostPort(connection);

		public string GetHostUrl(Connection connection) => ConnectionTypeManager.GetHostUrl(connection);

		public string GetHostUrlMain(Connection connection) => ConnectionTypeManager.GetHostUrlMain(connection);

		public bool IsPlatformSupported(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.IsPlatformSupported(connectionType, connectionSubType);

		public override string GetHostUserName(Connection connection, bool resolving = true) => ConnectionTypeManager.GetHostUserName(connection: connection, resolving: resolving);

		public override string GetHostWithPort(Connection connection) => ConnectionTypeManager.GetHostWithPort(connection);

		public string GetParameterValue(Connection connection) => ConnectionTypeManager.GetParameterValue(connection);

		public DataPrivateKey GetPrivateKey(Connection connection, bool resolving = true) => ConnectionTypeManager.GetPrivateKey(connection, resolving);

		public string GetTypeID(Connection connection) => ConnectionTypeManager.GetTypeID(connection);

		/// <summary>
		/// This shares its name with the Connection overload above, and the compiler chooses
		/// between them by argument types: a Connection reaches the first, and a type plus subtype
		/// reaches this one.
		/// </summary>
		public string GetTypeID(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.GetTypeID(connectionType, connectionSubType);

		public override string GetTypeName(Connection connection) => ConnectionTypeManager.GetTypeName(connection);

		public string GetUrl(Connection connection) => ConnectionTypeManager.GetUrl(connection);

		/// <summary>
		/// The two GetWebBrowserExtensionMode overloads differ only in the connection class they
		/// accept, and each reaches the manager overload for that same class.
		/// </summary>
		public WebBrowserExtensionMode GetWebBrowserExtensionMode(WebConnection webConnection) => ConnectionTypeManager.GetWebBrowserExtensionMode(webConnection);

		public WebBrowserExtensionMode GetWebBrowserExtensionMode(DataEntryConnection dataEntryConnection) => ConnectionTypeManager.GetWebBrowserExtensionMode(dataEntryConnection);

		public bool IsSupported(Connection connection) => ConnectionTypeManager.IsSupported(connection);
		
		public bool IsSupported(ConnectionType type, string subType) => ConnectionTypeManager.IsSupported(type, subType);

		public bool PrepareCustomOpen(Connection connection) => ConnectionTypeManager.PrepareCustomOpen(connection);

		/// <summary>
		/// The setters return nothing, except the two SetHostPassword overloads, which hand back
		/// the manager's bool.
		/// </summary>
		public override void SetHost(Connection connection, string host) => ConnectionTypeManager.SetHost(connection: connection, host: host);

		public override void SetHostDomain(Connection connection, string domain) => ConnectionTypeManager.SetHostDomain(connection: connection, domain: domain);

		public override void SetHostFull(Connection connection, string host) => ConnectionTypeManager.SetHostFull(connection: connection, host: host);

		public override bool SetHostPassword(Connection connection, string password) => ConnectionTypeManager.SetHostPassword(connection: connection, password: password);

		/// <summary>
		/// The SecureString overload goes to the manager's SecureString overload, so the password
		/// never has to pass through a plain string here.
		/// </summary>
		public override bool SetHostPassword(Connection connection, SecureString password) => ConnectionTypeManager.SetHostPassword(connection: connection, password: password);

		public override void SetHostPort(Connection connection, int port) => ConnectionTypeManager.SetHostPort(connection: connection, port: port);

		public void SetHostUrl(Connection connection, string url) => ConnectionTypeManager.SetHostUrl(connection: connection, url: url);

		public override void SetHostUserName(Connection connection, string userName) => ConnectionTypeManager.SetHostUserName(connection: connection, userName: userName);

		/// <summary>
		/// Unlike its neighbours, this call passes arguments by position, so the order of
		/// connection then host must match the manager's signature.
		/// </summary>
		public override void SetHostWithPort(Connection connection, string host) => ConnectionTypeManager.SetHostWithPort(connection, host);

		public void SetPrivateKey(Connection connection, DataPrivateKey privateKey) => ConnectionTypeManager.SetPrivateKey(connection: connection, privateKey: privateKey);

		public bool SupportAttachedDocument(Connection connection) => ConnectionTypeManager.SupportAttachedDocument(connection);

		public bool SupportBatchEdit(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportBatchEdit(connectionType, connectionSubType);

		public bool SupportConnectionString(Connection connection) => ConnectionTypeManager.SupportConnectionString(connection);

		public bool SupportConsole(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportConsole(connectionType, connectionSubType);

		public bool SupportEmbedded(Connection connection) => ConnectionTypeManager.SupportEmbedded(connection);

		/// <summary>
		/// subMode is an int passed through untouched; its values mean something only to the
		/// manager.
		/// </summary>
		public bool SupportEmbedded(ConnectionType connectionType, string connectionSubType, int subMode) => ConnectionTypeManager.SupportEmbedded(connectionType: connectionType, connectionSubType: connectionSubType, subMode: subMode);

		public bool SupportExternal(Connection connection) => ConnectionTypeManager.SupportExternal(connection);

		public bool SupportExternal(ConnectionType connectionType, string connectionSubType, int subMode) => ConnectionTypeManager.SupportExternal(connectionType: connectionType, connectionSubType: connectionSubType, subMode: subMode);

		public bool SupportFullScreen(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportFullScreen(connectionType, connectionSubType);

		public ConnectionLogCloseMode SupportLogCloseEmbedded(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportLogCloseEmbedded(connectionType, connectionSubType);

		public ConnectionLogCloseMode SupportLogCloseExternal(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportLogCloseExternal(connectionType, connectionSubType);

		public bool SupportLogOff(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportLogOff(connectionType, connectionSubType);

		public bool SupportNavigateTo(Connection connection) => ConnectionTypeManager.SupportNavigateTo(connection);

		public bool SupportNoConsole(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportNoConsole(connectionType, connectionSubType);

		/// <summary>
		/// This overload asks about a set of connections at once, and the single bool comes from
		/// the manager's handling of the whole array.
		/// </summary>
		public bool SupportNoCredentialLogon(Connection[] connections) => ConnectionTypeManager.SupportNoCredentialLogon(connections);

		public bool SupportNoCredentialLogon(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportNoCredentialLogon(connectionType, connectionSubType);

		public bool SupportOpen(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportOpen(connectionType, connectionSubType);

		public bool SupportReconnectEmbedded(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportReconnectEmbedded(connectionType, connectionSubType);

		/// <summary>
		/// This takes an isExternal flag instead of a subtype, so the answer depends on the type
		/// and the open mode, not on any subtype.
		/// </summary>
		public bool SupportSecureGatewayUsage(ConnectionType connectionType, bool isExternal) => ConnectionTypeManager.SupportSecureGatewayUsage(connectionType: connectionType, isExternal: isExternal);

		/// <summary>
		/// Answers false for every type and subtype without calling the manager, so session
		/// recording is reported as unsupported for every connection.
		/// </summary>
		public bool SupportSessionRecording(ConnectionType connectionType, string connectionSubType)
		{
			return false; 
		}

		public bool SupportUserSettings(ConnectionType connectionType, string connectionSubType) => ConnectionTypeManager.SupportUserSettings(connectionType, connectionSubType);
	}
}
