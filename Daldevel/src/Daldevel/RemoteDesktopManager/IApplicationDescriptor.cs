using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// What identifies the running application: its product, name and images.
    /// </summary>
    public interface IApplicationDescriptor
    {
        Image ApplicationLarge { get; }

        Image ApplicationSmall { get; }

        string ApplicationName { get; }

        ApplicationType ApplicationType { get; }

        ProductNames Product { get; }
    }
}
