// Stand-in for namespaces of the maker's libraries (and the SVGParser library) that part 004 names only in using lines: one internal marker each keeps the namespace present.
namespace Daldevel.Forms
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Forms.Options_Dialog
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.HandlebarsDotNet
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.ManagedAlpha.Internal
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Resources.Android
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.Shared.Business.Managers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Daldevel.UI
{
    internal static class NamespaceMarker
    {
    }
}

namespace SVGParser
{
    internal static class NamespaceMarker
    {
    }
}
