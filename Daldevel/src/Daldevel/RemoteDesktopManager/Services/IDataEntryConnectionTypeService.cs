/*
 * Defines the registry of data entry types and the operations on such entries: creating one of a
 * given type, reading host, domain, port, user name and password, listing clipboard custom
 * actions, and a set of Touch methods, most of which take an OpenSessionComment.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DataEntryConnectionTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDataEntryConnectionTypeService : IBaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>
    {
        ConnectionCustomAction[] GetEnabledClipboardCustomAction(Connection connection);
        Connection CreateConnection(DataEntryConnectionType connectionType);
        /// <summary>
        /// The string? returns declare that these host getters may give null, so callers must
        /// handle it.
        /// </summary>
        string? GetHost(Connection connection, bool resolve = false);
        string? GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null);
        /// <summary>
        /// resolving defaults to None here, while IConnectionTypeService.GetHostPassword defaults
        /// to Resolve, so a call that omits it passes None.
        /// </summary>
        string? GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.None);
        int GetHostPort(Connection connection);
        ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode);
        string? GetHostUserName(Connection connection, bool resolving = true);
        string? GetHostWithPort(Connection connection);
        string GetTypeID(DataEntryConnectionType connectionType, string? connectionSubType);
        void SuppliedLoginCredentials(Connection connection, OpenSessionComment comment);
        void TouchCopyConnectionString(Connection connection, OpenSessionComment prompt, ConnectionEngine engine);
        /// <summary>
        /// The only Touch method whose comment is optional (nullable, default null); it also adds a
        /// ConnectionLogMessage defaulting to None.
        /// </summary>
        void TouchCopyCustomData(Connection connection, string customDataLabel, OpenSessionComment? prompt = null, ConnectionLogMessage logMessage = ConnectionLogMessage.None);
        void TouchCopyDomain(Connection connection, OpenSessionComment prompt, string description);
        void TouchCopyPassword(Connection connection, OpenSessionComment prompt, string description);
        void TouchCopyUserName(Connection connection, OpenSessionComment prompt, string description, ConnectionEngine engine);
        void TouchCredentialUsed(Connection credential, Connection connection, CredentialRepositoryDestination destination);
        void TouchExecuteTypingMacro(Connection connection, OpenSessionComment prompt);
        void TouchLoginCredentials(Connection connection, OpenSessionComment prompt);
        /// <summary>
        /// description defaults to an empty string here, while the copy methods require it.
        /// </summary>
        void TouchViewPassword(Connection connection, OpenSessionComment prompt, string description = "");
    }
}
