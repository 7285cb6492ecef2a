namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Checks of values typed by the user.
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// Whether the text is a web address: an absolute http, https or ftp URL, or, when relative
        /// URIs are allowed, a host with an optional path such as "www.example.com/file.pdf".
        /// </summary>
        public static bool IsValidWebUrl(string url, UriKind uriKind = UriKind.Absolute)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return false;
            }

            url = url.Trim();
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && !uri.IsFile && !uri.IsUnc)
            {
                return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeFtp) && !string.IsNullOrEmpty(uri.Host);
            }

            if (uriKind == UriKind.Absolute || url.Contains("://", StringComparison.Ordinal) || url.StartsWith("/", StringComparison.Ordinal) || url.Contains('\\') || url.Contains(' '))
            {
                return false;
            }

            // A relative web address starts with a host name that has a dot, e.g. "example.com/x".
            return Uri.TryCreate("http://" + url, UriKind.Absolute, out uri) && uri.Host.Contains('.') && Uri.CheckHostName(uri.Host) != UriHostNameType.Unknown;
        }
    }
}
