using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Small helpers of the business layer: reflection on settings, command lines and
    /// "host:port" strings.
    /// </summary>
    public static class BusinessHelper
    {
        /// <summary>
        /// The value of a public property of the source, or of a property of one of its public
        /// properties when a container name is given ("RDP", "UserName"). Null when a name is
        /// not found or the container is null.
        /// </summary>
        public static object GetProperty(object source, string containerName, string propertyName)
        {
            if (source == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            if (!string.IsNullOrEmpty(containerName))
            {
                source = GetPropertyValue(source, containerName);
                if (source == null)
                {
                    return null;
                }
            }

            return GetPropertyValue(source, propertyName);
        }

        /// <summary>
        /// The port of "host:port" or "[IPv6]:port"; the default value when there is none or it is
        /// not a valid port.
        /// </summary>
        public static int ExtractPort(string host, int defaultValue)
        {
            SplitHostAndPort(host, out _, out string port);
            if (int.TryParse(port, NumberStyles.None, CultureInfo.InvariantCulture, out int value) && value > 0 && value <= 65535)
            {
                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// The host without its ":port" (and without the brackets of an IPv6 address with a port).
        /// An IPv6 address without brackets is returned whole.
        /// </summary>
        public static string TrimPort(string host)
        {
            SplitHostAndPort(host, out string hostOnly, out _);
            return hostOnly;
        }

        /// <summary>
        /// Runs a command line through the system shell. The command can wait a number of seconds
        /// before it starts, and the caller can wait for it to exit (timeout in seconds, 0 without
        /// limit). Pause keeps the console open at the end (Windows). Returns false when the
        /// command could not start or did not exit within the timeout.
        /// </summary>
        public static bool RunCommandLine(string commandLine, bool useDefaultWorkingDirectory, string workingDirectory, bool waitForExit, int timeout,
            bool runAsAdmin, bool expandEnvironmentVariables, bool pause, int waitBeforeStart)
        {
            if (string.IsNullOrWhiteSpace(commandLine))
            {
                return false;
            }

            if (expandEnvironmentVariables)
            {
                commandLine = Environment.ExpandEnvironmentVariables(commandLine);
            }

            if (waitBeforeStart > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(waitBeforeStart));
            }

            var startInfo = OperatingSystem.IsWindows()
                ? new ProcessStartInfo("cmd.exe", "/c " + commandLine + (pause ? " & pause" : string.Empty))
                : new ProcessStartInfo("/bin/sh", new[] { "-c", commandLine });
            startInfo.UseShellExecute = runAsAdmin && OperatingSystem.IsWindows();
            if (startInfo.UseShellExecute)
            {
                startInfo.Verb = "runas";
            }

            if (!useDefaultWorkingDirectory && !string.IsNullOrEmpty(workingDirectory) && Directory.Exists(workingDirectory))
            {
                startInfo.WorkingDirectory = workingDirectory;
            }

            using var process = Process.Start(startInfo);
            if (process == null)
            {
                return false;
            }

            return !waitForExit || process.WaitForExit(timeout > 0 ? timeout * 1000 : Timeout.Infinite);
        }

        private static object GetPropertyValue(object source, string name)
        {
            var property = source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return property != null && property.GetIndexParameters().Length == 0 ? property.GetValue(source) : null;
        }

        private static void SplitHostAndPort(string host, out string hostOnly, out string port)
        {
            host = (host ?? string.Empty).Trim();
            hostOnly = host;
            port = null;

            if (host.StartsWith("[", StringComparison.Ordinal))
            {
                int close = host.IndexOf(']');
                if (close > 0)
                {
                    hostOnly = host.Substring(1, close - 1);
                    if (close + 1 < host.Length && host[close + 1] == ':')
                    {
                        port = host.Substring(close + 2);
                    }
                }

                return;
            }

            int colon = host.LastIndexOf(':');
            if (colon > 0 && host.IndexOf(':') == colon)
            {
                hostOnly = host.Substring(0, colon);
                port = host.Substring(colon + 1);
            }
        }
    }
}
