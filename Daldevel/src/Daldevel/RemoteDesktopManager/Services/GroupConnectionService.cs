/*
 * Exposes folder and group lookups over connections as a service, forwarding each call to the
 * static GroupConnectionManager and returning its result as is. Callers supply the
 * ConnectionEngine or the connection list themselves, because this class keeps neither. The two
 * SplitInGroupConnections overloads differ in their source, one taking an engine and the other a
 * List<Connection>, and carry separate tags.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services;

public class GroupConnectionService : IGroupConnectionService
{
    public string ServiceName => "GroupConnectionService";

    #region Public Methods

    /// <summary>
    /// When omitted, showCredentialGroupOnly defaults to false and loadCredentialsInSessions
    /// defaults to true. Both flags reach the manager unchanged.
    /// </summary>
    [JsonRpcName("getconnectiongrouplist")]
    public List<Connection> GetConnectionGroupList(ConnectionEngine engine, Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
    {
        return GroupConnectionManager.GetConnectionGroupList(engine, connections, showCredentialGroupOnly, loadCredentialsInSessions);
    }

    [JsonRpcName("getGroups")]
    public Connection[] GetAvailableGroups(Connection[] allConnections, Connection? includeConnection, ConnectionEngine engine)
    {
        return GroupConnectionManager.GetAvailableGroups(allConnections, includeConnection, engine);
    }

    /// <summary>
    /// folder may be null and removeEmptyEntries defaults to false. Splitting rules and the result
    /// for a null folder come from the manager.
    /// </summary>
    [JsonRpcName("splitgroup")]
    public string[] SplitGroup(string? folder, bool removeEmptyEntries = false)
    {
        return GroupConnectionManager.SplitGroup(folder, removeEmptyEntries);
    }

    [JsonRpcName("splitingroupconnections")]
    public Connection[] SplitInGroupConnections(ConnectionEngine engine, string? groupName, bool allowNull, bool isFolder = false)
    {
        return GroupConnectionManager.SplitInGroupConnections(engine, groupName, allowNull, isFolder);
    }

    /// <summary>
    /// This overload has no default for isFolder, unlike the engine-based one above, so list
    /// callers must always pass it.
    /// </summary>
    [JsonRpcName("splitingroupconnectionsList")]
    public Connection[] SplitInGroupConnections(List<Connection> connections, string? groupName, bool isFolder)
    {
        return GroupConnectionManager.SplitInGroupConnections(connections, groupName, isFolder);
    }

    #endregion Public Methods
}
