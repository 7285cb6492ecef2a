namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Whether the business layer runs inside a PowerShell host rather than the application, where no dialog may be shown.</summary>
    public static class PowerShellManager
    {
        public static bool IsPowerShell { get; set; }
    }
}
