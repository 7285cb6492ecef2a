// Stands in for namespaces of the server library that the server client names only in using lines: one internal marker each keeps the namespace present.
namespace Daldevel.Server.Pam
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.SettingsProperties.TimeBasedOneTimePasswordSettings
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.SettingsProperties.Company.Discover
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.SettingsProperties.Bulk
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.PamDashboard
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.Log
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Pam.Dto.Credential
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.Shared.Pam.Dto
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.Shared.Models.PrivilegeElevation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.Shared.Models.Daldevel.Server.Models.Shared.Models.PrivilegeElevation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.RemoteManagement
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.Folders
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Models.DataSource
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Managers.Pam.Enums
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Entities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Api.Business
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Api.Business.Entities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.V2.Infractructure.Models
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.Services.Windows
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Server.PrivilegeElevation.Dto
{
    internal static class NamespaceMarker
    {
    }
}
