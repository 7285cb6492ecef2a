/*
 * Pairs the downloaded bytes of a web request with the HttpWebResponse they came from.
 */
using System.Net;

namespace Daldevel.RemoteDesktopManager.Business;

public class WebBrowserStreamBytesResult
{
	public WebBrowserStreamBytesResult()
	{
	}

	public WebBrowserStreamBytesResult(byte[] byteArray, HttpWebResponse httpResponse)
	{
		ByteArray = byteArray;
		HttpResponse = httpResponse;
	}

	public byte[] ByteArray { get; set; }
	public HttpWebResponse HttpResponse { get; set; }
}
