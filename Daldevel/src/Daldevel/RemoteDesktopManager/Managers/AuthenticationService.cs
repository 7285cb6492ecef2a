namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;

    /// <summary>
    /// Checks operating-system account credentials for the Windows-login application lock.
    /// </summary>
    public static class AuthenticationService
    {
        private const int LogonInteractive = 2;

        private const int LogonProviderDefault = 0;

        /// <summary>
        /// Asks Windows to log the account on. Elsewhere there is no account logon an application
        /// may call, so no credentials are accepted there.
        /// </summary>
        public static bool AuthenticateUser(string username, string password)
        {
            if (!OperatingSystem.IsWindows() || string.IsNullOrEmpty(username) || password == null)
            {
                return false;
            }

            string domain = ".";
            int slash = username.IndexOf('\\');
            if (slash >= 0)
            {
                domain = username.Substring(0, slash);
                username = username.Substring(slash + 1);
            }

            if (!LogonUser(username, domain, password, LogonInteractive, LogonProviderDefault, out IntPtr token))
            {
                return false;
            }

            CloseHandle(token);
            return true;
        }

        [System.Runtime.InteropServices.DllImport("advapi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
