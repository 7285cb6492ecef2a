/*
 * Exposes data-entry connection types as a service: each member hands its arguments to the static
 * DataEntryConnectionTypeManager and returns whatever it gives back, so the manager owns all
 * behaviour and this class keeps no state between calls. The descriptor lookup and the host,
 * domain, password, user name and port getters override BaseConnectionTypeService members, while
 * the clipboard, type ID, display mode and Touch members serve IDataEntryConnectionTypeService.
 * The Touch methods return nothing, so any effect they have happens inside the manager. Since
 * nothing is stored here, calls may arrive in any order.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class DataEntryConnectionTypeService : BaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor>, IDataEntryConnectionTypeService
{
    /// <summary>
    /// Marks Descriptors as not CLS-compliant, so the compiler raises no CLS warnings for this
    /// override.
    /// </summary>
    [CLSCompliant(false)]
    public override IConnectionTypeDescriptor[] Descriptors => DataEntryConnectionTypeManager.Descriptors;

    /// <summary>
    /// The tag reverses the method name's word order. The strings live only in the attributes, so
    /// renaming a method leaves its tag unchanged, and the reverse is also true.
    /// </summary>
    [JsonRpcName("getClipboardCustomActionEnabled")]
    public ConnectionCustomAction[] GetEnabledClipboardCustomAction(Connection connection)
    {
        return DataEntryConnectionTypeManager.GetEnabledClipboardCustomAction(connection);
    }

    public override string ServiceName => "DataEntryConnectionTypeService";

    [JsonRpcName("createconnection")]
    public Connection CreateConnection(DataEntryConnectionType connectionType)
    {
        return DataEntryConnectionTypeManager.CreateConnection(connectionType);
    }

    /// <summary>
    /// The declared descriptor type is nullable, so callers must handle a null result.
    /// connectionSubType may also be null and is passed through as given.
    /// </summary>
    [JsonRpcName("find")]
    public override DataEntryConnectionTypeDescriptor? Find(DataEntryConnectionType connectionType, string? connectionSubType)
    {
        return DataEntryConnectionTypeManager.Find(connectionType, connectionSubType);
    }

    [JsonRpcName("getHost")]
    public override string? GetHost(Connection connection, bool resolve = false)
    {
        return DataEntryConnectionTypeManager.GetHost(connection, false);
    }

    [JsonRpcName("getHostDomain")]
    public override string? GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null)
    {
        return DataEntryConnectionTypeManager.GetHostDomain(connection);
    }

    [JsonRpcName("getHostPassword")]
    public override string? GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.None)
    {
        return DataEntryConnectionTypeManager.GetHostPassword(connection);
    }

    /// <summary>
    /// Tagged getPort rather than getHostPort. The port comes back as a plain int from the manager,
    /// with no conversion here.
    /// </summary>
    [JsonRpcName("getPort")]
    public override int GetHostPort(Connection connection)
    {
        return DataEntryConnectionTypeManager.GetHostPort(connection);
    }

    [JsonRpcName("getDataEntryDisplayMode")]
    public ConnectionDisplayMode GetDataEntryDisplayMode(ConnectionDisplayMode displayMode)
    {
        return DataEntryConnectionTypeManager.GetDataEntryDisplayMode(displayMode);
    }

    [JsonRpcName("getHostUserName")]
    public override string? GetHostUserName(Connection connection, bool resolving = true)
    {
        return DataEntryConnectionTypeManager.GetHostUserName(connection);
    }

    [JsonRpcName("getHostWithPort")]
    public override string? GetHostWithPort(Connection connection)
    {
        return DataEntryConnectionTypeManager.GetHostWithPort(connection);
    }

    [JsonRpcName("getTypeID")]
    public string GetTypeID(DataEntryConnectionType connectionType, string? connectionSubType)
    {
        return DataEntryConnectionTypeManager.GetTypeID(connectionType, connectionSubType);
    }

    [JsonRpcName("suppliedLoginCredentials")]
    public void SuppliedLoginCredentials(Connection connection, OpenSessionComment comment)
    {
        DataEntryConnectionTypeManager.SuppliedLoginCredentials(connection, comment);
    }

    [JsonRpcName("touchCopyConnectionString")]
    public void TouchCopyConnectionString(Connection connection, OpenSessionComment prompt, ConnectionEngine engine)
    {
        DataEntryConnectionTypeManager.TouchCopyConnectionString(connection, prompt);
    }

    /// <summary>
    /// When omitted, prompt becomes null and logMessage becomes ConnectionLogMessage.None. Both
    /// defaults are applied at the call site and reach the manager as they are.
    /// </summary>
    [JsonRpcName("touchCopyCustomData")]
    public void TouchCopyCustomData(Connection connection, string customDataLabel, OpenSessionComment? prompt = null, ConnectionLogMessage logMessage = ConnectionLogMessage.None)
    {
        DataEntryConnectionTypeManager.TouchCopyCustomData(connection, customDataLabel, prompt, logMessage);
    }

    [JsonRpcName("touchCopyDomain")]
    public void TouchCopyDomain(Connection connection, OpenSessionComment prompt, string description)
    {
        DataEntryConnectionTypeManager.TouchCopyDomain(connection, prompt, description);
    }

    [JsonRpcName("touchCopyPassword")]
    public void TouchCopyPassword(Connection connection, OpenSessionComment prompt, string description)
    {
        DataEntryConnectionTypeManager.TouchCopyPassword(connection, prompt, description);
    }

    [JsonRpcName("touchCopyUserName")]
    public void TouchCopyUserName(Connection connection, OpenSessionComment prompt, string description, ConnectionEngine engine)
    {
        DataEntryConnectionTypeManager.TouchCopyUserName(connection, prompt, description, engine);
    }

    /// <summary>
    /// Both arguments are Connection, so swapping them still compiles. The credential entry comes
    /// first and the connection it was used for second. The tag starts with a capital T, unlike the
    /// other touch tags.
    /// </summary>
    [JsonRpcName("TouchCredentialUsed")]
    public void TouchCredentialUsed(Connection credential, Connection connection, CredentialRepositoryDestination destination)
    {
        DataEntryConnectionTypeManager.TouchCredentialUsed(credential, connection, destination);
    }

    [JsonRpcName("touchExecuteTypingMacro")]
    public void TouchExecuteTypingMacro(Connection connection, OpenSessionComment prompt)
    {
        DataEntryConnectionTypeManager.TouchExecuteTypingMacro(connection, prompt);
    }

    [JsonRpcName("touchLoginCredentials")]
    public void TouchLoginCredentials(Connection connection, OpenSessionComment prompt)
    {
        DataEntryConnectionTypeManager.TouchLoginCredentials(connection, prompt);
    }

    /// <summary>
    /// description is optional here, unlike in TouchCopyDomain and TouchCopyPassword, where callers
    /// must supply it.
    /// </summary>
    [JsonRpcName("touchViewPassword")]
    public void TouchViewPassword(Connection connection, OpenSessionComment prompt, string description = "")
    {
        DataEntryConnectionTypeManager.TouchViewPassword(connection, prompt, description);
    }
}
