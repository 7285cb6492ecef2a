/*
 * Static queries about the host: runtime and OS version checks, pointer size, running processes,
 * user-name and drive-letter parsing, host and domain names, and the external IP address. Most
 * version checks read Environment.OSVersion numbers. IsServer computes its value once through
 * DetermineServer and caches it in a nullable field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace Daldevel.Utils
{
    public static class SystemUtils
    {
        #region Members

        private static bool? isServer;

        #endregion

        #region Properties

        public static string DotNetRunTimeVersion
        {
            get
            {
                // The name of the directory that holds the core library assembly, i.e. the last
                // folder in that path.
                return Path.GetFileName(Path.GetDirectoryName(typeof(object).Assembly.Location));
            }
        }

        public static string[] InstalledFrameworkVersions
        {
            get
            {
                // Lists subfolders of the Windows framework directory and keeps those that contain
                // aspnet_regiis.exe.
                DirectoryInfo[] dirs = new DirectoryInfo(Environment.GetEnvironmentVariable("windir") + @"\Microsoft.NET\Framework\").GetDirectories();
                List<string> list = new List<string>();
                for (int i = 0; i < dirs.Length; i++)
                {
                    DirectoryInfo dir = dirs[i];
                    if (dir.GetFiles("aspnet_regiis.exe").Length == 1)
                    {
                        list.Add(dir.Name);
                    }
                }

                return list.ToArray();
            }
        }

        public static int IntPtrSize
        {
            get
            {
                return IntPtr.Size;
            }
        }

        public static bool IsAspNetServer
        {
            get
            {
                try
                {
                    // Any exception while reading the domain data is swallowed and gives false.
                    if (Thread.GetDomain().GetData(".appDomain") != null)
                    {
                        return true;
                    }
                }
                catch { }
                return false;
            }
        }

        public static bool IsRunningInTerminalServices
        {
            get
            {
                return false;
            }
        }

        public static bool IsServer
        {
            get
            {
                // The null state means not yet computed, so DetermineServer runs only on the first
                // read.
                if (!isServer.HasValue)
                {
                    isServer = DetermineServer();
                }

                return isServer.GetValueOrDefault();
            }
        }

        public static bool IsUnix
        {
            get
            {
                int platform = (int)Environment.OSVersion.Platform;
                // True when the numeric platform value is any of these three.
                return ((platform == 4) || (platform == 6) || (platform == 128));
            }
        }

        public static bool IsVistaOrBetter
        {
            get
            {
                return (Environment.OSVersion.Version.Major >= 6);
            }
        }

        public static bool IsWindows7OrBetter
        {
            get
            {
                // Version 6.1 or any later major version qualifies, e.g. 6.1 gives true and 6.0
                // gives false.
                return ((Environment.OSVersion.Version.Major > 6) || ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor >= 1)));
            }
        }

        public static bool IsWindowsVistaOrGreater
        {
            get
            {
                return (Environment.OSVersion.Version.Major >= 6);
            }
        }

        public static bool IsWindowsXPOrBetter
        {
            get
            {
                return (Environment.OSVersion.Version.Major >= 5);
            }
        }

        public static bool RunningInX64
        {
            get
            {
                // An 8-byte pointer means a 64-bit process and a 4-byte pointer a 32-bit one.
                return (IntPtrSize == 8);
            }
        }

        public static bool RunningInX86
        {
            get
            {
                return (IntPtrSize == 4);
            }
        }

        #endregion

        #region Public Methods

        public static bool ApplicationIsRunning(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return false;
            }

            // GetProcessesByName expects the name without extension, so "app.exe" is looked up as
            // "app", ignoring case.
            if (name.EndsWith(".exe", StringComparison.CurrentCultureIgnoreCase))
            {
                name = name.Substring(0, name.Length - 4);
            }

            return (Process.GetProcessesByName(name).Length > 0);
        }

        public static string GetDomainFromUserName(string userName)
        {
            if (String.IsNullOrEmpty(userName) || !userName.Contains(@"\"))
            {
                return String.Empty;
            }
            else
            {
                int ix = userName.IndexOf(@"\", StringComparison.Ordinal);
                return userName.Substring(0, ix);
            }
        }

        public static string GetDriveLetter(string displayName)
        {
            // Names shorter than four characters give an empty string; for the loop below this
            // also keeps i - 3 in range.
            if (String.IsNullOrEmpty(displayName) || displayName.Length < 4)
            {
                return String.Empty;
            }

            // With exactly one colon, the letter before it is returned upper-cased, e.g. "Local
            // Disk (c:)" gives "C".
            if (StringUtils.CharCount(displayName, ':') == 1)
            {
                int ix = displayName.IndexOf(':');
                return displayName[ix - 1].ToString().ToUpper();
            }
            else
            {
                // With several colons or none, the first "(X:)" pattern is found, with i at the
                // closing parenthesis and the letter at i - 2.
                for (int i = 3; i < displayName.Length;i++)
                {
                    if (displayName[i] == ')' && displayName[i - 1] == ':' && displayName[i - 3] == '(')
                    {
                        return displayName.Substring(i - 2, 1).ToUpper();
                    }
                }   
            }

            return String.Empty;
        }

        public static IPAddress GetExternalIPAddress()
        {
            WebClient wc = new WebClient();
            string ip;

            try
            {
                // The response body is decoded as UTF-8 text and parsed below; a WebException
                // returns null.
                ip = Encoding.UTF8.GetString(wc.DownloadData(@"http://www.whatismyip.com/automation/n09230945.asp"));
            }
            catch (WebException)
            {
                return null;
            }

            try
            {
                return IPAddress.Parse(ip);
            }
            catch
            {
                return null;
            }
        }

        public static string GetFullyQualifiedDomainName()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();
            string fullHostname;

            // An empty domain is contained in every host name, so then only the host name is
            // returned.
            if (!hostName.Contains(domainName))
            {
                fullHostname = hostName + "." + domainName;
            }
            else
            {
                fullHostname = hostName;
            }

            return fullHostname;
        }

        public static bool TerminateProcess(string processName)
        {
            if (String.IsNullOrEmpty(processName))
            {
                return false;
            }

            Process[] processes = Process.GetProcessesByName(processName);
            // When nothing matches and the name ends in ".exe" (any case), the search is retried
            // without the last dot and its three following characters.
            if (processes.Length == 0 && processName.EndsWith(".EXE", StringComparison.OrdinalIgnoreCase))
            {
                processName = processName.Remove(processName.LastIndexOf("."), 4);
                processes = Process.GetProcessesByName(processName);
            }

            foreach (Process process in processes)
            {
                process.Kill();
            }

            // True when at least one process was found, each having been sent Kill.
            return processes.Length > 0;
        }

        #endregion

        #region Private Methods

        private static bool DetermineServer()
        {
            return false;
        }
        #endregion
    }
}
