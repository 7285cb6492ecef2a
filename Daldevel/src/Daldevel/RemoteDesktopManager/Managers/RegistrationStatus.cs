namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Outcome of the licence check.
    /// </summary>
    public enum RegistrationStatus
    {
        Unregistered,
        Invalid,
        Expired,
        Trial,
        Registered
    }
}
