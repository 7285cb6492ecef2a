/*
 * Works out the address and the sign-in values of entries without changing them. AddPortToHost
 * adds a port to an address but keeps its scheme and path, and it puts an IPv6 address in
 * brackets. The GetDataEntry methods read the data entry settings of a Connection. Each one uses
 * the entry's common kind to choose which fields to try, from the field of that kind to the
 * general one, and returns the first that is set. A null connection or a missing data entry gives
 * an empty string, and so does an address or value with nothing set.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Host helpers of entries: addresses with ports and the host fields of data entries, which
    /// depend on the entry's kind.
    /// </summary>
    public static class ConnectionBusinessHelper
    {
        /// <summary>
        /// The address with ":port" added when the port is set (above 0) and the address has none
        /// yet. An IPv6 address is put in brackets; a scheme and a path are kept
        /// ("http://proxy/x" and 8080 give "http://proxy:8080/x").
        /// </summary>
        public static string AddPortToHost(string host, int port)
        {
            // An empty address, or a port of 0 or less, is returned unchanged, and a null one
            // becomes empty.
            if (string.IsNullOrEmpty(host) || port <= 0)
            {
                return host ?? string.Empty;
            }

            string scheme = string.Empty;
            string rest = host;
            int schemeEnd = host.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
            {
                scheme = host.Substring(0, schemeEnd + 3);
                rest = host.Substring(schemeEnd + 3);
            }

            string path = string.Empty;
            // The path starts at the first '/' after the scheme, so "srv/app" gives the host "srv"
            // and the path "/app", and the port goes between them.
            int slash = rest.IndexOf('/');
            if (slash >= 0)
            {
                path = rest.Substring(slash);
                rest = rest.Substring(0, slash);
            }

            // An IPv6 address without brackets, such as "fe80::1", is put in brackets so that the
            // added port can be told apart from the colons of the address.
            if (IPAddress.TryParse(rest, out IPAddress address) && address.AddressFamily == AddressFamily.InterNetworkV6 && !rest.StartsWith("[", StringComparison.Ordinal))
            {
                rest = "[" + rest + "]";
            }
            else if (BusinessHelper.ExtractPort(rest, -1) > 0)
            {
                // The host part already holds a port, so the whole address is returned as given,
                // with its scheme and path.
                return host;
            }

            // For example, "fe80::1" and 3389 give "[fe80::1]:3389".
            return scheme + rest + ":" + port.ToString(CultureInfo.InvariantCulture) + path;
        }

        /// <summary>
        /// The host of a data entry: the URL of a web entry, the first mail server of an email
        /// account, the server address of a Wi-Fi entry, else its host (or its URL when no host is
        /// set).
        /// </summary>
        public static string GetDataEntryHost(Connection connection)
        {
            var dataEntry = connection?.DataEntry;
            if (dataEntry == null)
            {
                return string.Empty;
            }

            // The common kind of the data entry decides which fields are tried and in what order.
            switch (dataEntry.CommonConnectionType())
            {
                case DataEntryConnectionType.Web:
                    return FirstNonEmpty(dataEntry.Url, dataEntry.UrlMain, dataEntry.Host);
                case DataEntryConnectionType.EmailAccount:
                    // The order is IMAP, then POP3, then SMTP, so an account that sets only an
                    // SMTP server returns that server.
                    return FirstNonEmpty(dataEntry.EmailIMAPHostName, dataEntry.EmailPOP3HostName, dataEntry.EmailSMTPHostName);
                case DataEntryConnectionType.Wifi:
                    return FirstNonEmpty(dataEntry.WifiServerIpAddress, dataEntry.Host);
                default:
                    // Other kinds use their URL when no host is set.
                    return FirstNonEmpty(dataEntry.Host, dataEntry.Url);
            }
        }

        public static string GetDataEntryHostDomain(Connection connection)
        {
            var dataEntry = connection?.DataEntry;
            if (dataEntry == null)
            {
                return string.Empty;
            }

            // Web entries try their web domain before the general domain.
            return dataEntry.CommonConnectionType() == DataEntryConnectionType.Web
                ? FirstNonEmpty(dataEntry.WebDomain, dataEntry.Domain)
                : dataEntry.Domain ?? string.Empty;
        }

        public static string GetDataEntryHostPassword(Connection connection)
        {
            var dataEntry = connection?.DataEntry;
            if (dataEntry == null)
            {
                return string.Empty;
            }

            switch (dataEntry.CommonConnectionType())
            {
                case DataEntryConnectionType.Web:
                    return FirstNonEmpty(dataEntry.WebPassword, dataEntry.Password);
                case DataEntryConnectionType.EmailAccount:
                    // This uses the same server order as the host, but each field is chosen on its
                    // own, so the password and the user name can come from different servers.
                    return FirstNonEmpty(dataEntry.EmailIMAPPassword, dataEntry.EmailPOP3Password, dataEntry.EmailSMTPPassword);
                case DataEntryConnectionType.ApplicationSendKey:
                    return FirstNonEmpty(dataEntry.ApplicationSendKeyPassword, dataEntry.Password);
                default:
                    return dataEntry.Password ?? string.Empty;
            }
        }

        public static string GetDataEntryHostUserName(Connection connection)
        {
            var dataEntry = connection?.DataEntry;
            if (dataEntry == null)
            {
                return string.Empty;
            }

            switch (dataEntry.CommonConnectionType())
            {
                case DataEntryConnectionType.Web:
                    return FirstNonEmpty(dataEntry.WebUserName, dataEntry.UserName);
                case DataEntryConnectionType.EmailAccount:
                    return FirstNonEmpty(dataEntry.EmailIMAPUserName, dataEntry.EmailPOP3UserName, dataEntry.EmailSMTPUserName);
                case DataEntryConnectionType.ApplicationSendKey:
                    return FirstNonEmpty(dataEntry.ApplicationSendKeyUsername, dataEntry.UserName);
                case DataEntryConnectionType.Software:
                    return FirstNonEmpty(dataEntry.SoftwareUserName, dataEntry.UserName);
                default:
                    return dataEntry.UserName ?? string.Empty;
            }
        }

        private static string FirstNonEmpty(params string[] values)
        {
            // A string of only spaces counts as set, and if all the values are null or empty the
            // result is string.Empty.
            return values.FirstOrDefault(value => !string.IsNullOrEmpty(value)) ?? string.Empty;
        }
    }
}
