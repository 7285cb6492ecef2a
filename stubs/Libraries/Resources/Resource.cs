// Stand-in for the maker's resource library: its generated root resource class, which marks the same resource assembly.
namespace Resources
{
    public static class Resource
    {
    }
}
