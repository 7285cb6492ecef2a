/*
 * Holds an instance name and a single-instance flag. CheckInstance always reports false, and
 * BringToFront does nothing.
 */
namespace Daldevel.RemoteDesktopManager.Managers;
    
public static class InstanceManager
{
    public static string InstanceName { get; set; }

    public static bool OneInstance { get; set; }

    public static void BringToFront() { }

    public static bool CheckInstance()
    {
        return CheckInstance(false);
    }

    public static bool CheckInstance(bool bringToFront)
    {
        return false;
    }
}
