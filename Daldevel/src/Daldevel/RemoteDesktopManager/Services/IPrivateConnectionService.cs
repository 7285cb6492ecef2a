/*
 * Declares what a private-connection service must expose: read-only arrays of connections, an
 * engine, readiness flags and a private data source, plus calls to search for an ID by name,
 * refresh, save content and choose one ID from a list. All of this is exposed through the common
 * IService contract.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="PrivateConnectionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IPrivateConnectionService : IService
    {
        Connection[] Connections { get; }
        Connection[] ConnectionWithSubConnections { get; }
        ConnectionEngine Engine { get; }
        bool IsCurrent { get; }
        bool IsReady { get; }
        BaseConnectionDataSource PrivateDataSource { get; }
        PrivateSearchStringResult FindConnectionIDByName(PrivateVaultSearchParameter parameters);
        BaseConnectionDataSource GetPrivateDataSource(BaseConnectionDataSource dataSource);
        /// <summary>
        /// The data source parameter defaults to null here and in Refresh, so both can be called
        /// with no arguments.
        /// </summary>
        bool IsSupported(BaseConnectionDataSource dataSource = null);
        void Refresh(BaseConnectionDataSource dataSource = null);
        void SaveConnectionContent(string content);
        string SelectConnectionFromList(List<string> connectionIDs);
    }
}
