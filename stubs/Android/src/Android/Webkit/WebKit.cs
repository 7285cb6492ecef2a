// Stand-in for the Android host: the web views' cookie store, kept in memory, and a web view that
// records the scripts given to it (there is no JavaScript engine here).
using System.Net;

namespace Android.Webkit
{
    public class CookieManager : Java.Lang.Object
    {
        private readonly CookieContainer cookies = new CookieContainer();

        private CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        /// <summary>
        /// Stores a cookie for the url, given as in a Set-Cookie header ("name=value; path=/").
        /// </summary>
        public void SetCookie(string url, string value)
        {
            lock (cookies)
            {
                cookies.SetCookies(new System.Uri(url), value);
            }
        }

        /// <summary>
        /// The cookies for the url as "a=1; b=2", or null when there are none.
        /// </summary>
        public string GetCookie(string url)
        {
            lock (cookies)
            {
                string header = cookies.GetCookieHeader(new System.Uri(url));
                return header.Length == 0 ? null : header;
            }
        }
    }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    /// <summary>
    /// The default client: pages load inside the web view.
    /// </summary>
    public class WebViewClient : Java.Lang.Object
    {
    }

    public class WebView : Java.Lang.Object
    {
        private readonly List<string> evaluatedScripts = new List<string>();

        public WebView(Content.Context context)
        {
        }

        public WebViewClient WebViewClient { get; private set; }

        /// <summary>
        /// The scripts given to EvaluateJavascript, oldest first.
        /// </summary>
        public IReadOnlyList<string> EvaluatedScripts => evaluatedScripts;

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;

        /// <summary>
        /// Records the script; with no page or engine to run it, the result handed to the
        /// callback is null.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            evaluatedScripts.Add(script);
            resultCallback?.OnReceiveValue(null);
        }
    }
}
