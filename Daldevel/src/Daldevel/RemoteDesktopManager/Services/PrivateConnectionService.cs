/*
 * Exposes the personal connection store through IPrivateConnectionService. Every member except
 * IsCurrent and ServiceName forwards to the static PrivateConnectionManager, and the class keeps
 * no state of its own. IsCurrent instead asks EngineCurrencyManager whether the engine currently
 * driving the UI is the private one. Each read reflects the manager at that moment, so values such
 * as Connections or IsReady can differ before and after a Refresh call.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System.Collections.Generic;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Managers;

    public class PrivateConnectionService : IPrivateConnectionService
    {
        public Connection[] Connections => PrivateConnectionManager.Connections;
        public Connection[] ConnectionWithSubConnections => PrivateConnectionManager.ConnectionWithSubConnections;
        public ConnectionEngine Engine => PrivateConnectionManager.Engine;
        public bool IsCurrent => EngineCurrencyManager.CurrentUIEngine.IsPrivate;
        public bool IsReady => PrivateConnectionManager.IsReady;
        public BaseConnectionDataSource PrivateDataSource => PrivateConnectionManager.PrivateDataSource;
        /// <summary>
        /// The name returned is "PersonalConnectionService", not the class name, so anything keyed
        /// on ServiceName sees this string.
        /// </summary>
        public string ServiceName => "PersonalConnectionService";

        public PrivateSearchStringResult FindConnectionIDByName(PrivateVaultSearchParameter parameters)
        {
            return PrivateConnectionManager.FindConnectionIDByName(parameters);
        }
        public BaseConnectionDataSource GetPrivateDataSource(BaseConnectionDataSource dataSource)
        {
            return PrivateConnectionManager.GetPrivateDataSource(dataSource);
        }
        /// <summary>
        /// A null data source is passed through as is, and the manager decides what null means
        /// here.
        /// </summary>
        public bool IsSupported(BaseConnectionDataSource dataSource = null)
        {
            return PrivateConnectionManager.IsSupported(dataSource);
        }
        public void Refresh(BaseConnectionDataSource dataSource = null)
        {
            PrivateConnectionManager.Refresh(dataSource);
        }
        public void SaveConnectionContent(string content)
        {
            PrivateConnectionManager.SaveConnectionContent(content);
        }
        public string SelectConnectionFromList(List<string> connectionIDs)
        {
            // This wrapper always passes false for both trailing manager flags, so callers of the
            // service cannot choose another combination.
            return PrivateConnectionManager.SelectConnectionFromList(connectionIDs, false, false);
        }
    }
}
