/*
 * Resolves a host name to an IPAddress through DNSManager; dns defaults to null and is passed on
 * as given.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class DNSService : IDNSService
	{
		public string ServiceName { get { return nameof(DNSService); } }

		public IPAddress GetHostByName(string hostName, string dns = null) => DNSManager.GetHostByName(hostName, dns);
	}
}
