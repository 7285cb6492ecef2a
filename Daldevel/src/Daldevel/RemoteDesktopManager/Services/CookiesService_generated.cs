/*
 * Builds a .NET CookieContainer for a URL from the Android WebView cookie store, so HTTP code can
 * reuse those cookies. The service class only forwards to the static helper.
 */
using Android.Webkit;
using System;
using System.Net;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class CookiesService : ICookiesService
	{
		#region Properties

		public string ServiceName => nameof(CookiesService);

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Gets the cookies for the specified url.
		/// </summary>
		public CookieContainer GetCookieContainer(string url)
		{
			return CookiesManager.GetCookieContainer(url);
		}

		#endregion //Methods
	}

	public static class CookiesManager
	{
		#region Methods

		public static CookieContainer GetCookieContainer(string url)
		{
			CookieContainer cookieContainer = new CookieContainer();
			string cookie = CookieManager.Instance.GetCookie(url) ?? string.Empty;
			// Android returns cookies as one "a=1; b=2" string, while SetCookies takes
			// comma-separated cookies, so this becomes "a=1,b=2". A missing cookie gives an empty
			// string.
			string[] customCookies = cookie.Split(new string[] { "; " }, StringSplitOptions.None);
			cookieContainer.SetCookies(new Uri(url), String.Join(',', customCookies));
			return cookieContainer;
		}

		public static string GetCookies(string url)
		{
			return CookieManager.Instance.GetCookie(url);
		}

		#endregion
	}
}
