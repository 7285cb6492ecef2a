// Namespaces that the first-commit files name only in using lines, with no type used from them: one internal marker each keeps the namespace present.
namespace Daldevel.RemoteDesktopManager.Admin.Data
{
    /// <summary>
    /// An empty static class is enough: in C# a namespace exists only once some type is declared in
    /// it, and a using directive naming a namespace with no types fails to compile with CS0246.
    /// Removing this class is possible only once no file names the namespace in a using line, or
    /// another type is declared here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Entities.Attachment
{
    /// <summary>
    /// A type declared in a nested namespace also makes each parent exist. This class makes
    /// Daldevel.RemoteDesktopManager.Business.Entities a namespace too, but a sibling such as
    /// Entities.Notification still needs its own marker.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Entities.Notification
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Interfaces
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Local
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Macros
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Models.DPS
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.SecurityProviders.Vaulted.Model
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Shared.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.TabStrip.Business.TabStrip
{
    /// <summary>
    /// A namespace is matched by its full name, so using lines must spell this repeated
    /// Business.TabStrip path exactly as declared here.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.URLHandler
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.VaultFile
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Constants
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.DataSource
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.DotNet
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Droid.Services.Managers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Entities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Enums
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Factories
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Forms
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Ftp.Importer
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Notification
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.PlatformDependent
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Script.Helpers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Scripting.Tasks
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Shared.Business.DataSources
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Tasks
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Tools.Files
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.RemoteDesktopManager.View
{
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.AddOn.MRemoteNG15Decryption
{
    /// <summary>
    /// The namespaces from here on start at RemoteDesktopManager rather than
    /// Daldevel.RemoteDesktopManager, so they form a separate tree. For example,
    /// RemoteDesktopManager.Admin.Data needs its own marker beside
    /// Daldevel.RemoteDesktopManager.Admin.Data. The AddOn types make RemoteDesktopManager.AddOn
    /// exist, but not this child namespace.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.Admin.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.Android
{
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.Business.Local
{
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.Business.Providers
{
    internal static class NamespaceMarker
    {
    }
}

namespace RemoteDesktopManager.Business.Shared.Models
{
    /// <summary>
    /// A static class with no members can't be created or derived from, so no code depends on the
    /// markers beyond the namespace name. Declaring a real type in one of these namespaces would
    /// make its marker redundant.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
