namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Settings shared by the caches that keep values for a while.</summary>
    public static class TimedCacheSettings
    {
        /// <summary>Asked on each use; when it answers true the caches are bypassed.</summary>
        public static Func<bool> KillSwitch { get; set; }

        public static bool IsDisabled => KillSwitch?.Invoke() ?? false;
    }
}
