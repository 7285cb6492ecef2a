/*
 * Reports that no new version exists and performs no update check.
 */
namespace Daldevel.RemoteDesktopManager.Managers;

internal static class UpdateManager
{
    public static bool NewVersionFound => false;

    public static void CheckForUpdate()
    {
    }
}
