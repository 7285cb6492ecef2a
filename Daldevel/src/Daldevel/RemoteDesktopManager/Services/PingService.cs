/*
 * Answers network reachability questions by forwarding to the static PingManager. It covers
 * network and internet availability, whether a connection or URL is online, host name and IP
 * resolution, and waking a connection. IsOnline accepts either a Connection or an
 * IsOnlineParameter. IsOnlineAlternateHostList returns the manager's string result for the given
 * hosts and ping method.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class PingService : IPingService
	{
		public bool HasActiveInternetConnection => PingManager.HasActiveInternetConnection;
		public bool IsNetworkAvailable => PingManager.IsNetworkAvailable;

		public string LocalIP => PingManager.LocalIP;


		public string ServiceName => "PingService";

		public bool CanCheckIsOnline(Business.Connection connection) => PingManager.CanCheckIsOnline(connection);

		/// <summary>
		/// The caller's showErrorMessage flag is forwarded unchanged, so the caller decides whether
		/// failures are reported.
		/// </summary>
		public string GetHostName(string host, bool showErrorMessage) => PingManager.GetHostName(host, showErrorMessage);
		public bool IsOnline(Business.Connection connection) => PingManager.IsOnline(connection);
		public bool IsOnline(IsOnlineParameter parameters) => PingManager.IsOnline(parameters);
		public string IsOnlineAlternateHostList(Business.Connection connection, IEnumerable<string> alternateHostList, PingConnectionMethod method) => PingManager.IsOnlineAlternateHostList(connection, alternateHostList, method);
		public bool IsUrlOnline(string url) => PingManager.IsUrlOnline(url);
		public bool IsValidIP(string fromIp) => PingManager.IsValidIP(fromIp);
		public string ResolveHostIP(string host) => PingManager.ResolveHostIP(host);
		public bool WakeUp(Business.Connection connection) => PingManager.WakeUp(connection);
	}
}
