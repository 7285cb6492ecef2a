/*
 * Handles group connection types by overriding BaseConnectionTypeService members for
 * GroupConnectionType and forwarding each to the static GroupConnectionTypeManager. Besides the
 * read side (Find and the GetHost family), it also overrides the SetHost family, so host, domain,
 * password and user name are written through the manager rather than stored here. Unlike
 * DataEntryConnectionTypeService, it implements no extra interface, and its Find declares a
 * non-nullable descriptor type.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class GroupConnectionTypeService : BaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor>
{
    /// <summary>
    /// Returns the manager's descriptor array for group types, read on each access.
    /// </summary>
    public override IConnectionTypeDescriptor[] Descriptors => GroupConnectionTypeManager.Descriptors;

    public override string ServiceName => "GroupConnectionTypeService";

    [JsonRpcName("find")]
    public override GroupConnectionTypeDescriptor Find(GroupConnectionType connectionType, string? connectionSubType)
    {
        return GroupConnectionTypeManager.Find(connectionType, connectionSubType);
    }

    [JsonRpcName("getHost")]
    public override string? GetHost(Connection connection, bool resolve = false)
    {
        return GroupConnectionTypeManager.GetHost(connection);
    }

    /// <summary>
    /// The override declares a non-nullable string, while the data-entry counterpart declares
    /// string?. Whatever the manager returns is passed back as is.
    /// </summary>
    [JsonRpcName("getHostDomain")]
    public override string GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null)
    {
        return GroupConnectionTypeManager.GetHostDomain(connection);
    }

    [JsonRpcName("getHostPassword")]
    public override string GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.None)
    {
        return GroupConnectionTypeManager.GetHostPassword(connection);
    }

    [JsonRpcName("getHostUserName")]
    public override string GetHostUserName(Connection connection, bool resolving = true)
    {
        return GroupConnectionTypeManager.GetHostUserName(connection);
    }

    [JsonRpcName("getHostWithPort")]
    public override string GetHostWithPort(Connection connection)
    {
        return GroupConnectionTypeManager.GetHostWithPort(connection);
    }

    [JsonRpcName("setHost")]
    public override void SetHost(Connection connection, string host)
    {
        GroupConnectionTypeManager.SetHost(connection, host);
    }

    /// <summary>
    /// domain is nullable, so a null value reaches the manager unchanged.
    /// </summary>
    [JsonRpcName("setHostDomain")]
    public override void SetHostDomain(Connection connection, string? domain)
    {
        GroupConnectionTypeManager.SetHostDomain(connection, domain);
    }

    /// <summary>
    /// The only setter that returns a value. The bool comes straight from the manager, and password
    /// may be null.
    /// </summary>
    [JsonRpcName("setHostPassword")]
    public override bool SetHostPassword(Connection connection, string? password)
    {
        return GroupConnectionTypeManager.SetHostPassword(connection, password);
    }

    /// <summary>
    /// The tag starts with a capital S, unlike the other set tags, so keep the exact string when
    /// referring to this call.
    /// </summary>
    [JsonRpcName("SetHostUserName")]
    public override void SetHostUserName(Connection connection, string? userName)
    {
        GroupConnectionTypeManager.SetHostUserName(connection, userName);
    }

    [JsonRpcName("setHostWithPort")]
    public override void SetHostWithPort(Connection connection, string host)
    {
        GroupConnectionTypeManager.SetHostWithPort(connection, host);
    }
}
