// Stand-in for the maker's image library (Daldevel.Images): the holder of the web platform's enums, imported with "using static" by the import code.
namespace Daldevel.Images.Platforms.Purejs
{
    public static class PurejsEnums
    {
    }
}
