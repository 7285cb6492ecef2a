namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>What the application does for a session it was started to open (from a link or the command line).</summary>
    public static class AutoOpenManager
    {
        /// <summary>Set when the application was started for one session and closes once it and the others are gone.</summary>
        public static bool CloseOnDisconnnect { get; set; }
    }
}
