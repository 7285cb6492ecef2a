/*
 * Implements the proxy service as thin forwarding to the static proxy manager: applying a proxy to
 * a request, getting the current, custom or default proxy, and building an HttpClientHandler. The
 * apply and custom calls pass null as their second argument.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System.Net;
using System.Net.Http;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ProxyService : IProxyService
	{
		#region Properties

		public string ServiceName => nameof(ProxyService);

		#endregion

		#region Methods

		public void ApplyProxy(WebRequest request)
		{
			ProxyManager.ApplyProxy(request, null);
		}

		public IWebProxy GetWebProxy()
		{
			return ProxyManager.GetWebProxy();
		}

		public IWebProxy GetCustomWebProxy()
		{
			return ProxyManager.GetCustomWebProxy(null);
		}

		public IWebProxy GetDefaultWebProxy()
		{
			return ProxyManager.GetDefaultWebProxy();
		}

		public HttpClientHandler CreateProxyHttpClientHandler()
		{
			return ProxyManager.CreateProxyHttpClientHandler();
		}

		#endregion

	}
}
