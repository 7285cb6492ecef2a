// Stand-in for the maker's resource library (Daldevel.Resources): the type that marks the assembly holding the bundled resources ("Resources.Images.Svg.*.svg").
namespace Daldevel.Resources
{
    public static class Resource
    {
    }
}
