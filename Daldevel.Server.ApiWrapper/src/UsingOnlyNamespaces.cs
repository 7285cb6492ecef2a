// Namespaces of the server client that its files name only in using lines: one internal marker each keeps the namespace present.
namespace Daldevel.Server.ApiWrapper.Persistence
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.ApiWrapper.Models.Credentials
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.ApiWrapper.Models.Folders
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.ApiWrapper.Models.Pam.Dto
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.ApiWrapper.Models.PAM
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.ApiWrapper.Models.RemoteManagement
{
    internal static class NamespaceMarker
    {
    }
}
