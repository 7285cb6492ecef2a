// Stand-in for the Android host: namespaces that the parts name in using lines only; a namespace
// needs a type to exist, so each holds an empty internal marker.
namespace Android.Database
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Systems
{
    internal static class NamespaceMarker
    {
    }
}

namespace Java.Util.Jar
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Locations
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Media
{
    internal static class NamespaceMarker
    {
    }
}

namespace Android.Opengl
{
    internal static class NamespaceMarker
    {
    }
}

namespace Java.Security
{
    internal static class NamespaceMarker
    {
    }
}
