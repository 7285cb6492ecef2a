using System.Net;

namespace Daldevel.Utils
{
    public static class HtmlUtils
    {
        /// <summary>
        /// Escapes the text for HTML content and attributes ("&lt;", "&amp;", quotes...); null
        /// gives "".
        /// </summary>
        public static string HtmlEncode(string value)
        {
            return WebUtility.HtmlEncode(value) ?? string.Empty;
        }

        /// <summary>
        /// Escapes the text for a URL query, spaces becoming "+"; null gives "".
        /// </summary>
        public static string UrlEncode(string value)
        {
            return WebUtility.UrlEncode(value) ?? string.Empty;
        }
    }
}
