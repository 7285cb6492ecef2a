/*
 * Lists compatibility outcomes in declaration order, so FullCompatibility is zero and the default
 * value.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.URLHandler;

namespace Services.Android.Utils.CompatibilityUtils
{
    public enum CompatibilityLevel
    {
        FullCompatibility,
        Warning,
        SilentWarning,
        Error
    }
}
