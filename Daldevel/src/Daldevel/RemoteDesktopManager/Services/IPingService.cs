/*
 * Declares the network-reachability contract that is resolved from the service container. It
 * reports internet and network availability and the local IP address. It tests whether a
 * connection, a parameter set or a URL is online, resolves host names and IP addresses, checks
 * alternate hosts, and wakes up a connection.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="PingService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IPingService : IService
    {
        bool HasActiveInternetConnection { get; }
        bool IsNetworkAvailable { get; }
        string LocalIP { get; }
        bool CanCheckIsOnline(Business.Connection connection);
        string GetHostName(string host, bool showErrorMessage);
        bool IsOnline(Business.Connection connection);
        /// <summary>
        /// A reachability check can take a whole Connection or an IsOnlineParameter.
        /// </summary>
        bool IsOnline(IsOnlineParameter parameters);
        /// <summary>
        /// This member returns a string rather than a bool. It takes the alternate hosts as a
        /// sequence and a PingConnectionMethod.
        /// </summary>
        string IsOnlineAlternateHostList(Business.Connection connection, IEnumerable<string> alternateHostList, PingConnectionMethod method);
        bool IsUrlOnline(string url);
        bool IsValidIP(string fromIp);
        string ResolveHostIP(string host);
        bool WakeUp(Business.Connection connection);
    }
}
