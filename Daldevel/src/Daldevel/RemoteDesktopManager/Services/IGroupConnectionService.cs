/*
 * Declares the group contract that is resolved from the service container. It builds group lists
 * from an engine and an array of connections, lists the groups available to a connection, splits a
 * folder string into segments, and selects the connections that fall inside a named group.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="GroupConnectionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IGroupConnectionService : IService
    {
        /// <summary>
        /// showCredentialGroupOnly defaults to false and loadCredentialsInSessions defaults to
        /// true.
        /// </summary>
        List<Connection> GetConnectionGroupList(ConnectionEngine engine, Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true);
        Connection[] GetAvailableGroups(Connection[] allConnections, Connection? includeConnection, ConnectionEngine engine);
        string[] SplitGroup(string? folder, bool removeEmptyEntries = false);
        /// <summary>
        /// This overload takes an engine, a nullable group name and allowNull. The overload that
        /// follows works on a caller-supplied List and requires isFolder.
        /// </summary>
        Connection[] SplitInGroupConnections(ConnectionEngine engine, string? groupName, bool allowNull, bool isFolder = false);
        Connection[] SplitInGroupConnections(List<Connection> connections, string? groupName, bool isFolder);
    }
}
