/*
 * Wraps the current Windows identity's name and authentication flag in a wrapper that GetCurrent
 * builds once and caches statically; Resource only derives from the generated Android resource
 * designer type.
 */
using System.Security.Principal;

namespace RemoteDesktopManager.Security
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
        public Resource() { }
    }
}

namespace Daldevel.Security
{
    public class WindowsIdentity
    {
        static WindowsIdentity currentIdentity = null;
        System.Security.Principal.WindowsIdentity realWindowsIdentity;
        private WindowsIdentity(System.Security.Principal.WindowsIdentity windowsIdentity)
        {
            this.realWindowsIdentity = windowsIdentity;
        }
        public string Name
        {
            get => realWindowsIdentity.Name;
        }

        public bool IsAuthenticated
        {
            get => realWindowsIdentity.IsAuthenticated;
        }

        public static WindowsIdentity GetCurrent()
        {
            System.Security.Principal.WindowsIdentity windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
            if (windowsIdentity == null)
            {
                return null;
            }
            // Only the first identity seen gets wrapped; later calls discard the fresh identity
            // and return the cached wrapper, even if the process identity has since changed.
            if (currentIdentity == null)
            {
                currentIdentity = new WindowsIdentity(windowsIdentity);
            }
            return currentIdentity;
        }
    }
}
