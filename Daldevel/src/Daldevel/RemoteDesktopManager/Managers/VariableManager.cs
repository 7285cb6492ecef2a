using System.Net;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Expands the $NAME$ variables of entry fields (host, user, group...) and of the application
    /// ($DATE$, $MACHINE_NAME$...), and %NAME% environment variables. A value that holds variables
    /// itself is expanded again, a few levels deep at most. Unknown variables stay as written.
    /// </summary>
    public static class VariableManager
    {
        public const string HostVariable = "$HOST$";
        public const string HostWithoutDomainVariable = "$HOST_WITHOUT_DOMAIN$";
        public const string RemoteManagementServerHostVariable = "$REMOTE_MANAGEMENT_SERVER_HOST$";

        private const int MaximumDepth = 5;

        private static readonly Regex VariablePattern = new Regex(@"\$[A-Z][A-Z0-9_]*\$", RegexOptions.Compiled);

        /// <summary>
        /// Expands the application and environment variables.
        /// </summary>
        public static string ExpandVariables(this string value)
        {
            return ReplaceVariables(value, null);
        }

        /// <summary>
        /// Expands the application and environment variables, values holding variables again
        /// included, starting at the given depth.
        /// </summary>
        public static string ExpandVariablesRecursive(this string value, int depth)
        {
            return ReplaceVariables(value, null, depth);
        }

        /// <summary>
        /// Expands the variables of the entry, the application and the environment in the text.
        /// $PASSWORD$ is expanded only with allowPassword; additionalVariables (name without the
        /// dollars) win over the others; urlEncode encodes each value put in.
        /// </summary>
        public static string ReplaceVariables(string text, Connection connection, int depth = 0, bool allowPassword = false, IDictionary<string, string> additionalVariables = null, bool urlEncode = false)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = VariablePattern.Replace(text, match =>
            {
                var name = match.Value.Trim('$');
                string value = null;
                if (additionalVariables != null && additionalVariables.TryGetValue(name, out var additional))
                {
                    value = additional;
                }
                else
                {
                    value = GetVariableValue(name, connection, allowPassword);
                }

                if (value == null)
                {
                    return match.Value;
                }

                if (depth < MaximumDepth && VariablePattern.IsMatch(value))
                {
                    value = ReplaceVariables(value, connection, depth + 1, allowPassword, additionalVariables);
                }

                return urlEncode ? WebUtility.UrlEncode(value) : value;
            });

            return Environment.ExpandEnvironmentVariables(result);
        }

        /// <summary>
        /// A field value as shown or exported: its variables expanded from the entry.
        /// </summary>
        public static string FormatAddhoc(string value, bool allowPassword, Connection connection)
        {
            return ReplaceVariables(value, connection, 0, allowPassword);
        }

        /// <summary>
        /// The entry with the variables of its name, host, description, URL and credentials
        /// expanded: a copy, or the entry itself with inPlace. interactive marks a run where the
        /// user is present; no entry variable here needs to ask for a value.
        /// </summary>
        public static Connection ApplyVariables(bool allowPassword, bool interactive, Connection connection, int depth, bool inPlace = false)
        {
            if (connection == null)
            {
                return null;
            }

            var result = inPlace ? connection : connection.Copy();
            result.Name = ReplaceVariables(connection.Name, connection, depth, allowPassword);
            result.Host = ReplaceVariables(connection.Host, connection, depth, allowPassword);
            result.Url = ReplaceVariables(connection.Url, connection, depth, allowPassword);
            result.Description = ReplaceVariables(connection.Description, connection, depth, allowPassword);
            result.HostUserName = ReplaceVariables(connection.HostUserName, connection, depth, allowPassword);
            result.HostDomain = ReplaceVariables(connection.HostDomain, connection, depth, allowPassword);
            return result;
        }

        /// <summary>
        /// The host name before its first dot ("server.example.com" gives "server"); an IP
        /// address is kept whole.
        /// </summary>
        public static string GetHostWithoutDomain(string host)
        {
            if (string.IsNullOrEmpty(host) || IPAddress.TryParse(host, out _))
            {
                return host;
            }

            var dot = host.IndexOf('.');
            return dot > 0 ? host.Substring(0, dot) : host;
        }

        private static string GetVariableValue(string name, Connection connection, bool allowPassword)
        {
            switch (name)
            {
                case "DATE":
                    return FormatManager.FormatDate(DateTime.Now);
                case "TIME":
                    return DateTime.Now.ToShortTimeString();
                case "MACHINE_NAME":
                    return Environment.MachineName;
                case "WINDOWS_USERNAME":
                    return Environment.UserName;
                case "APPLICATION_DIRECTORY":
                    return FileManager.ApplicationDirectory;
                case "DATASOURCE_NAME":
                    return ConnectionManager.DataSource?.Name;
            }

            if (connection == null)
            {
                return null;
            }

            switch (name)
            {
                case "NAME":
                    return connection.Name;
                case "HOST":
                    return connection.Host;
                case "HOST_WITHOUT_DOMAIN":
                    return GetHostWithoutDomain(connection.Host);
                case "PORT":
                    return connection.HostPort > 0 ? connection.HostPort.ToString() : string.Empty;
                case "REMOTE_MANAGEMENT_SERVER_HOST":
                    return Uri.TryCreate(connection.MetaInformation?.ServerRemoteManagementUrl, UriKind.Absolute, out var uri) ? uri.Host : string.Empty;
                case "USERNAME":
                    return connection.HostUserName;
                case "DOMAIN":
                    return connection.HostDomain;
                case "PASSWORD":
                    return allowPassword ? connection.HostPassword : null;
                case "GROUP":
                    return connection.Group;
                case "DESCRIPTION":
                    return connection.Description;
                case "URL":
                    return connection.Url;
                case "ID":
                    return connection.IDString;
                default:
                    return null;
            }
        }
    }
}
