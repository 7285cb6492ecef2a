namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Starts what runs outside the program.
    /// </summary>
    public static class ProcessManager
    {
        /// <summary>
        /// Opens an address in the device's browser (a server's sign-in page, for instance).
        /// </summary>
        public static void OpenBrowser(string url)
        {
            TrackingManager.OpenUrlNoTracking(url);
        }
    }
}
