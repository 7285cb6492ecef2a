/*
 * Maps the generic host, port, URL and credential accessors onto an entry's web browser fields.
 * All host forms are the one stored URL, and the credentials live in the entry's Web settings.
 * Port reads and writes parse that URL, so they only take effect when it is absolute.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Web pages: the host is the page URL and the credentials are those the page's login form
    /// is filled with.
    /// </summary>
    public class WebBrowserConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.WebBrowser;

        public override int DefaultPort => 443;

        public override string UrlScheme => "https";

        public override bool SupportExternal => true;

        public override bool SupportNavigateTo => true;

        public override bool SupportLinkableVPN => true;

        public override string GetHost(Connection connection) => connection.WebBrowserUrl;

        /// <summary>
        /// Null is stored as an empty string, so GetHost never returns null after a set;
        /// SetHostWithPort, SetHostFull and SetUrl all route through here.
        /// </summary>
        public override void SetHost(Connection connection, string host) => connection.WebBrowserUrl = host ?? string.Empty;

        public override string GetHostWithPort(Connection connection) => connection.WebBrowserUrl;

        public override void SetHostWithPort(Connection connection, string host) => SetHost(connection, host);

        public override string GetHostFull(Connection connection) => connection.WebBrowserUrl;

        public override void SetHostFull(Connection connection, string host) => SetHost(connection, host);

        /// <summary>
        /// The port of the URL, else the default port of its scheme.
        /// </summary>
        public override int GetHostPort(Connection connection)
        {
            return System.Uri.TryCreate(GetUrl(connection), System.UriKind.Absolute, out var uri) ? uri.Port : DefaultPort;
        }

        public override void SetHostPort(Connection connection, int port)
        {
            if (System.Uri.TryCreate(GetUrl(connection), System.UriKind.Absolute, out var uri))
                SetHost(connection, new System.UriBuilder(uri) { Port = port }.Uri.ToString());
        }

        public override void SetUrl(Connection connection, string url) => SetHost(connection, url);

        public override string GetUserName(Connection connection) => connection.Web.WebBrowserUserName;

        public override void SetUserName(Connection connection, string userName) => connection.Web.WebBrowserUserName = userName ?? string.Empty;

        public override string GetDomain(Connection connection) => connection.Web.WebBrowserDomain;

        public override void SetDomain(Connection connection, string domain) => connection.Web.WebBrowserDomain = domain ?? string.Empty;

        public override string GetPassword(Connection connection) => connection.Web.WebBrowserPassword;

        /// <summary>
        /// Unlike the other setters, null is passed on as it is rather than turned into an empty
        /// string.
        /// </summary>
        public override void SetPassword(Connection connection, string password) => connection.Web.WebBrowserPassword = password;
    }
}
