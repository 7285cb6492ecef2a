namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Business.Entities;

    /// <summary>
    /// Temporary access: requests for a right on an entry that an approver grants until a given
    /// time. The requests are read from the server of the data source and kept per data source
    /// until refreshed.
    /// </summary>
    public static class TemporaryAccessManager
    {
        private static readonly Dictionary<Guid, AccessRequestEntity[]> cache = new Dictionary<Guid, AccessRequestEntity[]>();

        /// <summary>
        /// Others' requests are approved by the administrators and vault owners; nobody approves
        /// their own.
        /// </summary>
        public static bool CanApproveRequest(AccessRequestEntity request, ConnectionEngine engine = null)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            return request != null && engine != null && engine.IsAdminOrVaultOwner
                   && !string.Equals(request.RequestedUserID, engine.Context.User.UserID.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The requests of the user on the entry that are approved and not yet expired.
        /// </summary>
        public static AccessRequestEntity[] GetActiveAccessRequests(Guid connectionID, Guid userID, bool refreshCache, bool refreshHubCache, ConnectionEngine engine = null)
        {
            var now = DateTime.UtcNow;
            return GetAccessRequests(refreshCache, refreshHubCache, true, engine)
                .Where(r => r.ConnectionID == connectionID
                            && string.Equals(r.RequestedUserID, userID.ToString(), StringComparison.OrdinalIgnoreCase)
                            && r.Status == AccessRequestStatus.Approved
                            && (r.AuthorizationExpirationDate == null || r.AuthorizationExpirationDate.Value.ToUniversalTime() > now))
                .ToArray();
        }

        /// <summary>
        /// All requests the server shows the user on the engine's data source (the current one
        /// when null); none when temporary access is not available there.
        /// </summary>
        public static AccessRequestEntity[] GetAccessRequests(bool refreshCache = false, bool refreshHubCache = false, bool skipLinks = false, ConnectionEngine engine = null)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            if (!IsReady(engine))
            {
                return Array.Empty<AccessRequestEntity>();
            }

            lock (cache)
            {
                if (refreshCache || refreshHubCache || !cache.TryGetValue(engine.DataSource.ID, out var requests))
                {
                    requests = engine.DataSource.GetAccessRequests() ?? Array.Empty<AccessRequestEntity>();
                    cache[engine.DataSource.ID] = requests;
                }

                return requests;
            }
        }

        /// <summary>
        /// Temporary access is a server feature: the engine's data source must be a signed-in,
        /// online server source.
        /// </summary>
        public static bool IsReady(ConnectionEngine engine)
        {
            return engine?.DataSource is RDMSConnectionDataSource dataSource && dataSource.IsLogged && !dataSource.IsOffline;
        }

        /// <summary>
        /// Forgets the requests read so far; the next look-up reads them again.
        /// </summary>
        public static void RefreshCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }

        /// <summary>
        /// Whether an approved request still in force gives the user the right on the entry.
        /// Without one, an interactive check reports an error to show; a silent one reports none.
        /// </summary>
        public static TemporaryAccessResult ValidateTemporaryAccess(Connection connection, SecurityRoleRight right, bool interactive = false, bool refreshCache = false)
        {
            var engine = connection == null ? null : EngineCurrencyManager.EngineOrDefault(connection);
            if (IsReady(engine))
            {
                var actions = GetGrantingActions(right);
                if (GetActiveAccessRequests(connection.ID, engine.Context.User.UserID, refreshCache, false, engine).Any(r => actions.Contains(r.ResolvedAction)))
                {
                    return TemporaryAccessResult.CanAccess;
                }
            }

            return interactive ? TemporaryAccessResult.Error : TemporaryAccessResult.None;
        }

        /// <summary>
        /// The granted actions that carry the right.
        /// </summary>
        private static AccessRequestAction[] GetGrantingActions(SecurityRoleRight right)
        {
            switch (right)
            {
                case SecurityRoleRight.CanExecute:
                    return new[] { AccessRequestAction.LaunchEntry, AccessRequestAction.ExecuteEntryAction };
                case SecurityRoleRight.SynchronizeConnection:
                    return new[] { AccessRequestAction.ExecuteEntryAction };
                default:
                    return Array.Empty<AccessRequestAction>();
            }
        }
    }
}
