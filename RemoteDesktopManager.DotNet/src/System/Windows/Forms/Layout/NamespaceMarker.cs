// Stand-in for the System.Windows.Forms.Layout namespace, which part 004 names only in a using line: an internal marker keeps the namespace present.
namespace System.Windows.Forms.Layout
{
    internal static class NamespaceMarker
    {
    }
}
